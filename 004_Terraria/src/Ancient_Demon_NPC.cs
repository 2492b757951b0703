/*
 * Runs one large enemy: a static check decides whether it may spawn at a tile position, and a
 * per-tick AI method moves it, tracks whether it is stuck, teleports it near its target, and rolls
 * random spells and summons. An instance wraps the engine NPC passed to its constructor and keeps
 * its own counters across ticks (spell timer, summon count, drown timer). Most short-lived state
 * lives in npc.ai[0..3], and the slots change meaning between regions: ai[3] is the stuck counter
 * and teleport marker, ai[0] the stop-and-turn toggle, and ai[1]/ai[2] hold the shot cooldown and
 * pose or the door counters. NPCLoot scatters gore once life has reached zero.
 */
namespace Terraria
{
    /// <summary>
    /// Holds the per-enemy state that must survive between AI ticks. Everything else is read from
    /// or written to the wrapped npc each tick.
    /// </summary>
    public class Ancient_Demon_NPC
    {
        /// <summary>
        /// The engine object whose position, velocity, ai slots, life and target this class reads
        /// and writes. The parameterless constructor leaves it null, so it must be assigned before
        /// AI or NPCLoot is called.
        /// </summary>
        public NPC npc;

        public Ancient_Demon_NPC()
        {
        }

        /// <summary>
        /// Binds this controller to one live NPC. The private counters start at their field
        /// initialisers, so a new wrapper starts with a fresh spell timer, a summon count of zero
        /// and a full drown timer.
        /// </summary>
        public Ancient_Demon_NPC(NPC npc)
        {
            this.npc = npc;
        }

        /// <summary>
        /// Spell timer. Each tick it grows by 0.2, 0.3 or 0.4 times npc.scale. At scale 1 it
        /// reaches 10 from 0 in 25 to 50 ticks. From 10 on, every tick rolls for spells, and only a
        /// shot that actually fires sets it back to 1.
        /// </summary>
        private float customAi1;
        /// <summary>
        /// Number of summons made so far. Nothing in this class lowers it, so at most
        /// customspawnMaximum summons come from one wrapper.
        /// </summary>
        private float customspawn1;
        /// <summary>
        /// Value drownTimer is restored to on every tick spent out of water.
        /// </summary>
        private int drownTimerMax = 8000;
        /// <summary>
        /// Counts down one per tick while wet. With the defaults the enemy flees after 4000 wet
        /// ticks and starts losing life after 8000.
        /// </summary>
        private int drownTimer = 8000;
        /// <summary>
        /// Threshold at or below which a wet enemy gives up its target and flees upward.
        /// </summary>
        private int drowningRisk = 4000;
        private int movedTowards;
        private int num94;
        private int num95;
        private int noJump;

        #region spawning
        /// <summary>
        /// Decides per call whether this enemy may spawn at tile (x, y) for the given player. Each
        /// Main.rand.Next(n) == 1 test passes with odds 1 in n, so the result is random and the
        /// chance adds up over many calls.
        /// </summary>
        public
 static bool SpawnNPC(int x, int y, int playerID)
        {
            // The position must lie in the lowest fifth of the world. For example, with maxTilesY
            // 1200, y must be at least 960.
            bool deepEnough = (float)y >= (float)Main.maxTilesY * 0.8f;
            // The dungeon or meteor zone blocks spawning whatever the depth, and this is checked
            // before any random roll.
            if (Main.player[playerID].zoneDungeon || Main.player[playerID].zoneMeteor)
            {
                return false;
            }

            if (deepEnough)
            {
                // Pre-hardmode at night is the only time this branch can spawn.
                if (!Main.dayTime && !Main.hardMode && !ModWorld.superHardmode)
                {
                    // A small chance anywhere deep enough, before the position test below.
                    if (Main.rand.Next(21000) == 1)
                    {
                        return true;
                    }

                    // A second roll near either side of the world. For example, with maxTilesX
                    // 4200 that is x below 1470 or above 3150.
                    if ((double)x < (double)Main.maxTilesX * 0.35 || (double)x > (double)Main.maxTilesX * 0.75)
                    {
                        if (Main.rand.Next(10000) == 1)
                        {
                            return true;
                        }
                    }

                    // Deep, pre-hardmode and night, but both rolls missed.
                    return false;
                }
                else if (Main.hardMode && !ModWorld.superHardmode)
                {
                    //drastically reduce chances of demondeath after others and if you play hm.
                    if (ModWorld.Slayed.ContainsKey("The Hunter") && !ModWorld.Slayed.ContainsKey("Ancient Demon") && Main.rand.Next(100) == 1)
                    {
                        // Reached with 1-in-100 odds per call once the Slayed map holds "The
                        // Hunter" but not "Ancient Demon".
                        return true;
                    }

                    // With "The Hunter" slain, a 1-in-2000 roll at any hour, tried only after the
                    // roll above failed.
                    if (ModWorld.Slayed.ContainsKey("The Hunter") && Main.rand.Next(2000) == 1)
                    {
                        return true;
                    }

                    // The same kill, at night, with 1-in-1000 odds.
                    if (ModWorld.Slayed.ContainsKey("The Hunter") && !Main.dayTime && Main.rand.Next(1000) == 1)
                    {
                        return true;
                    }

                    // The outer quarter on the left or outer quarter on the right. Here the left
                    // bound is 25% rather than the 35% used before hardmode.
                    if ((double)x < (double)Main.maxTilesX * 0.25 || (double)x > (double)Main.maxTilesX * 0.75)
                    {
                        // Needs "The Rage" in the Slayed map, with 1-in-500 odds.
                        if (ModWorld.Slayed.ContainsKey("The Rage") && Main.rand.Next(500) == 1)
                        {
                            return true;
                        }
                    }

                    // Hardmode and not superHardmode, but every roll missed.
                    return false;
                }
                else
                {
                    // Covers superHardmode and pre-hardmode daytime, which never spawn this enemy.
                    return false;
                }
            }
            else
            {
                // Too shallow: the spawn is refused without any roll.
                return false;
            }
        }
        #endregion

