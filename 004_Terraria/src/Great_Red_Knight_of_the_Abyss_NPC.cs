/*
 * Runs a custom hard-mode knight enemy. SpawnNPC decides from the player's position, blood moon
 * and ModWorld.superHardmode whether the knight appears, and announces it when it does. AI runs
 * once per frame on the wrapped NPC. It chains stuck detection, targeting or wandering, walking,
 * spell casting, ledge and door handling, and a server-side teleport in that order, with an
 * optional drowning step and a boredom step after them. Most state lives in npc.ai: ai[3] is the
 * stuck counter and doubles as the teleport marker; ai[1] and ai[2] are shared by the shooting and
 * door logic. The teleport placed late in one frame has its sound and dust played at the start of
 * the next. NPCLoot only spawns gore once life is at or below zero.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Great_Red_Knight_of_the_Abyss_NPC
	{
        /// <summary>
        /// Game NPC this object drives; AI and NPCLoot dereference it, so it has to be set through
        /// the second constructor before either runs.
        /// </summary>
        public NPC npc;

        /// <summary>
        /// Spell charge: each eligible frame adds 0.2, 0.3 or 0.4 times npc.scale, since Next(2, 5)
        /// yields 2 to 4; a cast needs at least 10 and resets it to 1.
        /// </summary>
        float customAi1;

        /// <summary>
        /// Counts frames with zero horizontal velocity while not bored; moving does not reset it,
        /// so still frames need not be consecutive.
        /// </summary>
        int boredTimer;
        /// <summary>
        /// Counts frames spent bored; boredom ends once it passes bReset.
        /// </summary>
        int boredResetT;
        bool bored = false;

        public Great_Red_Knight_of_the_Abyss_NPC() { }
        public Great_Red_Knight_of_the_Abyss_NPC(NPC npc)
        {
            this.npc = npc;
        }

        /// <summary>
        /// Drowning timer: refilled to drownTimerMax whenever out of water and lowered by one per
        /// wet frame; these fields are only used when canDrown is set.
        /// </summary>
        int drownTimerMax = 2000;
        int drownTimer = 2000;
        /// <summary>
        /// Once the wet countdown falls to this value, i.e. after 800 wet frames from a full 2000,
        /// the knight stops chasing and heads up and away.
        /// </summary>
        int drowningRisk = 1200;

        /// <summary>
        /// With tBored 1 the second still frame makes boredTimer 2 &gt; 1 and triggers boredom;
        /// bReset 50 keeps it bored until boredResetT reaches 51.
        /// </summary>
        int tBored = 1;
        int bReset = 50;

        /// <summary>
        /// Returns true when the knight should spawn for player PID; x and y are not read.
        /// Positions are divided by 16 to get tile coordinates. The three rolls are checked in
        /// order, each behind its own region test, so one call can succeed on at most one of them.
        /// </summary>
        public bool SpawnNPC(int x, int y, int PID)
		{
			Player player = Main.player[PID];

			bool zoneDungeon = player.zoneDungeon;
			bool zoneEvil = player.zoneEvil;

			bool surface = false;
			// Rows above Main.worldSurface count as surface.
			if ((double)player.position.Y / 16.0 < Main.worldSurface)
			{
				surface = true;
			}

			bool caverns = false;
			// The cavern band stops 200 rows above the world's bottom, where the underworld band
			// starts, so the two never overlap.
			if ((double)player.position.Y / 16.0 >= (double)Main.rockLayer && (double)player.position.Y / 16.0 < (double)(Main.maxTilesY - 200))
			{
                caverns = true;
			}

			bool underworld = false;
			if ((double)player.position.Y / 16.0 >= (double)(Main.maxTilesY - 200))
			{
				underworld = true;
			}

			bool awayFromCenter = false;
			// Outer 40% on each side: in a 4200-tile-wide world that is x < 1680 or x > 2520.
			if ((double)player.position.X / 16.0 < (double)Main.maxTilesX * 0.4 || (double)player.position.X / 16.0 > (double)Main.maxTilesX * 0.6)
			{
				awayFromCenter = true;
			}

			//=Drop In Bloodmoon=
			if (ModWorld.superHardmode)
			{
				if (awayFromCenter && Main.bloodMoon)
				{
					if (surface)
					{
						// Next(2000) returns 0 to 1999, so matching 1 is a 1-in-2000 chance per
						// call; the later rolls work the same way at 1 in 1000 and 1 in 700.
						if (Main.rand.Next(2000) == 1)
						{
							Main.NewText("The Great Red Knight of the Abyss is now hunting you...", 175, 75, 255);
							return true;
						}
					}
				}
			}
			//=Dungeon Bloodmoon Drop In=
			if (ModWorld.superHardmode && Main.bloodMoon)
			{
				// Unlike the other two rolls, the dungeon roll does not require being away from
				// the centre.
				if (zoneDungeon && !zoneEvil)
				{
					if (caverns)
					{
						if (Main.rand.Next(1000) == 1)
						{
							Main.NewText("The Great Red Knight of the Abyss is now hunting you...", 175, 75, 255);
							return true;
						}
					}
				}
			}
			//=Any Bloomoon Underworld=
			if (ModWorld.superHardmode && Main.bloodMoon)
			{
				if (awayFromCenter)
				{
					if (underworld)
					{
						if (Main.rand.Next(700) == 1)
						{
							Main.NewText("The Great Red Knight of the Abyss has come to destroy you..", 175, 75, 255);
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Per-frame behaviour. The locals below are fixed settings for this enemy; branches gated
		/// by false flags are kept but skipped.
		/// </summary>
		public void AI()
		{
            bool castsSpells = true;

            bool canTeleport = true;
            int stuckThreshold = 10;
            int stuckResetLimit = stuckThreshold*10;

            bool fleesInDaylight = false;
            bool holdsFire = false;
            int idleSound = 0;
            int idleSoundChance = 1000;

            float acceleration = 0.07f;

            float topSpeed = 3f;
            float braking = 0.2f;
            double unstuckSpeed = 0.9;

            float enrageLifeFraction = 0.4f;
            float enragedAcceleration = 0.14f;
            float enragedTopSpeed = 6f;
            bool givesUpOnDoors = false;
            bool shootsProjectiles = false;

            float lungeRangeX = 100f;
            float lungeRangeY = 50f;
            float lungeJumpSpeed = 5f;
            float lungeMaxSpeed = 3f;

            bool checksFarAhead = false;
            bool opensDoors = false;
            bool jumpsOverGaps = true;
            bool lunges = true;

            //projectiles
            int shotCooldown = 70;
            int shotDamage = 35;
            int shotType = Config.projectileID["Enemy Spell Meteor"];

            float shotSpeed = 11f;

            bool breaksDoors = false;

            bool canDrown = false;

            bool getsBored = true;

            // Set when the knight is on the ground and its horizontal velocity points opposite its
            // facing, i.e. it is reversing.
            bool turningAround = false;

            if (npc.velocity.Y == 0)
			{
				if ((npc.velocity.X > 0 && npc.direction < 0) || (npc.velocity.X < 0 && npc.direction > 0))
				{
					turningAround = true;
				}
			}

			//=MaxBump=
			if (canTeleport && npc.ai[3] == -120f)
			{
				npc.velocity *= 0f;
				npc.ai[3] = 0f;
				Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
				Vector2 center = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
				float offsetX = npc.oldPos[2].X + (float)npc.width * 0.5f - center.X;
				float offsetY = npc.oldPos[2].Y + (float)npc.height * 0.5f - center.Y;
				float length = (float)Math.Sqrt((double)(offsetX * offsetX + offsetY * offsetY));
				// Rescales the offset toward the old position to length 2 so the dust drifts at a
				// fixed speed; the second burst uses the negated offset.
				length = 2f / length;
				offsetX *= length;
				offsetY *= length;
				for (int i = 0; i < 20; i++)
				{
					int dustIndex = Dust.NewDust(npc.position, npc.width, npc.height, 71, offsetX, offsetY, 200, default(Color), 2f);
					Main.dust[dustIndex].noGravity = true;
					Main.dust[dustIndex].velocity.X = Main.dust[dustIndex].velocity.X * 2f;
				}
				for (int i = 0; i < 20; i++)
				{
					int dustIndex = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -offsetX, -offsetY, 200, default(Color), 2f);
					Main.dust[dustIndex].noGravity = true;
					Main.dust[dustIndex].velocity.X = Main.dust[dustIndex].velocity.X * 2f;
				}
			}

			//=normal ai=
			if (!shootsProjectiles || (double)npc.ai[2] <= 0.0)
			{
				// ai[3] counts frames spent stuck or pushed backward. Once it reaches stuckThreshold it
				// keeps rising every frame until it passes stuckResetLimit (100) or the
				// knight is hit. While it is at or above stuckThreshold, the teleport below runs.
				if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= (float)stuckThreshold || turningAround)
				{
					npc.ai[3] += 1f;
				}
				else
				{
					// Only horizontal speed above 0.9 px per frame lowers the counter, one step
					// per frame, so slow creeping still counts as stuck.
					if ((double)Math.Abs(npc.velocity.X) > unstuckSpeed && npc.ai[3] > 0f)
					{
						npc.ai[3] -= 1f;
					}
				}
				if (npc.justHit || npc.ai[3] > (float)stuckResetLimit)
				{
					npc.ai[3] = 0f;
				}
				// The sync is sent once, on the frame the count first reaches stuckThreshold.
				if (npc.ai[3] == (float)stuckThreshold)
				{
					npc.netUpdate = true;
				}
			}
			bool targeted = false;
			// fleesInDaylight is false, so this outer test always passes; targeting happens only
			// while the stuck counter is below stuckThreshold.
			if (!fleesInDaylight || (!Main.dayTime || (double)(npc.position.Y / 16f) > Main.worldSurface))
			{
				if (npc.ai[3] < (float)stuckThreshold)
				{
					if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
					{
						Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
					}
					// Because canDrown is false, the first operand is true and the closest player
					// is retargeted every non-stuck frame.
					if (!canDrown || !npc.wet || (getsBored && boredTimer > tBored))
					{
						npc.TargetClosest();
					}
					targeted = true;
				}
			}
			// Reached while stuck (ai[3] at or above stuckThreshold): the knight wanders instead
			// of tracking a target.
			if (!targeted)
			{
				if (!shootsProjectiles || (double)npc.ai[2] <= 0.0)
				{
					if (fleesInDaylight && Main.dayTime && (double)(npc.position.Y / 16f) < Main.worldSurface && npc.timeLeft > 10)
					{
						npc.timeLeft = 10;
					}
					// A stop on the ground first arms ai[0]; a second consecutive stopped frame
					// flips the facing and clears it, and any horizontal motion clears it too.
					if (npc.velocity.X == 0f)
					{
						if (npc.velocity.Y == 0f)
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
						npc.ai[0] = 0f;
					}
					if (npc.direction == 0)
					{
						npc.direction = 1;
					}
				}
			}

			//=extra movement=

			bool lowLife = false;
			// Enrage below 40% life: with lifeMax 10000 it starts at life 3999, doubling
			// acceleration to 0.14 and top speed to 6.
			if (enrageLifeFraction > 0f && npc.life < npc.lifeMax * enrageLifeFraction)
			{
				lowLife = true;
			}
			if (lowLife)
			{
				acceleration = enragedAcceleration;
				topSpeed = enragedTopSpeed;
			}

            //=dust=
            int dustID = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 6, npc.velocity.X - 6, npc.velocity.Y, 150, Color.Red, 1.0f);
			Main.dust[dustID].noGravity = true;

			//=movement=
			if (!shootsProjectiles || ((double)npc.ai[2] <= 0.0 && !npc.confused))
			{
				if ((double)Math.Abs(npc.velocity.X) > topSpeed)
				{
					if (npc.velocity.Y == 0f)
					{
						npc.velocity *= 1f - braking;
					}
				}
				else
				{
					if ((npc.velocity.X < topSpeed && npc.direction == 1) || (npc.velocity.X > -topSpeed && npc.direction == -1))
					{
						if (canTeleport)
						{
							if (turningAround)
							{
								// Reversing loses 1% of speed before acceleration is applied.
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
			}

            //====
            if (shootsProjectiles)
			{
				if (npc.confused)
				{
					npc.ai[2] = 0f;
				}
				else
				{
					if (npc.ai[1] > 0f)
					{
						npc.ai[1] -= 1f;
					}
					if (npc.justHit)
					{
						npc.ai[1] = 30f;
						npc.ai[2] = 0f;
					}
					if (npc.ai[2] > 0f)
					{
						npc.TargetClosest();
						// shotCooldown / 2 is integer division, 35, so the shot leaves halfway
						// through the 70-frame wind-up.
						if (npc.ai[1] == (float)(shotCooldown / 2))
						{
							Vector2 origin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
							float shotX = Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f - origin.X;
							// Aims above the target by 10% of the horizontal gap, e.g. 30 px
							// higher for a target 300 px away, before a random jitter of up to 40
							// px on each axis.
							float arc = Math.Abs(shotX) * 0.1f;
							float shotY = Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f - origin.Y - arc;
							shotX += (float)Main.rand.Next(-40, 41);
							shotY += (float)Main.rand.Next(-40, 41);
							float distance = (float)Math.Sqrt((double)(shotX * shotX + shotY * shotY));
							npc.netUpdate = true;
							distance = shotSpeed / distance;
							shotX *= distance;
							shotY *= distance;
							origin.X = origin.X + shotX;
							origin.Y = origin.Y + shotY;
							if (Main.netMode != 1)
							{
								Projectile.NewProjectile(origin.X, origin.Y, shotX, shotY, shotType, shotDamage, 0f, Main.myPlayer, null);
							}
							// Pose from shot direction: mostly vertical (|y| > 2|x|) gives 1
							// downward or 5 upward, mostly horizontal gives 3, and diagonals give
							// 2 downward or 4 upward.
							if (Math.Abs(shotY) > Math.Abs(shotX) * 2f)
							{
								if (shotY > 0f)
								{
									npc.ai[2] = 1f;
								}
								else
								{
									npc.ai[2] = 5f;
								}
							}
							else
							{
								if (Math.Abs(shotX) > Math.Abs(shotY) * 2f)
								{
									npc.ai[2] = 3f;
								}
								else
								{
									if (shotY > 0f)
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
						// Leaving the ground or running out of cooldown cancels the wind-up;
						// otherwise the knight brakes by 10% per frame and faces its target.
						if (npc.velocity.Y != 0f || npc.ai[1] <= 0f)
						{
							npc.ai[2] = 0f;
							npc.ai[1] = 0f;
						}
						else
						{
							npc.velocity.X = npc.velocity.X * 0.9f;
							npc.spriteDirection = npc.direction;
						}
					}
					// A new wind-up needs the knight grounded, both counters spent, a live target
					// in line of sight, and a jittered distance under 700 px.
					if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
					{
						float aimSpeed = 10f;
						Vector2 origin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
						float shotX = Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f - origin.X;
						float arc = Math.Abs(shotX) * 0.1f;
						float shotY = Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f - origin.Y - arc;
						shotX += (float)Main.rand.Next(-40, 41);
						shotY += (float)Main.rand.Next(-40, 41);
						float distance = (float)Math.Sqrt((double)(shotX * shotX + shotY * shotY));
						if (distance < 700f)
						{
							npc.netUpdate = true;
							npc.velocity.X = npc.velocity.X * 0.5f;
							distance = aimSpeed / distance;
							shotX *= distance;
							shotY *= distance;
							npc.ai[2] = 3f;
							npc.ai[1] = (float)shotCooldown;
							if (Math.Abs(shotY) > Math.Abs(shotX) * 2f)
							{
								if (shotY > 0f)
								{
									npc.ai[2] = 1f;
								}
								else
								{
									npc.ai[2] = 5f;
								}
							}
							else
							{
								if (Math.Abs(shotX) > Math.Abs(shotY) * 2f)
								{
									npc.ai[2] = 3f;
								}
								else
								{
									if (shotY > 0f)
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
				}
			}

			//=MaxBump=
			if (!holdsFire && castsSpells && Main.netMode != 1 && !Main.player[npc.target].dead)
			{
				customAi1 += (float)Main.rand.Next(2, 5) * 0.1f * npc.scale;
				if (customAi1 >= 10f)
				{
					npc.TargetClosest();
					// Once charged, each frame has a 1-in-30 chance to try; the charge is not
					// spent when this fails, so it retries on later frames.
					if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height) && Main.rand.Next(30) == 1)
					{
						float spellSpeed = 9f;
						Vector2 origin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
						float spellX = Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f - origin.X + (float)Main.rand.Next(-20, 21);
						float spellY = Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f - origin.Y + (float)Main.rand.Next(-20, 21);
						// A cast also requires moving horizontally toward the target. Example:
						// offset (300, -400) has length 500, and 9 / 500 = 0.018 gives a velocity
						// of (5.4, -7.2).
						if ((spellX < 0f && npc.velocity.X < 0f) || (spellX > 0f && npc.velocity.X > 0f))
						{
							float distance = (float)Math.Sqrt((double)(spellX * spellX + spellY * spellY));
							distance = spellSpeed / distance;
							spellX *= distance;
							spellY *= distance;
							int damageAmount = 100;
							int projType = Config.projectileID["Enemy Spell Abyss Poison Strike Ball"];
							int projIndex = Projectile.NewProjectile(origin.X, origin.Y, spellX, spellY, projType, damageAmount, 0f, Main.myPlayer, null);
							Main.projectile[projIndex].timeLeft = 200;
							Main.projectile[projIndex].aiStyle = 23;
							Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
							customAi1 = 1f;
						}
						npc.netUpdate = true;
					}
				}
			}
            //======tile code======
            bool grounded = false;
            // Grounded means a solid active tile in the row 8 px below the feet, anywhere under
            // the body's width. A null tile there ends AI for this frame, skipping teleport,
            // drowning and boredom.
            if (npc.velocity.Y == 0.0)
            {
                int groundY = (int)(npc.position.Y + (double)npc.height + 8.0) / 16;
                int leftX = (int)npc.position.X / 16;
                int rightX = (int)(npc.position.X + (double)npc.width) / 16;
                for (int j = leftX; j <= rightX; ++j)
                {
                    if (Main.tile[j, groundY] == null)
                        return;
                    if (Main.tile[j, groundY].active && Main.tileSolid[(int)Main.tile[j, groundY].type])
                    {
                        grounded = true;
                        break;
                    }
                }
            }
            if (grounded)
            {
                // frontX is the column 15 px ahead of the centre in the facing direction, and
                // frontY is the row about 15 px above the feet; the step and jump checks read
                // tiles relative to these.
                int frontX = (int)((npc.position.X + (double)(npc.width / 2) + (double)(15 * npc.direction)) / 16.0);
                int frontY = (int)((npc.position.Y + (double)npc.height - 15.0) / 16.0);
                if (checksFarAhead)
                    frontX = (int)((npc.position.X + (double)(npc.width / 2) + (double)((npc.width / 2 + 16) * npc.direction)) / 16.0);
                // Null tiles around the front are filled with new Tile objects so the reads below
                // can access them.
                if (Main.tile[frontX, frontY] == null)
                    Main.tile[frontX, frontY] = new Tile();
                if (Main.tile[frontX, frontY - 1] == null)
                    Main.tile[frontX, frontY - 1] = new Tile();
                if (Main.tile[frontX, frontY - 2] == null)
                    Main.tile[frontX, frontY - 2] = new Tile();
                if (Main.tile[frontX, frontY - 3] == null)
                    Main.tile[frontX, frontY - 3] = new Tile();
                if (Main.tile[frontX, frontY + 1] == null)
                    Main.tile[frontX, frontY + 1] = new Tile();
                if (Main.tile[frontX + npc.direction, frontY - 1] == null)
                    Main.tile[frontX + npc.direction, frontY - 1] = new Tile();
                if (Main.tile[frontX + npc.direction, frontY + 1] == null)
                    Main.tile[frontX + npc.direction, frontY + 1] = new Tile();
                // Door handling, active only with opensDoors: ai[2] counts frames pressed against
                // the door and ai[3] is cleared so it is not counted as stuck.
                if (Main.tile[frontX, frontY - 1].active && (int)Main.tile[frontX, frontY - 1].type == 10 && opensDoors)
                {
                    ++npc.ai[2];
                    npc.ai[3] = 0.0f;
                    // Every 60 frames the knight bumps the door back, adds 2 to ai[1] and calls
                    // KillTile with the first flag true; after five bumps ai[1] reaches 10.
                    if ((double)npc.ai[2] >= 60.0)
                    {
                        if (!Main.bloodMoon)
                        {
                            if (givesUpOnDoors)
                            {
                                npc.ai[1] = 0.0f;
                            }
                        }
                        npc.velocity.X = 0.5f * (float)-npc.direction;
                        npc.ai[1] += 2f;
                        npc.ai[2] = 0.0f;
                        bool doorBroken = false;
                        if ((double)npc.ai[1] >= 10.0)
                        {
                            doorBroken = true;
                            npc.ai[1] = 10f;
                        }
                        WorldGen.KillTile(frontX, frontY - 1, true, false, false);
                        if (doorBroken && (Main.netMode != 1 && getsBored))
                        {
                            if (breaksDoors)
                            {
                                WorldGen.KillTile(frontX, frontY - 1, false, false, false);
                                if (Main.netMode == 2)
                                    NetMessage.SendData(17, -1, -1, "", 0, (float)frontX, (float)(frontY - 1), 0.0f);
                            }
                            else
                            {
                                bool doorOpened = WorldGen.OpenDoor(frontX, frontY, npc.direction);
                                if (!doorOpened)
                                {
                                    // A door that will not open forces the stuck counter to the
                                    // threshold, which starts the teleport this same frame.
                                    npc.ai[3] = (float)stuckThreshold;
                                    npc.netUpdate = true;
                                    npc.velocity.X = 0.0f;
                                }
                                if (Main.netMode == 2)
                                {
                                    if (doorOpened)
                                        NetMessage.SendData(19, -1, -1, "", 0, (float)frontX, (float)frontY, (float)npc.direction, 0);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Step-up jumps when walking the way the sprite faces: solid tiles at both
                    // rows two and three above frontY give -8, row two only gives -7, row one
                    // gives -6, and frontY itself gives -5.
                    if ((npc.velocity.X<0f && npc.spriteDirection == -1) || ((npc.velocity.X>0f) && npc.spriteDirection == 1))
                    {
                        if (Main.tile[frontX, frontY - 2].active && Main.tileSolid[(int)Main.tile[frontX, frontY - 2].type])
                        {
                            if (Main.tile[frontX, frontY - 3].active && Main.tileSolid[(int)Main.tile[frontX, frontY - 3].type])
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
                        else
                        {
                            if (Main.tile[frontX, frontY - 1].active && Main.tileSolid[(int)Main.tile[frontX, frontY - 1].type])
                            {
                                npc.velocity.Y = -6f;
                                npc.netUpdate = true;
                            }
                            else if (Main.tile[frontX, frontY].active && Main.tileSolid[(int)Main.tile[frontX, frontY].type])
                            {
                                npc.velocity.Y = -5f;
                                npc.netUpdate = true;
                            }
                            else
                            {
                                // Gap jump: if the target is above (directionY < 0) and both the
                                // tile below the front and the one beyond it are open, jump at -8
                                // and speed up 1.5 times horizontally.
                                if ((int)npc.directionY < 0 && (jumpsOverGaps && (!Main.tile[frontX, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX, frontY + 1].type]) && (!Main.tile[frontX + npc.direction, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX + npc.direction, frontY + 1].type])))
                                {
                                    npc.velocity.Y = -8f;
                                    npc.velocity.X = npc.velocity.X * 1.5f;
                                    npc.netUpdate = true;
                                }
                                else
                                {
                                    if (opensDoors)
                                    {
                                        npc.ai[1] = 0.0f;
                                        npc.ai[2] = 0.0f;
                                    }
                                }
                            }
                        }
                    }
                    // Lunge when grounded and the target's centre is within 100 px horizontally
                    // and 50 px vertically of the knight's centre.
                    if (lunges && (npc.velocity.Y == 0.0 && (double)Math.Abs((float)((double)npc.position.X + (double)(npc.width / 2) - ((double)Main.player[npc.target].position.X + (double)(Main.player[npc.target].width / 2)))) < (double)lungeRangeX && (double)Math.Abs((float)((double)npc.position.Y + (double)(npc.height / 2) - ((double)Main.player[npc.target].position.Y + (double)(Main.player[npc.target].height / 2)))) < (double)lungeRangeY))
                    {
                        // Only while already moving at least 1 px per frame in the facing
                        // direction. Example: 1.2 doubles to 2.4; 2.0 doubles to 4 and is clamped
                        // to 3.
                        if (npc.direction > 0 && (double)npc.velocity.X >= 1.0 || npc.direction < 0 && (double)npc.velocity.X <= -1.0)
                        {
                            npc.velocity.X = npc.velocity.X * 2f;
                            if ((double)npc.velocity.X > lungeMaxSpeed)
                            {
                                npc.velocity.X = lungeMaxSpeed;
                            }
                            else
                            {
                                if ((double)npc.velocity.X < (double)-lungeMaxSpeed)
                                    npc.velocity.X = -lungeMaxSpeed;
                            }
                            npc.velocity.Y = -lungeJumpSpeed;
                            npc.netUpdate = true;
                        }
                    }
                    // Boosts any upward velocity set this frame by 10%, e.g. a -8 step jump
                    // becomes -8.8.
                    if (canTeleport && (double)npc.velocity.Y < 0.0)
                        npc.velocity.Y = npc.velocity.Y * 1.1f;
                }
            }
            else
            {
                if (opensDoors)
                {
                    npc.ai[1] = 0f;
                    npc.ai[2] = 0f;
                }
            }
            if (Main.netMode != 1)
            {
                // Teleport, run outside multiplayer clients, while the stuck counter is at or
                // above the threshold.
                if (canTeleport && (double)npc.ai[3] >= (double)stuckThreshold)
                {
                    int targetTileX = (int)Main.player[npc.target].position.X / 16;
                    int targetTileY = (int)Main.player[npc.target].position.Y / 16;
                    int npcTileX = (int)npc.position.X / 16;
                    int npcTileY = (int)npc.position.Y / 16;
                    int range = 15;
                    int attempts = 0;
                    bool teleported = false;
                    // If the summed x and y gap to the target exceeds 2000 px, no spot is searched
                    // and the knight stays put.
                    if ((Math.Abs(npc.position.X - Main.player[npc.target].position.X) + Math.Abs(npc.position.Y - Main.player[npc.target].position.Y)) > (double)2000f)
                    {
                        attempts = 100;
                        teleported = true;
                    }
                    while (!teleported && attempts < 100)
                    {
                        attempts++;
                        // Up to 100 tries: a random column and a random start row within -15..14
                        // tiles of the target, since Next's upper bound is exclusive; each start
                        // row is then scanned downward.
                        int tryX = Main.rand.Next(targetTileX - range, targetTileX + range);
                        int startY = Main.rand.Next(targetTileY - range, targetTileY + range);

                        for (int tryY = startY; tryY < targetTileY + range; tryY++)
                        {
                            // A candidate must lie outside a zone around the target (rows -6..+6,
                            // columns -6..+4), must not be within one tile of the knight, and must
                            // be an active tile.
                            if ((tryY < targetTileY - 6 || tryY > targetTileY + 6 || (tryX < targetTileX - 6 || tryX > targetTileX + 4)) && (tryY < npcTileY - 1 || tryY > npcTileY + 1 || (tryX < npcTileX - 1 || tryX > npcTileX + 1)) && Main.tile[tryX, tryY].active)
                            {
                                bool validSpot = true;
                                if (Main.tile[tryX, tryY - 1].lava)
                                {
                                    validSpot = false;
                                }
                                // The spot needs a solid tile with no lava directly above and no
                                // solid tiles in the 3-wide, 4-high space above it; the knight is
                                // centred on the column with its feet on the tile.
                                if (validSpot && Main.tileSolid[(int)Main.tile[tryX, tryY].type] && !Collision.SolidTiles(tryX - 1, tryX + 1, tryY - 4, tryY - 1))
                                {
                                    npc.position.X = (float)(tryX * 16 - npc.width / 2);
                                    npc.position.Y = (float)(tryY * 16 - npc.height);
                                    npc.netUpdate = true;
                                    // The -120 marker makes the start of the next frame play the
                                    // arrival effects.
                                    npc.ai[3] = -120f;
                                    teleported = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Drowning, entered only with canDrown: after 800 wet frames the knight flees upward
            // and shortens its despawn timer to 10; after 2000 it loses 1 life per frame until it
            // dies.
            if (canDrown)
            {
                if (!npc.wet)
                {
                    npc.TargetClosest();
                    drownTimer = drownTimerMax;
                }
                if (npc.wet)
                    --drownTimer;
                if (npc.wet && drownTimer > drowningRisk)
                {
                    npc.TargetClosest();
                }
                else
                {
                    if (npc.wet && drownTimer <= drowningRisk)
                    {
                        npc.TargetClosest(false);
                        if (npc.timeLeft > 10)
                            npc.timeLeft = 10;
                        npc.directionY = -1;
                        if ((double)npc.velocity.Y > 0.0)
                            npc.direction = 1;
                        npc.direction = -1;
                        if ((double)npc.velocity.X > 0.0)
                            npc.direction = 1;
                    }
                }
                if (drownTimer <= 0)
                {
                    --npc.life;
                    if (npc.life <= 0)
                    {
                        Main.PlaySound(4, (int)npc.position.X, (int)npc.position.Y, 1);
                        npc.NPCLoot();
                        npc.netUpdate = true;
                    }
                }
            }

            // Boredom: standing still past tBored frames stops tracking (TargetClosest(false)),
            // cuts timeLeft to 10, points it upward and sets bored. Since the reset block runs in
            // the same frame, it stays bored for 51 frames, then clears boredTimer and retargets.
            if (getsBored)
            {
                if (!bored && (double)npc.velocity.X == 0.0)
                {
                    ++boredTimer;
                    if ((double)boredTimer > tBored)
                    {
                        boredResetT = 0;
                        npc.TargetClosest(false);
                        if (npc.timeLeft > 10)
                            npc.timeLeft = 10;
                        npc.directionY = -1;
                        if ((double)npc.velocity.Y > 0.0)
                            npc.direction = 1;
                        npc.direction = -1;
                        if ((double)npc.velocity.X > 0.0)
                            npc.direction = 1;
                        bored = true;
                    }
                }
                if (bored)
                {
                    ++boredResetT;
                    if (boredResetT > bReset)
                    {
                        boredTimer = 0;
                        npc.TargetClosest();
                        bored = false;
                    }
                }
            }
        }

        /// <summary>
        /// Spawns five gore pieces only once life is at or below zero. Each velocity component is
        /// Next(-30, 31) * 0.2, so it ranges from -6 to 6 in steps of 0.2.
        /// </summary>
        public void NPCLoot()
        {
            if (npc.life <= 0)
            {
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 1");
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 2");
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 3");
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 2");
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 3");
            }
        }
	}
}
