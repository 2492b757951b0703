/*
 * Exercises Lib_XInput's settings file, bindings, stick and button reading and rumble, and the
 * Lib_IniFile reader beneath them. The constructor points XInputConfig.FilePath into a fresh
 * random temp folder, so each test starts with no config file. SaveDefaultSettings writes every
 * section. LoadSettings reads them into the Controls, ControlSticks and Settings dictionaries. Pad
 * feeds one gamepad state through SetOldController and UpdateController, as a game frame would.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XInputMod;
using Xunit;

public class LibXInputTests
{
  public LibXInputTests()
  {
    // xUnit builds a new instance for each test, so every test gets its own path. The folder is
    // not created here.
    XInputConfig.FilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "XInput_Config.ini");
  }

  private static string[] Lines()
  {
    return File.ReadAllLines(XInputConfig.FilePath);
  }

  private static void Pad(Vector2 left, float leftTrigger, params Buttons[] buttons)
  {
    GamePad.SetState(PlayerIndex.One, new GamePadState(left, Vector2.Zero, leftTrigger, 0f, buttons));
    // The current state is stored as the old one before the new one is read, which is what lets
    // the newly-pressed checks compare two frames.
    Lib_XInput.SetOldController();
    Lib_XInput.UpdateController(false);
  }

  [Fact]
  public void SaveDefaultSettingsWritesEverySection()
  {
    Lib_XInput.SaveDefaultSettings();
    string[] lines = Lines();
    Assert.Equal(new[] { "[Config]", "[Controls]", "[ControlSticks]" }, lines.Where(l => l.StartsWith("[")));
    // Key names come back in the GameControl enum's declaration order.
    Assert.Equal(Enum.GetNames(typeof(GameControl)), XInputConfig.GetIni().GetKeyNames("Controls"));
    Assert.Equal(Enum.GetNames(typeof(GameControlStick)).Length, XInputConfig.GetIni().GetKeyNames("ControlSticks").Length);
    Assert.Contains("Inventory=Back, Start", lines);
    // The expected line is built with the same float formatting the writer uses.
    Assert.Contains("IconCycle_Delay=" + 2.5f, lines);
  }

  [Fact]
  public void LoadSettingsSkipsUnknownNamesDefaultsTheMissingAndWritesTheRestBack()
  {
    Lib_XInput.SaveDefaultSettings();
    // The spaced list is parsed and written back as "B, Start". Banana names no button, Dance is
    // not a GameControl, and Middle is not a stick.
    XInputConfig.Set("Controls", "Jump", "B , Start");
    XInputConfig.Set("Controls", "Inventory", "Banana");
    XInputConfig.Set("Controls", "Dance", "A");
    XInputConfig.Set("ControlSticks", "MoveCursor", "Middle");
    XInputConfig.Set("Config", "IconCycle_FadeLength", "slow");
    // Removing the EnableRumble line tests how a missing setting is loaded.
    File.WriteAllLines(XInputConfig.FilePath, Lines().Where(l => !l.StartsWith("EnableRumble")));
    Lib_XInput.LoadSettings();
    Assert.Equal(new[] { Control.B, Control.Start }, Lib_XInput.Controls[GameControl.Jump]);
    // A binding with no valid button falls back to that control's default, Back and Start.
    Assert.Equal(new[] { Control.Back, Control.Start }, Lib_XInput.Controls[GameControl.Inventory]);
    // The unknown Dance key adds no entry.
    Assert.Equal(Enum.GetNames(typeof(GameControl)).Length, Lib_XInput.Controls.Count);
    // An unknown stick name drops the entry rather than defaulting it, while the other sticks keep
    // theirs.
    Assert.False(Lib_XInput.ControlSticks.ContainsKey(GameControlStick.MoveCursor));
    Assert.Equal(ControlStick.Left, Lib_XInput.ControlSticks[GameControlStick.MovePlayer]);
    Assert.Contains("Jump=B, Start", Lines());
    // The missing EnableRumble setting comes back as its default, True.
    Assert.Equal("True", Lib_XInput.Settings[Setting.EnableRumble]);
  }

  [Fact]
  public void ControlsAreHeldPressedAndRumbleDecays()
  {
    Lib_XInput.SaveDefaultSettings();
    Lib_XInput.LoadSettings();
    // The stick drives MovePlayer, A is Jump, and the left trigger is Use_Alt. A trigger of 0.5
    // does not press Use_Alt, but 0.6 does.
    Pad(new Vector2(0.5f, -1f), 0.5f, Buttons.A);
    // On the first frame Jump counts as both held and newly pressed.
    Assert.True(Lib_XInput.GetControl(GameControl.Jump) && Lib_XInput.GetControl(GameControl.Jump, true));
    Assert.False(Lib_XInput.GetControl(GameControl.Use_Alt));
    Assert.Equal(new Vector2(0.5f, -1f), Lib_XInput.GetStick(GameControlStick.MovePlayer));
    Pad(Vector2.Zero, 0.6f, Buttons.A);
    // Holding A into a second frame counts as held but not newly pressed.
    Assert.True(Lib_XInput.GetControl(GameControl.Jump) && !Lib_XInput.GetControl(GameControl.Jump, true));
    Assert.True(Lib_XInput.GetControl(GameControl.Use_Alt, true));

    Lib_XInput.HardRumble = 2f;
    Lib_XInput.SoftRumble = 0.5f;
    Pad(Vector2.Zero, 0f);
    // A hard value of 2 is sent clamped to 1, and the soft value 0.5 is sent as is.
    Assert.Equal(new[] { 1f, 0.5f }, GamePad.Vibration[0]);
    Pad(Vector2.Zero, 0f);
    // By the next frame the hard motor has decayed to 0.965.
    Assert.Equal(0.965f, GamePad.Vibration[0][0], 3);
    Lib_XInput.Settings[Setting.EnableRumble] = "False";
    Pad(Vector2.Zero, 0f);
    // With rumble disabled both motors get 0.
    Assert.Equal(new[] { 0f, 0f }, GamePad.Vibration[0]);
  }

  [Fact]
  public void NamesAnswerForEveryMemberAndUnknownKeys()
  {
    foreach (string key in Enum.GetNames(typeof(Setting)))
    {
      // Every Setting name has a real label and a type, and every control below has a name and a
      // description.
      Assert.NotEqual("'" + key + "'", Lib_XInput.GetSettingName(key));
      Assert.NotEqual(SettingType.None, Lib_XInput.GetSettingType(key));
    }
    foreach (GameControl gc in Enum.GetValues(typeof(GameControl)))
    {
      Assert.NotEqual("", Lib_XInput.GetGameControlName(gc));
      Assert.NotEqual("", Lib_XInput.GetGameControlDescription(gc));
    }
    Assert.All(Enum.GetValues(typeof(Control)).Cast<Control>(), c => Assert.NotEqual("???", Lib_XInput.GetControlName(c)));
    // Unknown keys get fallbacks: the quoted key as the name, an "Invalid Setting" text, and "???"
    // for control value 0.
    Assert.Equal("'Nope'", Lib_XInput.GetSettingName("Nope"));
    Assert.Equal("Invalid Setting.\nDefault: ?", Lib_XInput.GetSettingDescription("Nope"));
    Assert.Equal("???", Lib_XInput.GetControlName((Control)0));
    Assert.Equal(new double[] { 0, 5, 0.5 }, Lib_XInput.GetSettingSliderValues(Setting.IconCycle_Delay));
    // A setting that is not a slider reports 'Error' units.
    Assert.Equal("'Error'(s)", Lib_XInput.GetSettingSliderUnits(Setting.EnableRumble));
  }

  [Fact]
  public void IniFileRules()
  {
    Lib_IniFile ini = new Lib_IniFile(XInputConfig.FilePath);
    // Before the file exists, reads return the default and no key names.
    Assert.Equal("d", ini.GetString("Config", "Key", "d"));
    Assert.Empty(ini.GetKeyNames("Config"));
    Directory.CreateDirectory(Path.GetDirectoryName(XInputConfig.FilePath));
    File.WriteAllLines(XInputConfig.FilePath, new[] { "[A]", "zeta = 1", "Alpha=", "[B]", "k=2" });
    // Key names keep their file order and are trimmed around '='. An empty value falls back to the
    // default.
    Assert.Equal(new[] { "zeta", "Alpha" }, ini.GetKeyNames("A"));
    Assert.Equal("d", ini.GetString("A", "Alpha", "d"));
    Assert.Empty(ini.GetKeyNames("C"));
    // Set rewrites an existing key in place, appends a new key at the end of its section, and
    // appends a missing section at the end of the file.
    ini.Set("A", "zeta", "3");
    ini.Set("A", "new", "4");
    ini.Set("C", "c", "5");
    Assert.Equal(new[] { "[A]", "zeta=3", "Alpha=", "new=4", "[B]", "k=2", "[C]", "c=5" }, Lines());
  }
}
