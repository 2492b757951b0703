/*
 * Checks the GLI launcher file round trip. Load reads five string fields from JSON and gives
 * absent ones as empty strings. Save writes them back pretty-printed with four-space indents and "
 * : " separators, clears a read-only flag first, and throws an IOException when the folder is
 * missing. JsonFormatter is checked separately for nesting and for punctuation inside strings.
 */
using System.IO;
using Game_Launcher_3;
using Xunit;

public class GLITests
{
  private static string TempFile(string text)
  {
    string path = Path.GetTempFileName();
    File.WriteAllText(path, text);
    return path;
  }

  [Fact]
  public void SaveWritesPrettyJsonThatLoadReadsBack()
  {
    // The C# literal holds the JSON text "C:\\x", whose escape decodes to C:\x, as the next
    // assertion checks.
    string path = TempFile("{\"appName\":\"tConfig\",\"appHash\":\"AB\",\"appAuthor\":\"N\",\"appVersion\":\"1.0\",\"appPath\":\"C:\\\\x\"}");
    GLI gli = new GLI();
    gli.Load(path);
    Assert.Equal("C:\\x", gli.AppPath);
    gli.AppVersion = "2.0 \"beta\"";
    gli.Save(path);

    string text = File.ReadAllText(path);
    Assert.Contains("\n    \"appVersion\" : \"2.0 \\\"beta\\\"\"", text);
    GLI back = new GLI();
    back.Load(path);
    Assert.Equal(("tConfig", "AB", "N", "2.0 \"beta\"", "C:\\x"), (back.AppName, back.AppHash, back.AppAuthor, back.AppVersion, back.AppPath));
    // A file that can't be written is an error for the caller.
    Assert.ThrowsAny<IOException>(() => gli.Save(Path.Combine(path + ".missing", "tConfig.gli3")));
  }

  [Fact]
  public void MissingFieldsReadAsEmpty()
  {
    GLI gli = new GLI();
    gli.Load(TempFile("{\"appName\":\"only\"}"));
    Assert.Equal("only", gli.AppName);
    Assert.Equal("", gli.AppHash);
    Assert.Equal("", gli.AppPath);
  }

  [Fact]
  public void SaveClearsTheReadOnlyFlag()
  {
    string path = TempFile("old");
    File.SetAttributes(path, FileAttributes.ReadOnly);
    GLI gli = new GLI();
    gli.AppName = "new";
    gli.Save(path);
    Assert.False(File.GetAttributes(path).HasFlag(FileAttributes.ReadOnly));
    GLI back = new GLI();
    back.Load(path);
    Assert.Equal("new", back.AppName);
  }

  [Fact]
  public void PrettyPrintIndentsNestingAndLeavesStringsIntact()
  {
    string pretty = new JsonFormatter().PrettyPrint("{\"a\":{\"b\":[1,2]},\"c\":\"x\\\"{,}:\"}");
    string expected = "{\n    \"a\" : {\n        \"b\" : [\n            1,\n            2\n        ]\n    },\n    \"c\" : \"x\\\"{,}:\"\n}";
    // Replacing CRLF with LF lets the same expected text pass whichever newline PrettyPrint emits.
    Assert.Equal(expected, pretty.Replace("\r\n", "\n"));
  }
}
