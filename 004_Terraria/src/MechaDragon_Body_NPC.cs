/*
 * Drives the main body segment of the worm, with the same AIWorm setup and 21-entry segment list
 * as the head and other segments. A per-instance counter makes it fire aimed "Crystal Fire" shots
 * (speed 6, damage 20) outside net mode 2. When the NPC indexed by ai[1] becomes inactive, it
 * zeroes its life, spawns gore and a large dust burst through NPCLoot, then deactivates. Unlike
 * the Body 2 and Body 3 segments, it shoots when the counter reaches 600 rather than 0.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class MechaDragon_Body_NPC
	{
		public NPC npc;

		/// <summary>
		/// Starts at -799 to 0; because the threshold is 600, the first shot comes after 600 to
		/// 1399 AI calls.
		/// </summary>
		int Timer = -Main.rand.Next(800);
		public MechaDragon_Body_NPC()
		{ }
        public MechaDragon_Body_NPC(NPC npc)
		{
			this.npc = npc;
		}

		public void AI()
		{
			npc.noTileCollide = true;
			npc.noGravity = true;
			npc.behindTiles = true;

			// Identical list to the other segments: 21 entries of Body and Legs, ending with "Body
			// 2" and "Body 3".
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
			// Losing the NPC at index ai[1] makes this segment die during the same call.
			if (!Main.npc[(int)npc.ai[1]].active)
			{
				npc.life = 0;

				// NPCLoot is called before HitEffect and deactivation, while the NPC's position
				// and size are still those of the dying segment.
				NPCLoot();

				npc.HitEffect(0, 10.0);
				npc.active = false;
			}

			// Shoots once Timer reaches 600, skipped in net mode 2.
			if (Timer >= 600 && Main.netMode != 2)
			{
				float shotSpeed = 6f;
				Vector2 center = new Vector2(npc.position.X + npc.width / 2, npc.position.Y + npc.height / 2);
				// The Atan2 angle runs from the target toward this segment; the negated cos and
				// sin below send the shot back toward the target.
				float angle = (float)Math.Atan2((double)(center.Y - (Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f)), (double)(center.X - (Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f)));
				// Adds a random spread of -0.50 to 0.49 radians.
				float aimAngle = angle + Main.rand.Next(-50, 50) / 100f;
				Projectile.NewProjectile(center.X, center.Y, (float)(Math.Cos((double)aimAngle) * (double)shotSpeed * -1.0), (float)(Math.Sin((double)aimAngle) * (double)shotSpeed * -1.0), "Crystal Fire", 20, 0f, 0, null);
				
				// Resets to -600 to -1299, so with the 600 threshold the next shot is 1200 to 1899
				// calls away.
				Timer = -600 - Main.rand.Next(700);
			}

			// Roughly every second call adds a type 6 dust raised 30 pixels above the segment.
			if(Main.rand.Next(2) == 0)
            {
				int index = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y - 30), npc.width, npc.height, 6, 0.0f, 0.0f, 100, Color.White, 2f);
				Main.dust[index].noGravity = true;
			}
		}

		/// <summary>
		/// Unlike the head's version, this runs with no life check and spawns its effects whenever
		/// it is called.
		/// </summary>
		public void NPCLoot()
		{
			Vector2 center = new Vector2((float)(npc.position.X + npc.width * 0.5f), (float)(npc.position.Y + npc.height / 2));

			// Next(0, 1) always returns 0, so each gore starts at rest; Next(61, 64) picks gore
			// type 61, 62 or 63.
			Gore.NewGore(center, new Vector2((float)(Main.rand.Next(0, 1) * 0.2f), (float)(Main.rand.Next(0, 1) * 0.2f)), Main.rand.Next(61, 64), 1f);
			Gore.NewGore(center, new Vector2((float)(Main.rand.Next(0, 1) * 0.2f), (float)(Main.rand.Next(0, 1) * 0.2f)), Main.rand.Next(61, 64), 1f);
			Gore.NewGore(center, new Vector2((float)(Main.rand.Next(0, 1) * 0.2f), (float)(Main.rand.Next(0, 1) * 0.2f)), Main.rand.Next(61, 64), 1f);
			Gore.NewGore(center, new Vector2((float)(Main.rand.Next(0, 1) * 0.2f), (float)(Main.rand.Next(0, 1) * 0.2f)), Main.rand.Next(61, 64), 1f);

			// Each of 50 passes spawns three gravity-affected dusts (type 6 at scales 10 and 6,
			// type 54 at scale 6) with velocity components from -40 to 38, plus one still white
			// type 6 dust at scale 10 that ignores gravity.
			for (int i = 0; i < 50; ++i)
			{
				Color color = new Color();
				int dustIndex;

				dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 6, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, color, 10f);
				Main.dust[dustIndex].noGravity = false;
				dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 6, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, color, 6f);
				Main.dust[dustIndex].noGravity = false;
				dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 54, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, color, 6f);
				Main.dust[dustIndex].noGravity = false;
				dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 6, 0.0f, 0.0f, 100, Color.White, 10f);
				Main.dust[dustIndex].noGravity = true;
			}
		}
	}
}
