using Microsoft.Xna.Framework;

namespace Terraria
{
    public partial class ModPlayer
    {
        // The tile under the mouse, as canUse computes it.
        private static Point mouseTile()
        {
            return new Point((int)((Main.mouseX + Main.screenPosition.X) / 16f), (int)((Main.mouseY + Main.screenPosition.Y) / 16f));
        }

        /// <summary>
        /// Whether the tile under the mouse lies within the player's reach: the tiles the player covers, widened by
        /// the tile range on each side plus the player's block range.
        /// </summary>
        public static bool canReach(Player p)
        {
            Point t = mouseTile();
            int rangeX = Player.tileRangeX + p.blockRange;
            int rangeY = Player.tileRangeY + p.blockRange;
            return t.X >= (int)(p.position.X / 16f) - rangeX && t.X <= (int)((p.position.X + p.width) / 16f) + rangeX
                && t.Y >= (int)(p.position.Y / 16f) - rangeY && t.Y <= (int)((p.position.Y + p.height) / 16f) + rangeY;
        }

        /// <summary>
        /// Whether an active NPC that talks (its type in talkingNPCs) is under the mouse.
        /// </summary>
        public static bool canChat(Player p)
        {
            Point m = new Point((int)(Main.mouseX + Main.screenPosition.X), (int)(Main.mouseY + Main.screenPosition.Y));
            foreach (NPC npc in Main.npc)
            {
                if (npc.active && talkingNPCs.Contains(npc.type) && new Rectangle((int)npc.position.X, (int)npc.position.Y, npc.width, npc.height).Contains(m))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
