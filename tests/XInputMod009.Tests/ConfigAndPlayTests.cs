/*
 * Boots the 009 XInput mod in the host and checks its config file on start-up and its effects in
 * play. DefaultFile and Start come from Mod009. Judging by use, DefaultFile writes the current
 * default config with the given key=value lines applied, and Start boots on whatever file is at
 * XInputConfig.FilePath. The INI section's VERSION decides whether a file is kept or replaced, and
 * start-up messages are read back from Host.Output.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Terraria;
using XInputMod;
using Xunit;
using static Mod009;

public class ConfigAndPlayTests
{
  [Fact]
  public void FirstStartWritesTheDefaultFileAndSetsUpOnIt()
  {
    // A fresh path with no file takes the first-run branch.
    XInputConfig.FilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "XInput_Config.ini");
    Start();
    // Each output line carries a prefix up to its first colon and may carry "message: ". Both are
    // stripped before matching.
    Assert.Contains("The structure of XInput: Total Conversion configuration files has changed. :D", Host.Output.Select(l => l.Substring(l.IndexOf(':') + 2).Replace("message: ", "")));
    Assert.Equal("1.5", XInputConfig.GetString("INI", "VERSION", ""));
    Assert.Equal("A", XInputConfig.GetString("Controls", "Jump", ""));
    Assert.DoesNotContain(Host.Output, l => l.Contains("error in"));
    Hosted.Do("pad A", "frame");
    Assert.True(Me.controlJump);
    // With the pad removed, a key press and a menu frame bring back the game's own logo.
    Hosted.Do("nopad", "key A", "menu 0 4");
    Assert.Equal("Logo", Main.logoTexture.Name);
  }

  [Fact]
  public void AnotherVersionIsReplacedAndEditedBindingsAreObeyed()
  {
    DefaultFile("Jump=B");
    // A file of version 1.4 is replaced on start, so Jump reverts from B to A.
    XInputConfig.Set("INI", "VERSION", "1.4");
    Start();
    Assert.Equal("A", XInputConfig.GetString("Controls", "Jump", ""));
    Assert.Contains(Host.Output, l => l.EndsWith("Any previous settings have been replaced with defaults, sorry. D:"));

    // A binding that names no button gets the control's default; a missing setting takes its default.
    DefaultFile("Jump=B", "Grapple=Banana");
    // Removing the EnableRumble line checks that a missing setting is loaded from its default
    // without error.
    File.WriteAllLines(XInputConfig.FilePath, File.ReadAllLines(XInputConfig.FilePath).Where(l => !l.StartsWith("EnableRumble")));
    Start();
    // Grapple's default binding is the stick click LS.
    Assert.Equal(new[] { Control.LS }, XInput.Controls[GameControl.Grapple]);
    Hosted.Do("pad B+LeftStick", "frame");
    Assert.True(Me.controlJump && Me.controlHook);
    Assert.DoesNotContain(Host.Output, l => l.Contains("error in"));
    Hosted.Do("pad A", "frame");
    // With Jump moved to B, A no longer jumps.
    Assert.False(Me.controlJump);
  }

  [Fact]
  public void PadActivityMakesThePadTheDeviceAndKeysOrMouseTheKeyboard()
  {
    DefaultFile();
    Start();
    Hosted.Do("pad A", "frame");
    // Any pad input hides the mouse by switching to the blank cursor texture.
    Assert.Equal("blank", Main.cursorTexture.Name);
    Hosted.Do("pad -", "key A", "frame");
    // A key press switches back to the keyboard and its cursor.
    Assert.False(XInput.IsUsingController);
    Assert.Equal("Cursor", Main.cursorTexture.Name);
    Hosted.Do("keyup A", "frame", "pad LS=0.5,0", "frame");
    // A stick push counts as pad input, and a mouse move switches back again.
    Assert.True(XInput.IsUsingController);
    Hosted.Do("pad -", "frame", "mouse 10 10", "frame");
    Assert.False(XInput.IsUsingController);
  }

  [Fact]
  public void BoundControlsDoTheirActions()
  {
    DefaultFile("Drop=Y", "QuickMana=DPad_Up", "QuickBuff=RB");
    Start();
    Me.statLife = 10;
    Me.statMana = 1;
    // The stick, stick click and Y give movement, grapple and throw. In that same frame the bound
    // buttons restore life to 100 and mana to 20 and add a buff in the first slot.
    Hosted.Do("item 0 Wooden Sword", "pad LS=1,0+LeftStick+Y+DPadDown+DPadUp+RightShoulder", "frame");
    Assert.True(Me.controlRight && Me.controlHook && Me.controlThrow);
    Assert.Equal((100, 20, 1), (Me.statLife, Me.statMana, Me.buffType[0]));
    Hosted.Do("pad RT=1", "frame");
    // The right trigger clicks left and uses the item. The left trigger clicks right and releases
    // the left button.
    Assert.True(Main.mouseLeft && Me.controlUseItem);
    Hosted.Do("pad LT=1", "frame");
    Assert.True(Main.mouseRight && !Main.mouseLeft);
  }

  [Fact]
  public void CursorModesPlaceTheMouseAndTileTarget()
  {
    DefaultFile();
    Start();
    Hosted.Do("frame");
    Assert.Equal(CursorState.Hidden, XInput.currentCursorState);
    Assert.Contains("frame 2: sound MenuOpen", Hosted.Do("pad RightStick", "frame"));
    // Pushing right in the open picker and then releasing chooses Precise.
    Hosted.Do("pad RS=1,0", "frame", "pad -", "frame");
    Assert.Equal(CursorState.Precise, XInput.currentCursorState);
    Hosted.Do("pad RS=1,-1", "frames 80");
    // The tile target is the tile under the mouse in world pixels, divided by the 16-pixel tile
    // size.
    Assert.Equal((Player.tileTargetX, Player.tileTargetY), ((int)((Main.mouseX + Main.screenPosition.X) / 16), (int)((Main.mouseY + Main.screenPosition.Y) / 16)));
    // Precise mode keeps the mouse right of the centre at 400 but within tileRangeX+1 tiles.
    Assert.True(Main.mouseX > 400 && Main.mouseX <= 400 + 16 * (Player.tileRangeX + 1));
    Assert.Contains(Config.mainInstance.spriteBatch.Drawn, d => d.StartsWith("draw mousePrecise"));
    XInput.currentCursorState = CursorState.Free;
    Hosted.Do("pad RS=-1,1", "frames 200");
    // Free mode pushed up-left stops 4 px inside the top-left corner.
    Assert.Equal((4, 4), (Main.mouseX, Main.mouseY));
  }

  [Fact]
  public void HotbarStepsWithWrapAndShowsTheBoundButtons()
  {
    DefaultFile();
    Start();
    Hosted.Do("pad DPadLeft", "frame");
    // Left from index 0 wraps to 9, and right wraps back to 0.
    Assert.Equal(9, Me.selectedItem);
    Hosted.Do("pad -", "frame", "pad DPadRight", "frame");
    Assert.Equal(0, Me.selectedItem);
    Hosted.Do("pad LeftShoulder", "frame");
    // The left shoulder selects index 3 directly.
    Assert.Equal(3, Me.selectedItem);
    Assert.True(Config.mainInstance.spriteBatch.Drawn.Count(d => d.StartsWith("draw ControllerButtons")) >= 5);
  }

  [Fact]
  public void RumbleOnHurtHitsAndShotsDecaysAndStops()
  {
    DefaultFile();
    Start();
    Hosted.Do("hurt 25");
    // A hit of 25 sets hard rumble to 0.5 and soft rumble to 1.25.
    Assert.Equal((0.5f, 1.25f), (XInput.HardRumble, XInput.SoftRumble));
    Hosted.Do("frame");
    // The soft motor's value decays from frame to frame but stays above 0.
    float sent = GamePad.Vibration[0][1];
    Hosted.Do("frame");
    Assert.True(GamePad.Vibration[0][1] < sent && GamePad.Vibration[0][1] > 0f);
    Hosted.Do("die");
    // Death stops soft rumble. A hit on an NPC then sets it to 1, and firing the gun sets it to
    // 0.5.
    Assert.Equal(0f, XInput.SoftRumble);
    Hosted.Do("npc 1 0 0", "hitnpc");
    Assert.Equal(1f, XInput.SoftRumble);
    XInput.SoftRumble = 0f;
    Hosted.Do("item 0 Space Gun", "pad RT=1", "frame");
    Assert.Equal(0.5f, XInput.SoftRumble);
    XInput.Settings[Setting.EnableRumble] = "False";
    Hosted.Do("hurt 40", "frame");
    // With rumble disabled, even a new hurt sends 0 to both motors.
    Assert.Equal(new[] { 0f, 0f }, GamePad.Vibration[0]);
  }
}
