/*
 * Drives a legs segment of the jungle wyvern. Each tick it runs the same shared wyvern movement as
 * the head with identical arguments. It then checks the NPC whose index is stored in ai[1], and if
 * that NPC is no longer active, the segment kills and removes itself. Every tick ends with a trail
 * dust and a call to the NPC's own AI. NPCLoot leaves gore only when life is zero or below.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Jungle_Wyvern_Legs_NPC
    {
        /// <summary>
        /// Must be set, normally through the one-argument constructor, before AI or NPCLoot runs.
        /// </summary>
        public NPC npc;

        public Jungle_Wyvern_Legs_NPC()
        {
        }

        public Jungle_Wyvern_Legs_NPC(NPC npc)
        {
            this.npc = npc;
        }

        public void AI()
        {
            // Unlike the head, this does not set boss.
            npc.noTileCollide = true;
            npc.noGravity = true;
            npc.behindTiles = true;
            // Same twenty-one entries as the head and tail; keep all three lists in step.
            int[] npcTypesToDespawn = new int[21]
            {
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Legs"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Legs"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Legs"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Legs"].type,
                Config.npcDefs.byName["Jungle Wyvern Body"].type,
                Config.npcDefs.byName["Jungle Wyvern Body 2"].type,
                Config.npcDefs.byName["Jungle Wyvern Body 3"].type
            };
            ModGeneric.AIJungleWyvern(npc, Config.npcDefs.byName["Jungle Wyvern Head"].type, npcTypesToDespawn, Config.npcDefs.byName["Jungle Wyvern Tail"].type, 23, -1f, 11f, 0.1f, true, false, false, true, true);
            // ai[1] is read as an index into Main.npc, so it must hold a valid slot for this check
            // to work.
            if (!Main.npc[(int)npc.ai[1]].active)
            {
                // Life is zeroed before NPCLoot because NPCLoot only spawns gore when life is at
                // or below zero.
                npc.life = 0;
                NPCLoot();
                npc.HitEffect(0, 10.0);
                npc.active = false;
            }
            int dustIndex;
            // A small dust over the segment's bounds with gravity off is spawned on every tick.
            dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, 0f, 0f, 100, default(Color), 1f);
            Main.dust[dustIndex].noGravity = true;
            npc.AI(true);
        }

        public void NPCLoot()
        {
            // The center is computed the same way as in the head, including integer division of
            // height.
            Vector2 center = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
            if (npc.life <= 0)
            {
                // Four gore pieces, one more than the head and with no dust, each of a type from
                // 61 to 63.
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(0, 1) * 0.2f, (float)Main.rand.Next(0, 1) * 0.2f), Main.rand.Next(61, 64), 1f);
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(0, 1) * 0.2f, (float)Main.rand.Next(0, 1) * 0.2f), Main.rand.Next(61, 64), 1f);
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(0, 1) * 0.2f, (float)Main.rand.Next(0, 1) * 0.2f), Main.rand.Next(61, 64), 1f);
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(0, 1) * 0.2f, (float)Main.rand.Next(0, 1) * 0.2f), Main.rand.Next(61, 64), 1f);
            }
        }
    }
}
