/*
 * Runs one demon enemy: a spawn rule for deep, super-hardmode areas, a per-tick AI routine, and
 * death gore. AI() works on the wrapped NPC each tick. It walks toward the closest player and
 * counts stuck ticks in ai[3]. Once a private meter fills it rolls random projectile attacks, and
 * it hops up ledges. When stuck it teleports near the target, leaving ai[3] at -120 so the next
 * tick plays the arrival sound and dust. Movement state lives in the NPC's ai slots, while the
 * attack meter and spawn cap live in this wrapper's private fields.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Ancient_Demon_of_the_Abyss_NPC
    {
        /// <summary>
        /// The NPC this wrapper drives. AI() and NPCLoot() read and write its position, velocity,
        /// ai[] slots and life through this reference, so it must be set before either is called.
        /// </summary>
        public NPC npc;
        /// <summary>
        /// Attack meter. AI() adds 0.2 to 0.4 times npc.scale to it each tick, arms the attack
        /// rolls at 10 or more, and sets it back to 1 whenever a projectile actually fires.
        /// </summary>
        private float customAi1;
        /// <summary>
        /// Counts helper spirits spawned by this instance. Spawning needs it below 1, so each
        /// instance spawns at most one.
        /// </summary>
        private float customspawn1;
        private int movedTowards;
        private int spareCounter1;
        private int spareCounter2;
        private int noJump;
        private int drownTimerMax = 8000;
        private int drownTimer = 8000;
        private int drowningRisk = 4000;

        /// <summary>
        /// Leaves npc null, so npc has to be assigned before AI() or NPCLoot() runs or they
        /// dereference null.
        /// </summary>
        public Ancient_Demon_of_the_Abyss_NPC()
        {
        }

        /// <summary>
        /// Binds the wrapper to the NPC whose fields AI() and NPCLoot() will drive.
        /// </summary>
        public Ancient_Demon_of_the_Abyss_NPC(NPC npc)
        {
            this.npc = npc;
        }

        /// <summary>
        /// Takes tile coordinates, since they are compared against Main.maxTilesX and
        /// Main.maxTilesY. The checks run in order and the first roll that hits returns true, so a
        /// spot can pass several rolls in one call. Outside super hardmode every branch fails and
        /// the result is false. playerID is not read.
        /// </summary>
        public static bool SpawnNPC(int x, int y, int playerID)
        {
            bool underground = y >= (Main.maxTilesY * 0.6f) && y < (Main.maxTilesY * 0.8f);    // y high enought to be underground
            bool caverns = y >= (Main.maxTilesY * 0.8f);                                       // y high enought to be in caverns
            bool notInMiddleOfTheWorld = ((x < (Main.maxTilesX * 0.3f)) || (x > (Main.maxTilesX * 0.7f))); // not in the middle of the world

            // With Main.maxTilesY = 1200, the caverns band is y >= 960 and the underground band is
            // 720 to 959. A cavern tile during a blood moon gets a 1-in-8 roll here. If that
            // misses, the later cavern rolls still follow: 1 in 50, then 1 in 20 when x is in the
            // outer 30% on either side, then 1 in 3 in the outer 30% during a blood moon.
            if (ModWorld.superHardmode)
                if (caverns && Main.bloodMoon)
                    if (Main.rand.Next(8) == 1)
                        return true;

            if (ModWorld.superHardmode)
                if (caverns)
                    if (Main.rand.Next(50) == 1)
                        return true;

            // Only the underground band, above the caverns, uses this 1-in-300 roll, so those
            // depths have a much lower chance than the caverns.
            if (ModWorld.superHardmode)
                if (underground)
                    if (Main.rand.Next(300) == 1)
                        return true;

            if (ModWorld.superHardmode)
                if (notInMiddleOfTheWorld)
                    if (caverns)
                        if (Main.rand.Next(20) == 0)
                            return true;

            if (ModWorld.superHardmode)
            {
                if (notInMiddleOfTheWorld)
                {
                    if (caverns)
                    {
                        if (Main.bloodMoon)
                        {
                            if (Main.rand.Next(3) == 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // Reached when no roll hit, when the spot is above 60% of the world height, or when
            // super hardmode is off.
            return false;
        }

        /// <summary>
        /// Runs once per tick. The order matters: the teleport arrival from the previous tick is
        /// handled first, then the stuck counter, targeting or turnaround, walking, attacks, step
        /// jumps, and finally a new teleport when stuck. ai[0] is the turnaround toggle and ai[3]
        /// is both the stuck counter and the teleport marker. ai[1] and ai[2] serve the shooting
        /// and door-breaking branches.
        /// </summary>
        public void AI()
        {
            // These locals act as per-tick settings. Several switch off whole branches below:
            // knocksDoors, shootsProjectiles, lunges, canDrown and goIntoDoors are false, while
            // canTeleport, hopsWhenStopped, jumpsUpward and usesSpecialAttacks are true.
            bool knocksDoors = false;
            bool usesSpecialAttacks = true;
            bool resetDoorHitsOutsideBloodMoon = false;
            bool canTeleport = true;
            // Ticks of no progress before the NPC counts as stuck. At ten times that, 600, the
            // counter wraps back to zero.
            int stuckThreshold = 60;
            int stuckResetLimit = stuckThreshold * 10;
            // Set only while grounded and sliding opposite to its facing. It feeds the stuck
            // counter and slightly damps acceleration further down.
            bool movingAgainstDirection = false;
            int idleSoundType = 0;
            int idleSoundChance = 1000;
            float acceleration = 0.1f;
            float maxSpeed = 3f;
            float braking = 0.2f;
            double minMovingSpeed = 0.9;
            float transformLifeRatio = 0.2f;
            float transformedAcceleration = 0.14f;
            float transformedMaxSpeed = 6f;
            bool hopsWhenStopped = true;
            bool shootsProjectiles = false;
            float lungeMinSpeed = 1f;
            float lungeRangeX = 100f;
            float lungeRangeY = 50f;
            float lungeJumpSpeed = 4f;
            float lungeMaxSpeed = 3f;
            int shootCooldown = 70;
            int projectileDamage = 35;
            int projectileType = Config.projectileID["Enemy Spell Meteor"];
            float shootSpeed = 11f;
            float doorHitStrength = 2f;
            bool goIntoDoors = false;
            bool lookFurtherAhead = false;
            bool jumpsUpward = true;
            bool lunges = false;
            bool canDrown = false;
            if ((double)npc.velocity.Y == 0.0)
            {
                if ((double)npc.velocity.X > 0.0 && (int)npc.direction < 0 || (double)npc.velocity.X < 0.0 && (int)npc.direction > 0)
                    movingAgainstDirection = true;
            }

            // A trail particle is emitted every tick, pushed 6 units left of the NPC's own
            // horizontal speed, and given no gravity so it drifts rather than falls.
            int dustIndex = Dust.NewDust(new Vector2(npc.position.X, npc.position.Y), npc.width, npc.height, 6, npc.velocity.X - 6f, npc.velocity.Y, 150, Color.Red, 2f);
            Main.dust[dustIndex].noGravity = true;

            if (hopsWhenStopped)
            {//NPC Jumps and attacks
                // When fully stopped on the ground and facing a side, the NPC hops up 8 and 2
                // toward its facing. With direction 0 neither branch fires.
                if ((double)npc.velocity.Y == 0.0 && (double)npc.velocity.X == 0.0 && (int)npc.direction < 0)
                {
                    npc.velocity.Y -= 8f;
                    npc.velocity.X -= 2f;
                }
                else if ((double)npc.velocity.Y == 0.0 && (double)npc.velocity.X == 0.0 && (int)npc.direction > 0)
                {
                    npc.velocity.Y -= 8f;
                    npc.velocity.X += 2f;
                }
            }

            // Every tick spent in lava subtracts 2 more from vertical velocity, so it rises out
            // instead of sinking.
            if (jumpsUpward && npc.lavaWet)
            {
                npc.velocity.Y -= 2f;
            }
            // The -120 mark is written only by the teleport at the end of the previous tick.
            // Seeing it here stops all motion, clears the stuck counter, plays the sound and
            // sprays dust at both ends of the jump.
            if (canTeleport && npc.ai[3] == -120.0)
            {
                npc.velocity *= 0f;
                npc.ai[3] = 0f;
                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                // oldPos[2] is a position from a few ticks back, which here is the spot before the
                // teleport. The offset points from the new center back toward it.
                float offsetX = npc.oldPos[2].X + npc.width * 0.5f - center.X;
                float offsetY = npc.oldPos[2].Y + npc.height * 0.5f - center.Y;
                float length = (float)Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
                // Rescales the offset to length 2. For an offset of (300, -400), length 500 gives
                // a factor of 0.004 and a dust push of (1.2, -1.6).
                length = 2f / length;
                offsetX *= length;
                offsetY *= length;
                // Twenty particles leave the new position heading toward the old one, and the next
                // loop sends twenty from the old position the opposite way, each with horizontal
                // speed doubled.
                for (int k = 0; k < 20; k++)
                {
                    int dust = Dust.NewDust(npc.position, npc.width, npc.height, 71, offsetX, offsetY, 200, default(Color), 2f);
                    Main.dust[dust].noGravity = true;
                    Main.dust[dust].velocity.X *= 2f;
                }
                for (int l = 0; l < 20; l++)
                {
                    int dust = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -offsetX, -offsetY, 200, default(Color), 2f);
                    Main.dust[dust].noGravity = true;
                    Main.dust[dust].velocity.X *= 2f;
                }
            }
            if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                // ai[3] counts stuck ticks. It rises while X has not changed, while the NPC slides
                // against its facing on the ground, or once it has already reached
                // stuckThreshold, so it keeps climbing past that point.
                if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= (float)stuckThreshold || movingAgainstDirection)
                {
                    // With shootsProjectiles false this block runs every tick. At the threshold of
                    // 60 a stuck NPC keeps counting up even after it starts moving again.
                    npc.ai[3] += 1f;
                }
                else if ((double)Math.Abs(npc.velocity.X) > minMovingSpeed && npc.ai[3] > 0f)
                {
                    npc.ai[3] -= 1f;
                }
                // Taking a hit or passing 600 resets the count. A stuck NPC therefore tries to
                // teleport for up to about 540 ticks, from 60 to 600, before it is treated as
                // unstuck.
                if (npc.justHit || npc.ai[3] > (float)stuckResetLimit)
                {
                    npc.ai[3] = 0f;
                }
                // Flags a network update only on the exact tick the counter reaches 60, not on
                // every later tick.
                if (npc.ai[3] == stuckThreshold)
                {
                    npc.netUpdate = true;
                }
            }
            // With goIntoDoors false the first clause always holds, so this reduces to "not
            // stuck": retarget the closest player and face it. Once stuck, targeting stops and the
            // turnaround branch below runs instead.
            if ((!goIntoDoors || !Main.dayTime || (double)npc.position.Y > Main.worldSurface * 16.0) && npc.ai[3] < stuckThreshold)
            {
                if (idleSoundType > 0 && Main.rand.Next(idleSoundChance) <= 0)
                {
                    Main.PlaySound(idleSoundType, (int)npc.position.X, (int)npc.position.Y, 1);
                }
                if (!canDrown)
                {
                    // TargetClosest(true) also turns the NPC toward its target. That facing sets
                    // the direction of the acceleration further down.
                    npc.TargetClosest(true);
                }
                else if (!npc.wet)
                {
                    npc.TargetClosest(true);
                }
            }
            else if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                if (goIntoDoors && Main.dayTime && npc.position.Y / 16f < Main.worldSurface && npc.timeLeft > 10)
                {
                    npc.timeLeft = 10;
                }
                // The turnaround takes two grounded, motionless ticks. The first sets ai[0] to 1
                // and the second flips the facing and clears it. Any nonzero ai[0], including the
                // value written when a spirit spawns, counts as the second step.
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
                            npc.direction = npc.direction * -1;
                            npc.spriteDirection = (int)npc.direction;
                            npc.ai[0] = 0f;
                        }
                    }
                }
                else
                {
                    // Any horizontal motion resets the toggle, so only consecutive stationary
                    // ticks lead to a turn.
                    npc.ai[0] = 0f;
                }
                // A zero direction would make the acceleration below zero, so it defaults to
                // facing right.
                if ((int)npc.direction == 0)
                {
                    npc.direction = 1;
                }
            }
            bool transformed = false;
            // Below 20% of max life the NPC speeds up. For lifeMax 50000 that means life under
            // 10000, giving acceleration 0.14 and top speed 6 instead of 0.1 and 3.
            if (transformLifeRatio > 0f && npc.life < npc.lifeMax * transformLifeRatio)
            {
                transformed = true;
            }
            if (transformed)
            {
                acceleration = transformedAcceleration;
                maxSpeed = transformedMaxSpeed;
            }
            if (!shootsProjectiles || ((double)npc.ai[2] <= 0.0 && !npc.confused))
            {
                // Over top speed, it brakes only on the ground, scaling the whole velocity by 0.8
                // per tick. In the air the excess speed is kept.
                if ((double)Math.Abs(npc.velocity.X) > (double)maxSpeed)
                {
                    if ((double)npc.velocity.Y == 0.0)
                    {
                        npc.velocity *= 1f - braking;
                    }
                }
                else if (((double)npc.velocity.X < (double)maxSpeed && (int)npc.direction == 1 || (double)npc.velocity.X > -(double)maxSpeed && (int)npc.direction == -1))
                {
                    // When sliding against its facing, the existing horizontal speed is trimmed 1%
                    // before the push.
                    if (canTeleport)
                    {
                        if (movingAgainstDirection)
                        {
                            npc.velocity.X = npc.velocity.X * 0.99f;
                        }
                    }
                    // Adds one step of acceleration toward the facing, then clamps to top speed.
                    // For example, 2.95 + 0.1 = 3.05 is clamped to 3.
                    npc.velocity.X = npc.velocity.X + npc.direction * acceleration;
                    if ((float)npc.direction * npc.velocity.X > maxSpeed)
                    {
                        npc.velocity.X = (float)npc.direction * maxSpeed;
                    }
                }
            }
            // This block only runs when shootsProjectiles is set. ai[1] then acts as the shot
            // cooldown and ai[2] as the aiming pose, and shootCooldown is 70.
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
                        npc.TargetClosest(true);
                        if (npc.ai[1] == (float)(shootCooldown / 2))
                        {
                            Vector2 shootFrom = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                            float aimX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shootFrom.X;
                            float aimOffset = System.Math.Abs(aimX) * 0.1f;
                            float aimY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shootFrom.Y - aimOffset;
                            aimX += Main.rand.Next(-40, 41);
                            aimY += Main.rand.Next(-40, 41);
                            float aimLength = (float)System.Math.Sqrt((double)(aimX * aimX + aimY * aimY));
                            npc.netUpdate = true;
                            aimLength = shootSpeed / aimLength;
                            aimX *= aimLength;
                            aimY *= aimLength;
                            shootFrom.X += aimX;
                            shootFrom.Y += aimY;
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(shootFrom.X, shootFrom.Y, aimX, aimY, projectileType, projectileDamage, 0f, Main.myPlayer, null);
                            }
                            if ((double)Math.Abs(aimY) > (double)Math.Abs(aimX) * 2.0)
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
                            else if ((double)Math.Abs(aimX) > (double)Math.Abs(aimY) * 2.0)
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
                        if (npc.velocity.Y != 0f || npc.ai[1] <= 0f)
                        {
                            npc.ai[2] = 0f;
                            npc.ai[1] = 0f;
                        }
                        else
                        {
                            npc.velocity.X = npc.velocity.X * 0.9f;
                            npc.spriteDirection = (int)npc.direction;
                        }
                    }
                    if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                    {
                        float aimSpeed = 10f;
                        Vector2 shootFrom = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                        float aimX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shootFrom.X;
                        float aimOffset = System.Math.Abs(aimX) * 0.1f;
                        float aimY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shootFrom.Y - aimOffset;
                        aimX += Main.rand.Next(-40, 41);
                        aimY += Main.rand.Next(-40, 41);
                        float aimLength = (float)System.Math.Sqrt((double)(aimX * aimX + aimY * aimY));
                        if (aimLength < 700f)
                        {
                            npc.netUpdate = true;
                            npc.velocity.X = npc.velocity.X * 0.5f;
                            aimLength = aimSpeed / aimLength;
                            aimX *= aimLength;
                            aimY *= aimLength;
                            npc.ai[2] = 3f;
                            npc.ai[1] = shootCooldown;
                            if ((double)System.Math.Abs(aimY) > (double)System.Math.Abs(aimX) * 2.0)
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
                            else if ((double)System.Math.Abs(aimX) > (double)System.Math.Abs(aimY) * 2.0)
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

            // Attacks run only off the multiplayer client and against a living target. Projectiles
            // and spawns are created where the game state is authoritative.
            if (usesSpecialAttacks && Main.netMode != 1 && !Main.player[npc.target].dead)
            {
                // Being hit clears ai[2], the same slot the shooting branch uses for its aiming
                // pose.
                if (npc.justHit)
                {
                    npc.ai[2] = 0f;
                }

                // With scale 1 each tick adds 0.2, 0.3 or 0.4, because Next(2, 5) excludes 5. The
                // meter therefore reaches 10 in 25 to 50 ticks from zero, or about 23 to 45 after
                // a shot resets it to 1.
                customAi1 += (float)Main.rand.Next(2, 5) * 0.1f * npc.scale;
                // Once armed, the meter stays armed until a projectile actually fires. A spawn or
                // a failed direction check leaves it at 10 or more, so the rolls repeat every
                // tick.
                if (customAi1 >= 10f)
                {
                    npc.TargetClosest(true);

                    // A 1-in-1500 roll per armed tick, capped at one spirit per instance by
                    // customspawn1.
                    if (customspawn1 < 1f && Main.rand.Next(1500) == 1)
                    {
                        int npcIndex = NPC.NewNPC((int)npc.position.X + npc.width / 2, (int)npc.position.Y + npc.height / 2, "Crazed Demon Spirit", 0);
                        Main.npc[npcIndex].velocity.Y = -8f;
                        // Next(-10, 10) excludes 10, so the spirit's horizontal launch ranges from
                        // -1.0 to 0.9.
                        Main.npc[npcIndex].velocity.X = Main.rand.Next(-10, 10) / 10f;
                        // Writes 20 minus 0 to 79, a value from -59 to 20, into the turnaround
                        // toggle. Unless it is 0, the next stationary stuck tick flips the facing
                        // at once.
                        npc.ai[0] = 20 - Main.rand.Next(80);
                        customspawn1++;
                        // On a dedicated server the new spirit is broadcast to clients.
                        if (Main.netMode == 2)
                            NetMessage.SendData(23, -1, -1, "Crazed Demon Spirit", npcIndex, 0f, 0f, 0f, 0);
                    }

                    //Shooting Poison Crystal Fire
                    if (Main.rand.Next(200) == 1)
                    {
                        // Each attack follows the same pattern. It aims from the NPC's center at
                        // the target's center with up to 20 pixels of jitter on each axis, and
                        // fires only if the target lies on the side the NPC is moving toward. With
                        // zero horizontal velocity no projectile fires. The direction is scaled to
                        // the attack's speed.
                        float speed = 2f;
                        // This attack starts 5 pixels above the center, unlike the others.
                        Vector2 shootFrom = new Vector2(npc.position.X + (float)npc.width * 0.5f, (float)(npc.position.Y - 5f + (float)(npc.height / 2)));
                        float targetX = (float)(Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shootFrom.X + Main.rand.Next(-20, 21));
                        float targetY = (float)(Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shootFrom.Y + Main.rand.Next(-20, 21));
                        if (((targetX < 0f && npc.velocity.X < 0f) || (targetX > 0f && npc.velocity.X > 0f)))
                        {
                            // Scaling to a set speed: an aim of (300, -400) has length 500, so at
                            // speed 2 the velocity becomes (1.2, -1.6).
                            float length = (float)System.Math.Sqrt((double)(targetX * targetX + targetY * targetY));
                            length = speed / length;
                            targetX *= length;
                            targetY *= length;
                            int damage = 80;
                            int type = Config.projectileID["Poison Crystal Fire"];
                            int index = Projectile.NewProjectile(shootFrom.X, shootFrom.Y, targetX, targetY, type, damage, 0f, Main.myPlayer, null);
                            // Lifetime and behavior style are overwritten after creation,
                            // replacing whatever the projectile type set.
                            Main.projectile[index].timeLeft = 330;
                            Main.projectile[index].aiStyle = 18;
                            Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                            customAi1 = 1f;
                        }
                        // The network flag is raised whenever the roll hits, even if the direction
                        // check blocked the shot.
                        npc.netUpdate = true;
                    }

                    //Shooting Great Energy Beam
                    if (Main.rand.Next(800) == 1)
                    {
                        // Rolled 1 in 800 per armed tick, and unlike the attacks below it does not
                        // require line of sight.
                        float speed = 8f;
                        Vector2 shootFrom = new Vector2(npc.position.X + (float)npc.width * 0.5f, (float)(npc.position.Y + (float)(npc.height / 2)));
                        float targetX = (float)(Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shootFrom.X + Main.rand.Next(-20, 21));
                        float targetY = (float)(Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shootFrom.Y + Main.rand.Next(-20, 21));
                        if (((targetX < 0f && npc.velocity.X < 0f) || (targetX > 0f && npc.velocity.X > 0f)))
                        {
                            float length = (float)System.Math.Sqrt((double)(targetX * targetX + targetY * targetY));
                            length = speed / length;
                            targetX *= length;
                            targetY *= length;
                            int damage = 110;
                            int type = Config.projectileID["Enemy Spell Great Energy Beam Ball"];
                            int index = Projectile.NewProjectile(shootFrom.X, shootFrom.Y, targetX, targetY, type, damage, 0f, Main.myPlayer, null);
                            Main.projectile[index].timeLeft = 100;
                            Main.projectile[index].aiStyle = 1;
                            Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                            customAi1 = 1f;
                        }
                        npc.netUpdate = true;
                    }

                    //The attacks
                    if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                    {
                        //Shooting Flames
                        if (Main.rand.Next(60) == 1)
                        {
                            // This attack and the three below need a clear line to the target. The
                            // rolls are independent, so several projectiles can fire in one tick.
                            float speed = 8f;
                            Vector2 shootFrom = new Vector2(npc.position.X + (float)npc.width * 0.5f, (float)(npc.position.Y + (float)(npc.height / 2)));
                            float targetX = (float)(Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shootFrom.X + Main.rand.Next(-20, 21));
                            float targetY = (float)(Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shootFrom.Y + Main.rand.Next(-20, 21));
                            if (((targetX < 0f && npc.velocity.X < 0f) || (targetX > 0f && npc.velocity.X > 0f)))
                            {
                                float length = (float)System.Math.Sqrt((double)(targetX * targetX + targetY * targetY));
                                length = speed / length;
                                targetX *= length;
                                targetY *= length;
                                int damage = 100;
                                int type = Config.projectileID["Fire Breath"];
                                int index = Projectile.NewProjectile(shootFrom.X, shootFrom.Y, targetX, targetY, type, damage, 0f, Main.myPlayer, null);
                                Main.projectile[index].timeLeft = 100;
                                Main.projectile[index].aiStyle = 23;
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                customAi1 = 1f;
                            }
                            npc.netUpdate = true;
                        }

                        //Shooting Great Flames
                        if (Main.rand.Next(220) == 1)
                        {
                            float speed = 8f;
                            Vector2 shootFrom = new Vector2(npc.position.X + (float)npc.width * 0.5f, (float)(npc.position.Y + (float)(npc.height / 2)));
                            float targetX = (float)(Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shootFrom.X + Main.rand.Next(-20, 21));
                            float targetY = (float)(Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shootFrom.Y + Main.rand.Next(-20, 21));
                            if (((targetX < 0f && npc.velocity.X < 0f) || (targetX > 0f && npc.velocity.X > 0f)))
                            {
                                float length = (float)System.Math.Sqrt((double)(targetX * targetX + targetY * targetY));
                                length = speed / length;
                                targetX *= length;
                                targetY *= length;
                                int damage = 80;
                                int type = Config.projectileID["Enemy Spell Great Fireball Ball"];
                                int index = Projectile.NewProjectile(shootFrom.X, shootFrom.Y, targetX, targetY, type, damage, 0f, Main.myPlayer, null);
                                Main.projectile[index].timeLeft = 100;
                                Main.projectile[index].aiStyle = 23;
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                customAi1 = 1f;
                            }
                            npc.netUpdate = true;
                        }

                        //Shooting Black Flames
                        if (Main.rand.Next(60) == 1)
                        {
                            // Fastest of the attacks, aimed 60 pixels above the target's center so
                            // the shot arcs high.
                            float speed = 13f;
                            Vector2 shootFrom = new Vector2(npc.position.X + (float)npc.width * 0.5f, (float)(npc.position.Y + (float)(npc.height / 2)));
                            float targetX = (float)(Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shootFrom.X + Main.rand.Next(-20, 21));
                            float targetY = (float)(Main.player[npc.target].position.Y - 60f + Main.player[npc.target].height * 0.5f - shootFrom.Y + Main.rand.Next(-20, 21));
                            if (((targetX < 0f && npc.velocity.X < 0f) || (targetX > 0f && npc.velocity.X > 0f)))
                            {
                                float length = (float)System.Math.Sqrt((double)(targetX * targetX + targetY * targetY));
                                length = speed / length;
                                targetX *= length;
                                targetY *= length;
                                int damage = 100;
                                int type = Config.projectileID["Enemy Black Fire"];
                                int index = Projectile.NewProjectile(shootFrom.X, shootFrom.Y, targetX, targetY, type, damage, 0f, Main.myPlayer, null);
                                Main.projectile[index].timeLeft = 400;
                                Main.projectile[index].aiStyle = 23;
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                customAi1 = 1f;
                            }
                            npc.netUpdate = true;
                        }

                        //Shooting Great Attack
                        if (Main.rand.Next(140) == 1)
                        {
                            // Highest damage, but its lifetime is set to only 10 ticks, so it
                            // travels about 80 pixels at speed 8.
                            float speed = 8f;
                            Vector2 shootFrom = new Vector2(npc.position.X + (float)npc.width * 0.5f, (float)(npc.position.Y + (float)(npc.height / 2)));
                            float targetX = (float)(Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shootFrom.X + Main.rand.Next(-20, 21));
                            float targetY = (float)(Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shootFrom.Y + Main.rand.Next(-20, 21));
                            if (((targetX < 0f && npc.velocity.X < 0f) || (targetX > 0f && npc.velocity.X > 0f)))
                            {
                                float length = (float)System.Math.Sqrt((double)(targetX * targetX + targetY * targetY));
                                length = speed / length;
                                targetX *= length;
                                targetY *= length;
                                int damage = 150;
                                int type = Config.projectileID["Enemy Great Attack"];
                                int index = Projectile.NewProjectile(shootFrom.X, shootFrom.Y, targetX, targetY, type, damage, 0f, Main.myPlayer, null);
                                Main.projectile[index].timeLeft = 10;
                                Main.projectile[index].aiStyle = 1;
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                customAi1 = 1f;
                            }
                            npc.netUpdate = true;
                        }
                    }
                }
            }

            // Ground contact is checked only when vertical speed is zero. Step jumps and the leap
            // over gaps depend on it.
            bool onSolidGround = false;
            if (npc.velocity.Y == 0f)
            {
                // Row 8 pixels below the feet. With position.Y 320 and height 48 that is (368 + 8)
                // / 16 = 23.
                int belowY = (int)((float)((int)npc.position.Y + npc.height) + 8f) / 16;
                int leftX = (int)npc.position.X / 16;
                int rightX = (int)(npc.position.X + (float)npc.width) / 16;
                // Scans every tile column the hitbox spans and stops at the first active solid
                // tile.
                for (int tileColumn = leftX; tileColumn <= rightX; tileColumn++)
                {
                    // A missing tile ends AI for this tick, so the step jumps and the stuck
                    // teleport below also wait for a later tick.
                    if (Main.tile[tileColumn, belowY] == null)
                        return;
                    if (Main.tile[tileColumn, belowY].active && Main.tileSolid[(int)Main.tile[tileColumn, belowY].type])
                    {
                        onSolidGround = true;
                        break;
                    }
                }
            }
            if (onSolidGround)
            {
                // Probes the column one step ahead, 15 pixels past the center in the facing
                // direction. The row is 15 pixels above the feet, so tileY - 1 to tileY - 3 are
                // the rows at body height.
                int tileX = (int)(npc.position.X + (float)(npc.width / 2) + (float)(15 * npc.direction)) / 16;
                int tileY = (int)((float)(npc.position.Y + (float)npc.height) - 15f) / 16;
                if (lookFurtherAhead)
                {
                    tileX = (int)(npc.position.X + (float)(npc.width / 2) + (float)((npc.width / 2 + 16) * npc.direction)) / 16;
                }
                // Creates any missing tiles around the probe point. The checks below can then read
                // .active and .type without hitting null.
                if (Main.tile[tileX, tileY] == null)
                {
                    Main.tile[tileX, tileY] = new Tile();
                }
                if (Main.tile[tileX, tileY - 1] == null)
                {
                    Main.tile[tileX, tileY - 1] = new Tile();
                }
                if (Main.tile[tileX, tileY - 2] == null)
                {
                    Main.tile[tileX, tileY - 2] = new Tile();
                }
                if (Main.tile[tileX, tileY - 3] == null)
                {
                    Main.tile[tileX, tileY - 3] = new Tile();
                }
                if (Main.tile[tileX, tileY + 1] == null)
                {
                    Main.tile[tileX, tileY + 1] = new Tile();
                }
                if (Main.tile[tileX + (int)npc.direction, tileY - 1] == null)
                {
                    Main.tile[tileX + (int)npc.direction, tileY - 1] = new Tile();
                }
                if (Main.tile[tileX + (int)npc.direction, tileY + 1] == null)
                {
                    Main.tile[tileX + (int)npc.direction, tileY + 1] = new Tile();
                }
                if (Main.tile[tileX, tileY - 1].active && Main.tile[tileX, tileY - 1].type == 10 && knocksDoors)
                {
                    npc.ai[2] += 1f;
                    npc.ai[3] = 0f;
                    if ((double)npc.ai[2] >= 60.0)
                    {
                        if (!Main.bloodMoon)
                        {
                            if (resetDoorHitsOutsideBloodMoon)
                            {
                                npc.ai[1] = 0f;
                            }
                        }
                        npc.velocity.X = 0.5f * (float)(-(float)npc.direction);
                        npc.ai[1] += doorHitStrength;
                        npc.ai[2] = 0f;
                        bool doorBroken = false;
                        if (npc.ai[1] >= 10f)
                        {
                            doorBroken = true;
                            npc.ai[1] = 10f;
                        }
                        WorldGen.KillTile(tileX, tileY - 1, true, false, false, null);
                        if (doorBroken && Main.netMode != 1)
                        {
                            if (goIntoDoors)
                            {
                                WorldGen.KillTile(tileX, tileY - 1, false, false, false, null);
                                if (Main.netMode == 2)
                                {
                                    NetMessage.SendData(17, -1, -1, "", 0, (float)tileX, (float)(tileY - 1), 0f, 0);
                                }
                            }
                            else
                            {
                                bool doorOpened = WorldGen.OpenDoor(tileX, tileY, (int)npc.direction);
                                if (!doorOpened)
                                {
                                    npc.ai[3] = (float)stuckThreshold;
                                    npc.netUpdate = true;
                                    npc.velocity.X = 0f;
                                }
                                if (Main.netMode == 2 && doorOpened)
                                {
                                    NetMessage.SendData(19, -1, -1, "", 0, (float)tileX, (float)tileY, (float)npc.direction, 0);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Step jumps apply only when the horizontal motion matches the sprite facing,
                    // meaning it is walking forward into the obstacle.
                    if ((npc.velocity.X < 0f && npc.spriteDirection == -1) || (npc.velocity.X > 0f && npc.spriteDirection == 1))
                    {
                        // A taller wall gives a stronger jump. Solid at tileY - 2 and tileY - 3
                        // gives -8, tileY - 2 alone gives -7, tileY - 1 gives -6, and a solid tile
                        // at foot level gives -5.
                        if (Main.tile[tileX, tileY - 2].active && Main.tileSolid[(int)Main.tile[tileX, tileY - 2].type])
                        {
                            if (Main.tile[tileX, tileY - 3].active && Main.tileSolid[(int)Main.tile[tileX, tileY - 3].type])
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
                        else if (Main.tile[tileX, tileY - 1].active && Main.tileSolid[(int)Main.tile[tileX, tileY - 1].type])
                        {
                            npc.velocity.Y = -6f;
                            npc.netUpdate = true;
                        }
                        else if (Main.tile[tileX, tileY].active && Main.tileSolid[(int)Main.tile[tileX, tileY].type])
                        {
                            npc.velocity.Y = -5f;
                            npc.netUpdate = true;
                        }
                        else
                        {
                            // No obstacle but a target above, with no solid floor under the probe
                            // column or the one past it, means a gap. The NPC leaps with -8
                            // vertical speed and 1.5 times its horizontal speed.
                            if (npc.directionY < 0 && jumpsUpward && (!Main.tile[tileX, tileY + 1].active || !Main.tileSolid[(int)Main.tile[tileX, tileY + 1].type]) && (!Main.tile[tileX + (int)npc.direction, tileY + 1].active || !Main.tileSolid[(int)Main.tile[tileX + (int)npc.direction, tileY + 1].type]))
                            {
                                npc.velocity.Y = -8f;
                                npc.velocity.X = npc.velocity.X * 1.5f;
                                npc.netUpdate = true;
                            }
                            else if (knocksDoors)
                            {
                                npc.ai[1] = 0f;
                                npc.ai[2] = 0f;
                            }
                        }
                    }
                    if (lunges && npc.velocity.Y == 0f && System.Math.Abs(npc.position.X + (float)(npc.width / 2) - (Main.player[npc.target].position.X + (float)(Main.player[npc.target].width / 2))) < lungeRangeX && System.Math.Abs(npc.position.Y + (float)(npc.height / 2) - (Main.player[npc.target].position.Y + (float)(Main.player[npc.target].height / 2))) < lungeRangeY && (((int)npc.direction > 0 && npc.velocity.X >= lungeMinSpeed) || ((int)npc.direction < 0 && npc.velocity.X <= -lungeMinSpeed)))
                    {
                        npc.velocity.X = npc.velocity.X * 2f;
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
                    // Only jumps started in this grounded branch get 10% more lift: -8 becomes
                    // -8.8 and -5 becomes -5.5. The stopped hop earlier is airborne by now and
                    // never reaches here.
                    if (canTeleport && npc.velocity.Y < 0f)
                    {
                        npc.velocity.Y = npc.velocity.Y * 1.1f;
                    }
                }
            }
            else if (knocksDoors)
            {
                npc.ai[1] = 0f;
                npc.ai[2] = 0f;
            }

            //Teleport to player
            if (Main.netMode != 1 && canTeleport && npc.ai[3] >= stuckThreshold)
            {
                // Runs every tick while the stuck counter is 60 or more. Positions are converted
                // to tile units by dividing pixels by 16.
                int playerTileXPosition = (int)Main.player[npc.target].position.X / 16;
                int playerTileYPosition = (int)Main.player[npc.target].position.Y / 16;
                int npcTileXPosition = (int)npc.position.X / 16;
                int npcTileYPosition = (int)npc.position.Y / 16;
                int searchRange = 40;
                int attempts = 0;
                bool teleported = false;
                // If the target is more than 2000 pixels away, measured as the X gap plus the Y
                // gap, the search is skipped by faking completion and the NPC stays put. The
                // counter keeps climbing toward its reset at 600.
                if (System.Math.Abs(npc.position.X - Main.player[npc.target].position.X) + System.Math.Abs(npc.position.Y - Main.player[npc.target].position.Y) > 2000f)
                {
                    attempts = 100;
                    teleported = true;
                }
                // Up to 100 random tries, each picking a column and a starting row within 40 tiles
                // of the player and scanning downward.
                while (!teleported && attempts < 100)
                {
                    attempts++;
                    // Next's upper bound is exclusive, so columns range from the player's tile
                    // minus 40 to plus 39.
                    int tryX = Main.rand.Next(playerTileXPosition - searchRange, playerTileXPosition + searchRange);
                    int startY = Main.rand.Next(playerTileYPosition - searchRange, playerTileYPosition + searchRange);
                    for (int tryY = startY; tryY < playerTileYPosition + searchRange; tryY++)
                    {
                        // The spot must be more than 17 tiles from the player on some axis. It
                        // cannot land on top of the target.
                        if (tryY < playerTileYPosition - 17 || tryY > playerTileYPosition + 17 || tryX < playerTileXPosition - 17 || tryX > playerTileXPosition + 17)
                        {
                            // The spot must also not be within one tile of the NPC's current tile,
                            // so a teleport always moves it somewhere else.
                            if (tryY < npcTileYPosition - 1 || tryY > npcTileYPosition + 1 || tryX < npcTileXPosition - 1 || tryX > npcTileXPosition + 1)
                            {
                                if (Main.tile[tryX, tryY].active)
                                {
                                    bool validSpot = true;
                                    bool needsWall = false;
                                    if (needsWall && Main.tile[tryX, tryY - 1].wall == 0)
                                    {
                                        validSpot = false;
                                    }
                                    else if (Main.tile[tryX, tryY - 1].lava)
                                    {
                                        validSpot = false;
                                    }
                                    // The landing tile must be solid, with no lava just above and
                                    // no solid tiles in the 3-wide, 4-tall space above it for the
                                    // body.
                                    if (validSpot && Main.tileSolid[(int)Main.tile[tryX, tryY].type] && !Collision.SolidTiles(tryX - 1, tryX + 1, tryY - 4, tryY - 1))
                                    {
                                        // Stands the NPC on the found tile: feet at the tile's top
                                        // edge and horizontal center on the tile's left edge. For
                                        // tryX 500 and width 40 that puts X at 7960.
                                        npc.position.X = (float)(tryX * 16 - npc.width / 2);
                                        npc.position.Y = (float)(tryY * 16 - npc.height);
                                        npc.netUpdate = true;
                                        // The -120 mark makes the next tick's start play the
                                        // arrival effects and reset the stuck counter. If no spot
                                        // is found in 100 tries, the counter stays high and the
                                        // search repeats next tick.
                                        npc.ai[3] = -120f;
                                        teleported = true;
                                        // Leaves the row scan. teleported is now true, so the
                                        // outer loop stops too.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Only applies when canDrown is set. Time spent underwater counts down from 8000, and
            // below 4000 the NPC gives up its target and heads up and out.
            if (canDrown)
            {
                if (!npc.wet)
                {
                    npc.TargetClosest(true);
                    drownTimer = drownTimerMax;
                }
                if (npc.wet)
                {
                    drownTimer--;
                }
                if (npc.wet && drownTimer > drowningRisk)
                {
                    npc.TargetClosest(true);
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
        }

        /// <summary>
        /// Runs the death effects only once life is at or below zero. Calling it while alive does
        /// nothing.
        /// </summary>
        public void NPCLoot()
        {
            if (npc.life <= 0)
            {
                // Five gore pieces burst from the NPC's position. Each axis of their velocity is
                // Next(-30, 31) * 0.2, between -6.0 and 6.0. The second and third gore names each
                // appear twice.
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 1", 1f, -1);
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 2", 1f, -1);
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 3", 1f, -1);
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 2", 1f, -1);
                Gore.NewGore(npc.position, new Vector2((float)Main.rand.Next(-30, 31) * 0.2f, (float)Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 3", 1f, -1);
            }
        }
    }
}
