/*
 * On a client, sets both rumble motors to full strength when a tile is placed or removed; the
 * constructor does nothing with its tile.
 */
using Terraria;

namespace XInputMod
{
	public class Global_Tile
	{
        public Global_Tile(Tile tile)
        {
        }
        /// <summary>
        /// Only the client check affects the result; the coordinates and player are never read.
        /// </summary>
        private void PlaceTile(int x, int y)
        {
            if (XInput.IsClient)
            {
                XInput.HardRumble = 1.0F;
                XInput.SoftRumble = 1.0F;
            }
        }
        private void KillTile(int x, int y, Player player)
        {
            if (XInput.IsClient)
            {
                XInput.HardRumble = 1.0F;
                XInput.SoftRumble = 1.0F;
            }
        }
	}
}
