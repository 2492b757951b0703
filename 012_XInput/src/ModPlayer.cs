/*
 * Runs gamepad handling before each player update. It initializes the controller first; a
 * connected controller then drives only the local player, and a disconnected one leaves the cursor
 * shown.
 */
using System;
using Terraria;

namespace XInput
{
    public class ModPlayer
    {
        public void PreUpdatePlayer(Terraria.Player player)
        {
			try
			{
                XInputControl.CheckInit();
				// Only control the active player
				if (XInputControl.controller.IsConnected) {
                    // Reference comparison with the entry at the local index skips every other
                    // player passed to this hook.
                    if (object.ReferenceEquals(player, Main.player[Main.myPlayer])) {
						// Main XInput logic
						XInputControl.Update();
                        XInputControl.Update_InventoryMenu();
                        XInputControl.UpdateAim();
					}
				} else {
                    XInputControl.ShowCursor();
                }
			} catch (Exception e) {
				Main.NewText("ModPlayer.PreUpdatePlayer(Player player) {} --> ERROR: \"" + e.Message + "\"", 255, 0, 0);
			}
        }
    }
}
