using System;
using System.Reflection;

// The examples: "gli FILE [FIELD VALUE]" for the launcher-file library; "run PARTDIR EVENTS" runs a hosted part;
// "xinput FILE COMMAND" the controller bindings library.
public static class Program
{
  public static int Main(string[] args)
  {
    if (args.Length < 2)
    {
      Console.WriteLine("usage: gli FILE [FIELD VALUE] | run PARTDIR EVENTS | xinput FILE COMMAND");
      return 1;
    }
    switch (args[0])
    {
      case "gli": return Gli(args);
      case "run": return Host.Run(args[1], args[2]);
      case "xinput": return XInputExample.Run(args);
      default: Console.WriteLine("unknown command " + args[0]); return 1;
    }
  }

  // Loads a .gli3 file, prints its fields, sets one (AppName, AppHash, AppAuthor, AppVersion or AppPath) and saves.
  private static int Gli(string[] args)
  {
    Game_Launcher_3.GLI gli = new Game_Launcher_3.GLI();
    gli.Load(args[1]);
    PropertyInfo[] fields = { P("AppName"), P("AppHash"), P("AppAuthor"), P("AppVersion"), P("AppPath") };
    foreach (PropertyInfo field in fields)
    {
      Console.WriteLine(field.Name + " = " + field.GetValue(gli));
    }
    if (args.Length >= 4)
    {
      P(args[2]).SetValue(gli, args[3]);
      gli.Save(args[1]);
      Console.WriteLine("saved " + args[2] + " = " + args[3]);
    }
    return 0;
  }

  private static PropertyInfo P(string name)
  {
    return typeof(Game_Launcher_3.GLI).GetProperty(name);
  }
}
