using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Terraria;

// Starts a hosted part through the example's host, as "example run" does, with the player file in a fresh folder.
public static class Hosted
{
  // The setup lines (as "setting NAME VALUE" or "pad A") apply before the part's load hooks.
  public static void Start(string part, Type partType, params string[] setup)
  {
    string dir = AppContext.BaseDirectory;
    while (!File.Exists(Path.Combine(dir, "Mods.slnx"))) dir = Path.GetDirectoryName(dir);
    Main.PlayerPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Host.Start(partType.Assembly, Path.Combine(dir, part), setup.Select(s => s.Split(' ')).ToArray());
  }

  // Runs the events, one a line, and returns what the host printed for them.
  public static string[] Do(params string[] events)
  {
    int before = Host.Output.Count;
    foreach (string e in events) Host.Do(e.Split(' '));
    return Host.Output.Skip(before).ToArray();
  }

  // Runs the events and returns the main menu's entry with focus.
  public static int MenuFocus(params string[] events)
  {
    Do(events);
    return Config.mainInstance.focusMenu;
  }

  public static int Saves(string[] output)
  {
    return output.Count(l => l.Contains("saved player file"));
  }
}
