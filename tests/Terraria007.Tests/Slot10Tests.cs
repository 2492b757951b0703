/*
 * Boots the 007 mod in the hosted game and checks how a right mouse press borrows hotbar index 9
 * for one use and then goes back. Start clears every tile to type 0, puts a sword at index 0 and a
 * gun at index 9, and places the mouse. The tests then feed scripted input frames through
 * Hosted.Do and read the local player. The later tests set up each case where the right click must
 * stay with the game: a usable tile, a talking NPC, an item already in use, an empty slot, and
 * tiles that mods mark usable.
 */
using Terraria;
using Xunit;

namespace Terraria
{
  // A loaded tile class with UseTile, as a content mod would define it.
  public class Test_BenchTile
  {
    /// <summary>
    /// Only the presence of a method named UseTile matters. The body stays empty because the test
    /// checks only that tile 150 counts as usable once this assembly is mapped to it.
    /// </summary>
    public void UseTile(Player player, int i, int j) { }
  }
}

public class Slot10Tests
{
  private static Player Me { get { return Main.player[Main.myPlayer]; } }

  private static void Start()
  {
    Hosted.Start("007_Terraria", typeof(ModPlayer));
    for (int i = 0; i < Main.maxTilesX; i++)
    {
      // With every tile cleared, nothing under the cursor counts as usable until a test places a
      // tile itself.
      for (int j = 0; j < Main.maxTilesY; j++) Main.tile[i, j].type = 0;
    }
    // The mouse position puts the cursor near the player, so the placed tiles are within reach.
    Hosted.Do("item 0 Wooden Sword", "item 9 Space Gun", "mouse 398 287");
  }

  [Fact]
  public void RightMouseUsesSlot10ThenReturns()
  {
    Start();
    Hosted.Do("select 2", "right down", "frame");
    Assert.Equal(9, Me.selectedItem);
    // 19 is the gun's animation counter after its first frame of use.
    Assert.Equal(19, Me.itemAnimation);
    Hosted.Do("frames 20");
    // Counts the active projectiles: after 20 more frames the gun has fired twice.
    Assert.Equal(2, Main.projectile.Length - System.Array.FindAll(Main.projectile, p => !p.active).Length);
    Hosted.Do("right up", "frames 40");
    // Once the button is released and the use has run out, the slot chosen before, index 2, is
    // selected again.
    Assert.Equal(2, Me.selectedItem);
  }

  [Fact]
  public void FromSlot10ItReturnsToSlot1()
  {
    Start();
    Hosted.Do("select 9", "right down", "frame", "right up", "frames 40");
    // When index 9 was already selected there is no other slot to return to, so the selection ends
    // at index 0.
    Assert.Equal(0, Me.selectedItem);
  }

  [Fact]
  public void UsableTileTalkingNpcEmptySlotOrItemInUseAreLeftToTheGame()
  {
    Start();
    // Tile type 21 under the cursor is usable, so the right click is left to the game and index 0
    // stays selected.
    Hosted.Do("tile 100 50 21", "right down", "frame", "right up", "frame");
    Assert.Equal(0, Me.selectedItem);
    Hosted.Do("tile 100 50 0", "npc 17 1600 800", "right down", "frame", "right up", "frame");
    Assert.Equal(0, Me.selectedItem);
    Main.npc[0].active = false;
    // Holding left keeps the sword in use, so the right press that follows does not switch slots.
    Hosted.Do("left down", "frame", "right down", "frame", "right up", "left up", "frame");
    Assert.Equal(0, Me.selectedItem);
    // With index 9 emptied there is nothing to borrow. The 30 frames let the earlier swing finish
    // first.
    Me.inventory[9] = new Item();
    Hosted.Do("frames 30", "right down", "frame", "right up", "frame");
    Assert.Equal(0, Me.selectedItem);
  }

  [Fact]
  public void TileOutOfReachOrATalkingNpcsOtherTypeDoesNotBlock()
  {
    Start();
    // NPC type 16 does not block, and the tile at 75,50 is beyond reach from the moved mouse, so
    // index 9 is still used.
    Hosted.Do("npc 16 1600 800", "mouse 1208 808", "tile 75 50 21", "right down", "frame");
    Assert.Equal(9, Me.selectedItem);
  }

  [Fact]
  public void ModTilesWithUseTileCountAsUsable()
  {
    Start();
    Main.tileName[150] = "Test Bench";
    // Mapping tile 150 to this test assembly and rerunning Initialize lets the mod find
    // Test_BenchTile.UseTile. That tile then blocks index 9 like a usable game tile.
    Config.tileDefs.assemblyByType[150] = typeof(Test_BenchTile).Assembly;
    Config.RunGlobal("ModPlayer", "Initialize");
    Hosted.Do("tile 100 50 150", "right down", "frame");
    Assert.Equal(0, Me.selectedItem);
  }

  [Fact]
  public void PickingSlot10ByHandJumpsAway()
  {
    Start();
    Hosted.Do("frame", "select 9", "frame");
    // Picking index 9 by hand moves the selection away again: from index 0 it goes to 8, and from
    // index 3 it goes to 0.
    Assert.Equal(8, Me.selectedItem);
    Hosted.Do("select 3", "frame", "select 9", "frame");
    Assert.Equal(0, Me.selectedItem);
  }
}
