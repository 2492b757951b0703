using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XInputMod;

// The controller bindings library (008): "xinput FILE COMMAND", with the config file FILE.
//   defaults          writes the default settings, controls and sticks
//   load              loads them from the file (and writes the controls and sticks back)
//   names             the names, descriptions, types, defaults and slider data of every setting and control
//   pad STATE...      one update a STATE, as "A+LT=0.8+LS=0,1" ("-" for nothing held, "rumble=1" to shake):
//                     prints the controls held and pressed, the sticks and the motor speeds
public static class XInputExample
{
  public static int Run(string[] args)
  {
    XInputConfig.FilePath = Path.GetFullPath(args[1]);
    switch (args[2])
    {
      case "defaults":
        Lib_XInput.SaveDefaultSettings();
        Console.Write(File.ReadAllText(XInputConfig.FilePath));
        break;
      case "load":
        Lib_XInput.LoadSettings();
        foreach (var s in Lib_XInput.Settings) Console.WriteLine("setting " + s.Key + " = " + s.Value);
        foreach (var c in Lib_XInput.Controls) Console.WriteLine("control " + c.Key + " = " + string.Join(", ", c.Value));
        foreach (var s in Lib_XInput.ControlSticks) Console.WriteLine("stick " + s.Key + " = " + s.Value);
        Console.WriteLine("-- the file now:");
        Console.Write(File.ReadAllText(XInputConfig.FilePath));
        break;
      case "names":
        foreach (string key in Enum.GetNames(typeof(Setting)).Append("NoSuchSetting"))
        {
          Console.WriteLine(key + ": " + Lib_XInput.GetSettingName(key) + " (" + Lib_XInput.GetSettingType(key) + ") " + Lib_XInput.GetSettingDescription(key).Replace("\n", " / "));
        }
        foreach (Setting s in Enum.GetValues(typeof(Setting)))
        {
          Console.WriteLine(s + ": default " + Lib_XInput.GetDefaultConfigSectionVal(s) + ", slider " + string.Join("/", Lib_XInput.GetSettingSliderValues(s)) + " " + Lib_XInput.GetSettingSliderUnits(s));
        }
        foreach (GameControl gc in Enum.GetValues(typeof(GameControl)).Cast<GameControl>().Append((GameControl)99))
        {
          Console.WriteLine(gc + ": " + Lib_XInput.GetGameControlName(gc) + " [" + string.Join(", ", Lib_XInput.GetDefaultControl(gc)) + "] " + Lib_XInput.GetGameControlDescription(gc));
        }
        foreach (Control c in Enum.GetValues(typeof(Control)).Cast<Control>().Append((Control)0)) Console.WriteLine(c + ": " + Lib_XInput.GetControlName(c));
        foreach (GameControlStick s in Enum.GetValues(typeof(GameControlStick))) Console.WriteLine(s + ": " + Lib_XInput.GetDefaultControlStick(s));
        break;
      case "pad":
        Lib_XInput.LoadSettings();
        for (int i = 3; i < args.Length; i++)
        {
          GamePad.SetState(PlayerIndex.One, PadState(args[i]));
          Lib_XInput.SetOldController();
          Lib_XInput.UpdateController(false);
          var held = Enum.GetValues(typeof(GameControl)).Cast<GameControl>().Where(gc => Lib_XInput.Controls.ContainsKey(gc));
          Console.WriteLine("update " + (i - 2) + ": held [" + string.Join(", ", held.Where(gc => Lib_XInput.GetControl(gc)))
            + "] pressed [" + string.Join(", ", held.Where(gc => Lib_XInput.GetControl(gc, true)))
            + "] sticks" + string.Concat(Lib_XInput.ControlSticks.Keys.Select(s => " " + s + Lib_XInput.GetStick(s)))
            + " motors " + string.Join("/", GamePad.Vibration[0].Select(v => v.ToString("0.###"))));
        }
        break;
      default:
        Console.WriteLine("unknown xinput command " + args[2]);
        return 1;
    }
    return 0;
  }

  // "A+B+LT=0.8+LS=0,1+rumble=1": buttons held, triggers and sticks; "-" is a connected pad with nothing held.
  public static GamePadState PadState(string spec)
  {
    Vector2 ls = Vector2.Zero, rs = Vector2.Zero;
    float lt = 0f, rt = 0f;
    Buttons[] buttons = new Buttons[0];
    foreach (string part in spec.Split('+').Where(p => p != "-" && p != ""))
    {
      string[] kv = part.Split('=');
      float[] v = kv.Length > 1 ? kv[1].Split(',').Select(float.Parse).ToArray() : null;
      switch (kv[0])
      {
        case "LT": lt = v[0]; break;
        case "RT": rt = v[0]; break;
        case "LS": ls = new Vector2(v[0], v[1]); break;
        case "RS": rs = new Vector2(v[0], v[1]); break;
        case "rumble": Lib_XInput.HardRumble = Lib_XInput.SoftRumble = v[0]; break;
        default: buttons = buttons.Append(Enum.Parse<Buttons>(kv[0])).ToArray(); break;
      }
    }
    return new GamePadState(ls, rs, lt, rt, buttons);
  }
}
