/*
 * Runs one Hellkite Dragon body segment per tick: it lets the segment pass through tiles, ignore
 * gravity and draw behind tiles, hands the full segment layout to ModGeneric.AIWorm, and removes
 * the segment once the NPC indexed by its ai[1] is inactive. NPCLoot spawns a gore piece only when
 * life is at or below zero, which the removal path ensures by zeroing life before calling it.
 */
using Microsoft.Xna.Framework;

namespace Terraria {
	#region Body 2
	public class Hellkite_Dragon_Body_2_NPC {
		public NPC npc;

		public Hellkite_Dragon_Body_2_NPC() {}

		public Hellkite_Dragon_Body_2_NPC(NPC npc) {
			this.npc = npc;
		}

		public void AI() {
			npc.noTileCollide = true;
			npc.noGravity = true;
			npc.behindTiles = true;

			// Ten segment types in order between head and tail, repeated identically in each
			// Hellkite segment class.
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
				int gore = Gore.NewGore(
					randCenter,
					new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f),
					"Hellkite Dragon Body Gore 2",
					1f
				);
			}
		}
	}
	#endregion
}
