/*
 * Runs one segment of a worm-style NPC through ModGeneric.AIWorm, using a fixed head type, tail
 * type and list of 21 segment types. Each AI call also steps a per-instance countdown. When the
 * NPC indexed by ai[1] is inactive, the segment is killed with a burst of dust. When the countdown
 * reaches zero outside net mode 2, it fires a "Crystal Fire" shot at the target player and
 * restarts the countdown at a random negative value.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class MechaDragon_Body_2_NPC
	{
		public NPC npc;

		/// <summary>
		/// Starts between -799 and 0, so segments spawned together fire their first shots at
		/// different times, after 0 to 799 AI calls.
		/// </summary>
		int Timer = -Main.rand.Next(800);

		public MechaDragon_Body_2_NPC()
		{ }
        public MechaDragon_Body_2_NPC(NPC npc)
		{
			this.npc = npc;
		}

		public void AI()
		{
			npc.noTileCollide = true;
			npc.noGravity = true;
			npc.behindTiles = true;

			// The order is two Body, Legs, then three runs of four Body followed by Legs, then
			// Body, "Body 2" and "Body 3", giving 21 entries; every segment class passes this same
			// list.
			int[] bodyTypes = new int[] {
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Legs"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Legs"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Legs"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Legs"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body 2"].type,
						Config.npcDefs.byName["MechaDragon Body 3"].type
						   };
			ModGeneric.AIWorm(npc,
						Config.npcDefs.byName["MechaDragon Head"].type,
				bodyTypes,
						Config.npcDefs.byName["MechaDragon Tail"].type,
				scaleMax: 23,
				fallSpeed: -1f,
						maxFallSpeed: 12f,
				turnSpeed: 0.13f,
				mainBody: true,
				extensionToggle: false,
				ignoreWall: false,
				doSounds: true,
				rotations: true);

			Timer++;
			// ai[1] holds the index of another NPC, and losing it ends this segment; Timer has
			// already been advanced by this point.
			if (!Main.npc[(int)npc.ai[1]].active)
			{
				npc.life = 0;
				// 50 passes of four dusts make 200 particles; the three moving ones get velocity
				// components of Next(-20, 20) * 2, from -40 to 38.
				for (int i = 0; i < 50; ++i)
				{
					Color color = new Color();
					int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y - 10f), npc.width, npc.height, 6, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, color, 4f);
					Main.dust[dustIndex].noGravity = true;
					dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y - 10f), npc.width, npc.height, 6, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, color, 4f);
					Main.dust[dustIndex].noGravity = true;
					dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y - 10f), npc.width, npc.height, 6, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, color, 4f);
					Main.dust[dustIndex].noGravity = true;
					dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y - 10f), npc.width, npc.height, 6, 0.0f, 0.0f, 100, Color.White, 2f);
					Main.dust[dustIndex].noGravity = true;
				}

				npc.HitEffect(0, 10.0);
				npc.active = false;
			}

			// Fires only once Timer has counted up to zero, and never in net mode 2.
			if (Timer >= 0 && Main.netMode != 2)
			{
				float shotSpeed = 7f;
				Vector2 center = new Vector2(npc.position.X + npc.width / 2, npc.position.Y + npc.height / 2);
				// Atan2 of center minus target center gives the angle pointing from the target
				// toward this segment.
				float angle = (float)Math.Atan2((double)(center.Y - (Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f)), (double)(center.X - (Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f)));
				// Next(-50, 50) / 100 adds a random spread of -0.50 to 0.49 radians.
				float aimAngle = angle + Main.rand.Next(-50, 50) / 100f;
				// Negating cos and sin turns the aim around so the shot flies toward the target at
				// speed 7, with damage 30.
				Projectile.NewProjectile(center.X, center.Y, (float)(Math.Cos((double)aimAngle) * (double)shotSpeed * -1.0), (float)(Math.Sin((double)aimAngle) * (double)shotSpeed * -1.0), "Crystal Fire", 30, 0f, 0, null);
				// Resets to between -1200 and -2399, so the next shot comes 1200 to 2399 calls
				// later.
				Timer = -1200 - Main.rand.Next(1200);
			}

			// Ambient type 62 dust appears on about half of the AI calls.
			if (Main.rand.Next(2) == 0)
			{
				int index = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, 0.0f, 0.0f, 100, Color.White, 2f);
				Main.dust[index].noGravity = true;
			}
		}
	}
}
