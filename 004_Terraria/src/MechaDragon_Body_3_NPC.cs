/*
 * Drives another segment of the same worm as the other MechaDragon segments, sharing their AIWorm
 * settings and 21-entry segment list. A per-instance countdown triggers an aimed "Crystal Fire"
 * shot (damage 15) each time it reaches zero outside net mode 2. The segment dies with a dust
 * burst once the NPC indexed by ai[1] is inactive. Compared with the Body 2 segment, it waits
 * longer between shots and uses different dust.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class MechaDragon_Body_3_NPC
	{
		public NPC npc;

		/// <summary>
		/// Starts at -799 to 0, so the first shot comes after 0 to 799 AI calls and segments do not
		/// fire in step.
		/// </summary>
		int Timer = -Main.rand.Next(800);

		public MechaDragon_Body_3_NPC()
		{ }
        public MechaDragon_Body_3_NPC(NPC npc)
		{
			this.npc = npc;
		}

		public void AI()
		{
			npc.noTileCollide = true;
			npc.noGravity = true;
			npc.behindTiles = true;

			// Same segment order as the other classes: Body and Legs runs, ending with "Body 2"
			// and "Body 3", for 21 entries.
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
			// Death is decided by the NPC at index ai[1]; Timer has already been incremented this
			// call.
			if (!Main.npc[(int)npc.ai[1]].active)
			{
				npc.life = 0;
				// Each of the 50 passes spawns one still type 6 dust at scale 8 and three moving
				// dusts (types 62, 6, 62) with velocity components from -40 to 38.
				for (int i = 0; i < 50; ++i)
				{
					Color color = new Color();
					int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 6, 0.0f, 0.0f, 100, color, 8f);
					Main.dust[dustIndex].noGravity = true;
					Main.dust[dustIndex].noGravity = true;
					dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, color, 4f);
					Main.dust[dustIndex].noGravity = true;
					dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 6, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, color, 4f);
					Main.dust[dustIndex].noGravity = true;
					dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, color, 4f);
					Main.dust[dustIndex].noGravity = true;
				}

				npc.HitEffect(0, 10.0);
				npc.active = false;
			}

			// A shot needs Timer at zero or above and a net mode other than 2.
			if (Timer >= 0 && Main.netMode != 2)
			{
				float shotSpeed = 7f;
				Vector2 center = new Vector2(npc.position.X + npc.width / 2, npc.position.Y + npc.height / 2);
				// The angle points from the target's center toward this segment's center, so the
				// velocity below is negated to aim back at the target.
				float angle = (float)Math.Atan2((double)(center.Y - (Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f)), (double)(center.X - (Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f)));
				// Random spread of -0.50 to 0.49 radians around the direct line.
				float aimAngle = angle + Main.rand.Next(-50, 50) / 100f;
				Projectile.NewProjectile(center.X, center.Y, (float)(Math.Cos((double)aimAngle) * (double)shotSpeed * -1.0), (float)(Math.Sin((double)aimAngle) * (double)shotSpeed * -1.0), "Crystal Fire", 15, 0f, 0, null);
				
				// Resets to -1200 to -2599, giving 1200 to 2599 calls until the next shot, a wider
				// range than Body 2's.
				Timer = -1200 - Main.rand.Next(1400);
			}

			// About half of all calls emit a type 6 dust shifted 10 pixels down.
			if (Main.rand.Next(2) == 0)
			{
				int index = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y + 10f), npc.width, npc.height, 6, 0.0f, 0.0f, 100, Color.White, 2f);
				Main.dust[index].noGravity = true;
			}
		}
	}
}
