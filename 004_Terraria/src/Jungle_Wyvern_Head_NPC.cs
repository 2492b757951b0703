/*
 * Drives the head of a jungle wyvern built from several linked NPC segments. Each AI tick marks
 * the head as a boss that passes through tiles and ignores gravity, then hands movement to
 * ModGeneric.AIJungleWyvern with segment types looked up by name in Config.npcDefs. DamagePlayer
 * may add debuffs on contact, Initialize sets the display name, and NPCLoot spawns dust and gore
 * only once life is zero or below.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Jungle_Wyvern_Head_NPC
    {
        /// <summary>
        /// Null after the parameterless constructor, so it must be assigned before AI, Initialize
        /// or NPCLoot are called.
        /// </summary>
        public NPC npc;

        public Jungle_Wyvern_Head_NPC()
        {
        }

        public Jungle_Wyvern_Head_NPC(NPC npc)
        {
            this.npc = npc;
        }

        public void AI()
        {
            npc.boss = true;
            npc.noTileCollide = true;
            npc.noGravity = true;
            npc.behindTiles = true;
            // Twenty-one entries, with Legs in the 3rd, 8th, 13th and 18th places and Body 2 and
            // Body 3 last; the legs and tail classes build the same list, so any edit has to be
            // copied to all three.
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
            // The head and tail types go in separately from the list, and every argument here
            // matches the legs and tail calls exactly.
            ModGeneric.AIJungleWyvern(npc, Config.npcDefs.byName["Jungle Wyvern Head"].type, npcTypesToDespawn, Config.npcDefs.byName["Jungle Wyvern Tail"].type, 23, -1f, 11f, 0.1f, true, false, false, true, true);
        }

        public void DamagePlayer(Player player, ref int damage)
        {
            // The two rolls are independent. A one in six chance adds three buffs, the first
            // lasting 180 and the other two 1800. A separate one in eight chance adds Crippled for
            // 600, so one hit can give all four.
            if (Main.rand.Next(6) == 0)
            {
                player.AddBuff(36, 180, false);
                player.AddBuff(20, 1800, false);
                player.AddBuff(30, 1800, false);
            }
            if (Main.rand.Next(8) == 0)
            {
                player.AddBuff("Crippled", 600, false);
            }
        }

        public void Initialize()
        {
            npc.name = "Jungle Wyvern";
        }

        public void NPCLoot()
        {
            // X uses float math but height / 2 is integer division, so a height of 31 gives a
            // vertical offset of 15, not 15.5.
            Vector2 center = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
            if (npc.life <= 0)
            {
                // One large dust at scale 5 covering the NPC's bounds, with gravity turned off on
                // it.
                int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, 0f, 0f, 100, Color.White, 5f);
                Main.dust[dustIndex].noGravity = true;
                // Three gore pieces, each of a type drawn from 61, 62 or 63.
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(0, 1) * 0.2f, (float)Main.rand.Next(0, 1) * 0.2f), Main.rand.Next(61, 64), 1f);
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(0, 1) * 0.2f, (float)Main.rand.Next(0, 1) * 0.2f), Main.rand.Next(61, 64), 1f);
                Gore.NewGore(center, new Vector2((float)Main.rand.Next(0, 1) * 0.2f, (float)Main.rand.Next(0, 1) * 0.2f), Main.rand.Next(61, 64), 1f);
            }
        }
    }
}
