/*
 * Drives one kind of enemy whose state lives in the wrapped npc. SpawnNPC decides whether it may
 * appear near a player, AI runs one tick of movement and attacks, and NPCLoot throws gore when it
 * dies. AI keeps its state in npc.ai slots: ai[0] is a stall flag, ai[3] a stuck counter, and
 * ai[1] and ai[2] are shared by the shooting cycle and the door handling. The fields customAi1 and
 * drownTimer carry state that the npc does not hold. Each tick runs in a fixed order: turn
 * detection, hops, stuck counting, targeting or wandering, speed, shooting, spell throws, obstacle
 * jumps and doors, teleport, drowning, then light. Use the constructor that takes an NPC before
 * calling AI or NPCLoot, because both read npc and the parameterless constructor leaves it null.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Tonberry_NPC
    {
        /// <summary>
        /// The entity this object steers; every read and write in AI and NPCLoot goes through it.
        /// </summary>
        public NPC npc;

		/// <summary>
		/// Spell charge. Each tick adds Next(2,5) × 0.1 × scale, so 0.2 to 0.4 at scale 1. A throw
		/// becomes possible at 40, which takes 100 to 200 ticks, and a throw resets the charge to
		/// 1.
		/// </summary>
		float customAi1 = 0;
		/// <summary>
		/// Drowning budget. It is reset to drownTimerMax while dry and drops by one each wet tick.
		/// At drowningRisk or below the npc heads upward, and at 0 it loses life. With 5000 and
		/// 1000 that gives 4000 wet ticks before it flees and 5000 before it takes damage.
		/// </summary>
		int drownTimerMax = 5000;
        int drownTimer = 5000;
        int drowningRisk = 1000;

		public Tonberry_NPC()
		{
		}

		public Tonberry_NPC(NPC npc)
		{
			this.npc = npc;
		}
		/// <summary>
		/// The checks run in order and the first roll that succeeds returns true, so the chances
		/// from different branches never add up. Next(n) == 1 matches one value out of 0..n-1,
		/// which is a 1 in n chance per call.
		/// </summary>
		public bool SpawnNPC(int x, int y, int PID)
        {
            Player player = Main.player[PID];
            bool zoneJungle = player.zoneJungle;
            bool zoneDungeon = player.zoneDungeon;
            bool zoneEvil = player.zoneEvil;
            // Positions are in pixels while rockLayer and maxTilesY count tiles, hence the times
            // 16. With 1200 tile rows, the lowest band starts at 16000 pixels.
            bool cavernDepth = player.position.Y >= Main.rockLayer * 16 && player.position.Y < (float)((Main.maxTilesY - 200) * 16);
            bool underworldDepth = player.position.Y >= (float)((Main.maxTilesY - 200) * 16);

            if (Main.hardMode && underworldDepth && Main.rand.Next(150) == 1)
            {
                return true;
            }
            if (Main.hardMode && zoneJungle && !zoneEvil && cavernDepth && Main.rand.Next(300) == 1)
            {
                return true;
            }
            if (Main.hardMode && zoneDungeon && !zoneEvil && cavernDepth && Main.rand.Next(300) == 1)
            {
                return true;
            }
            // Before hardmode only the dungeon qualifies, at any depth, with a 1 in 700 chance.
            if (!Main.hardMode && zoneDungeon && Main.rand.Next(700) == 1)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Runs one tick. The locals configure a shared walking template, and the true flags set
		/// here (castsSpells, jumpsOverGaps, floatsInLava, hopsWhenStopped) decide which blocks
		/// below take effect.
		/// </summary>
		public void AI()
		{
            bool checksFarAhead = false;
			bool opensDoors = false;
			bool fleesInDaylight = false;
			int stuckThreshold = 1;
			int stuckResetLimit = 10 * stuckThreshold;
			bool canTeleport = false;
			bool givesUpOnDoors = false;
			int idleSound = 0;
			int idleSoundChance = 1000;
			float acceleration = 0.07f;
			float topSpeed = 1f;
			float braking = 0.5f;
			double unstuckSpeed = 0.5;
			float enrageLifeFraction = 0.0f;
			float enragedAcceleration = 0.14f;
			float enragedTopSpeed = 1f;
			bool shootsProjectiles = false;
			bool castsSpells = true;
			bool jumpsOverGaps = true;
			float lungeMinSpeed = 1f;
			float lungeRangeX = 100f;
			float lungeRangeY = 50f;
			float lungeJumpSpeed = 4f;
			float lungeMaxSpeed = 3f;
			int shotCooldown = 70;
			int shotDamage = 35;
			int shotType = Config.projectileID["Enemy Spell Meteor"];
			float shotSpeed = 11f;
			float doorHitStrength = 2f;
			bool breaksDoors = false;
			bool floatsInLava = true;
			bool hopsWhenStopped = true;
			bool canDrown = false;
			bool lunges = false;
			bool turningAround = false;
			// Turning means standing on the ground while moving against the facing direction. It
			// feeds the stuck counter and the slowdown on turns.
			if (npc.velocity.Y == (float)0)
			{
				if ((npc.velocity.X > (float)0 && npc.direction < 0) || (npc.velocity.X < (float)0 && npc.direction > 0))
				{
					turningAround = true;
				}
			}
			if (hopsWhenStopped)
			{
				// Standing fully still on the ground gives a kick of 8 upward and 2 toward the
				// facing side. With direction 0 neither branch matches, so there is no hop.
				if (npc.velocity.Y == (float)0 && npc.velocity.X == (float)0 && npc.direction < 0)
				{
					npc.velocity.Y = npc.velocity.Y - 8f;
					npc.velocity.X = npc.velocity.X - 2f;
				}
				else if (npc.velocity.Y == (float)0 && npc.velocity.X == (float)0 && npc.direction > 0)
				{
					npc.velocity.Y = npc.velocity.Y - 8f;
					npc.velocity.X = npc.velocity.X + 2f;
				}
			}
			// Each tick in lava adds 2 upward speed, so the npc rises out of it.
			if (floatsInLava && npc.lavaWet)
			{
				npc.velocity.Y = npc.velocity.Y - 2f;
			}
			// A value of -120 in ai[3] marks a teleport that has just happened (it is set where
			// the teleport lands). This block stops the npc, clears the mark and draws dust at the
			// new spot and at oldPos[2], where it stood two ticks earlier.
			if (canTeleport && npc.ai[3] == -120f)
			{
				npc.velocity *= 0f;
				npc.ai[3] = 0f;
				Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
				Vector2 center = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
				float dirX = npc.oldPos[2].X + (float)npc.width * 0.5f - center.X;
				float dirY = npc.oldPos[2].Y + (float)npc.height * 0.5f - center.Y;
				float dist = (float)Math.Sqrt(dirX * dirX + dirY * dirY);
				// Scales the direction vector to length 2. An offset of (30, 40) has length 50 and
				// becomes (1.2, 1.6).
				dist = 2f / dist;
				dirX *= dist;
				dirY *= dist;

				for (int i = 0; i < 20; i++)
				{
					int dustIndex = Dust.NewDust(npc.position, npc.width, npc.height, 71, dirX, dirY, 200, default(Color), 2f);
					Main.dust[dustIndex].noGravity = true;
					Main.dust[dustIndex].velocity.X *= 2f;
				}
				for (int j = 0; j < 20; j++)
				{
					int dustIndex = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -dirX, -dirY, 200, default(Color), 2f);
					Main.dust[dustIndex].noGravity = true;
					Main.dust[dustIndex].velocity.X *= 2f;
				}
			}

			// npc.ai[3] is a stuck counter. Once it reaches stuckThreshold it climbs every
			// tick until it passes stuckResetLimit, then drops to 0. With 1 and 10 that
			// gives ten ticks of wandering before it targets again. Getting hit cuts this short.
			if (!shootsProjectiles || npc.ai[2] <= (float)0)
			{
				// The counter grows when x did not change since last tick, when it is already at
				// the threshold, or while turning around.
				if (npc.position.X == npc.oldPosition.X || (double)npc.ai[3] >= stuckThreshold || turningAround)
				{
					npc.ai[3]++;
				}
				else if ((double)Math.Abs(npc.velocity.X) > unstuckSpeed && npc.ai[3] > (float)0)
				{
					// Moving faster than unstuckSpeed wears the counter down, never below 0.
					npc.ai[3]--;
				}

				if (npc.justHit || (double)npc.ai[3] > stuckResetLimit)
				{
					npc.ai[3] = 0;
				}
				// netUpdate is raised only on the tick the counter hits the threshold, so clients
				// learn once that it has switched to wandering.
				if ((double)npc.ai[3] == stuckThreshold)
				{
					npc.netUpdate = true;
				}
			}

			// It retargets only while it is not stuck. Otherwise the else branch makes it wander.
			if ((!fleesInDaylight || !Main.dayTime || npc.position.Y > (float)(Main.worldSurface * 16.0)) && npc.ai[3] < (float)stuckThreshold)
            {
				if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
				{
					Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
				}
				if (!canDrown)
				{
					npc.TargetClosest(true);
				}
				else if (!npc.wet)
				{
					npc.TargetClosest(true);
				}
			}
			else if (!shootsProjectiles || npc.ai[2] <= (float)0)
			{
				// Fleeing on the surface in daylight drops timeLeft to 10, so it despawns soon.
				if (fleesInDaylight && Main.dayTime && (npc.position.Y / 16f) < Main.worldSurface && npc.timeLeft > 10)
				{
					npc.timeLeft = 10;
				}
				// ai[0] works as a two-step flag. The first stalled tick on the ground sets it to
				// 1, a second consecutive stalled tick flips direction and clears it, and any
				// horizontal motion clears it.
				if (npc.velocity.X == (float)0)
				{
					if (npc.velocity.Y == (float)0)
					{
						if (npc.ai[0] == 0f)
						{
							npc.ai[0] = 1f;
						}
						else
						{
							npc.direction *= -1;
							npc.spriteDirection = npc.direction;
							npc.ai[0] = 0f;
						}
					}
				}
				else
				{
					npc.ai[0] = 0;
				}
				// Forces a non-zero direction so that acceleration and the front-tile probes have
				// a side to act on.
				if (npc.direction == 0)
				{
					npc.direction = 1;
				}
			}
			bool lowLife = false;
			// enrageLifeFraction is a life fraction, and 0 turns this off. With 0.5 and lifeMax
			// 200, the enraged speed and cap apply below 100 life.
			if (enrageLifeFraction > 0f && (float)npc.life < (float)npc.lifeMax * enrageLifeFraction)
            {
                lowLife = true;
            }
            if (lowLife)
            {
                acceleration = enragedAcceleration;
                topSpeed = enragedTopSpeed;
            }
            if (!shootsProjectiles || (npc.ai[2] <= (float)0 && !npc.confused))
            {
                // Over the cap on the ground, speed is cut by braking, so 1.2 becomes 0.6. In
                // the air it keeps its speed.
                if (Math.Abs(npc.velocity.X) > topSpeed)
                {
                    if (npc.velocity.Y == (float)0)
                    {
                        npc.velocity *= 1f - braking;
                    }
                }
                else if ((npc.velocity.X < topSpeed && npc.direction == 1) || (npc.velocity.X > -topSpeed && npc.direction == -1))
                {
                    if (canTeleport)
                    {
                        if (turningAround)
                        {
                            npc.velocity.X = npc.velocity.X * 0.99f;
                        }
                    }
                    npc.velocity.X = npc.velocity.X + (float)npc.direction * acceleration;
                    if ((float)npc.direction * npc.velocity.X > topSpeed)
                    {
                        npc.velocity.X = (float)npc.direction * topSpeed;
                    }
                }
            }
            if (shootsProjectiles)
			{
				// The shooting cycle. ai[1] counts down a cooldown and ai[2] holds a pose code
				// from 1 to 5 that follows the aim angle. Being confused or getting hit cancels
				// the pose, and a hit also sets the cooldown to 30.
				if (npc.confused)
					{
						npc.ai[2] = 0;
					}
					else
					{
						if (npc.ai[1] > (float)0)
						{
							npc.ai[1]--;
						}
						if (npc.justHit)
						{
							npc.ai[1] = 30;
							npc.ai[2] = 0;
						}
						if (npc.ai[2] > (float)0)
						{
							npc.TargetClosest();
							// The shot fires at half the cooldown; with 70 that is when ai[1]
							// reaches 35.
							if (npc.ai[1] == shotCooldown / 2)
							{
								Vector2 shotOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
								float shotX = Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f - shotOrigin.X;
								// Aims above the target by a tenth of the horizontal distance, so
								// a target 200 pixels away is aimed 20 pixels higher.
								float shotArc = Math.Abs(shotX) * 0.1f;
								float shotY = Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f - shotOrigin.Y - shotArc;
								shotX += (float)Main.rand.Next(-40, 41);
								shotY += (float)Main.rand.Next(-40, 41);
								float shotDist = (float)Math.Sqrt(shotX * shotX + shotY * shotY);
								npc.netUpdate = true;
								// Rescales the aim vector to length shotSpeed. The projectile
								// starts one step along that vector from the centre.
								shotDist = shotSpeed / shotDist;
								shotX *= shotDist;
								shotY *= shotDist;
								shotOrigin.X += shotX;
								shotOrigin.Y += shotY;
								if (Main.netMode != 1)
								{
									Projectile.NewProjectile(shotOrigin.X, shotOrigin.Y, shotX, shotY, shotType, shotDamage, 0f, Main.myPlayer);
								}
								// Choosing the pose: if the vertical part is more than twice the
								// horizontal one, the pose is 1 (down) or 5 (up). If the
								// horizontal part dominates the same way, it is 3. Otherwise it is
								// a diagonal, 2 down or 4 up. For (3, 4) neither part dominates,
								// and y > 0 means downward, so the pose is 2.
								if (Math.Abs(shotY) > Math.Abs(shotX) * 2f)
								{
									if (shotY > (float)0)
									{
										npc.ai[2] = 1f;
									}
									else
									{
										npc.ai[2] = 5f;
									}
								}
								else if (Math.Abs(shotX) > Math.Abs(shotY) * 2f)
								{
									npc.ai[2] = 3f;
								}
								else if (shotY > (float)0)
								{
									npc.ai[2] = 2f;
								}
								else
								{
									npc.ai[2] = 4f;
								}
							}
							// The cycle ends when the npc is airborne or the cooldown runs out.
							// Until then it sheds 10% of its x speed each tick and keeps facing
							// the target.
							if (npc.velocity.Y != (float)0 || npc.ai[1] <= (float)0)
							{
								npc.ai[2] = 0;
								npc.ai[1] = 0;
							}
							else
							{
								npc.velocity.X = npc.velocity.X * 0.9f;
								npc.spriteDirection = npc.direction;
							}
						}
						// A new cycle starts only when the npc is on the ground, idle, has a
						// living target and line of sight. It also needs the jittered distance to
						// be under 700, and it then halves x speed and arms the cooldown.
						if (npc.ai[2] <= (float)0 && npc.velocity.Y == (float)0 && npc.ai[1] <= (float)0 && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
						{
							float aimSpeed = 10f;
							Vector2 aimOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
							float aimX = Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f - aimOrigin.X;
							float aimArc = Math.Abs(aimX) * 0.1f;
							float aimY = Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f - aimOrigin.Y - aimArc;
							aimX += (float)Main.rand.Next(-40, 41);
							aimY += (float)Main.rand.Next(-40, 41);
							float aimDist = (float)Math.Sqrt(aimX * aimX + aimY * aimY);
							if (aimDist < 700f)
							{
								npc.netUpdate = true;
								npc.velocity.X = npc.velocity.X * 0.5f;
								aimDist = aimSpeed / aimDist;
								aimX *= aimDist;
								aimY *= aimDist;
								npc.ai[2] = 3f;
								npc.ai[1] = shotCooldown;
								if (Math.Abs(aimY) > Math.Abs(aimX) * 2f)
								{
									if (aimY > (float)0)
									{
										npc.ai[2] = 1f;
									}
									else
									{
										npc.ai[2] = 5f;
									}
								}
								else if (Math.Abs(aimX) > Math.Abs(aimY) * 2f)
								{
									npc.ai[2] = 3f;
								}
								else if (aimY > (float)0)
								{
									npc.ai[2] = 2f;
								}
								else
								{
									npc.ai[2] = 4f;
								}
							}
						}
				}
			}
			// Spell throws run only when netMode is not 1, and only while the target is alive.
			if (castsSpells && Main.netMode != 1 && !Main.player[npc.target].dead)
			{
				customAi1 += (float)Main.rand.Next(2, 5) * 0.1f * npc.scale;
				if (customAi1 >= 40f)
				{
					npc.TargetClosest();
					// Once charged, each tick has a 1 in 150 chance, and a throw also needs line
					// of sight.
					if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height) && Main.rand.Next(150) == 1)
					{
						float projSpeed = 8f;
						Vector2 projOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
						float projX = Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f - projOrigin.X + (float)Main.rand.Next(-20, 21);
						float projY = Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f - projOrigin.Y + (float)Main.rand.Next(-20, 21);
						// It throws only toward the side it is moving to. Otherwise the charge
						// stays at 40 or more and the npc retries on later ticks; netUpdate is
						// still raised.
						if ((projX < (float)0 && npc.velocity.X < (float)0) || (projX > (float)0 && npc.velocity.X > (float)0))
						{
							float projDist = (float)Math.Sqrt(projX * projX + projY * projY);
							projDist = projSpeed / projDist;
							projX *= projDist;
							projY *= projDist;
							int projDamage = 9999;
							int projType = Config.projectileID["Enemy Throwing Knife"];
							int projIndex = Projectile.NewProjectile(projOrigin.X, projOrigin.Y, projX, projY, projType, projDamage, 0f, Main.myPlayer);
							// The knife's timeLeft is cut to 15 ticks, which keeps it
							// short-ranged.
							Main.projectile[projIndex].timeLeft = 15;
							Main.projectile[projIndex].aiStyle = 1;
							Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
							customAi1 = 1f;
						}
						npc.netUpdate = true;
					}

               	}
            }
			bool onGround = false;
			// Ground check: scans the tile row 8 pixels below the feet across every column the
			// body spans. A null tile in that row returns from AI at once, which skips every later
			// step, including drowning and light.
			if (npc.velocity.Y == (float)0)
			{
				int groundY = (int)((npc.position.Y + (float)npc.height + 8f) / 16f);
				int leftX = (int)npc.position.X / 16;
				int rightX = (int)(npc.position.X + (float)npc.width) / 16;
				for (int i = leftX; i <= rightX; i++)
				{
					Tile tile = Main.tile[i, groundY];
					if (tile == null)
						return;

					if (Main.tile[i, groundY].active && Main.tileSolid[Main.tile[i, groundY].type])
					{
						onGround = true;
						break;
					}
				}
			}
			if (onGround)
			{
				// frontX is 15 pixels ahead of the centre, and frontY is the tile 15 pixels above
				// the feet. With x 160, width 18 and direction 1, that gives (160 + 9 + 15) / 16 =
				// 11.
				int frontX = (int)((npc.position.X + (float)(npc.width / 2) + (float)(15 * npc.direction)) / 16f);
				int frontY = (int)((npc.position.Y + (float)npc.height - 15f) / 16f);
				if (checksFarAhead)
				{
					frontX = (int)((npc.position.X + (float)(npc.width / 2) + (float)(npc.width / 2 + 16) * npc.direction) / 16f);
				}
                // Empty slots in the probed cells are filled with new tiles, so the checks below
                // can read .active and .type without meeting null.
                Tile tile = Main.tile[frontX, frontY];
				if (tile == null)
				{
					tile = Main.tile[frontX, frontY] = new Tile();
				}
                tile = Main.tile[frontX, frontY - 1];
				if (tile == null)
				{
					tile = Main.tile[frontX, frontY - 1] = new Tile();
				}
                tile = Main.tile[frontX, frontY - 2];
				if (tile == null)
				{
					tile = Main.tile[frontX, frontY - 2] = new Tile();
				}

				tile = Main.tile[frontX, frontY - 3];
				if (tile == null)
				{
					tile = Main.tile[frontX, frontY - 3] = new Tile();
				}

				tile = Main.tile[frontX, frontY + 1];
				if (tile == null)
				{
					tile = Main.tile[frontX, frontY + 1] = new Tile();
				}

				tile = Main.tile[frontX + npc.direction, frontY - 1];
				if (tile == null)
				{
					tile = Main.tile[frontX + npc.direction, frontY - 1] = new Tile();
				}

				tile = Main.tile[frontX + npc.direction, frontY + 1];
				if (tile == null)
				{
					tile = Main.tile[frontX + npc.direction, frontY + 1] = new Tile();
				}
				// Only with opensDoors. ai[2] counts ticks spent at the door, and ai[3] is
				// held at 0 so it never counts as stuck. Every 60th tick lands a hit that shows
				// damage without breaking the door (fail: true).
				if (Main.tile[frontX, frontY - 1].active && Main.tile[frontX, frontY - 1].type == 10 && opensDoors)
				{
					npc.ai[2] += 1f;
					npc.ai[3] = 0f;
					if (npc.ai[2] >= 60f)
					{
						if (!Main.bloodMoon && givesUpOnDoors)
						{
							npc.ai[1] = 0f;
						}
						npc.velocity.X = 0.5f * (float)(-npc.direction);
						// Each hit adds doorHitStrength to ai[1]. At 2 per hit, the fifth hit
						// reaches the cap of 10 and opens or breaks the door.
						npc.ai[1] += doorHitStrength;
						npc.ai[2] = 0f;
						bool doorBroken = false;
						if (npc.ai[1] >= 10f)
						{
							doorBroken = true;
							npc.ai[1] = 10f;
						}
						WorldGen.KillTile(frontX, frontY - 1, fail: true);
						if (doorBroken && Main.netMode != 1)
						{
							if (breaksDoors)
							{
								WorldGen.KillTile(frontX, frontY - 1);
								if (Main.netMode == 2)
								{
									NetMessage.SendData(17, -1, -1, "", 0, frontX, frontY - 1);
								}
							}
							else
							{
								bool doorOpened = WorldGen.OpenDoor(frontX, frontY, npc.direction);
								if (!doorOpened)
								{
									npc.ai[3] = stuckThreshold;
									npc.netUpdate = true;
									npc.velocity.X = 0f;
								}
								if (Main.netMode == 2 && doorOpened)
								{
									NetMessage.SendData(19, -1, -1, "", 0, frontX, frontY, npc.direction);
								}
							}
						}
					}
				}
				else
				{
					// Only while moving the way the sprite faces, the jump height follows the
					// obstacle. A wall reaching frontY-3 gives 8, one reaching frontY-2 gives 7, a
					// block at frontY-1 gives 6 and a step at frontY gives 5.
					if ((npc.velocity.X < 0f && npc.spriteDirection == -1) || (npc.velocity.X > 0f && npc.spriteDirection == 1))
					{
						if (Main.tile[frontX, frontY - 2].active && Main.tileSolid[Main.tile[frontX, frontY - 2].type])
						{
							if (Main.tile[frontX, frontY - 3].active && Main.tileSolid[Main.tile[frontX, frontY - 3].type])
							{
								npc.velocity.Y = -8f;
								npc.netUpdate = true;
							}
							else
							{
								npc.velocity.Y = -7f;
								npc.netUpdate = true;
							}
						}
						else if (Main.tile[frontX, frontY - 1].active && Main.tileSolid[Main.tile[frontX, frontY - 1].type])
						{
							npc.velocity.Y = -6f;
							npc.netUpdate = true;
						}
						else if (Main.tile[frontX, frontY].active && Main.tileSolid[Main.tile[frontX, frontY].type])
						{
							npc.velocity.Y = -5f;
							npc.netUpdate = true;
						}
						else
						{
							// Gap jump: when the target is above and neither the tile below the
							// front nor the one past it is solid, it leaps with 8 upward and 1.5
							// times its x speed.
							if (npc.directionY < 0 && jumpsOverGaps && (!Main.tile[frontX, frontY + 1].active || !Main.tileSolid[Main.tile[frontX, frontY + 1].type]) && (!Main.tile[frontX + npc.direction, frontY + 1].active || !Main.tileSolid[Main.tile[frontX + npc.direction, frontY + 1].type]))
							{
								npc.velocity.Y = -8f;
								npc.velocity.X = npc.velocity.X * 1.5f;
								npc.netUpdate = true;
							}
							else if (opensDoors)
							{
								npc.ai[1] = 0f;
								npc.ai[2] = 0f;
							}
						}
					}
					// Lunge: within lungeRangeX by lungeRangeY of the target and already at
					// lungeMinSpeed toward it, it doubles x speed, clamps it to ±lungeMaxSpeed and
					// hops with lungeJumpSpeed.
					if (lunges && npc.velocity.Y == (float)0 && Math.Abs(npc.position.X + (float)(npc.width / 2) - (Main.player[npc.target].position.X + (float)(Main.player[npc.target].width / 2))) < lungeRangeX && Math.Abs(npc.position.Y + (float)(npc.height / 2) - (Main.player[npc.target].position.Y + (float)(Main.player[npc.target].height / 2))) < lungeRangeY && ((npc.direction > 0 && npc.velocity.X >= lungeMinSpeed) || (npc.direction < 0 && npc.velocity.X <= 0f - lungeMinSpeed)))
					{
						npc.velocity.X = npc.velocity.X * 2f;
						if (npc.velocity.X > lungeMaxSpeed)
						{
							npc.velocity.X = lungeMaxSpeed;
						}
						else if (npc.velocity.X < (float)(0 - lungeMaxSpeed))
						{
							npc.velocity.X = (float)(0 - lungeMaxSpeed);
						}
						npc.velocity.Y = (float)(0 - lungeJumpSpeed);
						npc.netUpdate = true;
					}
					if (canTeleport)
					{
						if (npc.velocity.Y < (float)0)
						{
							npc.velocity.Y = npc.velocity.Y * 1.1f;
						}
					}
				}
			}
			else if (opensDoors)
			{
				npc.ai[1] = 0f;
				npc.ai[2] = 0f;
			}
			// The teleport runs only when netMode is not 1 and the npc is stuck. It makes up to
			// 100 random tries within 20 tiles of the target, and a target more than 2000 pixels
			// away (x plus y distance) skips it entirely.
			if (Main.netMode != 1 && canTeleport && npc.ai[3] >= (float)stuckThreshold)
			{
				int targetX = (int)Main.player[npc.target].position.X / 16;
				int targetY = (int)Main.player[npc.target].position.Y / 16;
				int npcX = (int)npc.position.X / 16;
				int npcY = (int)npc.position.Y / 16;
				int tpRange = 20;
				int attempts = 0;
				bool teleported = false;
				if (Math.Abs(npc.position.X - Main.player[npc.target].position.X) + Math.Abs(npc.position.Y - Main.player[npc.target].position.Y) > 2000f)
				{
					attempts = 100;
					teleported = true;
				}
				while (!teleported && attempts < 100)
				{
					attempts++;
					int tpX = Main.rand.Next(targetX - tpRange, targetX + tpRange);
					int tpY = Main.rand.Next(targetY - tpRange, targetY + tpRange);
					// Scans down from tpY for an active solid tile. It skips the 9×9 tiles around
					// the target and the 3×3 around the npc, rejects lava just above, and needs
					// columns tpX±1, rows tileY-4 to tileY-1, free of solid tiles.
					for (int tileY = tpY; tileY < targetY + tpRange; tileY++)
					{
						if ((tileY >= targetY - 4 && tileY <= targetY + 4 && tpX >= targetX - 4 && tpX <= targetX + 4) || (tileY >= npcY - 1 && tileY <= npcY + 1 && tpX >= npcX - 1 && tpX <= npcX + 1) || !Main.tile[tpX, tileY].active)
						{
							continue;
						}
						bool canSpawn = true;
						if (Main.tile[tpX, tileY - 1].lava)
						{
							canSpawn = false;
						}
						if (canSpawn && Main.tileSolid[Main.tile[tpX, tileY].type] && !Collision.SolidTiles(tpX - 1, tpX + 1, tileY - 4, tileY - 1))
						{
							// Centres the npc on that column with its feet on the tile top, then
							// sets ai[3] to -120 so the next tick plays the arrival effect.
							npc.position.X = tpX * 16 - npc.width / 2;
							npc.position.Y = tileY * 16 - npc.height;
							npc.netUpdate = true;
							npc.ai[3] = -120f;
							teleported = true;
							break;
						}
					}
				}
			}
			// Drowning. Dry ticks refill the timer; wet ticks drain it.
			if (canDrown)
			{
				if (!npc.wet)
				{
					npc.TargetClosest();
					drownTimer = drownTimerMax;
				}
				if (npc.wet)
				{
					drownTimer--;
				}
				if (npc.wet && drownTimer > drowningRisk)
				{
					npc.TargetClosest();
				}
				else if (npc.wet && drownTimer <= drowningRisk)
				{
					// At risk it stops facing the target, has its despawn timer shortened, aims
					// upward and faces along its x velocity.
					npc.TargetClosest(faceTarget: false);
					if (npc.timeLeft > 10)
					{
						npc.timeLeft = 10;
					}
					npc.directionY = -1;
					if (npc.velocity.Y > 0f)
					{
						npc.direction = 1;
					}
					npc.direction = -1;
					if (npc.velocity.X > 0f)
					{
						npc.direction = 1;
					}
				}
				// At 0 each tick costs one life. When life reaches 0 it plays a sound and runs the
				// npc's loot routine.
				if (drownTimer <= 0)
				{
					npc.life--;
					if (npc.life <= 0)
					{
						Main.PlaySound(4, (int)npc.position.X, (int)npc.position.Y, 1);
						npc.NPCLoot();
						npc.netUpdate = true;
					}
				}
			}
			// Adds light of (0.5, 0.4, 0.4) at the tile under its top-left corner.
			Lighting.addLight((int)npc.position.X / 16, (int)npc.position.Y / 16, 0.5f, 0.4f, 0.4f);
		}
		/// <summary>
		/// Gore only appears when life is 0 or below. Each of the three pieces gets x and y
		/// velocities from -6 to 6 in steps of 0.2.
		/// </summary>
		public void NPCLoot()
        {
           	if (npc.life <= 0)
            {
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Tonberry Gore 1", 1f);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Tonberry Gore 2", 1f);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Tonberry Gore 3", 1f);
            }
        }
	}
}
