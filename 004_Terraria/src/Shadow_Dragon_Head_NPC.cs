/*
 * Drives one head segment of a segmented enemy each tick: it sets movement flags, passes the
 * segment layout to ModGeneric.AIWorm, trails dust, and destroys itself once the NPC indexed by
 * ai[1] is inactive. NPCLoot is called from AI after life is set to zero.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Shadow_Dragon_Head_NPC
    {
        /// <summary>
        /// Both methods use this, so an instance from the parameterless constructor needs it
        /// assigned before AI runs.
        /// </summary>
        public NPC npc;
        #region Initialize
        public Shadow_Dragon_Head_NPC()
        {
        }
        public Shadow_Dragon_Head_NPC(NPC npc)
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
            // 21 entries: 15 Body, Legs at positions 3, 8, 13 and 18, then Body 2 and Body 3; the
            // Legs and Tail classes build the same list.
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
            int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, 0f, 0f, 100, default(Color), 1f);
            Main.dust[dustIndex].noGravity = true;
            // Checked after AIWorm; ai[1] is truncated to an NPC index, and an inactive NPC there
            // takes this segment down too.
            if (!Main.npc[(int)npc.ai[1]].active)
            {
                // life goes to 0 first because NPCLoot only spawns effects when life <= 0.
                npc.life = 0;
                npc.HitEffect(0, 10.0);
                NPCLoot();
                npc.active = false;
            }
        }
        #endregion
        #region Generic_Loot
        public void NPCLoot()
        {
            // X is halved in float and Y in integers: width and height 25 give offsets 12.5 and
            // 12.
            Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
            if (npc.life <= 0)
            {
                int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 17, 0f, 0f, 100, Color.White, 2f);
                Main.dust[dustIndex].noGravity = true;
                // Three gores, each type picked by Main.rand.Next(61, 64).
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(1) * 0.2f, (float)Main.rand.Next(1) * 0.2f), Main.rand.Next(61, 64), 1f);
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(1) * 0.2f, (float)Main.rand.Next(1) * 0.2f), Main.rand.Next(61, 64), 1f);
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(1) * 0.2f, (float)Main.rand.Next(1) * 0.2f), Main.rand.Next(61, 64), 1f);
            }
        }
        #endregion
    }
}
