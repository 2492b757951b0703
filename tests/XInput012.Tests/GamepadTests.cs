/*
 * Checks the 012 XInput mod, which lets a gamepad drive the menus, the player, the inventory
 * cursor and a choice of cursor modes. Start resets the static XInputControl and ModGeneric fields
 * the mod keeps between frames and gives the game a plain 14x14 cursor texture. It then boots the
 * host with a pad state, where "pad -" is a pad with nothing pressed and "nopad" is no pad.
 * Hosted.Do returns its log lines, so sounds show up as "frame N: sound Name". Hosted.MenuFocus
 * gives the focused menu entry after the given steps.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Terraria;
using XInput;
using Xunit;

public class GamepadTests
{
  private static Player Me { get { return Main.player[Main.myPlayer]; } }

  private static void Start(string pad = "pad -")
  {
    // Static state persists across tests in one process, so every field the mod reads is reset
    // before the host boots.
    XInputControl.NeedsInit = true;
    XInputControl.currentCursorState = XInputControl.queuedCursorState = XInputControl.previousCursorState = CursorState.Hidden;
    XInputControl.queueAlpha = 0f;
    XInputControl.menuMouseX = XInputControl.menuMouseY = XInputControl.smoothMenuMouseX = XInputControl.smoothMenuMouseY = 0f;
    XInputControl.oldMenuMouseX = XInputControl.oldMenuMouseY = XInputControl.aimX = XInputControl.aimY = 0f;
    ModGeneric.CurrentMenuSelection = ModGeneric.OldMenuSelection = 1;
    ModGeneric.oldMenuType = 0;
    Main.cursorTexture = new Microsoft.Xna.Framework.Graphics.Texture2D("Cursor", 14, 14);
    // The pad argument sets the gamepad state the host reports from the first frame.
    Hosted.Start("012_XInput", typeof(XInputControl), pad);
  }


  [Fact]
  public void MenuStickMovesOnePerPushWithWrapAndButtonsChoose()
  {
    Start();
    Assert.Equal(1, Hosted.MenuFocus("menu 0 4"));
    // A stick push moves focus and plays MenuTick on the frame it happens.
    Assert.Contains("frame 2: sound MenuTick", Hosted.Do("pad LS=0,-1", "menu 0 4"));
    Assert.Equal(2, Hosted.MenuFocus("menu 0 4"));
    // The stick has to return to rest before it moves focus again. With 4 entries, down from 3
    // wraps to 0, and up from 0 wraps back to 3.
    Assert.Equal(3, Hosted.MenuFocus("pad -", "menu 0 4", "pad LS=0,-1", "menu 0 4"));
    Assert.Equal(0, Hosted.MenuFocus("pad -", "menu 0 4", "pad LS=0,-1", "menu 0 4"));
    Assert.Equal(3, Hosted.MenuFocus("pad LS=0,1", "menu 0 4"));
    Hosted.Do("pad A", "menu 0 4");
    // A chooses the focused entry 3, and B sets selectedMenu to -1.
    Assert.Equal(3, Config.mainInstance.selectedMenu);
    Hosted.Do("pad B", "menu 0 4");
    Assert.Equal(-1, Config.mainInstance.selectedMenu);
    Assert.Equal(0, Hosted.MenuFocus("pad -", "menu 2 5"));
    Hosted.Do("pad B+X", "menu 2 5");
    // On menu type 2 with 5 entries, B+X together give selectedMenu 4 and selectedMenu2 0.
    Assert.Equal((4, 0), (Config.mainInstance.selectedMenu, Config.mainInstance.selectedMenu2));
    // With a pad present this returns false. The no-pad test expects true from the same call.
    Assert.False((bool)Config.RunGlobal("ModGeneric", "OverrideMenuSelection", -1, 5, Config.mainInstance));
  }

  [Fact]
  public void PadDrivesThePlayer()
  {
    Start();
    // One pad state presses the stick, A, the stick click and the left trigger together. moveSpeed
    // takes the stick's horizontal strength of 0.6.
    Hosted.Do("item 0 Wooden Sword", "item 2 Space Gun", "pad LS=-0.6,0.7+A+LeftStick+LT=0.8", "frame");
    Assert.True(Me.controlJump && Me.controlHook && Me.controlUseTile && Me.controlLeft && Me.controlUp);
    Assert.Equal(0.6f, Me.moveSpeed, 3);
    Hosted.Do("pad Start", "frame");
    Assert.True(Main.playerInventory);
    // Back closes the inventory and throws nothing.
    Hosted.Do("pad Back", "frame");
    Assert.True(!Main.playerInventory && !Me.controlThrow);
    Hosted.Do("pad B", "frame");
    // B uses the gun at index 2 and starts its animation at 19.
    Assert.Equal((2, 19), (Me.selectedItem, Me.itemAnimation));
    Hosted.Do("pad RT=0.9", "frame");
    Assert.True(Me.controlUseItem);
    // Each DPad step needs a release frame between presses. Left then right from index 2 returns
    // to 2.
    Hosted.Do("pad -", "frame", "pad DPadLeft", "frame", "pad -", "frame", "pad DPadRight", "frame");
    Assert.Equal(2, Me.selectedItem);
    Me.selectedItem = 0;
    Hosted.Do("pad -", "frame", "pad DPadLeft", "frame");
    // Left from index 0 wraps to 9, and right from 9 wraps back to 0.
    Assert.Equal(9, Me.selectedItem);
    Hosted.Do("pad -", "frame", "pad DPadRight", "frame");
    Assert.Equal(0, Me.selectedItem);
  }

  [Fact]
  public void CursorPickerChoosesAModeThatPlacesTheMouse()
  {
    Start();
    Hosted.Do("frame");
    // Hidden: 8 px beyond the side the player faces, at mid-height.
    Assert.Equal(((int)Me.ScreenPosition.X + Me.width + 8, (int)Me.ScreenPosition.Y + Me.height / 2), (Main.mouseX, Main.mouseY));
    // Clicking the right stick opens the mode picker, and its fade alpha starts rising.
    Assert.Contains("frame 2: sound MenuOpen", Hosted.Do("pad RightStick", "frames 3"));
    Assert.True(XInputControl.queueAlpha > 0.05f);
    // The picker queue is drawn at (400,450).
    Assert.Contains(Config.mainInstance.spriteBatch.Drawn, d => d.StartsWith("draw CursorQueue_Queue at (400,450)"));
    // A stick push inside the picker ticks to another mode, and releasing closes the picker on
    // Aim.
    Assert.Contains("frame 5: sound MenuTick", Hosted.Do("pad RS=-1,0", "frame"));
    Assert.Contains("frame 6: sound MenuClose", Hosted.Do("pad -", "frame"));
    Assert.Equal(CursorState.Aim, XInputControl.currentCursorState);
    // Aim: along the stick's angle at twice the reach; straight down from the player's centre.
    Hosted.Do("pad RS=0,-1", "frames 20");
    Assert.Equal(((int)Me.ScreenPosition.X + Me.width / 2, (int)Me.ScreenPosition.Y + Me.height / 2 + 2 * 16 * Player.tileRangeY), (Main.mouseX, Main.mouseY));
    Assert.Contains(Config.mainInstance.spriteBatch.Drawn, d => d.StartsWith("draw mouseAim"));
    // A gun aims along the stick too: straight up.
    Hosted.Do("item 1 Space Gun", "select 1", "pad RS=0,1", "frames 40");
    Assert.Equal(((int)Me.ScreenPosition.X + Me.width / 2, (int)Me.ScreenPosition.Y + Me.height / 2 - 2 * 16 * Player.tileRangeY), (Main.mouseX, Main.mouseY));

    // Modes are set directly here so each one's mouse placement is tested on its own.
    XInputControl.currentCursorState = CursorState.Precise;
    Hosted.Do("pad RS=1,-1", "frames 60");
    // Precise mode stops at the reach box around the screen point (400,300). A full push down and
    // right ends 16*tileRangeX pixels right and 16*tileRangeY pixels down.
    Assert.Equal((400 + 16 * Player.tileRangeX, 300 + 16 * Player.tileRangeY), (Main.mouseX, Main.mouseY));
    Assert.Contains(Config.mainInstance.spriteBatch.Drawn, d => d.StartsWith("draw mousePrecise"));
    XInputControl.currentCursorState = CursorState.Free;
    Hosted.Do("pad RS=1,1", "frames 200");
    // Free mode keeps moving for 200 frames and stops 4 px inside the top-right corner. The cursor
    // sprite is drawn there, at (796,4).
    Assert.Equal((Main.screenWidth - 4, 4), (Main.mouseX, Main.mouseY));
    Assert.Contains(Config.mainInstance.spriteBatch.Drawn, d => d.StartsWith("draw CursorFree at (796,4)"));
  }

  [Fact]
  public void InventoryCursorAcceleratesAndClicks()
  {
    Start();
    // Five frames of holding get the menu cursor moving, and then each frame moves it further than
    // the one before.
    Hosted.Do("pad Start", "frame", "pad LS=1,0", "frames 5");
    float x0 = XInputControl.menuMouseX;
    Hosted.Do("frame");
    float x1 = XInputControl.menuMouseX;
    Hosted.Do("frame");
    Assert.True(XInputControl.menuMouseX - x1 > x1 - x0 && x1 > x0);
    // In the inventory, A is a left click, X a right click, and Start closes it.
    Hosted.Do("pad A", "frame");
    Assert.True(Main.mouseLeft && !Main.mouseRight);
    Hosted.Do("pad X", "frame");
    Assert.True(Main.mouseRight && !Main.mouseLeft);
    Hosted.Do("pad Start", "frame");
    Assert.False(Main.playerInventory);
  }

  [Fact]
  public void HotbarSlotsGetTheirButtonIcons()
  {
    Start();
    Hosted.Do("frame");
    // The icon rectangles are set on the first frame.
    Assert.Equal(new Rectangle(62, 62, 20, 20), ModWorld.RectX);
    Assert.Equal(new Rectangle(107, 51, 15, 15), ModWorld.RectY);
    // The first five draws are the hotbar icons for X, Y, B, LB and RB, in that order.
    Assert.Equal(new[] { "xbcX", "xbcY", "xbcB", "xbcLB", "xbcRB" }, Config.mainInstance.spriteBatch.Drawn.Take(5).Select(d => d.Split(' ')[1]));
  }

  [Fact]
  public void WithoutAPadTheGameKeepsItsInput()
  {
    Start("nopad");
    Assert.True((bool)Config.RunGlobal("ModGeneric", "OverrideMenuSelection", -1, 5, Config.mainInstance));
    Hosted.Do("left down", "pad A", "frame");
    // Without a pad the cursor texture is untouched, A does not jump, the held left mouse still
    // uses the item, and the mod draws nothing.
    Assert.Equal("Cursor", Main.cursorTexture.Name);
    Assert.False(Me.controlJump);
    Assert.True(Me.controlUseItem);
    Assert.Empty(Config.mainInstance.spriteBatch.Drawn);
  }
}
