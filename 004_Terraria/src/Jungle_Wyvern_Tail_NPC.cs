/*
 * Drives the tail segment of the jungle wyvern with the same shared movement call and segment list
 * as the head and legs. Each tick it checks the NPC indexed by ai[1] and removes itself once that
 * NPC is inactive. It then spawns a trail dust and calls the NPC's own AI. Unlike the legs, it has
 * no NPCLoot of its own, so its removal spawns no gore.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Jungle_Wyvern_Tail_NPC
    {
        /// <summary>
        /// Must be set, normally through the one-argument constructor, before AI runs.
        /// </summary>
        public NPC npc;

        public Jungle_Wyvern_Tail_NPC()
        {
        }

        public Jungle_Wyvern_Tail_NPC(NPC npc)
        {
            this.npc = npc;
        }

        public void AI()
        {
            npc.noTileCollide = true;
            npc.noGravity = true;
            npc.behindTiles = true;
            // Identical to the list in the head and legs; a change to one must be repeated in the
            // others.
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
            // The same self-removal as the legs, but only HitEffect runs and no gore is spawned.
            if (!Main.npc[(int)npc.ai[1]].active)
            {
                npc.life = 0;
                npc.HitEffect(0, 10.0);
                npc.active = false;
            }
            int dustIndex;
            // The dust starts 10 units below the segment's top-left corner, while the legs' dust
            // starts at the corner itself.
            dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y + 10f), npc.width, npc.height, 62, 0f, 0f, 100, default(Color), 1f);
            Main.dust[dustIndex].noGravity = true;
            npc.AI(true);
        }
    }
}
