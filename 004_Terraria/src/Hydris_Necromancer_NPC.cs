/*
 * Controls a spell-casting creature: SpawnNPC decides whether one may appear at a tile for a given
 * player, and AI moves, targets, casts and teleports it once per tick. DamagePlayer may give a
 * player the Frozen buff, and NPCLoot throws gore once the creature's life is gone. AI and NPCLoot
 * work through the wrapped npc, whose ai array carries state between ticks. ai[3] counts how long
 * the creature has been stuck and also marks a teleport arrival, while ai[0], ai[1] and ai[2] hold
 * turn-around, cooldown, pose and door state for the branches that use them. Two instance fields
 * add state the npc lacks, a spell charge meter and a count of summoned helpers. Within one AI
 * tick the stuck counter is updated before targeting, movement and spells, and the teleport search
 * at the end sets a marker that the next tick turns into dust effects.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Hydris_Necromancer_NPC
    {
        /// <summary>
        /// The game NPC this wrapper reads and writes. AI and NPCLoot dereference it, so an
        /// instance made with the parameterless constructor needs it assigned before either is
        /// called.
        /// </summary>
        public NPC npc;

        /// <summary>
        /// Spell charge meter. Each tick the spell block runs it gains 0.2, 0.3 or 0.4 times
        /// npc.scale. Spells are rolled every tick once it reaches 10, and a heal, a drain or a
        /// launched strike drops it back to 1. At scale 1 and an average gain of 0.3, refilling
        /// from 1 to 10 takes about 30 ticks.
        /// </summary>
        float customAi1;
        /// <summary>
        /// Number of helpers summoned so far. It starts at 0 and rises by 1 per summon, and the
        /// check is below 17, so at most 17 summons happen in this creature's lifetime.
        /// </summary>
        float customspawn1;
        /// <summary>
        /// Drowning clock, read only when canDrown is set. drownTimer counts down one per wet tick
        /// and jumps back to drownTimerMax whenever the creature is dry. From 2000, fleeing starts
        /// after 800 wet ticks (at drowningRisk, 1200), and life loss starts after 2000.
        /// </summary>
        int drownTimerMax = 2000;
        int drownTimer = 2000;
        int drowningRisk = 1200;

        /// <summary>
        /// Leaves npc null; it must be set before AI or NPCLoot run.
        /// </summary>
        public Hydris_Necromancer_NPC()
        {

        }
        /// <summary>
        /// Wraps an existing NPC so the methods below act on its position, velocity, life and ai
        /// slots.
        /// </summary>
        public Hydris_Necromancer_NPC(NPC npc)
        {
            this.npc = npc;
        }

        /// <summary>
        /// Returns whether a creature may spawn at tile (x, y) for player PID. Every true result
        /// needs ModWorld.superHardmode, and each Main.rand.Next(n) == 1 test is a 1-in-n roll,
        /// because Next(n) returns 0 to n-1. Rows above 30% of the world height never qualify.
        /// </summary>
        public static bool SpawnNPC(int x, int y, int PID)
        {
            Player player = Main.player[PID];
            bool zoneHoly = player.zoneHoly;
            // The depth bands are half-open fractions of the world height. With maxTilesY 1200,
            // the three cavern bands together cover rows 360 to 959, and deepest starts at row
            // 960.
            bool upperCavern = y >= Main.maxTilesY * 0.3f && y < Main.maxTilesY * 0.4f;
            bool middleCavern = y >= Main.maxTilesY * 0.4f && y < Main.maxTilesY * 0.6f;
            bool lowerCavern = y >= Main.maxTilesY * 0.6f && y < Main.maxTilesY * 0.8f;
            bool deepest = y >= Main.maxTilesY * 0.8f;
          
            if (ModWorld.superHardmode)
            {
                // In the cavern bands the rolls are independent and tried in turn. A Holy player
                // in a blood moon gets the 1-in-20 roll and then a 1-in-6 roll, and any spawn in
                // the outer columns gets a further 1-in-10 roll.
                if (upperCavern || middleCavern || lowerCavern)
                {
                    if (zoneHoly && Main.rand.Next(20) == 1)
                    {
                        return true;
                    }
                    if (zoneHoly && Main.bloodMoon && Main.rand.Next(6) == 1)
                    {
                        return true;
                    }
                    // Outer columns are those left of 35% or right of 75% of the world width, so
                    // the middle 40% never gets this extra roll.
                    if (x < Main.maxTilesX * 0.35f || x > Main.maxTilesX * 0.75f)
                    {
                        if (Main.rand.Next(10) == 1)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            // Reached only when y lies outside the cavern bands, so this block handles the deepest
            // rows: a 1-in-70 roll anywhere, then a 1-in-30 roll in the outer columns.
            if (ModWorld.superHardmode)
            {
                if (deepest)
                {
                    if (Main.rand.Next(70) == 1)
                    {
                        return true;
                    }
                    if (x < Main.maxTilesX * 0.35f || x > Main.maxTilesX * 0.75f)
                    {
                        if (Main.rand.Next(30) == 1)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives the player the Frozen buff for 120 ticks on a 50% roll (Next(2) returns 0 or 1).
        /// damage is passed by reference but left unchanged.
        /// </summary>
        public void DamagePlayer(Player player, ref int damage)
        {
            if (Main.rand.Next(2) == 0)
                player.AddBuff("Frozen", 120, false);
        }

        /// <summary>
        /// Runs once per tick, in this order: turn detection and lava lift, teleport arrival
        /// effects, the stuck counter, targeting or wandering, speed control, shooting, spells,
        /// ground and jump checks, the teleport search, then drowning. The locals below are fixed
        /// tuning values. With these settings the shooting, door, lunge, hop and drowning branches
        /// are skipped, while spells and teleporting run.
        /// </summary>
        public void AI()
        {
            bool shootsProjectiles = false;
            bool opensDoors = false;
            bool castsSpells = true;
            bool canTeleport = true;
            // The stuck counter keeps rising past stuckThreshold while teleports are tried, and it
            // is cleared once it passes stuckResetLimit (200). Teleport searches are therefore
            // retried on each tick from 20 up to 200 unless one succeeds first.
            int stuckThreshold = 20;
            int stuckResetLimit = 10 * stuckThreshold;
            bool fleesInDaylight = false;
            bool givesUpOnDoors = false;
            int idleSound = 0;
            int idleSoundChance = 1000;
            // Normal per-tick acceleration and speed cap. enrageLifeFraction swaps in the enraged
            // pair once life drops below that share of lifeMax.
            float acceleration = 0.05f;
            float topSpeed = 1.8f;
            float braking = 0.2f;
            double unstuckSpeed = 0.9;
            float enrageLifeFraction = 0.1f;
            float enragedAcceleration = 0.14f;
            float enragedTopSpeed = 2.6f;
            bool checksFarAhead = false;
            bool jumpsOverGaps = true;
            // Lunge tuning: within 100 by 50 pixels of the target and moving at least 1 toward it,
            // the creature doubles its horizontal speed, capped at 3, and jumps at 4.
            bool lunges = false;
            float lungeMinSpeed = 1f;
            float lungeRangeX = 100f;
            float lungeRangeY = 50f;
            float lungeJumpSpeed = 4f;
            float lungeMaxSpeed = 3f;
            // Shot tuning. A shot leaves when the cooldown ai[1] reaches shotCooldown / 2, which
            // is 35 under integer division, so 35 ticks after aiming began.
            int shotCooldown = 70;
            int shotDamage = 35;
            int shotType = Config.projectileID["Enemy Spell Meteor"];
            float shotSpeed = 11f;
            float doorHitStrength = 2f;
            bool breaksDoors = false;
            bool hopsWhenStopped = false;
            bool floatsInLava = true;
            bool canDrown = false;
            bool turningAround = false;

            // On the ground, moving against the facing direction counts as turning around. This
            // feeds the stuck counter and a slight brake in the speed control.
            if (npc.velocity.Y == 0f)
            {
                if ((npc.velocity.X > 0f && npc.direction < 0) || (npc.velocity.X < 0f && npc.direction > 0))
                {
                    turningAround = true;
                }
            }
            // When stopped on the ground, this hop would launch the creature 8 up and 2 sideways
            // in its facing direction.
            if (hopsWhenStopped)
            {
                if (npc.velocity.Y == 0f && npc.velocity.X == 0f && npc.direction < 0)
                {
                    npc.velocity.Y = npc.velocity.Y - 8f;
                    npc.velocity.X = npc.velocity.X - 2f;
                }
                else if (npc.velocity.Y == 0f && npc.velocity.X == 0f && npc.direction > 0)
                {
                    npc.velocity.Y = npc.velocity.Y - 8f;
                    npc.velocity.X = npc.velocity.X + 2f;
                }
            }

            // Subtracts 2 from vertical speed each tick in lava, which lifts the creature because
            // negative Y is upward.
            if (floatsInLava && npc.lavaWet)
            {
                npc.velocity.Y = npc.velocity.Y - 2f;
            }
            // ai[3] equals -120 only right after the teleport search at the end of the previous
            // tick moved the creature. Here the creature is halted, the marker is cleared to 0,
            // and the arrival effects are played.
            if (canTeleport && npc.ai[3] == -120f)
            {
                npc.velocity *= 0f;
                npc.ai[3] = 0f;
                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                // The direction from the new centre to the position held two ticks back in
                // oldPos[2] is scaled to length 2. Dust at the new spot drifts toward the old one,
                // and dust at the old spot drifts back toward the new one, each with its X speed
                // then doubled.
                float dustX = npc.oldPos[2].X + npc.width * 0.5f - center.X;
                float dustY = npc.oldPos[2].Y + npc.height * 0.5f - center.Y;
                float dustLength = (float)Math.Sqrt(dustX * dustX + dustY * dustY);
                dustLength = 2f / dustLength;
                dustX *= dustLength;
                dustY *= dustLength;
                for (int i = 0; i < 20; i++)
                {
                    int dustIndex = Dust.NewDust(npc.position, npc.width, npc.height, 71, dustX, dustY, 200, default(Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X = dust.velocity.X * 2f;
                }
                for (int j = 0; j < 20; j++)
                {
                    int dustIndex = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -dustX, -dustY, 200, default(Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X = dust.velocity.X * 2f;
                }
            }
            if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                // ai[3] is the "stuck" counter. It grows while there is no horizontal progress,
                // while turning on the ground, or once it has already reached the threshold. It
                // falls only while moving faster than 0.9 horizontally. Once it reaches
                // stuckThreshold (20), targeting stops and the teleport search begins.
                if ((npc.position.X == npc.oldPosition.X) || (npc.ai[3] >= stuckThreshold) || turningAround)
                {
                    npc.ai[3] += 1f;
                }
                else if ((Math.Abs(npc.velocity.X) > unstuckSpeed) && npc.ai[3] > 0f)
                {
                    npc.ai[3] -= 1f;
                }
                // A hit clears the stuck counter, so a creature that is taking damage keeps
                // targeting and walking instead of teleporting.
                if (npc.justHit || npc.ai[3] > stuckResetLimit)
                {
                    npc.ai[3] = 0f;
                }
                // The netUpdate fires on the exact tick the counter reaches 20, so clients learn
                // of the switch from chasing to teleport searching.
                if (npc.ai[3] == stuckThreshold)
                {
                    npc.netUpdate = true;
                }
            }
            // With fleesInDaylight false, this only tests whether the creature is stuck. When it
            // is not stuck, it faces the closest player. When it is stuck, the else branch makes
            // it wander.
            if ((!fleesInDaylight || !Main.dayTime || npc.position.Y > Main.worldSurface * 16.0) && npc.ai[3] < stuckThreshold)
            {
                if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
                {
                    Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
                }
                if (!canDrown)
                {
                    npc.TargetClosest(true);
                }
                if (canDrown && !npc.wet)
                {
                    npc.TargetClosest(true);
                }
            }
            else
            {
                if (!shootsProjectiles || npc.ai[2] <= 0f)
                {
                    if (fleesInDaylight && Main.dayTime && npc.position.Y / 16f < Main.worldSurface && npc.timeLeft > 10)
                    {
                        npc.timeLeft = 10;
                    }
                    // While stuck and halted on the ground, ai[0] toggles on each such tick: the
                    // first sets it to 1 and the next flips the direction and clears it. The
                    // creature therefore turns on every second stopped grounded tick, and any
                    // horizontal motion resets the toggle.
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
                    // A direction of 0 would make acceleration a no-op, so it is forced to face
                    // right.
                    if (npc.direction == 0)
                    {
                        npc.direction = 1;
                    }
                }
            }
            bool lowLife = false;
            // Enrage example: with lifeMax 1000, life below 100 raises acceleration from 0.05 to
            // 0.14 and the speed cap from 1.8 to 2.6.
            if (enrageLifeFraction > 0f && npc.life < ( npc.lifeMax * enrageLifeFraction))
            {
                lowLife = true;
            }

            if (lowLife)
            {
                acceleration = enragedAcceleration;
                topSpeed = enragedTopSpeed;
            }

            // Because shootsProjectiles is false, speed control runs every tick. Above the cap on
            // the ground, the whole velocity is multiplied by 0.8. Below the cap in the facing
            // direction, acceleration is added and the result clamped. For example, X speed 1.78
            // facing right plus 0.05 gives 1.83, which is clamped to 1.8.
            if (!shootsProjectiles || (npc.ai[2] <= 0f && !npc.confused))
            {
                if (Math.Abs(npc.velocity.X) > topSpeed)
                {
                    if(npc.velocity.Y == 0f)
                    {
                        npc.velocity *= 1f - braking;
                    }
                }
                else if ((npc.velocity.X < topSpeed && npc.direction == 1) || (npc.velocity.X > -topSpeed && npc.direction == -1))
                {
                    // While turning around, the old speed is first damped by 1%, before
                    // acceleration pushes it the other way.
                    if (canTeleport && turningAround)
                    {
                        npc.velocity.X = npc.velocity.X * 0.99f;
                    }

                    npc.velocity.X = npc.velocity.X + npc.direction * acceleration;

                    if ((npc.direction * npc.velocity.X) > topSpeed)
                    {
                        npc.velocity.X = npc.direction * topSpeed;
                    }
                }
            }
            // ai[1] is the shot cooldown and ai[2] the aiming pose (1 to 5), with 0 meaning not
            // aiming. Confusion clears the pose, and a hit clears it and sets a 30-tick cooldown
            // before aiming may resume.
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
                        if (npc.ai[1] == shotCooldown / 2)
                        {
                            Vector2 shotOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                            // The target point is lifted by 10% of the horizontal distance to give
                            // an arc, then jittered by up to 40 pixels on each axis and scaled to
                            // length shotSpeed. The shot starts one step along that vector from
                            // the centre.
                            float shotX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shotOrigin.X;
                            float shotArc = Math.Abs(shotX) * 0.1f;
                            float shotY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shotOrigin.Y - shotArc;
                            shotX += Main.rand.Next(-40, 41);
                            shotY += Main.rand.Next(-40, 41);
                            float shotLength = (float)Math.Sqrt(shotX * shotX + shotY * shotY);
                            npc.netUpdate = true;
                            shotLength = shotSpeed / shotLength;
                            shotX *= shotLength;
                            shotY *= shotLength;
                            shotOrigin.X += shotX;
                            shotOrigin.Y += shotY;
                            // Only a non-client (netMode other than 1) creates the projectile, so
                            // multiplayer clients do not spawn duplicates.
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(shotOrigin.X, shotOrigin.Y, shotX, shotY, shotType, shotDamage, 0f, Main.myPlayer, null);
                            }
                            // Pose from the shot direction, where positive Y points down. Mostly
                            // down gives 1, mostly up 5, mostly level 3, diagonal down 2 and
                            // diagonal up 4. For example, X 9 and Y 3 gives 3, because 9 is more
                            // than twice 3.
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
                        // Leaving the ground or running out the cooldown ends the aim. Otherwise
                        // the creature slows by 10% per tick and faces its target while holding
                        // the pose.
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
                    // A new aim needs the creature grounded, off cooldown and in line of sight of
                    // a living target. The jittered distance must also be under 700. The scaled
                    // vector only picks the pose, and the actual shot direction is recomputed 35
                    // ticks later.
                    if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                    {
                        float aimSpeed = 10f;
                        Vector2 aimOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                        float aimX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - aimOrigin.X;
                        float aimArc = Math.Abs(aimX) * 0.1f;
                        float aimY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - aimOrigin.Y - aimArc;
                        aimX += Main.rand.Next(-40, 41);
                        aimY += Main.rand.Next(-40, 41);
                        float aimLength = (float)Math.Sqrt(aimX * aimX + aimY * aimY);
                        if (aimLength < 700f)
                        {
                            npc.netUpdate = true;
                            npc.velocity.X = npc.velocity.X * 0.5f;
                            aimLength = aimSpeed / aimLength;
                            aimX *= aimLength;
                            aimY *= aimLength;
                            npc.ai[2] = 3f;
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
            // Spells are rolled only on a non-client, against a living target, and once customAi1
            // has reached 10. The summon, heal, drain and strike rolls are independent, so more
            // than one can happen in a single tick.
            if (castsSpells && Main.netMode != 1 && !Main.player[npc.target].dead)
            {
                if (npc.justHit)
                {
                    npc.ai[2] = 0f;
                }
                customAi1 += Main.rand.Next(2, 5) * 0.1f * npc.scale;

                if (customAi1 >= 10f)
                {
                    npc.TargetClosest(true);

                    if(customspawn1 < 17f)
                    {
                        if (Main.rand.Next(250) == 1)
                        {
                            NPC.NewNPC((int)npc.position.X + npc.width / 2, (int)npc.position.Y + npc.height / 2, "Hydris Elemental", 0);
                            // After a summon, ai[0] is set to a value from -59 to 20, since
                            // Next(80) returns 0 to 79.
                            npc.ai[0] = 20 - Main.rand.Next(80);
                            customspawn1 += 1f;
                        }
                    }
                    
                    // The heal, a 1-in-45 roll, restores 10 life capped at lifeMax. It sets ai[3]
                    // to 1, which pulls the stuck counter back below the threshold and cancels a
                    // teleport search in progress.
                    if (Main.rand.Next(45) == 1)
                    {
                        npc.ai[3] = 1f;
                        npc.life += 10;
                        if (npc.life > npc.lifeMax)
                        {
                            npc.life = npc.lifeMax;
                        }
                        float effectSpeed = 8f;
                        Vector2 effectOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height / 2);
                        float effectX = 0f - effectOrigin.X;
                        float effectY = 0f - effectOrigin.Y;
                        float effectLength = (float)Math.Sqrt(effectX * effectX + effectY * effectY);
                        effectLength = effectSpeed / effectLength;
                        // Both velocity components are multiplied by zero, so the healing effect
                        // is created at rest on the creature's centre with no damage. Its timeLeft
                        // and aiStyle are overwritten right after creation.
                        effectX *= 0f;
                        effectY *= 0f;
                        int effectDamage = 0;
                        int effectType = Config.projectileID["Enemy Spell Effect Healing"];
                        int effectIndex = Projectile.NewProjectile(effectOrigin.X, effectOrigin.Y, effectX, effectY, effectType, effectDamage, 0f, Main.myPlayer, null);
                        Main.projectile[effectIndex].timeLeft = 0;
                        Main.projectile[effectIndex].aiStyle = 1;
                        Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                        // Resetting the charge to 1 means about 30 more ticks must pass at scale 1
                        // before the next spell rolls.
                        customAi1 = 1f;
                        npc.netUpdate = true;
                    }
                    // The drain only fires with line of sight to the target. It moves 10 life
                    // directly from the player's statLife to the creature; a player left with no
                    // life dies.
                    if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height) && Main.rand.Next(50) == 1)
                    {
                        // Like the heal, the drain resets the stuck counter to 1. The creature's
                        // life is capped at lifeMax after the 10 points are added.
                        npc.ai[3] = 1f;
                        Main.player[npc.target].statLife -= 10;
                        npc.life += 10;
                        if (Main.player[npc.target].statLife <= 0)
                        {
                            Main.player[npc.target].KillMe(10.0, 0, false, " was drained of life.");
                        }
                        if (npc.life > npc.lifeMax)
                        {
                            npc.life = npc.lifeMax;
                        }
                        float effectSpeed = 8f;
                        Vector2 effectOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height / 2);
                        float effectX = 0f - effectOrigin.X;
                        float effectY = 0f - effectOrigin.Y;
                        float effectLength = (float)Math.Sqrt(effectX * effectX + effectY * effectY);
                        effectLength = effectSpeed / effectLength;
                        effectX *= 0f;
                        effectY *= 0f;
                        int effectDamage = 0;
                        int effectType = Config.projectileID["Enemy Spell Effect Healing"];
                        int effectIndex = Projectile.NewProjectile(effectOrigin.X, effectOrigin.Y, effectX, effectY, effectType, effectDamage, 0f, Main.myPlayer, null);
                        Main.projectile[effectIndex].timeLeft = 0;
                        Main.projectile[effectIndex].aiStyle = 1;
                        Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                        customAi1 = 1f;
                        npc.netUpdate = true;
                    }
                    // The strike is a 1-in-100 roll. It aims at the target's centre with up to 20
                    // pixels of jitter and fires only if the creature is already moving
                    // horizontally toward the target's side. Moving away or standing still skips
                    // the launch and keeps the charge, though netUpdate is still set.
                    if (Main.rand.Next(100) == 1)
                    {
                        float strikeSpeed = 8f;
                        Vector2 strikeOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height / 2);
                        float strikeX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - strikeOrigin.X + Main.rand.Next(-20, 21);
                        float strikeY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - strikeOrigin.Y + Main.rand.Next(-20, 21);
                        if ((strikeX < 0f && npc.velocity.X < 0f) || (strikeX > 0f && npc.velocity.X > 0f))
                        {
                            // The aim vector is scaled to length 8. For example, a target 300
                            // right and 400 below gives a length of 500, so the velocity is (4.8,
                            // 6.4). The projectile carries 110 damage and gets timeLeft 8.
                            float strikeLength = (float)Math.Sqrt(strikeX * strikeX + strikeY * strikeY);
                            strikeLength = strikeSpeed / strikeLength;
                            strikeX *= strikeLength;
                            strikeY *= strikeLength;
                            int damageBonus = 110;
                            int strikeType = Config.projectileID["Enemy Spell Sudden Death Strike"];
                            int strikeIndex = Projectile.NewProjectile(strikeOrigin.X, strikeOrigin.Y, strikeX, strikeY, strikeType, damageBonus, 0f, Main.myPlayer, null);
                            Main.projectile[strikeIndex].timeLeft = 8;
                            Main.projectile[strikeIndex].aiStyle = 23;
                            Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                            customAi1 = 1f;
                        }
                        npc.netUpdate = true;
                    }
                }
            }
            // The ground test reads the tile row 8 pixels below the feet, across every column the
            // hitbox spans. For example, X 100 and width 18 give columns 6 to 7. A null tile there
            // returns from AI at once, so jumping, teleporting and drowning are skipped for that
            // tick.
            bool onGround = false;
            if (npc.velocity.Y == 0f)
            {
                int footTileY = (int)((npc.position.Y + npc.height + 8f) / 16f);
                int leftTileX = (int)npc.position.X / 16;
                int rightTileX = (int)(npc.position.X + npc.width) / 16;
                for (int i = leftTileX; i <= rightTileX; i++)
                {
                    if (Main.tile[i, footTileY] == null)
                    {
                        return;
                    }
                    if (Main.tile[i, footTileY].active && Main.tileSolid[Main.tile[i, footTileY].type])
                    {
                        onGround = true;
                        break;
                    }
                }
            }
            if (onGround)
            {
                // The front probe lies 15 pixels ahead of the centre, on the row 15 pixels above
                // the feet. checksFarAhead moves it to half the width plus 16. Missing tiles
                // around the probe are created as new Tiles so the reads below never see null.
                int frontTileX = (int)((npc.position.X + npc.width / 2 + 15 * npc.direction) / 16f);
                int frontTileY = (int)((npc.position.Y + npc.height - 15f) / 16f);
                if (checksFarAhead)
                {
                    frontTileX = (int)((npc.position.X + npc.width / 2 + (npc.width / 2 + 16) * npc.direction) / 16f);
                }
                if (Main.tile[frontTileX, frontTileY] == null)
                {
                    Main.tile[frontTileX, frontTileY] = new Tile();
                }
                if (Main.tile[frontTileX, frontTileY - 1] == null)
                {
                    Main.tile[frontTileX, frontTileY - 1] = new Tile();
                }
                if (Main.tile[frontTileX, frontTileY - 2] == null)
                {
                    Main.tile[frontTileX, frontTileY - 2] = new Tile();
                }
                if (Main.tile[frontTileX, frontTileY - 3] == null)
                {
                    Main.tile[frontTileX, frontTileY - 3] = new Tile();
                }
                if (Main.tile[frontTileX, frontTileY + 1] == null)
                {
                    Main.tile[frontTileX, frontTileY + 1] = new Tile();
                }
                if (Main.tile[frontTileX + npc.direction, frontTileY - 1] == null)
                {
                    Main.tile[frontTileX + npc.direction, frontTileY - 1] = new Tile();
                }
                if (Main.tile[frontTileX + npc.direction, frontTileY + 1] == null)
                {
                    Main.tile[frontTileX + npc.direction, frontTileY + 1] = new Tile();
                }
                // Door handling runs only when opensDoors is set and the probed tile is active
                // with type 10. Each 60 ticks of pushing knocks the creature back by 0.5 and adds
                // doorHitStrength to ai[1]. With strength 2, five pushes (300 ticks) reach the cap
                // of 10 and trigger the break or open.
                if (Main.tile[frontTileX, frontTileY - 1].active && Main.tile[frontTileX, frontTileY - 1].type == 10 && opensDoors)
                {
                    npc.ai[2] += 1f;
                    npc.ai[3] = 0f;
                    if (npc.ai[2] >= 60f)
                    {
                        if (!Main.bloodMoon)
                        {
                            if (givesUpOnDoors)
                            {
                                npc.ai[1] = 0f;
                            }
                        }
                        npc.velocity.X = 0.5f * -npc.direction;
                        npc.ai[1] += doorHitStrength;
                        npc.ai[2] = 0f;
                        bool breakDoor = false;
                        if (npc.ai[1] >= 10f)
                        {
                            breakDoor = true;
                            npc.ai[1] = 10f;
                        }
                        WorldGen.KillTile(frontTileX, frontTileY - 1, true, false, false, null);
                        if (breakDoor && Main.netMode != 1)
                        {
                            if (breaksDoors)
                            {
                                WorldGen.KillTile(frontTileX, frontTileY - 1, false, false, false, null);
                                if (Main.netMode == 2)
                                {
                                    NetMessage.SendData(17, -1, -1, "", 0, frontTileX, frontTileY - 1);
                                }
                            }
                            else
                            {
                                // If the door will not open, the stuck counter is forced to the
                                // threshold so the teleport search takes over.
                                bool doorOpened = WorldGen.OpenDoor(frontTileX, frontTileY, npc.direction);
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
                                        NetMessage.SendData(19, -1, -1, "", 0, frontTileX, frontTileY, npc.direction);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Jumps are taken only while moving in the sprite's facing direction. The jump
                    // strength matches the obstacle ahead: solid at rows -2 and -3 gives 8, only
                    // row -2 gives 7, row -1 gives 6, and the foot row gives 5. Below these, a gap
                    // ahead while directionY is negative gives a jump of 8 and 1.5 times the
                    // horizontal speed.
                    if ((npc.velocity.X < 0f && npc.spriteDirection == -1) || (npc.velocity.X > 0f && npc.spriteDirection == 1))
                    {
                        if (Main.tile[frontTileX, frontTileY - 2].active && Main.tileSolid[Main.tile[frontTileX, frontTileY - 2].type])
                        {
                            if (Main.tile[frontTileX, frontTileY - 3].active && Main.tileSolid[Main.tile[frontTileX, frontTileY - 3].type])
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
                            if (Main.tile[frontTileX, frontTileY - 1].active && Main.tileSolid[Main.tile[frontTileX, frontTileY - 1].type])
                            {
                                npc.velocity.Y = -6f;
                                npc.netUpdate = true;
                            }
                            else
                            {
                                if (Main.tile[frontTileX, frontTileY].active && Main.tileSolid[Main.tile[frontTileX, frontTileY].type])
                                {
                                    npc.velocity.Y = -5f;
                                    npc.netUpdate = true;
                                }
                                else
                                {
                                    if (npc.directionY < 0 && jumpsOverGaps
                                        && (!Main.tile[frontTileX, frontTileY + 1].active || !Main.tileSolid[Main.tile[frontTileX, frontTileY + 1].type])
                                        && (!Main.tile[frontTileX + npc.direction, frontTileY + 1].active || !Main.tileSolid[Main.tile[frontTileX + npc.direction, frontTileY + 1].type]))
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
                        }
                    }
                    if (lunges && npc.velocity.Y == 0f && Math.Abs(npc.position.X + npc.width / 2 - (Main.player[npc.target].position.X + Main.player[npc.target].width / 2)) < lungeRangeX && Math.Abs(npc.position.Y + npc.height / 2 - (Main.player[npc.target].position.Y + Main.player[npc.target].height / 2)) < lungeRangeY)
                    {
                        if ((npc.direction > 0 && npc.velocity.X >= lungeMinSpeed) || (npc.direction < 0 && npc.velocity.X <= -lungeMinSpeed))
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
                    }
                    // Vertical speed was zero on entering this ground branch, so this boosts a
                    // jump set earlier this tick by 10%. For example, -8 becomes -8.8.
                    if (canTeleport && npc.velocity.Y < 0f)
                    {
                        npc.velocity.Y = npc.velocity.Y * 1.1f;
                    }
                }
            }
            else if (opensDoors)
            {
                npc.ai[1] = 0f;
                npc.ai[2] = 0f;
            }

            if (Main.netMode != 1)
            {
                // The search runs only on a non-client and only while the stuck counter is at or
                // above 20. The distance test adds the pixel gaps on both axes, and when it
                // exceeds 8e+10 the search is marked done without moving.
                if (canTeleport && npc.ai[3] >= stuckThreshold)
                {
                    int targetTileX = (int)Main.player[npc.target].position.X / 16;
                    int targetTileY = (int)Main.player[npc.target].position.Y / 16;
                    int npcTileX = (int)npc.position.X / 16;
                    int npcTileY = (int)npc.position.Y / 16;
                    int teleportRange = 40;
                    int attempts = 0;
                    bool teleported = false;
                    if (Math.Abs(npc.position.X - Main.player[npc.target].position.X) + Math.Abs(npc.position.Y - Main.player[npc.target].position.Y) > 8e+10f)
                    {
                        attempts = 100;
                        teleported = true;
                    }
                    // Up to 100 random columns and start rows are tried, each within 40 tiles of
                    // the target. For each one, the scan walks down toward the bottom of that
                    // window and stops at the first spot it accepts.
                    while (!teleported && attempts < 100)
                    {
                        attempts++;
                        // Next's upper bound is exclusive, so the columns and start rows tried run
                        // from 40 below the target's tile up to 39 above it.
                        int tryX = Main.rand.Next(targetTileX - teleportRange, targetTileX + teleportRange);
                        int tryY = Main.rand.Next(targetTileY - teleportRange, targetTileY + teleportRange);
                        for (int k = tryY; k < targetTileY + teleportRange; k++)
                        {
                            // A candidate tile must be active, lie outside a 16-tile box around
                            // the target, and not be within one tile of the creature's current
                            // tile. It is then accepted if the tile above holds no lava, the tile
                            // itself is solid, and the 3-wide, 4-tall block above it is free of
                            // solid tiles.
                            if ((k < targetTileY - 16 || k > targetTileY + 16 || tryX < targetTileX - 16 || tryX > targetTileX + 16) && (k < npcTileY - 1 || k > npcTileY + 1 || tryX < npcTileX - 1 || tryX > npcTileX + 1) && Main.tile[tryX, k].active)
                            {
                                bool safeSpot = true;
                                bool requireWall = false;
                                if (requireWall && Main.tile[tryX, k - 1].wall == 0)
                                {
                                    safeSpot = false;
                                }
                                else if (Main.tile[tryX, k - 1].lava)
                                {
                                    safeSpot = false;
                                }
                                if (safeSpot && Main.tileSolid[Main.tile[tryX, k].type] && !Collision.SolidTiles(tryX - 1, tryX + 1, k - 4, k - 1))
                                {
                                    // The creature is placed standing on tile k, centred on column
                                    // tryX. ai[3] becomes -120, which triggers the arrival effects
                                    // at the start of the next tick. If all 100 attempts fail, the
                                    // counter stays high and the search repeats next tick.
                                    npc.position.X = tryX * 16 - npc.width / 2;
                                    npc.position.Y = k * 16 - npc.height;
                                    npc.netUpdate = true;
                                    npc.ai[3] = -120f;
                                    teleported = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Drowning runs only when canDrown is set. Dry ticks refill the timer, and wet ticks
            // drain it. At or below drowningRisk, the creature stops targeting, gets a 10-tick
            // despawn timer, heads upward and faces the way it is moving horizontally (left when
            // not moving right).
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
                // Once the timer reaches 0, each further wet tick costs one life. At 0 life, the
                // creature plays a sound, runs the npc's loot routine and flags a network update.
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
        /// Gore is thrown only when life is 0 or less: five pieces using the 1, 2, 3, 2, 3 gore
        /// names at scale 1.1. Each velocity axis is Next(-30, 31) times 0.2, giving a range of -6
        /// to 6 in steps of 0.2.
        /// </summary>
        public void NPCLoot()
        {
            if (npc.life <= 0)
            {
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Necromancer Gore 1", 1.1f, -1);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Necromancer Gore 2", 1.1f, -1);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Necromancer Gore 3", 1.1f, -1);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Necromancer Gore 2", 1.1f, -1);
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Necromancer Gore 3", 1.1f, -1);
            }
        }
    }
}
