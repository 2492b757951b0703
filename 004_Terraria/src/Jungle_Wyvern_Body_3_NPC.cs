/*
 * Drives another Jungle Wyvern segment with the same movement call, countdown and dust as the Body
 * 2 class. Its shot uses speed 6 and passes 40 where Body 2 passes 56, and its dust area is
 * shifted 10 units down. When the segment at Main.npc[ai[1]] is inactive, life is zeroed and the
 * segment is deactivated without a loot call.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Jungle_Wyvern_Body_3_NPC
	{
		public NPC npc;
		private int Timer = -Main.rand.Next(800);

		public Jungle_Wyvern_Body_3_NPC()
		{
		}
		public Jungle_Wyvern_Body_3_NPC(NPC npc)
		{
			this.npc = npc;
		}
		public void AI()
		{
			npc.noTileCollide = true;
			npc.noGravity = true;
			npc.behindTiles = true;
			// Twenty-one types in head-to-tail order, with legs at indices 2, 7, 12 and 17; the
			// list matches the one in the Body 2 class.
			int[] array = new int[21];
			array[0] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[1] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[2] = Config.npcDefs.byName["Jungle Wyvern Legs"].type;
			array[3] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[4] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[5] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[6] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[7] = Config.npcDefs.byName["Jungle Wyvern Legs"].type;
			array[8] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[9] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[10] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[11] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[12] = Config.npcDefs.byName["Jungle Wyvern Legs"].type;
			array[13] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[14] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[15] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[16] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[17] = Config.npcDefs.byName["Jungle Wyvern Legs"].type;
			array[18] = Config.npcDefs.byName["Jungle Wyvern Body"].type;
			array[19] = Config.npcDefs.byName["Jungle Wyvern Body 2"].type;
			array[20] = Config.npcDefs.byName["Jungle Wyvern Body 3"].type;
			int[] bodyTypes = array;
			ModGeneric.AIJungleWyvern(npc, Config.npcDefs.byName["Jungle Wyvern Head"].type, bodyTypes, Config.npcDefs.byName["Jungle Wyvern Tail"].type, 23, -1f, 11f, 0.1f, true, false, false, true, true);
			this.Timer++;
			// Removal does not stop the rest of this tick: the shot, the dust and npc.AI(true)
			// below still run.
			bool leaderGone = !Main.npc[(int)npc.ai[1]].active;
			if (leaderGone)
			{
				npc.life = 0;
				npc.HitEffect(0, 10.0);
				npc.active = false;
			}
			if (this.Timer >= 0)
			{
				float Speed = 6f;
				// Width and height are halved with integer division before the float add, so a
				// width of 31 moves the center by 15.
				Vector2 center = new Vector2((float)npc.position.X + npc.width / 2, (float)npc.position.Y + npc.height / 2);
				float angle = (float)Math.Atan2((double)(center.Y - ((float)Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f)), (double)(center.X - ((float)Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f)));
				angle += (float)Main.rand.Next(-50, 50) / 100f;
				// Velocity is the reversed angle vector times 6, giving a speed of 6 toward the
				// player, within the random offset.
				int projIndex = Projectile.NewProjectile(center.X, center.Y, (float)(Math.Cos((double)angle) * Speed * -1d), (float)(Math.Sin((double)angle) * Speed * -1d), "Enemy Cursed Flamess", 40, 0f, 0);
				this.Timer = -1200 - Main.rand.Next(1200);
				npc.netUpdate = true;
			}
			bool spawnsDust = Main.rand.Next(2) == 0;
			if (spawnsDust)
			{
				// The dust box is the segment's own rectangle moved 10 units down, and it spawns
				// on only about half of ticks.
				int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y + 10f), npc.width, npc.height, 62, 0f, 0f, 100, Color.White, 2f);
				Main.dust[dustIndex].noGravity = true;
			}
			npc.AI(true);
		}
	}
}
