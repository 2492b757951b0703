/*
 * Updates a Hellkite Dragon segment each tick with the same steps as the other Hellkite segment
 * classes: set the tile and gravity flags, call ModGeneric.AIWorm with the head type, the
 * ten-entry body list, the tail type and fixed numbers, then end the segment if Main.npc[ai[1]] is
 * inactive.
 */
using Microsoft.Xna.Framework;

namespace Terraria {
	public class Hellkite_Dragon_Body_3_NPC {
		public NPC npc;

		public Hellkite_Dragon_Body_3_NPC() {}

		public Hellkite_Dragon_Body_3_NPC(NPC npc) {
			this.npc = npc;
		}

		public void AI() {
			npc.noTileCollide = true;
			npc.noGravity = true;
			npc.behindTiles = true;

			int[] bodyTypes = new int[] {
				Config.npcDefs.byName["Hellkite Dragon Body"].type,
				Config.npcDefs.byName["Hellkite Dragon Legs"].type,
				Config.npcDefs.byName["Hellkite Dragon Body"].type,
				Config.npcDefs.byName["Hellkite Dragon Body"].type,
				Config.npcDefs.byName["Hellkite Dragon Body"].type,
				Config.npcDefs.byName["Hellkite Dragon Body"].type,
				Config.npcDefs.byName["Hellkite Dragon Legs"].type,
				Config.npcDefs.byName["Hellkite Dragon Body"].type,
				Config.npcDefs.byName["Hellkite Dragon Body 2"].type,
				Config.npcDefs.byName["Hellkite Dragon Body 3"].type
			};

			ModGeneric.AIWorm(npc, Config.npcDefs.byName["Hellkite Dragon Head"].type, bodyTypes, Config.npcDefs.byName["Hellkite Dragon Tail"].type, 12, 6f, 9f, 0.25f, true, false, false, true, true);

			// Life is set to 0 before npc.NPCLoot so that the life <= 0 check in NPCLoot passes
			// and the gore spawns.
			if (!Main.npc[(int)npc.ai[1]].active) {
				npc.life = 0;
				npc.HitEffect(0, 10.0);
				npc.NPCLoot();
				npc.active = false;
			}

			npc.AI(true);
		}

		public void NPCLoot() {
			npc.netUpdate = true;

			Vector2 randCenter = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + (npc.height / 2));

			// Gore on death
			if (npc.life <= 0) {
				// Each velocity axis is Next(-30, 31) times 0.2, so it falls between -6 and 6.
				int gore = Gore.NewGore(
					randCenter,
					new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f),
					"Hellkite Dragon Body Gore 2",
					1f
				);
			}
		}
	}
}
