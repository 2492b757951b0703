using System;
using System.Linq;
using AutoSavePlayer;
using Xunit;

public class AutoSaveTests
{
#if PART005
  private const string Part = "005_AutoSavePlayer";
#else
  private const string Part = "002_AutoSavePlayer";
#endif

  private static void Start(params string[] setup)
  {
    AutoSaveMod.SaveTime = TimeSpan.Zero;
    AutoSaveMod.ItemGrabTime = TimeSpan.Zero;
    AutoSaveMod.IsGrabbingItems = false;
    AutoSaveMod.WasInventoryOpen = false;
    AutoSaveMod.WasPressingSaveKey = false;
    AutoSaveMod.CurrentIconState = SaveIconState.FadeOut;
    AutoSaveMod.IconAlpha = 0f;
    AutoSaveMod.IconScale = 0f;
    AutoSaveMod.IconScaleDirection = 1;
    Hosted.Start(Part, typeof(AutoSaveMod), setup);
  }

  [Fact]
  public void SavesOnInventoryKeyDeathTimerAndPickUp()
  {
    Start("setting Config_TimerMinute 0", "setting Config_TimerSecond 1", "setting Config_SaveOnItemGrab True", "setting Config_ItemGrabInstantSaveRarity 3");
    Assert.Equal(1, Hosted.Saves(Hosted.Do("inventory open", "frame")));
    Assert.Equal(1, Hosted.Saves(Hosted.Do("inventory close", "frame")));
    Assert.Equal(1, Hosted.Saves(Hosted.Do("key Home", "frames 5")));
    Assert.Equal(1, Hosted.Saves(Hosted.Do("die", "frame")));
    Assert.Equal(1, Hosted.Saves(Hosted.Do("keyup Home", "pickup 3", "frame")));
    // 60 updates of 1/60 s fall a tick short of the one-second timer; the 61st saves.
    Assert.Equal(0, Hosted.Saves(Hosted.Do("frames 51")));
    Assert.Equal(1, Hosted.Saves(Hosted.Do("frame")));
    Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Terraria.Main.PlayerPath, "player1.plr")));
  }

  [Fact]
  public void EachSwitchOffStopsItsSave()
  {
    Start("setting Config_SaveOnTimer False", "setting Config_TimerMinute 0", "setting Config_TimerSecond 1", "setting Config_SaveOnInventory False",
      "setting Config_SaveOnKey False", "setting Config_SaveOnDeath False", "setting Config_SaveOnItemGrab False");
    Assert.Equal(0, Hosted.Saves(Hosted.Do("inventory open", "key Home", "pickup 9", "die", "frames 70")));
  }

  [Fact]
  public void NoSaveOnAServerOrForAnotherPlayersPickUp()
  {
    Start("setting Config_SaveOnItemGrab True");
    Assert.Equal(0, Hosted.Saves(Hosted.Do("pickup 5 1", "frame", "netmode 2", "inventory open", "die", "frame")));
  }

  [Fact]
  public void PickUpsBelowTheInstantRarityWaitForQuiet()
  {
    Start("setting Config_SaveOnItemGrab True", "setting Config_ItemGrabInstantSaveRarity 3", "setting Config_ItemGrabTimerMinute 0", "setting Config_ItemGrabTimerSecond 1");
    Assert.Equal(0, Hosted.Saves(Hosted.Do("pickup 1", "frames 40", "pickup 1", "frames 60")));
    Assert.Equal(1, Hosted.Saves(Hosted.Do("frame")));
    Assert.Equal(0, Hosted.Saves(Hosted.Do("frames 120")));
  }

  [Fact]
  public void IgnoredRaritiesDoNotStartTheDelayedSave()
  {
    Start("setting Config_SaveOnItemGrab True", "setting Config_ItemGrabInstant False", "setting Config_ItemGrabIgnoreSaveRarity 2", "setting Config_ItemGrabTimerMinute 0", "setting Config_ItemGrabTimerSecond 1");
    Assert.Equal(0, Hosted.Saves(Hosted.Do("pickup 2", "frames 100")));
    Assert.Equal(1, Hosted.Saves(Hosted.Do("pickup 3", "frames 61")));
    Start("setting Config_SaveOnItemGrab True", "setting Config_ItemGrabInstant False", "setting Config_ItemGrabIgnore False", "setting Config_ItemGrabTimerMinute 0", "setting Config_ItemGrabTimerSecond 1");
    Assert.Equal(1, Hosted.Saves(Hosted.Do("pickup 0", "frames 61")));
  }

  [Fact]
  public void IconFadesInStaysFadesOutAndPulses()
  {
    Start();
    string[] drawn = Hosted.Do("inventory open", "frame");
    Assert.Contains(drawn, l => l.StartsWith("frame 1: draw SaveIcon at (48,552) color {R:0 G:0 B:0 A:0}"));
    var states = new System.Collections.Generic.List<SaveIconState>();
    float maxAlpha = 0f;
    for (int i = 0; i < 200; i++)
    {
      Hosted.Do("frame");
      if (states.Count == 0 || states.Last() != AutoSaveMod.CurrentIconState) states.Add(AutoSaveMod.CurrentIconState);
      maxAlpha = Math.Max(maxAlpha, AutoSaveMod.IconAlpha);
    }
    Assert.Equal(new[] { SaveIconState.FadeIn, SaveIconState.Show, SaveIconState.FadeOut }, states);
    Assert.True(maxAlpha >= 1f && AutoSaveMod.IconAlpha <= 0f);
    // After 201 frames the scale has climbed just past 0.8 and turned back.
    Assert.Equal(-1, AutoSaveMod.IconScaleDirection);
    Assert.InRange(AutoSaveMod.IconScale, 0.7f, 0.81f);
  }
}
