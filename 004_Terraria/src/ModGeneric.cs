using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    /// <summary>
    /// The worm AI shared by this mod's segmented enemies. A chain is one head, its body segments in the order of
    /// bodyTypes, and a tail: scaleMax parts in all. Each part keeps the index of the part ahead of it in ai[1] and
    /// of the part behind it in ai[0]; the head marks in ai[2] that it has made its chain.
    /// </summary>
    public class ModGeneric
    {
        /// <summary>
        /// One update of a worm part. The head, on its first update, spawns the rest of its chain; then it steers
        /// toward its target, freely through the tiles (or anywhere, with ignoreWall or a negative fallSpeed), and
        /// through open air only falls, by turnSpeed an update up to fallSpeed. Its speed is at most maxFallSpeed.
        /// A body part or the tail trails the part ahead at its own length and, with rotations, turns to face
        /// it; one whose part ahead is gone dies. mainBody and extensionToggle are the same in every caller and
        /// change nothing here.
        /// </summary>
        public static void AIWorm(NPC npc, int headType, int[] bodyTypes, int tailType, int scaleMax, float fallSpeed, float maxFallSpeed, float turnSpeed, bool mainBody, bool extensionToggle, bool ignoreWall, bool doSounds, bool rotations)
        {
            if (npc.type == headType)
            {
                if (npc.ai[2] == 0f && Main.netMode != 1)
                {
                    SpawnChain(npc, bodyTypes, tailType, scaleMax);
                }
                SteerHead(npc, fallSpeed, maxFallSpeed, turnSpeed, ignoreWall, doSounds);
                if (rotations)
                {
                    npc.rotation = (float)Math.Atan2(npc.velocity.Y, npc.velocity.X) + MathHelper.PiOver2;
                }
                return;
            }

            NPC ahead = Main.npc[(int)npc.ai[1]];
            if (!ahead.active)
            {
                npc.life = 0;
                npc.active = false;
                return;
            }
            Vector2 toAhead = ahead.Center - npc.Center;
            float distance = toAhead.Length();
            if (distance > npc.width)
            {
                // Trails the part ahead at this part's own length, on the line between them.
                npc.position += toAhead * ((distance - npc.width) / distance);
            }
            if (distance > 0f)
            {
                if (rotations)
                {
                    npc.rotation = (float)Math.Atan2(toAhead.Y, toAhead.X) + MathHelper.PiOver2;
                }
            }
            npc.velocity = Vector2.Zero;
        }

        /// <summary>
        /// The jungle wyvern moves as every other worm here does.
        /// </summary>
        public static void AIJungleWyvern(NPC npc, int headType, int[] bodyTypes, int tailType, int scaleMax, float fallSpeed, float maxFallSpeed, float turnSpeed, bool mainBody, bool extensionToggle, bool ignoreWall, bool doSounds, bool rotations)
        {
            AIWorm(npc, headType, bodyTypes, tailType, scaleMax, fallSpeed, maxFallSpeed, turnSpeed, mainBody, extensionToggle, ignoreWall, doSounds, rotations);
        }

        private static void SpawnChain(NPC head, int[] bodyTypes, int tailType, int scaleMax)
        {
            head.ai[2] = 1f;
            head.ai[1] = head.whoAmI;
            int ahead = head.whoAmI;
            for (int i = 0; i < scaleMax - 1; i++)
            {
                int type = i < scaleMax - 2 ? bodyTypes[Math.Min(i, bodyTypes.Length - 1)] : tailType;
                int part = NPC.NewNPC((int)head.Center.X, (int)(head.position.Y + head.height), type, head.whoAmI + 1);
                if (part >= Main.npc.Length)
                {
                    return;
                }
                Main.npc[part].ai[1] = ahead;
                Main.npc[part].ai[3] = head.whoAmI;
                Main.npc[ahead].ai[0] = part;
                ahead = part;
            }
        }

        private static void SteerHead(NPC npc, float fallSpeed, float maxFallSpeed, float turnSpeed, bool ignoreWall, bool doSounds)
        {
            npc.TargetClosest(true);
            int left = (int)(npc.position.X / 16f), right = (int)((npc.position.X + npc.width) / 16f);
            int top = (int)(npc.position.Y / 16f), bottom = (int)((npc.position.Y + npc.height) / 16f);
            bool inTiles = Collision.SolidTiles(left, right, top, bottom);
            if (ignoreWall || fallSpeed < 0f || inTiles)
            {
                Vector2 wanted = Main.player[npc.target].Center - npc.Center;
                if (wanted.Length() > 0f)
                {
                    wanted = Vector2.Normalize(wanted) * maxFallSpeed;
                }
                npc.velocity.X += MathHelper.Clamp(wanted.X - npc.velocity.X, -turnSpeed, turnSpeed);
                npc.velocity.Y += MathHelper.Clamp(wanted.Y - npc.velocity.Y, -turnSpeed, turnSpeed);
                if (doSounds && inTiles && --npc.soundDelay <= 0)
                {
                    // The digging sound, more often the nearer the target.
                    npc.soundDelay = (int)MathHelper.Clamp(Vector2.Distance(npc.Center, Main.player[npc.target].Center) / 40f, 10f, 20f);
                    Main.PlaySound(15, (int)npc.position.X, (int)npc.position.Y, 1);
                }
            }
            else
            {
                npc.velocity.Y = Math.Min(npc.velocity.Y + turnSpeed, fallSpeed);
            }
            if (npc.velocity.Length() > maxFallSpeed)
            {
                npc.velocity = Vector2.Normalize(npc.velocity) * maxFallSpeed;
            }
        }
    }
}
