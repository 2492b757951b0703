/*
 * Drives the 003 save mod through the hosted game. The first frame saves with a chat line naming
 * the player, the file and the cause, and the timer saves after 2447 quiet frames. An item change
 * or a newly loaded player saves again, and another player index or a server never saves.
 */
using System.Linq;
using AutoSavePlayer;
using Xunit;

public class AutoSave003Tests
{
  private static void Start()
  {
    // The mod keeps these in statics, so each test clears them before hosting.
    ModPlayer.SaveTime = 0;
    ModPlayer.OldPlayer = new Terraria.Player(false);
    Hosted.Start("003_AutoSavePlayer", typeof(ModPlayer));
  }

  [Fact]
  public void SavesWithAChatLineOnAnInventoryChangeAndOnTheTimer()
  {
    Start();
    string[] first = Hosted.Do("frame");
    Assert.Contains(first, l => l.EndsWith("chat: Player 'Example' has been saved to \"" + System.IO.Path.Combine(Terraria.Main.PlayerPath, "player1.plr") + "\" (Inventory Change)"));
    Assert.Equal(0, Hosted.Saves(Hosted.Do("frames 2447")));
    Assert.Contains(Hosted.Do("frame"), l => l.EndsWith("(Timer)"));
    Assert.Contains(Hosted.Do("item 3 Wooden Sword", "frame"), l => l.EndsWith("(Inventory Change)"));
    Assert.Equal(0, Hosted.Saves(Hosted.Do("frame")));
    Assert.Contains(Hosted.Do("loadplayer Other", "frame"), l => l.Contains("'Other'") && l.EndsWith("(Inventory Change)"));
  }

  [Fact]
  public void NeverSavesForAnotherPlayerOrOnAServer()
  {
    Start();
    Hosted.Do("frame");
    Assert.Equal(0, Hosted.Saves(Hosted.Do("player 1", "netmode 2", "loadplayer Other", "frames 3000")));
  }
}
