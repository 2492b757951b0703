using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    /// <summary>
    /// Per-NPC state for one jungle knight. The npc.ai slots carry state between ticks. ai[3] is
    /// the stuck counter, and is set to -120 right after a teleport. ai[1] is the attack countdown.
    /// ai[2] is the attack direction code (1 to 5), or 0 when idle. ai[0] marks a first stop before
    /// turning around.
    /// </summary>
    public class Dark_Blood_Knight_NPC
    {
        public NPC npc;

        private float customAi1 = 0f;

        private int drownTimerMax = 3000;

        /// <summary>
        /// Counts down while wet and is refilled to drownTimerMax when dry. It is only read when
        /// canDrown is on.
        /// </summary>
        private int drownTimer = 3000;
        /// <summary>
        /// Once drownTimer falls to this value or below, the fleeing branch stops chasing and heads
        /// up and out. At 3000 starting frames, that happens after 1800 wet ticks.
        /// </summary>
        private int drowningRisk = 1200;

        public Dark_Blood_Knight_NPC() { } //Do not set the npc here, there is no npc to set.
        public Dark_Blood_Knight_NPC(NPC npc) { this.npc = npc; }//When you get a new class instance, it will already have an npc set.  This is for NewNPC and the like.  You NEED both of these constructors.

        /// <summary>
        /// Each rule below rolls its own random number, in order. The first one that passes returns
        /// true. Main.rand.Next(n) == 1 hits 1 time in n, so in a qualifying jungle the chances are
        /// 1/30, then 1/9 on a blood moon, 1/15 at night, and 1/20 for the last rule.
        /// </summary>
        public bool SpawnNPC(int x, int y, int PID)
        {
            Player player = Main.player[PID];
            bool zoneMeteor = player.zoneMeteor;
            bool zoneJungle = player.zoneJungle;
            bool zoneDungeon = player.zoneDungeon;
            bool zoneEvil = player.zoneEvil;
            bool aboveSurface = player.position.Y < Main.worldSurface * 16;
            // Positions are in pixels and tiles are 16 px. This is true when the player is within
            // the leftmost 225 tiles or the rightmost 100 tiles of the world, and no rule spawns
            // there.
            bool nearWorldEdge = (player.position.X < (225 * 16)) || (player.position.X > ((Main.maxTilesX - 100) * 16));

            //... Mountains
            if (ModWorld.superHardmode && zoneJungle && !zoneDungeon && !zoneEvil && !aboveSurface && !nearWorldEdge && Main.rand.Next(30) == 1) { return true; }

            //... Blood Moon
            if (ModWorld.superHardmode && Main.bloodMoon && zoneJungle && !zoneMeteor && !zoneDungeon && !zoneEvil && !aboveSurface && !nearWorldEdge && Main.rand.Next(9) == 1) { return true; }

            //... Night Time
            if (ModWorld.superHardmode && !Main.dayTime && zoneJungle && !zoneDungeon && !zoneEvil && !aboveSurface && !nearWorldEdge && Main.rand.Next(15) == 1) { return true; }

            //... Underground
            if (ModWorld.superHardmode && !Main.dayTime && zoneJungle && !zoneDungeon && !zoneEvil && aboveSurface && !nearWorldEdge && Main.rand.Next(20) == 1) { return true; }
            return false;
        }

        /// <summary>
        /// Runs once per game tick. Most of the flags below are fixed, so several branches never
        /// run for this NPC: door opening, bolts, fleeing, drowning and hopping in place.
        /// </summary>
        public void AI()
        {
            //Ai flags
            bool shootsProjectiles = true; // handles the attacking AI.  If this is false, the npc is NEVER in attack mode.  If true, then there is a chance.  Useful for specific npcs who always attack and creatures to come later.
            bool opensDoors = false; //Does the NPC work on doors in its way?
            bool castsSpells = false; //Does the NPC shoot bolts at the player?
            bool canTeleport = true; //Does the NPC teleport near the player when stuck?
            //Jumping
            int stuckThreshold = 80;//How many frames you are stuck before you jump.
            // Hard cap on the stuck counter: 80 * 10 = 800 ticks. Above it the counter wraps back
            // to 0.
            int stuckResetLimit = stuckThreshold * 10;
            bool fleesInDaylight = false;
            bool givesUpOnDoors = false; //Resets the door progress outside of blood moons
            bool hopsWhenStopped = false; //Makes the NPC hop whenever it stands still
            //Plays
            int idleSound = 0; //This plays when the npc is spawned [change to 0 to deactivate, change the 0 to a sound, example: -23 is a zombie sound spawn]
            int idleSoundChance = 1000; //Chance for sound to play (1/#game updates)
            //More Jumping
            float topSpeed = 2F; //Top speed
            float acceleration = 1F;
            float braking = .4F;
            float enragedAcceleration = 2F;
            float enragedTopSpeed = 4F; //Top speed in emergency mode

            //fleeing AI
            float enrageLifeFraction = 0f;//This allows you to change the acceleration and top speed if the monster is at X% health.  The formula is this: if (npc.life < npc.lifeMax * WhenToFlee) {Use emergency stuff}.  If 0f, emergency mode is never used.

            //Broken Stuff:
            bool canDrown = false;

            //Platform related Stuff:
            bool checksFarAhead = false; //Checks for blocks further ahead
            bool jumpsOverGaps = true; //Jumps over gaps when going upwards
            float lungeMinSpeed = 1f; //How fast npc needs to go before jumping near the target
            float lungeRangeX = 100f; //How close to target platform horizontally to kill it
            float lungeRangeY = 50f;  //How close to target platform vertically to kill it
            int shotCooldown = 110;
            float lungeJumpSpeed = 4f; //How fast npc jumps when chopping platform
            float lungeMaxSpeed = 3f; //How fast npc needs to go to trigger platform chop
            float shotSpeed = 13f; //How fast the fire wave flies
            float doorHitStrength = 2f; //How much each hit on a door counts
            bool breaksDoors = false; //Does the NPC break doors instead of opening them?

            bool floatsInLava = true; //Rises in lava
            bool lunges = false; //Jumps when close to the player



            //AI - Here is where the AI of the npc is actually coded
            bool turningAround = false;
            // This is true on the ground when velocity points against the facing direction, for
            // example after the NPC turns while still sliding. It counts as being stuck.
            if (npc.velocity.Y == 0)
            {
                if (npc.velocity.X > 0 && npc.direction < 0 || npc.velocity.X < 0 && npc.direction > 0)
                {
                    turningAround = true; //Moving against the direction it faces
                }
            }

            if (hopsWhenStopped)
            {
                if (npc.velocity.Y == 0 && npc.velocity.X == 0 && npc.direction < 0)
                {
                    npc.velocity.Y -= 8f;
                    npc.velocity.X -= 2f;
                }
                else if (npc.velocity.Y == 0 && npc.velocity.X == 0 && npc.direction > 0)
                {
                    npc.velocity.Y -= 8f;
                    npc.velocity.X += 2f;
                }

            }

            //Swim in lava
            if (floatsInLava && npc.lavaWet)
            {
                // Applied every tick in lava, on top of gravity, so the NPC keeps rising until it
                // leaves the lava.
                npc.velocity.Y -= 2f;
            }

            //Main AI
            //Teleport effect
            #region general behavior
            if (canTeleport && npc.ai[3] == -120)
            {
                // ai[3] equals -120 only on the tick after a teleport. This block freezes the NPC,
                // resets the counter to 0, and plays the teleport sound and dust once.
                npc.velocity *= 0;
                npc.ai[3] = 0;
                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                // oldPos[2] is where the NPC stood two ticks ago, before the jump. The dust at the
                // old spot flies toward the new spot, and the dust at the new spot flies the
                // opposite way.
                float dirX = npc.oldPos[2].X + npc.width * 0.5f - center.X;
                float dirY = npc.oldPos[2].Y + npc.height * 0.5f - center.Y;
                float dist = (float)Math.Sqrt(dirX * dirX + dirY * dirY);
                // Scales the offset to length 2. For example, an offset of (300, 400) has length
                // 500, so the factor is 0.004 and the dust speed becomes (1.2, 1.6).
                dist = 2f / dist;
                dirX *= dist;
                dirY *= dist;
                for (int i = 0; i < 20; i++)
                {
                    int dustIndex = Dust.NewDust(npc.position, npc.width, npc.height, 71, dirX, dirY, 200, default(Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X *= 2f;
                }
                for (int j = 0; j < 20; j++)
                {
                    int dustIndex = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -dirX, -dirY, 200, default(Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X *= 2f;
                }
            }

            //Jump Handler
            if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                // Once the counter reaches 80 it keeps rising every tick, even while moving. Only
                // justHit, the 800 cap, or a teleport brings it back down.
                if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= stuckThreshold || turningAround)
                {
                    //Stuck if you don't move or if you are slipping
                    npc.ai[3]++;
                }
                else if ((double)Math.Abs(npc.velocity.X) > .9 && npc.ai[3] > 0f)
                {
                    //Is not stuck at speed of .9, does not bother checking for speed lower than that.
                    npc.ai[3]--;
                }
                if (npc.justHit)
                {
                    npc.ai[3] = 0f;//Can't be stuck while taking damage.
                }
                // After the teleport block below has had its chance at 80, a counter that climbs
                // past 800 restarts at 0.
                if (npc.ai[3] > stuckResetLimit)
                {
                    npc.ai[3] = 0f;//If it has been stuck a lot, it's not likely that it will be stuck forever.
                }
                // Sync the moment the NPC first counts as stuck, because the teleport decision
                // depends on it.
                if (npc.ai[3] == stuckThreshold)
                {
                    npc.netUpdate = true;
                }
            }

            //Sound Handler
            if ((!fleesInDaylight || !Main.dayTime || !((double)npc.position.Y <= Main.worldSurface * 16.0)) && npc.ai[3] < stuckThreshold)
            {
                if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
                {
                    Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
                }
                if (!canDrown)
                {
                    npc.TargetClosest();
                }
                //Swim handling
                if (canDrown && !npc.wet)
                {
                    npc.TargetClosest();
                }
            }
            else if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                //Day time exceptions
                if (fleesInDaylight && Main.dayTime && (npc.position.Y / 16f) < Main.worldSurface && npc.timeLeft > 10)
                {
                    //Shade burn handler bit
                    npc.timeLeft = 10;
                }
                if (npc.velocity.X == 0)
                {
                    if (npc.velocity.Y == 0)
                    {
                        if (npc.ai[0] == 0)
                        {
                            npc.ai[0] = 1;
                        }
                        else
                        {
                            npc.direction *= -1; //Selects different way to travel
                            npc.spriteDirection = npc.direction;
                            npc.ai[0] = 0;
                        }
                    }
                }
                else
                {
                    npc.ai[0] = 0;
                }
                if (npc.direction == 0)
                {
                    npc.direction = 1;
                }
            }

            //Emergency activator
            bool lowLife = false;
            // enrageLifeFraction is 0, so this never turns on. If it were 0.25, it would start
            // below a quarter of full life.
            if (enrageLifeFraction > 0 && npc.life < npc.lifeMax * enrageLifeFraction)
            {
                lowLife = true;
            }
            if (lowLife)
            {
                //Activates emergency pathing, velocity decision
                acceleration = enragedAcceleration;
                // topSpeed acts as the top walking speed, so this raises the speed cap in
                // emergency mode.
                topSpeed = enragedTopSpeed;
            }

            //Pathing
            if (!shootsProjectiles || npc.ai[2] <= 0f && !npc.confused)
            {
                //Velocity thresholds
                if (Math.Abs(npc.velocity.X) > topSpeed)
                {
                    //Fixes speed
                    if (npc.velocity.Y == 0)
                    {
                        //Slow down if on ground
                        npc.velocity *= 1f - braking;
                    }
                }
                else if (npc.velocity.X < topSpeed && npc.direction == 1 || npc.velocity.X > -topSpeed && npc.direction == -1)
                {
                    //Speed up
                    if (canTeleport && turningAround)
                    {
                        //Makes the pathing more fun.  Without it, bug rushes and then runs in place after hitting wall.
                        npc.velocity.X *= .99f;
                    }
                    // Acceleration 1 against a cap of 2, so the NPC reaches full speed in two
                    // ticks from a stop.
                    npc.velocity.X += npc.direction * acceleration;
                    if (npc.direction * npc.velocity.X > topSpeed)
                    {
                        //Fix speed
                        npc.velocity.X = npc.direction * topSpeed;
                    }
                }
            }

            //Run direction effect.  Wanted a random dust storm trail effect, but it worked out to be a fiery effect, which is pretty cool.  I left it like that as unintented but cool features go.
            if (shootsProjectiles)
            {
                // This trail is spawned every tick while shootsProjectiles is true, which is always
                // the case for this NPC.
                int shooterDust = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 6, npc.velocity.X, npc.velocity.Y, 150, Color.Red, 1f);
                Main.dust[shooterDust].noGravity = true;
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
                        // Being hit cancels any attack in progress. It also blocks a new one for
                        // 30 ticks while ai[1] counts down.
                        npc.ai[1] = 30f;
                        npc.ai[2] = 0f;
                    }
                    if (npc.ai[2] > 0f)
                    {

                        npc.TargetClosest(true);
                        // An attack starts with ai[1] = 110 and loses 1 per tick. The fire wave is
                        // launched once, at the halfway tick, when ai[1] reaches 55.
                        if (npc.ai[1] == shotCooldown / 2)
                        {
                            //Get direction
                            Vector2 shotOrigin = new Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height * 0.5f));
                            float shotX = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - shotOrigin.X;
                            // Aims above the target by 10% of the horizontal gap. For example, a
                            // player 200 px to the right is aimed 20 px higher, to allow for the
                            // wave's arc.
                            float shotArc = Math.Abs(shotX) * 0.1f;
                            float shotY = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - shotOrigin.Y - shotArc;

                            shotX += Main.rand.Next(-40, 41);
                            shotY += Main.rand.Next(-40, 41);

                            float shotDist = (float)Math.Sqrt((shotX * shotX) + (shotY * shotY));


                            npc.netUpdate = true;
                            // Normalises the aim to a speed of 13 px per tick. The spawn point is
                            // then moved one step along that path, out of the NPC's centre.
                            shotDist = shotSpeed / shotDist;
                            shotX *= shotDist;
                            shotY *= shotDist;
                            shotOrigin.X += shotX;
                            shotOrigin.Y += shotY;
                            // Projectiles are created only on the server or in single player.
                            // netMode 1 is a client, and 90 is the damage.
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(shotOrigin.X, shotOrigin.Y, shotX, shotY, Config.projectileID["Enemy Black Fire Wave"], 90, 0f, Main.myPlayer);
                            }


                            //Attack direction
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
                            else if (Math.Abs(shotX) > Math.Abs(shotY) * 2f)
                            {
                                npc.ai[2] = 3f;
                            }
                            else if (shotY > 0f)
                            {
                                npc.ai[2] = 2f;
                            }
                            else
                            {
                                npc.ai[2] = 4f;
                            }
                        }
                        // The attack holds only while grounded with time left. Leaving the ground
                        // or running the countdown out clears both slots and ends it.
                        if (npc.velocity.Y == 0f && npc.ai[1] > 0)
                        {
                            //Slow down and stop platform jump
                            npc.velocity.X *= 0.9f;
                            npc.spriteDirection = npc.direction;
                        }
                        else
                        {
                            npc.ai[2] = 0;
                            npc.ai[1] = 0;
                        }
                    }
                    //Platform jump
                    if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                    {
                        float aimSpeed = 10f;
                        Vector2 aimOrigin = new Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height * 0.5f));
                        float aimX = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - aimOrigin.X;
                        float aimArc = Math.Abs(aimX) * 0.1f;
                        float aimY = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - aimOrigin.Y - aimArc;
                        aimX += Main.rand.Next(-40, 41);
                        aimY += Main.rand.Next(-40, 41);
                        float aimDist = (float)Math.Sqrt((aimX * aimX) + (aimY * aimY));
                        // Measured after the random jitter of up to ±40 px per axis, so targets
                        // near 700 px trigger an attack only some of the time.
                        if (aimDist < 700f)
                        {
                            npc.netUpdate = true;
                            npc.velocity.X *= 0.5f;
                            aimDist = aimSpeed / aimDist;
                            aimX *= aimDist;
                            aimY *= aimDist;
                            npc.ai[2] = 3f;
                            // Starts the 110-tick countdown that leads to the fire wave at 55.
                            npc.ai[1] = shotCooldown;
                            if (Math.Abs(aimY) > Math.Abs(aimX) * 2f)
                            {
                                if (aimY > 0f)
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
                            else if (aimY > 0f)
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
            #endregion

            #region custom behavior
            if (castsSpells && Main.netMode != 1 && !Main.player[npc.target].dead)
            {
                // Each tick adds 0.2 to 0.4 times the scale. At scale 1, the 10 threshold is
                // reached after about 25 to 50 ticks.
                customAi1 += Main.rand.Next(2, 5) * 0.1f * npc.scale;
                if (customAi1 >= 10f)
                {
                    npc.TargetClosest(true);
                    if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height) && Main.rand.Next(90) == 1)
                    {
                        float projSpeed = 13f;
                        Vector2 projOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height / 2);
                        float projX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - projOrigin.X + Main.rand.Next(-20, 21);
                        float projY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - projOrigin.Y + Main.rand.Next(-20, 21);
                        // Fires only when the NPC is already moving toward the target. If not,
                        // customAi1 stays at or above 10, so a shot can be tried again on the next
                        // tick.
                        if (projX < 0f && npc.velocity.X < 0f || projX > 0f && npc.velocity.X > 0f)
                        {
                            float projDist = (float)Math.Sqrt(projX * projX + projY * projY);
                            projDist = projSpeed / projDist;
                            projX *= projDist;
                            projY *= projDist;
                            int projDamage = 85;
                            int projType = Config.projectileID["Archer Bolt"];
                            int projIndex = Projectile.NewProjectile(projOrigin.X, projOrigin.Y, projX, projY, projType, projDamage, 0f, Main.myPlayer);
                            Main.projectile[projIndex].timeLeft = 600; // Projectiles From npc
                            Main.projectile[projIndex].aiStyle = 1;
                            Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                            customAi1 = 1f;
                        }
                        npc.netUpdate = true;
                    }
                }
            }
            #endregion

            #region Handle Sun Block and fleeing

            //Fleeing eligibility
            bool onGround = false;
            if (npc.velocity.Y == 0)
            {
                // Checks the tile row just under the feet, across every column the hitbox covers.
                int groundY = (int)(npc.position.Y + npc.height + 8) / 16;
                int tileX = (int)npc.position.X / 16;
                for (int rightX = (int)(npc.position.X + npc.width) / 16; tileX <= rightX; tileX++)
                {
                    if (Main.tile[tileX, groundY] == null)
                    {
                        // An unloaded tile ends the whole tick here. Door handling, the teleport
                        // and fleeing are all skipped until the tile exists.
                        return;
                    }
                    if (Main.tile[tileX, groundY].active && Main.tileSolid[(int)Main.tile[tileX, groundY].type])
                    {
                        onGround = true;
                        break;
                    }
                }
            }

            if (onGround)
            {
                //Determine position for reference
                int frontX = (int)((npc.position.X + (npc.width / 2) + (15 * npc.direction)) / 16f);
                int frontY = (int)((npc.position.Y + npc.height - 15f) / 16f);
                if (checksFarAhead)
                {
                    frontX = (int)((npc.position.X + (npc.width / 2) + (((npc.width / 2) + 16) * npc.direction)) / 16f);
                }
                //Initializes reference variables
                if (Main.tile[frontX, frontY] == null)
                {
                    // Fills every tile read below, so none of the reads hit null.
                    Main.tile[frontX, frontY] = new Tile();
                }
                if (Main.tile[frontX, frontY - 1] == null)
                {
                    Main.tile[frontX, frontY - 1] = new Tile();
                }
                if (Main.tile[frontX, frontY - 2] == null)
                {
                    Main.tile[frontX, frontY - 2] = new Tile();
                }
                if (Main.tile[frontX, frontY - 3] == null)
                {
                    Main.tile[frontX, frontY - 3] = new Tile();
                }
                if (Main.tile[frontX, frontY + 1] == null)
                {
                    Main.tile[frontX, frontY + 1] = new Tile();
                }
                if (Main.tile[frontX + npc.direction, frontY - 1] == null)
                {
                    Main.tile[frontX + npc.direction, frontY - 1] = new Tile();
                }
                if (Main.tile[frontX + npc.direction, frontY + 1] == null)
                {
                    Main.tile[frontX + npc.direction, frontY + 1] = new Tile();
                }

                //Block and platform interaction
                if (Main.tile[frontX, frontY - 1].active && Main.tile[frontX, frontY - 1].type == 10 && opensDoors != false)
                {
                    //Door handler
                    npc.ai[2] = npc.ai[2] + 1;
                    npc.ai[3] = 0;
                    // A door is worked on once per 60 ticks. Each time adds doorHitStrength to
                    // ai[1], so at 2 per hit it takes 5 hits to reach 10.
                    if (npc.ai[2] >= 60)
                    {
                        if (!Main.bloodMoon && givesUpOnDoors)
                        {
                            npc.ai[1] = 0;
                        }
                        npc.velocity.X = .5F * ((float)(-(float)npc.direction));
                        npc.ai[1] += doorHitStrength;
                        npc.ai[2] = 0f;
                        bool doorBroken = false;
                        if (npc.ai[1] >= 10)
                        {
                            doorBroken = true;
                            npc.ai[1] = 10;
                        }
                        WorldGen.KillTile(frontX, frontY - 1, true, false, false, null);
                        if (doorBroken && Main.netMode != 1)
                        {
                            if (breaksDoors)
                            {
                                //Manual door breaker
                                WorldGen.KillTile(frontX, frontY - 1, false, false, false, null);
                                if (Main.netMode == 2)
                                {
                                    NetMessage.SendData(17, -1, -1, "", 0, (float)frontX, (float)(frontY - 1), 0f, 0);
                                }
                            }
                            else
                            {
                                //Bash door down
                                bool doorOpened = WorldGen.OpenDoor(frontX, frontY, npc.direction);
                                // If the door cannot open, the counter is set to the stuck value
                                // so the teleport can take over.
                                if (!doorOpened)
                                {
                                    //Specific to each npc
                                    npc.ai[3] = stuckThreshold;
                                    npc.netUpdate = true;
                                    npc.velocity.X = 0;
                                }
                                if (Main.netMode == 2)
                                {
                                    if (doorOpened)
                                    {
                                        NetMessage.SendData(19, -1, -1, "", 0, (float)frontX, (float)frontY, (float)npc.direction, 0);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    //If no Door
                    if ((npc.velocity.X < 0 && npc.spriteDirection == -1) || (npc.velocity.X > 0 && npc.spriteDirection == 1))
                    {
                        //What is it attached to?
                        if (Main.tile[frontX, frontY - 2].active && Main.tileSolid[Main.tile[frontX, frontY - 2].type])
                        {
                            if (Main.tile[frontX, frontY - 3].active && Main.tileSolid[Main.tile[frontX, frontY - 3].type])
                            {
                                npc.velocity.Y = -8F;
                                npc.netUpdate = true;
                            }
                            else
                            {
                                npc.velocity.Y = -7F;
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
                            bool jumpedGap = false;
                            // directionY < 0 means the target is above. The NPC only leaps over
                            // holes when heading upward.
                            if (npc.directionY < 0)
                            {
                                //Jump over gaps
                                if (jumpsOverGaps && (!Main.tile[frontX, frontY + 1].active || !Main.tileSolid[Main.tile[frontX, frontY + 1].type]))
                                {
                                    if (!Main.tile[frontX + npc.direction, frontY + 1].active || !Main.tileSolid[Main.tile[frontX + npc.direction, frontY + 1].type])
                                    {
                                        npc.velocity.Y = -8f;
                                        // A gap jump also speeds the NPC up by half, for example
                                        // from 2 to 3 px per tick, so it clears the hole.
                                        npc.velocity.X = npc.velocity.X * 1.5f;
                                        npc.netUpdate = true;
                                        jumpedGap = true;
                                    }
                                }
                            }
                            if (opensDoors && !jumpedGap)
                            {
                                npc.ai[1] = 0;
                                npc.ai[2] = 0;
                            }
                        }
                    }


                    if (lunges && npc.velocity.Y == 0f && Math.Abs((npc.position.X + (npc.width / 2)) - (Main.player[npc.target].position.X + (Main.player[npc.target].width / 2))) < lungeRangeX && Math.Abs((npc.position.Y + (npc.height / 2)) - (Main.player[npc.target].position.Y + (Main.player[npc.target].height / 2))) < lungeRangeY)
                    {
                        //Double jump handler
                        if (((npc.direction > 0) && (npc.velocity.X >= lungeMinSpeed)) || ((npc.direction < 0) && (npc.velocity.X <= -lungeMinSpeed)))
                        {
                            //Jump into air
                            npc.velocity.X = npc.velocity.X * 2f;
                            // Clamps the double-jump horizontal speed to ±3.
                            if (npc.velocity.X > lungeMaxSpeed)
                            {
                                npc.velocity.X = lungeMaxSpeed;
                            }
                            else if (npc.velocity.X < -lungeMaxSpeed)
                            {
                                npc.velocity.X = -lungeMaxSpeed;
                            }
                            npc.velocity.Y = -lungeJumpSpeed;
                            npc.netUpdate = true;
                        }
                    }

                    //Gliding handler
                    if (canTeleport && npc.velocity.Y < 0f)
                    {
                        // Only reached while grounded, so this boosts a jump started earlier in
                        // this same tick by 10%. For example, -8 becomes -8.8.
                        npc.velocity.Y = npc.velocity.Y * 1.1f;
                    }
                }
            }
            else if (opensDoors)
            {
                npc.ai[1] = 0;
                npc.ai[2] = 0;
            }
            #endregion

            // Teleport placement runs only on the server or in single player. Clients get the new
            // position through netUpdate.
            if (Main.netMode != 1)
            {
                if (canTeleport && npc.ai[3] >= stuckThreshold)
                {
                    #region teleport
                    int targetX = (int)Main.player[npc.target].position.X / 16;
                    int targetY = (int)Main.player[npc.target].position.Y / 16;
                    int npcX = (int)npc.position.X / 16;
                    int npcY = (int)npc.position.Y / 16;
                    int maxTeleportDistance = 60;
                    int attempts = 0;
                    bool teleported = false;

                    // A Manhattan distance check in pixels. Beyond 100000 px, the teleport is
                    // skipped for this stuck cycle.
                    if (Math.Abs(npc.position.X - Main.player[npc.target].position.X) + Math.Abs(npc.position.Y - Main.player[npc.target].position.Y) > 100000f)
                    {
                        //Too far away, don't try
                        attempts = 100;
                        teleported = true;
                    }

                    // Up to 100 random tries. Main.rand.Next excludes its upper bound, so columns
                    // range from -60 to +59 tiles around the target.
                    while (!teleported && attempts < 100)
                    {
                        attempts++; //Teleport frequency
                        int teleportX = Main.rand.Next(targetX - maxTeleportDistance, targetX + maxTeleportDistance);
                        int teleportY = Main.rand.Next(targetY - maxTeleportDistance, targetY + maxTeleportDistance);

                        // Scans downward from the random row toward the bottom of the search box,
                        // looking for ground.
                        for (int j = teleportY; j < targetY + maxTeleportDistance; j++)
                        {
                            //'Player check'
                            if (j < targetY - 30 || j > targetY + 30 || teleportX < targetX - 30 || teleportX > targetX + 30)
                            {
                                //'NPC check'
                                if (j < npcY - 1 || j > npcY + 1 || teleportX < npcX - 1 || teleportX > npcX + 1)
                                {
                                    //'Exists check' & 'Main loop'
                                    if (Main.tile[teleportX, j].active)
                                    {
                                        bool canSpawn = true;
                                        bool needsWall = false;
                                        if (needsWall && Main.tile[teleportX, j - 1].wall == 0)
                                        {
                                            canSpawn = false;
                                        }
                                        else if (Main.tile[teleportX, j - 1].lava)
                                        {
                                            //Don't lava
                                            canSpawn = false;
                                        }
                                        //'Special ground check' and 'Empty space check'
                                        if (canSpawn && Main.tileSolid[Main.tile[teleportX, j].type] && !Collision.SolidTiles(teleportX - 1, teleportX + 1, j - 4, j - 1))
                                        {
                                            //Movement
                                            npc.position.X = teleportX * 16 - (npc.width / 2);
                                            npc.position.Y = j * 16 - npc.height;
                                            npc.netUpdate = true;
                                            // Marks the teleport so the effect block at the start
                                            // of the next tick plays the sound and dust.
                                            npc.ai[3] = -120f;
                                            teleported = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }

            #region emergency flee
            if (canDrown)
            {
                if (!npc.wet)
                {
                    //Attack when safe
                    npc.TargetClosest();
                    // Being dry refills the drown timer to its maximum.
                    drownTimer = drownTimerMax; //Handles swimming
                }
                if (npc.wet)
                {
                    drownTimer--;
                }
                //Player attack handler, runs differently when drowning
                if (npc.wet && drownTimer > drowningRisk)
                {
                    npc.TargetClosest();
                }
                else if (npc.wet && drownTimer <= drowningRisk)
                {
                    npc.TargetClosest(false);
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

                //Drowning damage update
                if (drownTimer <= 0)
                {
                    // After the timer runs out, the NPC loses 1 life per tick while the timer
                    // stays at or below 0.
                    npc.life -= 1;

                    //Drowning death update
                    if (npc.life <= 0)
                    {
                        Main.PlaySound(4, (int)npc.position.X, (int)npc.position.Y, 1);
                        npc.NPCLoot();
                        npc.netUpdate = true;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Spawns the gores of the NPC when it dies.
        /// </summary>
        public void NPCLoot()
        {
            //Gore
            if (npc.life <= 0)
            {
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Man Hunter Gore 1", 1.1f, -1);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Man Hunter Gore 2", 1.1f, -1);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Man Hunter Gore 3", 1.1f, -1);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Man Hunter Gore 2", 1.1f, -1);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Man Hunter Gore 3", 1.1f, -1);
            }
        }
    }
}
