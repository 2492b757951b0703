using System.IO;
using Terraria;
using XInputMod;

// Starts 009 through the host with its config file in a fresh folder and its own state as at a game's start.
public static class Mod009
{
  public static Player Me { get { return Main.player[Main.myPlayer]; } }

  // The config file as the first start writes it, with these [Controls] bindings changed ("Jump=B").
  public static void DefaultFile(params string[] controls)
  {
    XInputConfig.FilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "XInput_Config.ini");
    XInputConfig.SaveDefaultFile();
    foreach (string c in controls) XInputConfig.Set("Controls", c.Split('=')[0], c.Split('=')[1]);
  }

  public static void Start(string pad = "pad -")
  {
    XInput.NeedsInit = true;
    XInput.IsUsingController = true;
    XInput.currentCursorState = XInput.queuedCursorState = XInput.previousCursorState = XInput.oldQueuedCursorState = CursorState.Hidden;
    XInput.queueAlpha = XInput.HardRumble = XInput.SoftRumble = 0f;
    XInput.menuMouseX = XInput.menuMouseY = XInput.smoothMenuMouseX = XInput.smoothMenuMouseY = XInput.oldMenuMouseX = XInput.oldMenuMouseY = 0f;
    XInput.MainMenuDeleteConfigMode = XInput.UsingNearestChest = false;
    ModGeneric.CurrentMenuSelection = ModGeneric.OldMenuSelection = 1;
    ModGeneric.oldMenuType = 0;
    Main.cursorTexture = new Microsoft.Xna.Framework.Graphics.Texture2D("Cursor", 14, 14);
    Main.logoTexture = new Microsoft.Xna.Framework.Graphics.Texture2D("Logo", 486, 142);
    Main.npcChatText = "";
    Main.npcShop = Main.numAvailableRecipes = 0;
    Main.editSign = Main.gamePaused = false;
    Hosted.Start("009_XInputMod", typeof(XInput), pad);
  }
}
