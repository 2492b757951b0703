/*
 * Runs the shared worm behaviour for the tail segment with the same segment list and AIWorm
 * arguments as the head and legs classes. When the NPC indexed by ai[1] is inactive it zeroes
 * life, plays the hit effect and deactivates, but has no NPCLoot, so no death dust or gore is
 * spawned. Dust type 62 still follows every tick, even after deactivation.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Shadow_Dragon_Tail_NPC
    {
        /// <summary>
        /// Must be assigned, directly or via the NPC constructor, before AI runs.
        /// </summary>
        public NPC npc;
        #region Initialize
        public Shadow_Dragon_Tail_NPC()
        {
        }
        public Shadow_Dragon_Tail_NPC(NPC npc)
        {
            this.npc = npc;
        }
        #endregion
        #region Generic_NPC
        public void AI()
        {
            npc.noTileCollide = true;
            npc.noGravity = true;
            npc.behindTiles = true;
            // Same 21-entry layout as in the other segment classes.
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
            // ai[1] is read after AIWorm and truncated to an int index into Main.npc.
            if (!Main.npc[(int)npc.ai[1]].active)
            {
                npc.life = 0;
                npc.HitEffect(0, 10.0);
                npc.active = false;
            }
            // noGravity is set on the new dust, as the other segments do.
            int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, 0f, 0f, 100, default(Color), 1f);
            Main.dust[dustIndex].noGravity = true;
        }
        #endregion
    }
}
