/*
 * Draws the save icon after the world is drawn and reloads configuration on both Initialize and
 * Load, all skipped in server mode or on a dedicated server.
 */
using Terraria;
using Microsoft.Xna.Framework.Graphics;

namespace AutoSavePlayer
{
	public class ModWorld
	{
		public void PostDraw(SpriteBatch spriteBatch)
		{
				if (Main.netMode < 2 && !Main.dedServ)
				{
					AutoSaveMod.DrawSaveIcon(spriteBatch);
				}
		}
		public void Initialize(int modID)
		{
			if (Main.netMode < 2 && !Main.dedServ)
				AutoSaveMod.LoadConfig();
		}
		public void Load()
		{
			if (Main.netMode < 2 && !Main.dedServ)
				AutoSaveMod.LoadConfig();
		}
	}
}
