/*
 * Runs a Jungle Wyvern segment that also shoots. Each tick it sets the movement flags, passes a
 * 21-entry segment list to ModGeneric.AIJungleWyvern, advances a private countdown, and
 * deactivates itself if Main.npc[ai[1]] is inactive. When the countdown reaches zero, it fires one
 * projectile aimed roughly at its target player and resets to a long random delay, and on about
 * half of ticks it emits a dust particle that ignores gravity.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Jungle_Wyvern_Body_2_NPC
	{
		public NPC npc;
		/// <summary>
		/// Starts between -799 and 0 from Next(800), so separate segments reach their first shot on
		/// different ticks.
		/// </summary>
		private int Timer = -Main.rand.Next(800);

		public Jungle_Wyvern_Body_2_NPC()
		{
		}
		public Jungle_Wyvern_Body_2_NPC(NPC npc)
		{
			this.npc = npc;
		}
		public void AI()
		{
			npc.noTileCollide = true;
			npc.noGravity = true;
			npc.behindTiles = true;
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
			bool leaderGone = !Main.npc[(int)npc.ai[1]].active;
			if (leaderGone)
			{
				npc.life = 0;
				npc.HitEffect(0, 10.0);
				npc.active = false;
			}
			// Timer is incremented before this check, so a start of 0 fires on the first tick and
			// a start of -799 fires on the 800th.
			bool readyToShoot = this.Timer >= 0;
			if (readyToShoot)
			{
				float Speed = 9f;
				Vector2 center = new Vector2((float)npc.position.X + npc.width / 2, (float)npc.position.Y + npc.height / 2);
				// The angle points from the target player's center toward this segment; the -1
				// factors in the velocity flip it so the shot heads at the player.
				float angle = (float)Math.Atan2((double)(center.Y - ((float)Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f)), (double)(center.X - ((float)Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f)));
				// Next(-50, 50) gives -50 to 49, so the aim wobbles by -0.50 to 0.49 radians.
				angle += (float)Main.rand.Next(-50, 50) / 100f;
				int projIndex = Projectile.NewProjectile(center.X, center.Y, (float)(Math.Cos((double)angle) * Speed * -1d), (float)(Math.Sin((double)angle) * Speed * -1d), "Enemy Cursed Flamess", 56, 0f, 0);
				// The reset lands between -2399 and -1200, so the next shot comes 1200 to 2399
				// ticks later.
				this.Timer = -1200 - Main.rand.Next(1200);
				npc.netUpdate = true;
			}
			bool spawnsDust = Main.rand.Next(2) == 0;
			if (spawnsDust)
			{
				int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, 0f, 0f, 100, Color.White, 2f);
				Main.dust[dustIndex].noGravity = true;
			}
			npc.AI(true);
		}
	}
}
