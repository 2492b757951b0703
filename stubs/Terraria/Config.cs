// Stand-in for the mod loader's registry (Config) and a mod's settings (Settings). The example registers a built part
// here: its hook classes, its art in Gore/ (textures by name), its content by name and its settings file. A hook
// that throws is reported in the loader's messages, and the game goes on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;

namespace Terraria
{
  public static class Config
  {
    // First, as making mainInstance below makes the world's entities, which look their hook classes up here.
    private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    public static Assembly mod;
    public static Dictionary<string, int> goreID = new Dictionary<string, int>();
    public static Main mainInstance = new Main();
    public static TileDefs tileDefs = new TileDefs();
    public static ItemDefs itemDefs = new ItemDefs();
    public static InterfaceObj tileInterface;
    // The content registry by name: NPCs, projectiles and buffs, from the part's script classes and its content.txt.
    public static Defs<NPC> npcDefs = NewNpcDefs();
    public static Defs<Projectile> projDefs = NewProjDefs();
    public static Dictionary<string, int> projectileID = new Dictionary<string, int>();
    public static BuffDefs buffDefs = new BuffDefs();
    // Messages the loader shows on its own screen.
    public static List<string> messages = new List<string>();
    // The part's global hook objects (ModGeneric, ModWorld, ModPlayer), made once when the part loads.
    public static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

    private static Defs<NPC> NewNpcDefs() { return new Defs<NPC>(200, (name, type) => new NPC { name = name, type = type }); }
    private static Defs<Projectile> NewProjDefs() { return new Defs<Projectile>(100, (name, type) => new Projectile { name = name, type = type }); }

    public static Type ModType(string name)
    {
      Type type;
      types.TryGetValue(name, out type);
      return type;
    }

    // Loads a built part from its folder: hook classes, the PNGs in Gore/ as gore textures, and settings.txt.
    public static void LoadMod(Assembly assembly, string partDir)
    {
      mod = assembly;
      globals.Clear();
      types.Clear();
      foreach (Type type in assembly.GetTypes())
      {
        if (!type.IsNested) types[type.Name] = type;
      }
      string gore = Path.Combine(partDir, "Gore");
      if (Directory.Exists(gore))
      {
        string[] files = Directory.GetFiles(gore, "*.png");
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string file in files)
        {
          goreID[Path.GetFileNameWithoutExtension(file)] = Main.AddTexture(ref Main.goreTexture, LoadTexture(file));
        }
      }
      Settings.Load(Path.Combine(partDir, "settings.txt"));
      LoadContent(Path.Combine(partDir, "content.txt"));
      foreach (string name in new[] { "ModGeneric", "ModWorld", "ModPlayer" })
      {
        Type type = ModType(name);
        if (type != null) globals[name] = Activator.CreateInstance(type);
      }
    }

    // The vanilla content the parts name, the part's script classes ("Dark_Knight_NPC" is the NPC "Dark Knight") and
    // the names in its content.txt, by kind under [NPC], [Projectile], [Buff] and [Gore].
    private static void LoadContent(string file)
    {
      npcDefs = NewNpcDefs();
      projDefs = NewProjDefs();
      projectileID.Clear();
      buffDefs.ID.Clear();
      foreach (var v in NPC.vanilla) npcDefs.Add(v.Key, v.Value);
      foreach (var v in Projectile.vanilla) projectileID[v.Value.Item1] = projDefs.Add(v.Value.Item1, v.Key);
      List<string[]> names = new List<string[]>();
      foreach (string name in types.Keys)
      {
        if (name.EndsWith("_NPC") && name != "Global_NPC") names.Add(new[] { "NPC", name.Substring(0, name.Length - 4).Replace('_', ' ') });
        if (name.EndsWith("_Projectile") && name != "Global_Projectile") names.Add(new[] { "Projectile", name.Substring(0, name.Length - 11).Replace('_', ' ') });
      }
      string kind = "";
      foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
      {
        string t = line.Trim();
        if (t.StartsWith("[")) kind = t.Trim('[', ']');
        else if (t != "" && !t.StartsWith("#")) names.Add(new[] { kind, t });
      }
      foreach (string[] n in names)
      {
        // "Name: aiStyle 6" gives the NPC the game's AI style by number.
        if (n[0] == "NPC") npcDefs.Add(n[1].Split(':')[0]);
        if (n[0] == "NPC" && n[1].Contains(": aiStyle ")) npcDefs.byName[n[1].Split(':')[0]].aiStyle = int.Parse(n[1].Split(' ').Last());
        if (n[0] == "Projectile") projectileID[n[1]] = projDefs.Add(n[1]);
        if (n[0] == "Buff" && !buffDefs.ID.ContainsKey(n[1])) buffDefs.ID[n[1]] = 100 + buffDefs.ID.Count;
        if (n[0] == "Gore" && !goreID.ContainsKey(n[1])) goreID[n[1]] = Main.AddTexture(ref Main.goreTexture, new Texture2D(n[1], 16, 16));
      }
    }

