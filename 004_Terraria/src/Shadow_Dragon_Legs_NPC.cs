/*
 * Runs the same per-tick worm behaviour for a legs segment as the head class does, with an
 * identical segment list and AIWorm call. The difference is order: the ai[1] check and possible
 * self-destruction happen before the dust is spawned, so a segment removed this tick still leaves
 * one dust particle. NPCLoot produces death dust and gore only when life is at or below zero.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Shadow_Dragon_Legs_NPC
    {
        /// <summary>
        /// The wrapped NPC; AI and NPCLoot dereference it, so it must be set before either is
        /// called.
        /// </summary>
        public NPC npc;
        #region Initialize
        public Shadow_Dragon_Legs_NPC()
        {
        }
        public Shadow_Dragon_Legs_NPC(NPC npc)
        {
            this.npc = npc;
        }
        #endregion
        #region Generic_NPC
        public void AI()
        {
            // Set every tick before AIWorm: no tile collision, no gravity, drawn behind tiles.
            npc.noTileCollide = true;
            npc.noGravity = true;
            npc.behindTiles = true;
            int[] array = new int[]
			{
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Legs"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Legs"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Legs"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Legs"].type,
				Config.npcDefs.byName["Shadow Dragon Body"].type,
				Config.npcDefs.byName["Shadow Dragon Body 2"].type,
				Config.npcDefs.byName["Shadow Dragon Body 3"].type
			};
            ModGeneric.AIWorm(npc, Config.npcDefs.byName["Shadow Dragon Head"].type, array, Config.npcDefs.byName["Shadow Dragon Tail"].type, 23, -1f, 12f, 0.12f, true, false, false, true, true);
            // If the NPC at the truncated ai[1] index is inactive, this segment is killed in the
            // same tick.
            if (!Main.npc[(int)npc.ai[1]].active)
            {
                npc.life = 0;
                npc.HitEffect(0, 10.0);
                // Called after life = 0 so its life <= 0 branch runs; active is cleared only
                // afterwards.
                NPCLoot();
                npc.active = false;
            }
            // Spawned even when the segment was just deactivated above.
            int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, 0f, 0f, 100, default(Color), 1f);
            Main.dust[dustIndex].noGravity = true;
        }
        #endregion
        #region Generic_Loot
        public void NPCLoot()
        {
            // Centre: width 30, height 31 gives X offset 15 and Y offset 15, since Y uses integer
            // division.
            Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
            if (npc.life <= 0)
            {
                int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 17, 0f, 0f, 100, Color.White, 2f);
                Main.dust[dustIndex].noGravity = true;
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(1) * 0.2f, (float)Main.rand.Next(1) * 0.2f), Main.rand.Next(61, 64), 1f);
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(1) * 0.2f, (float)Main.rand.Next(1) * 0.2f), Main.rand.Next(61, 64), 1f);
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(1) * 0.2f, (float)Main.rand.Next(1) * 0.2f), Main.rand.Next(61, 64), 1f);
            }
        }
        #endregion
    }
}
