/*
 * Keeps a companion NPC beside the player whose index is in ai[0]. Each tick it may leave a dust
 * trail, tops up that player's RTQ2 buff, and deactivates itself once the buff is gone. It steers
 * back when it strays more than 100 pixels from the player, drifts near the player, and turns its
 * sprite to face them.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class RTQ2_NPC
    {
        /// <summary>
        /// The wrapped game NPC whose fields AI reads and writes; set it through the second
        /// constructor before calling AI.
        /// </summary>
        public NPC npc;
        public RTQ2_NPC() { }
        public RTQ2_NPC(NPC npc)
        {
            this.npc = npc;
        }

        public void AI()
        {
            // Next(2) returns 0 or 1, so about half of all ticks spawn a dust particle.
            if (Main.rand.Next(2) == 0)
            {
                int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 57, npc.velocity.X, npc.velocity.Y, 200, Color.White, 1f);
                Main.dust[dustIndex].noGravity = true;
            }
            // The target comes from ai[0] on every tick rather than from TargetClosest, so the NPC
            // stays bound to one player.
            npc.target = (int)npc.ai[0];
            bool hasBuff = false;
            // Only the first 10 buff slots are scanned; a matching slot under 590 ticks is pushed
            // back to 600, so the buff lasts while this AI runs.
            for (int index = 0; index < 10; ++index)
            {
                if (Main.player[npc.target].buffType[index] ==Config.buffDefs.ID["RTQ2"])
                {
                    hasBuff = true;
                    if (Main.player[npc.target].buffTime[index] < 590)
                    {
                        Main.player[npc.target].buffTime[index] = 600;
                    }
                }
            }
            if (!hasBuff)
            {
                // Deactivation does not return early: the rest of this tick's movement still runs.
                npc.active = false;
            }
            // The box is 100 pixels each way around the player's top-left position; outside it
            // each axis gains 0.6 per tick toward the player, but only while that axis is under 10
            // in that direction.
            if ((double)Main.player[npc.target].position.X + 100.0 < (double)npc.position.X || (double)Main.player[npc.target].position.X - 100.0 > (double)npc.position.X || (double)Main.player[npc.target].position.Y + 100.0 < (double)npc.position.Y || (double)Main.player[npc.target].position.Y - 100.0 > (double)npc.position.Y)
            {
                if ((double)Main.player[npc.target].position.X + 100.0 < (double)npc.position.X)
                {
                    if ((double)npc.velocity.X > -10.0)
                    {
                        npc.velocity.X = npc.velocity.X - 0.6f;
                    }
                }
                else if ((double)Main.player[npc.target].position.X - 100.0 > (double)npc.position.X && (double)npc.velocity.X < 10.0)
                {
                    npc.velocity.X = npc.velocity.X + 0.6f;
                }
                if ((double)Main.player[npc.target].position.Y + 100.0 < (double)npc.position.Y)
                {
                    if ((double)npc.velocity.Y > -10.0)
                    {
                        npc.velocity.Y = npc.velocity.Y - 0.6f;
                    }
                }
                else if ((double)Main.player[npc.target].position.Y - 100.0 > (double)npc.position.Y && (double)npc.velocity.Y < 10.0)
                {
                    npc.velocity.Y = npc.velocity.Y + 0.6f;
                }
            }
            else
            {
                // Inside the box speed decays 6% per tick; ai[2] counts ticks, and on the 60th
                // each axis gets a random kick from -5 to 4 before the count restarts.
                npc.velocity.X = npc.velocity.X * 0.94f;
                npc.velocity.Y = npc.velocity.Y * 0.94f;
                ++npc.ai[2];
                if (npc.ai[2] == 60.0)
                {
                    npc.velocity.X = npc.velocity.X + (float)Main.rand.Next(-5, 5);
                    npc.velocity.Y = npc.velocity.Y + (float)Main.rand.Next(-5, 5);
                    npc.ai[2] = 0.0f;
                }
            }
            if ((double)npc.position.X > (double)Main.player[npc.target].position.X)
            {
                // The sprite direction is 1 when the NPC is right of the player and -1 otherwise,
                // including when level with them.
                npc.spriteDirection = 1;
            }
            else
            {
                npc.spriteDirection = -1;
            }
        }
    }
}
