/*
 * Moves the Hellkite Dragon tail. Like the body and legs classes, it passes ModGeneric.AIWorm the
 * head type, the ten body types and the tail type, with 12, 6f, 9f and 0.25f among the fixed
 * arguments, and it despawns when Main.npc[ai[1]] goes inactive. The array is filled slot by slot
 * but holds the same order as the other Hellkite classes.
 */
using Microsoft.Xna.Framework;

namespace Terraria {
	public class Hellkite_Dragon_Tail_NPC
	{
		public NPC npc;
		public Hellkite_Dragon_Tail_NPC()
		{
		}
		public Hellkite_Dragon_Tail_NPC(NPC npc)
		{
			this.npc = npc;
		}
		public void AI()
		{
			npc.noTileCollide = true;
			npc.noGravity = true;
			npc.behindTiles = true;
			int[] array = new int[10];
			array[0] = Config.npcDefs.byName["Hellkite Dragon Body"].type;
			array[1] = Config.npcDefs.byName["Hellkite Dragon Legs"].type;
			array[2] = Config.npcDefs.byName["Hellkite Dragon Body"].type;
			array[3] = Config.npcDefs.byName["Hellkite Dragon Body"].type;
			array[4] = Config.npcDefs.byName["Hellkite Dragon Body"].type;
			array[5] = Config.npcDefs.byName["Hellkite Dragon Body"].type;
			array[6] = Config.npcDefs.byName["Hellkite Dragon Legs"].type;
			array[7] = Config.npcDefs.byName["Hellkite Dragon Body"].type;
			array[8] = Config.npcDefs.byName["Hellkite Dragon Body 2"].type;
			array[9] = Config.npcDefs.byName["Hellkite Dragon Body 3"].type;
			int[] bodyTypes = array;
			ModGeneric.AIWorm(npc, Config.npcDefs.byName["Hellkite Dragon Head"].type, bodyTypes, Config.npcDefs.byName["Hellkite Dragon Tail"].type, 12, 6f, 9f, 0.25f, true, false, false, true, true);
			// ai[1] is cast to int and used as an index into Main.npc; the segment ends only when
			// that entry is inactive.
			bool leaderGone = !Main.npc[(int)npc.ai[1]].active;
			if (leaderGone)
			{
				npc.life = 0;
				npc.HitEffect(0, 10.0);
				npc.NPCLoot();
				npc.active = false;
			}
			npc.AI(true);
		}
		public void NPCLoot()
		{
			npc.netUpdate = true;
			Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
			bool dead = npc.life <= 0;
			if (dead)
			{
				// The tail spawns the body gore name, not a tail-specific one.
				Gore.NewGore(center, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Hellkite Dragon Body Gore 2", 1f);
			}
		}
	}
}