        #region ai and effects
        /// <summary>
        /// Runs one game tick. The regions run in a fixed order: configuration, dust, the stuck
        /// kick, the teleport-arrival effect, stuck counting, targeting or wandering, horizontal
        /// speed, the projectile pose, spells, the ground probe with jumps and doors, the teleport
        /// search, and drowning. If the tile row under the feet is not loaded, the method returns
        /// early and skips every step from the jump checks on.
        /// </summary>
        public void AI()
        {
            #region configurables
            // The flags below are rebuilt on every call, so changing one changes behaviour from
            // the next tick on. This one gates the arrival effect that reacts to ai[3] == -120.
            bool showsTeleportEffect = true;
            // Set to false, so the lunge near the target is skipped and the 0.99 turning damping
            // in the speed region applies.
            bool lunges = false;
            // Enables three things: the spring-out kick when fully stopped, the teleport search
            // once stuck, and the 10% boost to upward jump speed.
            bool canTeleport = true;
            // stuckThreshold is also the number of ticks per second, so stuckResetLimit is
            // stuckResetSeconds seconds, 600 ticks.
            int stuckResetSeconds = 10;

            // Once ai[3] reaches this value the enemy stops targeting, switches to wander mode,
            // and the teleport search runs every tick.
            int stuckThreshold = 60;
            // stuckResetLimit is the upper bound on the stuck counter. Past it the counter resets
            // to 0.
            int stuckResetLimit = stuckResetSeconds * stuckThreshold;
            // False, so the first part of the targeting test is true every tick and only the stuck
            // counter decides between targeting and wandering.
            bool canDespawnDuringDay = false;
            bool shootsProjectiles = false;
            // A value of 0 turns the idle sound roll off.
            int idleSound = 0;
            int idleSoundChance = 1000;

            // Added to velocity X every tick in the facing direction, up to topSpeed. From rest,
            // the enemy reaches speed 1 in 10 ticks.
            float acceleration = 0.1f;
            float topSpeed = 1f; //how fast the demon will run at most
            // When grounded and faster than topSpeed, both velocity axes are multiplied by 0.8
            // each tick. For example, 3 becomes 2.4, then 1.92.
            float braking = 0.2f; //dont update
            // The stuck counter falls only while horizontal speed exceeds this value.
            double unstuckSpeed = 0.9; //dont update
            float enrageLifeFraction = 0.2f; //age
            float enragedAcceleration = 0.14f; //how much friction it takes to slow it down past the age factor
            // Below the life fraction these replace the normal values: acceleration becomes 0.14
            // per tick and the speed cap becomes 6.
            float enragedTopSpeed = 6f;

            // Lets a grounded enemy moving forward jump a hole in front of it when directionY is
            // negative.
            bool jumpsOverGaps = true; //works
            // These lunge values are read only inside the lunges branch.
            float lungeMinSpeed = 1f;
            float lungeRangeX = 100f;
            float lungeRangeY = 50f;
            float lungeJumpSpeed = 4f;
            float lungeMaxSpeed = 3f;

            // False, so a hit door that reaches full strength is opened with OpenDoor rather than
            // destroyed.
            bool breaksDoors = false;
            // False, so the wall probe looks 15 pixels ahead of the centre instead of half the
            // width plus 16.
            bool checksFarAhead = false;

            bool castsSpells = true;
            // Summons stop once customspawn1 reaches this count.
            int customspawnMaximum = 7;

            // The shot settings are read only inside the shootsProjectiles region.
            int shotDamage = 35;
            float shotRange = 700f;
            int shotCooldown = 70;

            int shotType = Config.projectileID["Enemy Spell Meteor"]; //speed in particular is tweakable
            float shotSpeed = 11f;

            // Added to ai[1] on each door hit. At 2, the fifth hit reaches 10, and hits come every
            // 60 ticks, so a door holds for about 300 ticks.
            float doorHitStrength = 2f;


            // All three are false: the door branch and its counter resets are skipped, and the
            // drowning block does not run.
            bool opensDoors = false;
            bool givesUpOnDoors = false;
            bool canDrown = false;

            #endregion
            // Pushes the enemy up while it is in lava.
            bool floatsInLava = true;

            // True when the enemy is grounded and moving against the way it faces. This feeds the
            // stuck counter and the turning damping.
            bool turningAround = false;
            if (npc.velocity.Y == 0)
            {
                if (((npc.velocity.X > 0) && (npc.direction < 0)) || ((npc.velocity.X < 0) && (npc.direction > 0)))
                {
                    turningAround = true;
                }
            }

            #region status effect doom
            // Spawns one glowing particle on the body each tick, drifting 6 left of the enemy's
            // own velocity. noGravity keeps it from falling.
            int doomDust = Dust.NewDust(new Microsoft.Xna.Framework.Vector2(npc.position.X, npc.position.Y), npc.width, npc.height, 6, npc.velocity.X - 6f, npc.velocity.Y, 150, Microsoft.Xna.Framework.Color.Red, 2f);
            Main.dust[doomDust].noGravity = true;
            #endregion

            #region stuck in tile fix
            if (canTeleport)
            {
                // A grounded enemy with no horizontal speed is kicked up by 8 and sideways by 2 in
                // its facing direction. With direction 0 neither branch fires.
                if (npc.velocity.Y == 0f && npc.velocity.X == 0f && npc.direction < 0)
                {
                    //Spring forward
                    npc.velocity.Y -= 8;
                    npc.velocity.X -= 2;
                }
                else if (npc.velocity.Y == 0f && npc.velocity.X == 0f && npc.direction > 0)
                {
                    //Spring Forward
                    npc.velocity.Y -= 8;
                    npc.velocity.X += 2;
                }
            }

            // Subtracts 2 from vertical velocity every tick the enemy is in lava.
            if (floatsInLava && npc.lavaWet)
            {
                npc.velocity.Y -= 2f;
            }
            #endregion

            #region alpha age
            // The teleport search sets ai[3] to -120 at the end of a tick. This block consumes
            // that marker on the next tick by stopping the enemy and resetting the counter to 0.
            // If the flag were false, the counter would instead climb from -120.
            if (showsTeleportEffect && npc.ai[3] == -120f)
            {
                npc.velocity *= 0f;
                npc.ai[3] = 0f;
                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                Microsoft.Xna.Framework.Vector2 center = new Microsoft.Xna.Framework.Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                // Points from the current centre toward where the body was two ticks ago, which is
                // the spot before the jump.
                float dirX = npc.oldPos[2].X + npc.width * 0.5f - center.X;
                float dirY = npc.oldPos[2].Y + npc.height * 0.5f - center.Y;
                float dist = (float)System.Math.Sqrt(dirX * dirX + dirY * dirY);
                // Rescales the offset to length 2. For example, an offset of (300, 400) has
                // distance 500, the factor is 0.004, and the result is (1.2, 1.6).
                dist = 2f / dist;
                dirX *= dist;
                dirY *= dist;
                //teleporting
                for (int i = 0; i < 20; i++)
                {
                    // Particles at the arrival point drift toward the old spot.
                    int dustIndex = Dust.NewDust(npc.position, npc.width, npc.height, 71, dirX, dirY, 200, default(Microsoft.Xna.Framework.Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    // Doubles each particle's horizontal speed after creation, which stretches the
                    // trail sideways.
                    dust.velocity.X = dust.velocity.X * 2f;
                }

                for (int j = 0; j < 20; j++)
                {
                    // Particles at the old spot drift the other way, toward the new spot.
                    int dustIndex = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -dirX, -dirY, 200, default(Microsoft.Xna.Framework.Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X = dust.velocity.X * 2f;
                }
            }
            #endregion

            #region despawndetection?
            // Stuck counting pauses only while a shot pose is active (ai[2] > 0) and shooting is
            // enabled. With shooting off it runs every tick.
            if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                // ai[3] rises while x is unchanged, while flagged as sliding backwards, or once it
                // has reached stuckThreshold. From that point it keeps climbing until the reset. It
                // falls only while moving faster than 0.9 horizontally.
                if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= stuckThreshold || turningAround)
                {
                    npc.ai[3]++;
                    
                }
                else if ((System.Math.Abs(npc.velocity.X) > unstuckSpeed && npc.ai[3] > 0f))
                {
                    npc.ai[3]--;
                }

                // A hit or a count past 600 restarts the counter. So once stuck, the teleport
                // search runs every tick until it succeeds or the counter passes 600 and resets.
                if (npc.justHit || npc.ai[3] > stuckResetLimit)
                {
                    npc.ai[3] = 0f;
                }

                // Requests a network sync once, on the exact tick the threshold is reached.
                if (npc.ai[3] == stuckThreshold)
                {
                    npc.netUpdate = true; //for multiplayer
                }
            }
            #endregion

            #region center on a player
            // The enemy keeps a target only while not stuck.
            if ((!canDespawnDuringDay || !Main.dayTime || npc.position.Y > Main.worldSurface * 16.0) && npc.ai[3] < stuckThreshold)
            {
                if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
                {
                    Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
                }
                // With canDrown false the first call runs. With it true, targeting happens here
                // only while out of water.
                if (!canDrown)
                {
                    npc.TargetClosest(true);
                }
                if (canDrown && npc.wet != true)
                {
                    npc.TargetClosest(true);
                }
            }

            else if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                // Wander mode. By day above the surface it would shorten timeLeft to 10, but
                // canDespawnDuringDay blocks that here.
                if (canDespawnDuringDay && Main.dayTime && npc.position.Y / 16f < Main.worldSurface && npc.timeLeft > 10)
                {
                    npc.timeLeft = 10;
                }

                // ai[0] acts as a two-tick toggle. The first fully still tick sets it, and a
                // second consecutive still tick flips the facing and clears it. Any horizontal
                // motion clears it.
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
                            // Also reached on the first still tick if ai[0] holds another value,
                            // such as the random value a summon writes there.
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
                // A zero direction would stop acceleration, so it defaults to facing right.
                if (npc.direction == 0)
                {
                    npc.direction = 1;
                }
            }
            #endregion

            #region ageing ai
            bool lowLife = false;
            // With enrageLifeFraction at 0.2 and lifeMax 10000, the faster stats start below 2000
            // life.
            if (enrageLifeFraction > 0 && npc.life < npc.lifeMax * enrageLifeFraction)
            {
                lowLife = true;
            }

            // The swap lasts only for this tick, because both values are reset at the top of the
            // next call.
            if (lowLife)
            {
                acceleration = enragedAcceleration;
                topSpeed = enragedTopSpeed;
            }

            // The && binds tighter than the ||, so while shootsProjectiles is false this whole test
            // is true even when confused.
            if (!shootsProjectiles || npc.ai[2] <= 0f && npc.confused != true)
            {

                // Over the cap, speed is trimmed only on the ground. In the air the momentum is
                // kept.
                if (System.Math.Abs(npc.velocity.X) > topSpeed)
                {
                    if (npc.velocity.Y == 0f) //is on the ground
                    {
                        npc.velocity *= 1f - braking; //slowdown
                    }
                }
                else if ((npc.velocity.X < topSpeed) && (npc.direction == 1) || (npc.velocity.X > -topSpeed) && (npc.direction == -1))
                {//behavior to move in x direction
                    // When turning, speed shrinks by 1% before the push toward the facing side, so
                    // reversal is gradual. For example, 0.5 facing left becomes 0.495 − 0.1 =
                    // 0.395.
                    if (!lunges)
                    {
                        if (turningAround)
                        {
                            npc.velocity.X *= 0.99f;
                        }
                    }
                    // Pushes toward the facing side, then clamps to the cap. For example, facing
                    // left at −0.95: adding −0.1 gives −1.05, the test sees 1.05 > 1, and speed is
                    // set to −1.
                    npc.velocity.X += npc.direction * acceleration;
                    if ((npc.direction * npc.velocity.X) > topSpeed)
                    {
                        npc.velocity.X = npc.direction * topSpeed;
                    }
                }
            }
            #endregion

            #region hostiles
            // Shot logic. ai[1] is the cooldown in ticks and ai[2] a pose code from 1 to 5 chosen
            // from the aim direction.
            if (shootsProjectiles)
            {
                if (npc.confused)
                {
                    npc.ai[2] = 0f;
                }
                else
                {
                    // The cooldown drops by one per tick until it reaches zero.
                    if (npc.ai[1] > 0f) npc.ai[1]--; 
                    if (npc.justHit)
                    {
                        // Being hit interrupts the pose and forces a 30-tick pause.
                        npc.ai[1] = 30f;
                        npc.ai[2] = 0f;
                    }
                    if (npc.ai[2] > 0f)
                    {
                        npc.TargetClosest(true);
                        // With shotCooldown 70, the shot leaves on the tick ai[1] reaches 35,
                        // which is 35 ticks after the pose starts.
                        if (npc.ai[1] == shotCooldown/2) //half point of the fire rate
                        {
                            Microsoft.Xna.Framework.Vector2 shotOrigin = new Microsoft.Xna.Framework.Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                            float shotX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shotOrigin.X;
                            // Aims above the target by 10% of the horizontal gap, which makes the
                            // shot arc. For example, a target 200 pixels away on level ground
                            // gives an aim 20 pixels high.
                            float shotArc = System.Math.Abs(shotX) * 0.1f;
                            float shotY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shotOrigin.Y - shotArc;
                            // Adds jitter of −40 to 40 pixels on each axis.
                            shotX += Main.rand.Next(-40, 41);
                            shotY += Main.rand.Next(-40, 41);
                            float shotDist = (float)System.Math.Sqrt(shotX * shotX + shotY * shotY);
                            npc.netUpdate = true;
                            // Scales the aim vector to shotSpeed. The spawn point is then
                            // moved one step along it, so the shot starts outside the body.
                            shotDist = shotSpeed / shotDist;
                            shotX *= shotDist;
                            shotY *= shotDist;
                            shotOrigin.X += shotX;
                            shotOrigin.Y += shotY;
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(shotOrigin.X, shotOrigin.Y, shotX, shotY, shotType, shotDamage, 0f, Main.myPlayer);
                            }
                            // Pose code 1 or 5 is steep (down or up), 3 is level, and 2 or 4 is
                            // diagonal (down or up). Positive Y is downward here.
                            if (System.Math.Abs(shotY) > System.Math.Abs(shotX) * 2f)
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
                            else if (System.Math.Abs(shotX) > System.Math.Abs(shotY) * 2f)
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
                        // The pose ends once the enemy is airborne or the cooldown runs out. Until
                        // then it slows by 10% per tick and faces its target.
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
                    // A new pose starts only when idle, grounded, off cooldown, with a living
                    // target in line of sight.
                    if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                    {
                        float aimSpeed = 10f;
                        Microsoft.Xna.Framework.Vector2 aimOrigin = new Microsoft.Xna.Framework.Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                        float aimX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - aimOrigin.X;
                        float aimArc = System.Math.Abs(aimX) * 0.1f;
                        float aimY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - aimOrigin.Y - aimArc;
                        aimX += Main.rand.Next(-40, 41);
                        aimY += Main.rand.Next(-40, 41);
                        float aimDist = (float)System.Math.Sqrt(aimX * aimX + aimY * aimY);
                        // The range test uses the jittered distance, so a target near 700 pixels
                        // can pass on some ticks and fail on others.
                        if (aimDist < shotRange)
                        {
                            npc.netUpdate = true;
                            npc.velocity.X = npc.velocity.X * 0.5f;
                            // Scaling does not change the axis ratios, so the pose choice below is
                            // the same as it would be from the raw offsets.
                            aimDist = aimSpeed / aimDist;
                            aimX *= aimDist;
                            aimY *= aimDist;
                            npc.ai[2] = 3f;
                            // Sets the full cooldown, so the shot fires when it counts down to
                            // half.
                            npc.ai[1] = shotCooldown;
                            if (System.Math.Abs(aimY) > System.Math.Abs(aimX) * 2f)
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
                            else if (System.Math.Abs(aimX) > System.Math.Abs(aimY) * 2f)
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
            int summonIndex;
            // Spells and summons run only where netMode is not 1.
            if (castsSpells && Main.netMode != 1)
            {
                if (!Main.player[npc.target].dead)
                {
                    // Being hit clears ai[2], the slot the pose and door logic also use.
                    if (npc.justHit)
                    {
                        npc.ai[2] = 0f;
                    }
                    customAi1 += (float)Main.rand.Next(2, 5) * 0.1f * npc.scale;//always happening timer.
                    // No code here lowers the timer except a fired shot. Once past 10, every roll
                    // below is tried on every tick, and several can fire on the same tick.
                    if (customAi1 >= 10f)
                    {
                        npc.TargetClosest(true);
                        // Rolls 1 in 3500 per tick while below the summon limit.
                        if (customspawn1 < customspawnMaximum && Main.rand.Next(3500) == 1) //summoner ai
                        {
                            summonIndex = NPC.NewNPC((int)npc.position.X + npc.width / 2, (int)npc.position.Y + npc.height / 2, "Werewolf");
                            Main.npc[summonIndex].velocity.Y = -8f;
                            // Next(-10, 10) yields −10 to 9, so the summon's horizontal speed is
                            // −1.0 to 0.9.
                            Main.npc[summonIndex].velocity.X = (Main.rand.Next(-10, 10)) / 10f;
                            // Writes a value from −59 to 20 into the wander toggle slot. Unless it
                            // is 0, the next fully still tick in wander mode flips the facing.
                            npc.ai[0] = 20 - Main.rand.Next(80);
                            customspawn1 += 1f;
                            if (Main.netMode == 2)
                            {
                                // When running as server (netMode 2), sends a message carrying the
                                // new summon's index.
                                NetMessage.SendData(23, -1, -1, "Werewolf", summonIndex);
                            }
                        }
                        // Mortar: 1 in 1550 per tick, with speed 26 and a lifetime of 330 ticks.
                        if (Main.rand.Next(1550) == 1)//main mortar shot
                        {
                            float projSpeed = 26; //projectile speed only
                            // Starts 5 pixels above the centre.
                            Microsoft.Xna.Framework.Vector2 projOrigin = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y - 5 + (npc.height / 2));
                            float projX = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - projOrigin.X + Main.rand.Next(-20, 21);
                            float projY = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - projOrigin.Y + Main.rand.Next(-20, 21);
                            // Fires only when the target lies on the side the enemy is moving
                            // toward. With zero horizontal speed, neither test passes. Every spell
                            // below uses this gate.
                            if (((projX < 0 && npc.velocity.X < 0)) || ((projX > 0 && npc.velocity.X > 0)))
                            {
                                float projDist = (float)System.Math.Sqrt(projX * projX + projY * projY);
                                // Rescales the jittered offset so the velocity has length 26 in
                                // the target's direction.
                                projDist = projSpeed / projDist;
                                projX *= projDist;
                                projY *= projDist;
                                int burn = 50; //projectile damage
                                int projType = Config.projectileID["Poison Crystal Fire"];
                                int projIndex = Projectile.NewProjectile(projOrigin.X, projOrigin.Y, projX, projY, projType, burn, 0f, Main.myPlayer);
                                Main.projectile[projIndex].timeLeft = 330; //a lot of time
                                // Overrides the movement style of the created projectile.
                                Main.projectile[projIndex].aiStyle = 18;
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                // Restarts the timer from 1, so further spell rolls wait until it
                                // climbs back to 10, which takes about 30 ticks at scale 1.
                                customAi1 = 1f;
                            }
                            // The sync flag is set whenever the roll hits, even if the side gate
                            // stopped the shot.
                            npc.netUpdate = true;
                        }
                        // Cannon: 1 in 800 per tick, with speed 8, damage 100 and a 100-tick
                        // lifetime.
                        if (Main.rand.Next(800) == 1)//normal cannon
                        {
                            float projSpeed = 8f; //projectile speed only
                            Microsoft.Xna.Framework.Vector2 projOrigin = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                            float projX = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - projOrigin.X + Main.rand.Next(-20, 21);
                            float projY = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - projOrigin.Y + Main.rand.Next(-20, 21);
                            if (((projX < 0 && npc.velocity.X < 0)) || ((projX > 0 && npc.velocity.X > 0)))
                            {
                                float projDist = (float)System.Math.Sqrt(projX * projX + projY * projY);
                                projDist = projSpeed / projDist;
                                projX *= projDist;
                                projY *= projDist;
                                int projDamage = 100; //projectile damage
                                int projType = Config.projectileID["Enemy Spell Great Energy Beam Ball"];
                                int projIndex = Projectile.NewProjectile(projOrigin.X, projOrigin.Y, projX, projY, projType, projDamage, 0f, Main.myPlayer);
                                Main.projectile[projIndex].timeLeft = 100; //little time
                                Main.projectile[projIndex].aiStyle = 1; //vanilla projectile ai
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                customAi1 = 1f;
                            }
                            npc.netUpdate = true;
                        }
                        // The remaining spells also need a clear line between the enemy and the
                        // target.
                        if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                        {
                            // Fire breath: the most frequent roll, at 1 in 70 per tick.
                            if (Main.rand.Next(70) == 1)//firebreath
                            {
                                float projSpeed = 8f; //projectile speed only
                                Microsoft.Xna.Framework.Vector2 projOrigin = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                                float projX = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - projOrigin.X + Main.rand.Next(-20, 21);
                                float projY = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - projOrigin.Y + Main.rand.Next(-20, 21);
                                if (((projX < 0 && npc.velocity.X < 0)) || ((projX > 0 && npc.velocity.X > 0)))
                                {
                                    float projDist = (float)System.Math.Sqrt(projX * projX + projY * projY);
                                    projDist = projSpeed / projDist;
                                    projX *= projDist;
                                    projY *= projDist;
                                    int projDamage = 100; //projectile damage
                                    int projType = Config.projectileID["Fire Breath"];
                                    int projIndex = Projectile.NewProjectile(projOrigin.X, projOrigin.Y, projX, projY, projType, projDamage, 0f, Main.myPlayer);
                                    Main.projectile[projIndex].timeLeft = 100; //little time
                                    Main.projectile[projIndex].aiStyle = 23; //vanilla projectile ai
                                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                    customAi1 = 1f;
                                }
                                npc.netUpdate = true;
                            }
                            // Great fireball: 1 in 200 per tick, with damage 70.
                            if (Main.rand.Next(200) == 1)//great fireballs
                            {
                                float projSpeed = 8f; //projectile speed only
                                Microsoft.Xna.Framework.Vector2 projOrigin = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                                float projX = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - projOrigin.X + Main.rand.Next(-20, 21);
                                float projY = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - projOrigin.Y + Main.rand.Next(-20, 21);
                                if (((projX < 0 && npc.velocity.X < 0)) || ((projX > 0 && npc.velocity.X > 0)))
                                {
                                    float projDist = (float)System.Math.Sqrt(projX * projX + projY * projY);
                                    projDist = projSpeed / projDist;
                                    projX *= projDist;
                                    projY *= projDist;
                                    int projDamage = 70; //projectile damage
                                    int projType = Config.projectileID["Enemy Spell Great Fireball Ball"];
                                    int projIndex = Projectile.NewProjectile(projOrigin.X, projOrigin.Y, projX, projY, projType, projDamage, 0f, Main.myPlayer);
                                    Main.projectile[projIndex].timeLeft = 100; //little time
                                    Main.projectile[projIndex].aiStyle = 23; //vanilla projectile ai
                                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                    customAi1 = 1f;
                                }
                                npc.netUpdate = true;
                            }



                            // Black fire: 1 in 150 per tick, with speed 13 and a 400-tick
                            // lifetime.
                            if (Main.rand.Next(150) == 1)//black fires
                            {
                                float projSpeed = 13f; //projectile speed only
                                Microsoft.Xna.Framework.Vector2 projOrigin = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                                float projX = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - projOrigin.X + Main.rand.Next(-20, 21);
                                float projY = Main.player[npc.target].position.Y - 60 + (Main.player[npc.target].height * 0.5f) - projOrigin.Y + Main.rand.Next(-20, 21); //pushed up
                                if (((projX < 0 && npc.velocity.X < 0)) || ((projX > 0 && npc.velocity.X > 0)))
                                {
                                    float projDist = (float)System.Math.Sqrt(projX * projX + projY * projY);
                                    projDist = projSpeed / projDist;
                                    projX *= projDist;
                                    projY *= projDist;
                                    int projDamage = 90; //projectile damage
                                    int projType = Config.projectileID["Enemy Black Fire"];
                                    int projIndex = Projectile.NewProjectile(projOrigin.X, projOrigin.Y, projX, projY, projType, projDamage, 0f, Main.myPlayer);
                                    Main.projectile[projIndex].timeLeft = 400; //long time
                                    Main.projectile[projIndex].aiStyle = 23;
                                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                    customAi1 = 1f;
                                }
                                npc.netUpdate = true;
                            }

                            // Great attack: 1 in 140 per tick, the highest damage at 150, but it
                            // lives only 10 ticks.
                            if (Main.rand.Next(140) == 1)//attack animated spell
                            {
                                float projSpeed = 8f; //projectile speed only
                                Microsoft.Xna.Framework.Vector2 projOrigin = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                                float projX = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - projOrigin.X + Main.rand.Next(-20, 21);
                                float projY = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - projOrigin.Y + Main.rand.Next(-20, 21);
                                if (((projX < 0 && npc.velocity.X < 0)) || ((projX > 0 && npc.velocity.X > 0)))
                                {
                                    float projDist = (float)System.Math.Sqrt(projX * projX + projY * projY);
                                    projDist = projSpeed / projDist;
                                    projX *= projDist;
                                    projY *= projDist;
                                    int projDamage = 150; //projectile damage
                                    int projType = Config.projectileID["Enemy Great Attack"];
                                    int projIndex = Projectile.NewProjectile(projOrigin.X, projOrigin.Y, projX, projY, projType, projDamage, 0f, Main.myPlayer);
                                    Main.projectile[projIndex].timeLeft = 10; //little time
                                    Main.projectile[projIndex].aiStyle = 1;
                                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                    customAi1 = 1f;
                                }
                                npc.netUpdate = true;
                            }
                        }
                    }
                }
            }
            #endregion

            #region testifblocksnearby
            bool solidTileUnderneath = false;
            // The ground probe runs only when vertical speed is exactly zero, so a jump set below
            // affects only the tick it starts on.
            if (npc.velocity.Y == 0)
            {
                // Looks at the tile row 8 pixels below the feet, across every column the body
                // spans. For example, x 100 and width 40 give columns 6 to 8.
                int groundY = (int)((npc.position.Y + npc.height + 8f) / 16); //detection 8 pixels from character bottom
                int leftX = (int)((npc.position.X) / 16);
                int rightX = (int)((npc.position.X + npc.width) / 16);
                for (int i = leftX; i <= rightX; i++)
                {
                    // An unloaded tile ends the tick here, before the jump, teleport and drowning
                    // steps.
                    if (Main.tile[i, groundY] == null)
                    {
                        return;
                    }
                    if (Main.tile[i, groundY].active && Main.tileSolid[Main.tile[i, groundY].type])
                    {
                        solidTileUnderneath = true;
                        break;
                    }
                }
            }
            #endregion
            if (solidTileUnderneath == true)
            {
                // Probes the column 15 pixels ahead of the centre, on the row 15 pixels above the
                // feet. For example, a centre at 120 facing right gives column 135/16 = 8.
                int frontX = (int)(((npc.position.X + (npc.width / 2)) + 15 * npc.direction) / 16);
                int frontY = (int)((npc.position.Y + npc.height - 15f) / 16); //detect blocks slightly ahead of floor
                if (checksFarAhead)
                {
                    frontX = (int)(((npc.position.X + (npc.width / 2)) + ((npc.width / 2) + 16) * npc.direction) / 16);
                }
                // Empty tiles are created in Main.tile for every cell read below, so later .active
                // reads do not hit null. This writes into the world grid.
                if (Main.tile[frontX, frontY] == null)
                {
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
                //BLOCK ONE IN FRONT
                if (Main.tile[frontX, frontY - 1].active && Main.tile[frontX, frontY - 1].type == 10 && opensDoors != false)
                {
                    // ai[2] counts ticks spent pressing against tile type 10. Clearing ai[3] keeps
                    // a blocked door from counting as stuck.
                    npc.ai[2] += 1f;
                    npc.ai[3] = 0f;
                    // After 60 ticks at the door it hits it. ai[1] accumulates by doorHitStrength
                    // and caps at 10, which allows the break or open attempt.
                    if (npc.ai[2] >= 60f)
                    {
                        // Outside a blood moon, givesUpOnDoors would reset the strength before
                        // each hit, so it could never reach 10.
                        if (!Main.bloodMoon)
                        {
                            if (givesUpOnDoors)
                            {
                                npc.ai[1] = 0f;
                            }
                        }
                        // Each hit pushes the enemy back half a pixel per tick.
                        npc.velocity.X = 0.5f * -npc.direction;
                        npc.ai[1] += doorHitStrength;
                        npc.ai[2] = 0f;
                        bool doorBroken = false;
                        if (npc.ai[1] >= 10f)
                        {
                            doorBroken = true;
                            npc.ai[1] = 10f;
                        }
                        // Called on every hit with true as its third argument. Only a strength of
                        // 10 reaches the calls below that break or open the door.
                        WorldGen.KillTile(frontX, frontY - 1, true, false, false);
                        if (doorBroken && Main.netMode != 1)
                        {
                            if (breaksDoors)
                            {
                                WorldGen.KillTile(frontX, frontY - 1, false, false, false);
                                if (Main.netMode == 2)
                                {
                                    NetMessage.SendData(17, -1, -1, "", 0, (float)frontX, (float)(frontY - 1), 0f, 0);
                                }
                            }
                            else
                            {
                                // If the door does not open, the stuck counter jumps to the
                                // threshold, so the teleport search later in this same tick runs.
                                bool doorOpened = WorldGen.OpenDoor(frontX, frontY, npc.direction);
                                if (!doorOpened)
                                {
                                    npc.ai[3] = stuckThreshold;
                                    npc.netUpdate = true;
                                    npc.velocity.X = 0f;
                                }
                                if (Main.netMode == 2)
                                {
                                    if (doorOpened)
                                    {
                                        // On the server, only a door that actually opened is sent
                                        // to clients.
                                        NetMessage.SendData(19, -1, -1, "", 0, (float)frontX, (float)frontY, (float)npc.direction, 0);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The jump checks apply only while moving the way the sprite faces.
                    if ((npc.velocity.X < 0f && npc.spriteDirection == -1) || (npc.velocity.X > 0f && npc.spriteDirection == 1))
                    {
                        // Jump strength grows with the height of the obstacle: −8 when the tiles
                        // two and three rows above the probe are solid, −7 for two, −6 for one,
                        // and −5 for the probe row itself.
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
                        else if (Main.tile[frontX, frontY - 1].active && Main.tileSolid[(int)Main.tile[frontX, frontY - 1].type])
                        {
                            npc.velocity.Y = -6f;
                            npc.netUpdate = true;
                        }
                        else if (Main.tile[frontX, frontY].active && Main.tileSolid[(int)Main.tile[frontX, frontY].type])
                        {
                            npc.velocity.Y = -5f; //in case of wall
                            npc.netUpdate = true;
                        }
                        else
                        {
                            // A gap jump needs a negative directionY, and both the tile below the
                            // probe and the one a column further must be empty or not solid.
                            bool jumpedOverGap = false;
                            if (npc.directionY < 0)
                            {
                                if (jumpsOverGaps)
                                {
                                    if (!Main.tile[frontX, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX, frontY + 1].type])
                                    {
                                        if (!Main.tile[frontX + npc.direction, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX + npc.direction, frontY + 1].type])
                                        {
                                            npc.velocity.Y = -8f;
                                            // Also speeds up horizontally by half, to clear the
                                            // hole.
                                            npc.velocity.X *= 1.5f;
                                            npc.netUpdate = true;
                                            jumpedOverGap = true;
                                        }
                                    }
                                }
                            }
                            // Clears the door counters when there is no wall and no gap jump.
                            if (opensDoors && !jumpedOverGap)
                            {
                                npc.ai[1] = 0f;
                                npc.ai[2] = 0f;
                            }
                        }
                    }

                    // The lunge fires when within 100 by 50 pixels of the target's centre and
                    // already moving forward at least lungeMinSpeed.
                    if (lunges && npc.velocity.Y == 0f && System.Math.Abs(npc.position.X + (npc.width / 2) - (Main.player[npc.target].position.X + (Main.player[npc.target].width / 2))) < lungeRangeX && System.Math.Abs(npc.position.Y + (npc.height / 2) - (Main.player[npc.target].position.Y + (Main.player[npc.target].height / 2))) < lungeRangeY)
                    {
                        if (npc.direction > 0 && npc.velocity.X >= lungeMinSpeed || npc.direction < 0 && npc.velocity.X <= -lungeMinSpeed)
                        {
                            // Doubles horizontal speed, then clamps it to ±lungeMaxSpeed.
                            npc.velocity.X *= 2;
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
                    // Any upward speed set this tick grows by 10%. For example, a −8 jump becomes
                    // −8.8 and a −5 step becomes −5.5. It applies once per jump, because the probe
                    // needs vertical speed zero.
                    if (canTeleport && npc.velocity.Y < 0f)
                    {
                        npc.velocity.Y *= 1.1f;
                    }
                }
            }
            else if (opensDoors)
            {
                // In the air, the door counters are cleared.
                npc.ai[1] = 0f;
                npc.ai[2] = 0f;
            }

            if (Main.netMode != 1)
            {
                // The teleport runs only where netMode is not 1, and only once stuck.
                if (canTeleport && npc.ai[3] >= stuckThreshold)
                {
                    int targetX = (int)Main.player[npc.target].position.X / 16;
                    int targetY = (int)Main.player[npc.target].position.Y / 16;
                    int npcX = (int)npc.position.X / 16;
                    int npcY = (int)npc.position.Y / 16;
                    int tpRange = 40;
                    int attempts = 0;
                    bool teleported = false;
                    // When the Manhattan distance to the target exceeds 2000 pixels, the search is
                    // skipped. For example, 1500 + 600 = 2100 gives no teleport, and the counter
                    // keeps rising until it resets past 600.
                    if (System.Math.Abs(npc.position.X - Main.player[npc.target].position.X) + System.Math.Abs(npc.position.Y - Main.player[npc.target].position.Y) > 2000f)
                    {
                        attempts = 100;
                        teleported = true;
                    }
                    // Up to 100 random columns are tried. Each one is scanned downward for the
                    // first usable floor.
                    while (!teleported && attempts < 100)
                    {
                        attempts++;
                        // The upper bound is exclusive, so columns run from targetX − 40 to
                        // targetX + 39, and the same holds for the starting rows.
                        int tpX = Main.rand.Next(targetX - tpRange, targetX + tpRange);
                        int tpY = Main.rand.Next(targetY - tpRange, targetY + tpRange);
                        // Scans from the random start row down to targetY + 39.
                        for (int j = tpY; j < targetY + tpRange; j++)
                        {
                            // The landing cell must lie outside the 13-tile square around the
                            // target.
                            if (j < targetY - 13 || j > targetY + 13 || tpX < targetX - 13 || tpX > targetX + 13)
                            {
                                // It must also not be within one tile of the enemy's own position.
                                if (j < npcY - 1 || j > npcY + 1 || tpX < npcX - 1 || tpX > npcX + 1)
                                {
                                    if (Main.tile[tpX, j].active)
                                    {
                                        bool canSpawn = true;
                                        bool checkWallAir = false;
                                        // checkWallAir is false, so the wall test is skipped. Only
                                        // lava in the cell above rejects the spot.
                                        if (checkWallAir && Main.tile[tpX, j - 1].wall == 0)
                                        {
                                            canSpawn = false;
                                        }
                                        else if (Main.tile[tpX, j - 1].lava)
                                        {
                                            canSpawn = false;
                                        }
                                        // Accepts a solid tile with a free 3-wide, 4-high box
                                        // above it: columns tpX − 1 to tpX + 1, rows j − 4 to j −
                                        // 1.
                                        if (canSpawn && Main.tileSolid[(int)Main.tile[tpX, j].type] && !Collision.SolidTiles(tpX - 1, tpX + 1, j - 4, j - 1))
                                        {
                                            // Centres the body on the column, with the feet on top
                                            // of the tile.
                                            npc.position.X = (tpX * 16) - (npc.width / 2);
                                            npc.position.Y = (j * 16) - npc.height;
                                            npc.netUpdate = true;
                                            // Marks the arrival so the next tick plays the
                                            // teleport effect and restarts the stuck counter at 0.
                                            npc.ai[3] = -120f;
                                            teleported = true;
                                            // Leaves the row scan. The outer loop then stops
                                            // because teleported is true.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (canDrown)
            {
                if (npc.wet != true)
                {
                    npc.TargetClosest(true);
                    // Any tick out of water refills the timer completely, so only unbroken time in
                    // water counts.
                    drownTimer = drownTimerMax;
                }
                if (npc.wet)
                {
                    drownTimer = drownTimer - 1; //if under water, drowns
                }

                if (npc.wet && drownTimer > drowningRisk)
                {
                    npc.TargetClosest(true);
                }

                //run away
                if (npc.wet && drownTimer <= drowningRisk)
                {
                    // Fleeing: drops the target, shortens timeLeft to 10 and heads upward.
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
                    // The facing ends as 1 only when moving right, and −1 otherwise.
                    npc.direction = -1;
                    if (npc.velocity.X > 0f)
                    {
                        npc.direction = 1;
                    }
                }

                //dead
                if (drownTimer <= 0)
                {
                    // After the timer runs out, the enemy loses one life per tick while it stays
                    // in water.
                    npc.life--;
                    if (npc.life <= 0)
                    {
                        // At zero life it plays a sound, calls npc.NPCLoot and requests a sync.
                        Main.PlaySound(4, (int)npc.position.X, (int)npc.position.Y, 1);
                        npc.NPCLoot();
                        npc.netUpdate = true;
                    }
                }
            }
        }
        #endregion

        #region Death of the NPC
        /// <summary>
        /// Does nothing while life is above zero. Otherwise it spawns five gore pieces: one "Gore
        /// 1" and two each of "Gore 2" and "Gore 3". Each piece gets a random velocity with both
        /// axes between −6 and 6 in steps of 0.2, since Next(-30, 31) yields −30 to 30.
        /// </summary>
        public
 void NPCLoot()
        {
            if (npc.life <= 0)
            {
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 1", 1f);
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 2", 1f);
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 3", 1f);
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 2", 1f);
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 3", 1f);
            }
        }
        #endregion
    }
}
