using System.Text;

namespace Game_Launcher_3
{
  /// <summary>
  /// Indents the compact JSON that DataContractJsonSerializer writes: each object member and
  /// array element on its own line, one indent per nesting level. Text inside strings, escaped
  /// quotes included, is copied as it stands.
  /// </summary>
  public class JsonFormatter
  {
    private const string Indent = "    ";

    public string PrettyPrint(string json)
    {
      StringBuilder sb = new StringBuilder();
      int depth = 0;
      bool inString = false;
      for (int i = 0; i < json.Length; i++)
      {
        char c = json[i];
        if (inString)
        {
          sb.Append(c);
          if (c == '\\' && i + 1 < json.Length)
          {
            sb.Append(json[++i]);
          }
          else if (c == '"')
          {
            inString = false;
          }
          continue;
        }
        switch (c)
        {
          case '"':
            inString = true;
            sb.Append(c);
            break;
          case '{':
          case '[':
            sb.Append(c);
            depth++;
            NewLine(sb, depth);
            break;
          case '}':
          case ']':
            depth--;
            NewLine(sb, depth);
            sb.Append(c);
            break;
          case ',':
            sb.Append(c);
            NewLine(sb, depth);
            break;
          case ':':
            sb.Append(" : ");
            break;
          default:
            if (!char.IsWhiteSpace(c))
            {
              sb.Append(c);
            }
            break;
        }
      }
      return sb.ToString();
    }

    private static void NewLine(StringBuilder sb, int depth)
    {
      sb.AppendLine();
      for (int i = 0; i < depth; i++)
      {
        sb.Append(Indent);
      }
    }
  }
}