    // Calls a global hook by name (as "ModWorld", "PostDraw"); the result is null when the part lacks it.
    public static object RunGlobal(string className, string method, params object[] args)
    {
      object target;
      if (!globals.TryGetValue(className, out target)) return null;
      return Invoke(target, Codable.FindMethod(target.GetType(), method, args.Length), args);
    }

    // Calls a hook; one that throws is reported in the loader's messages and the game goes on.
    public static object Invoke(object target, MethodInfo method, object[] args)
    {
      try
      {
        return method == null ? null : method.Invoke(method.IsStatic ? null : target, args);
      }
      catch (TargetInvocationException e)
      {
        messages.Add("error in " + method.DeclaringType.Name + "." + method.Name + ": " + e.InnerException.Message);
        return null;
      }
    }

    // A texture named as its file, sized as the PNG's header says.
    public static Texture2D LoadTexture(string file)
    {
      byte[] head = new byte[24];
      using (FileStream stream = File.OpenRead(file)) stream.Read(head, 0, 24);
      int width = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
      int height = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
      return new Texture2D(Path.GetFileNameWithoutExtension(file), width, height);
    }
  }

  // Content of one kind by name; mod content takes the types from the first mod type on.
  public class Defs<T>
  {
    public Dictionary<string, T> byName = new Dictionary<string, T>();
    private readonly Dictionary<int, string> names = new Dictionary<int, string>();
    private readonly Dictionary<string, int> types = new Dictionary<string, int>();
    private readonly Func<string, int, T> make;
    private int next;

    // make builds the definition of a name and type.
    public Defs(int firstModType, Func<string, int, T> make)
    {
      next = firstModType;
      this.make = make;
    }

    public int Add(string name, int type = -1)
    {
      if (!byName.ContainsKey(name))
      {
        if (type < 0) type = next++;
        byName[name] = make(name, type);
        names[type] = name;
        types[name] = type;
      }
      return types[name];
    }

    // The name of a type; a vanilla type no part names is called by its kind and number.
    public string Name(int type)
    {
      string name;
      return names.TryGetValue(type, out name) ? name : typeof(T).Name + " " + type;
    }
  }

  public class BuffDefs
  {
    public Dictionary<string, int> ID = new Dictionary<string, int>();
  }

  // The loaded tile definitions: the assembly that holds each mod tile type's class, and the vanilla type it acts as.
  public class TileDefs
  {
    public Dictionary<int, Assembly> assemblyByType = new Dictionary<int, Assembly>();
    public Dictionary<int, int> pretendType = new Dictionary<int, int>();
  }

  public class ItemDefs
  {
    // A mod item's name, and the type whose texture it is drawn with.
    public Dictionary<string, int> drawPretendType = new Dictionary<string, int>();
  }

  // A mod's settings, read from the "name = value" lines of the file the part ships.
  public static class Settings
  {
    private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public static void Load(string file)
    {
      values.Clear();
      if (!File.Exists(file)) return;
      foreach (string line in File.ReadAllLines(file))
      {
        int eq = line.IndexOf('=');
        if (eq > 0 && !line.TrimStart().StartsWith("#")) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
      }
    }

    public static void Set(string name, string value) { values[name] = value; }
    public static string GetString(string name, string mod = null) { return values[name]; }
    public static string GetChoice(string name, string mod = null) { return values[name]; }
    public static int GetInt(string name, string mod = null) { return int.Parse(values[name]); }
    public static bool GetBool(string name, string mod = null) { return bool.Parse(values[name]); }
  }
}
