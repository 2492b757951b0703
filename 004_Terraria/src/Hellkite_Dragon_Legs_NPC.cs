/*
 * Controls the legs segments of the Hellkite Dragon, two of which appear in the ten-entry body
 * list. It uses the shared worm routine and the same removal check on Main.npc[ai[1]] as the body
 * classes, and its death gore uses the legs gore name instead of the body one.
 */
namespace Terraria {
	#region Legs
	public class Hellkite_Dragon_Legs_NPC {
		public NPC npc;

		public Hellkite_Dragon_Legs_NPC() {}

		public Hellkite_Dragon_Legs_NPC(NPC npc) {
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

			if (!Main.npc[(int)npc.ai[1]].active) {
				npc.life = 0;
				npc.HitEffect(0, 10.0);
				// Calls this class's own NPCLoot, so the legs gore spawns here; life is already 0,
				// which satisfies the check inside it.
				NPCLoot();
				npc.active = false;
			}

			npc.AI(true);
		}

		public void NPCLoot() {
			npc.netUpdate = true;

			// X adds half the width as a float, but Y adds height / 2 in integer math, so a height
			// of 31 adds 15.
			Microsoft.Xna.Framework.Vector2 randCenter = new Microsoft.Xna.Framework.Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + (npc.height / 2));

			// Gore on death
			if (npc.life <= 0) {
				int gore = Gore.NewGore(
					randCenter,
					new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f),
					"Hellkite Dragon Legs Gore",
					1f
				);
			}
		}
	}
	#endregion
}
