/*
 * Wraps one projectile and, on a client, refreshes controller state while the projectile is
 * initialized. With a controller in use, a projectile owned by the local player with aiStyle 1
 * sets a half-strength soft rumble; without a controller, the cursor is shown instead.
 */
using System;
using Terraria;

namespace XInputMod
{
	public class Global_Projectile
	{
		public Projectile projectile;

        public Global_Projectile(Projectile _projectile)
        {
            projectile = _projectile;
        }

        public void Initialize()
        {
            if (XInput.IsClient)
            {
                XInput.CheckInit();
                XInput.UpdateController(false, false);
                if (XInput.IsUsingController)
                {
                    // Any exception here is shown to the player as red chat text rather than
                    // propagating out of initialization.
                    try
                    {
                        // Only the local player's own projectiles cause rumble, so other players'
                        // shots stay silent.
                        if (projectile.owner == Main.myPlayer)
                        {
                            if (projectile.aiStyle == 1)
                            {
                                XInput.SoftRumble = 0.5F;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Main.NewText("Error in Projectile.Initialize() -> '" + e.Message + "' [Please report!]", 255, 0, 0);
                    }
                }
                else
                {
                    XInput.ShowCursor();
                }
            }
        }
        
	}
}
