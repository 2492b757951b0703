/*
 * Wraps one NPC and supplies three hooks: a spawn check, a per-tick AI routine, and a death
 * effect. SpawnNPC looks only at the player's zone flags and position and rolls a random chance.
 * AI works on the wrapped NPC in a fixed order each tick: it updates a stuck counter, picks a
 * target or wanders, accelerates, runs an aim-and-shoot cycle, then scans nearby tiles to climb
 * ledges or work doors, with optional teleport and drowning steps after that. Its state lives in
 * the four npc.ai slots and in the instance fields, so the same wrapper has to be reused on every
 * tick. NPCLoot spawns gore once life has reached zero.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    // Fields Start
        public class Man_Hunter_NPC
        {
            /// <summary>
            /// Leaves npc null. AI and NPCLoot dereference npc, so it must be assigned before
            /// either one is called. SpawnNPC does not touch npc.
            /// </summary>
            public Man_Hunter_NPC() { }

            /// <summary>
            /// Binds the wrapper to one NPC. Later reads and writes through npc change that NPC's
            /// own fields.
            /// </summary>
            public Man_Hunter_NPC(NPC npc)
            {
                this.npc = npc;
            }

            /// <summary>
            /// AI reuses each npc.ai slot for more than one job. ai[0] is the wander turn flag.
            /// ai[1] is the shot cooldown and also the door hit count. ai[2] is the aim pose and
            /// also the door push timer. ai[3] is the stuck counter, and it holds -120 as a
            /// teleport-arrival marker.
            /// </summary>
            public NPC npc;
            // Fields End
    
            // Custom Fields Start
            private float customAi1;
    
            /// <summary>
            /// Drowning budget in ticks for canDrown. It is refilled on every dry tick and counted
            /// down on every wet tick.
            /// </summary>
            private int drownTimerMax = 4000;
            /// <summary>
            /// Example with the defaults: starting at 4000, 2800 wet ticks bring drownTimer down to
            /// 1200, where the retreat branch starts. After 1200 more wet ticks it reaches 0, and
            /// from then on each wet tick costs one life.
            /// </summary>
            private int drownTimer = 4000;
            /// <summary>
            /// Once drownTimer is at or below this threshold while wet, AI stops chasing, shortens
            /// timeLeft and heads upward.
            /// </summary>
            private int drowningRisk = 1200;
            // Custom Fields End
    
            // SpawnNPC Method Start
        public bool SpawnNPC(int x, int y, int PID)
            {
                // Each block below is tried in order, and the first roll that hits returns true.
                // The three depth bands do not overlap, and the last block needs hardMode while
                // the first three need it off, so at most one roll actually happens per call.
                Player player = Main.player[PID];
                bool invasion = player.zoneMeteor;
                bool jungle = player.zoneJungle;
                bool dungeon = player.zoneDungeon;
                bool corruption = player.zoneEvil;
                // The three depth bands compare player.position.Y, in pixels, against
                // Main.worldSurface, Main.rockLayer and the underworld row times 16. The cavern band
                // stops (Main.maxTilesY - 200) * 16 pixels down, so the bottom 200 tile rows never
                // count as cavern.
                bool surface = player.position.Y < Main.worldSurface * 16;
                bool underground = player.position.Y >= Main.worldSurface * 16 && player.position.Y < Main.rockLayer * 16;
                bool cavern = player.position.Y >= Main.rockLayer * 16 && player.position.Y < (Main.maxTilesY - 200) * 16;
                // Outskirts means within 3600 pixels (225 tiles) of the left edge, or within the
                // last 100 tile columns on the right. Only the hardmode roll excludes it.
                bool outskirts = player.position.X < 3600f || player.position.X > (float)((Main.maxTilesX - 100) * 16);

                // Main.rand.Next(8) returns 0 to 7 and only 1 matches, so a pre-hardmode surface
                // jungle position outside dungeon and corruption spawns with a 1 in 8 chance.
                if (Main.hardMode == false && invasion == false)
                {
                    if (jungle == true && dungeon == false && corruption == false)
                    {
                        if (surface == true)
                        {
                            if (Main.rand.Next(8) == 1)
                            {
                                return true;
                            }
                        }
                    }
                }
                // Same zone rules as the surface case, but in the underground band, with a 1 in 25
                // chance.
                if (Main.hardMode == false && invasion == false)
                {
                    if (jungle == true && dungeon == false && corruption == false)
                    {
                        if (underground == true)
                        {
                            if (Main.rand.Next(25) == 1)
                            {
                                return true;
                            }
                        }
                    }
                }
                // The cavern case leaves out the dungeon test that the two cases above have, so a
                // dungeon flag does not block it. The chance is 1 in 18.
                if (Main.hardMode == false && invasion == false)
                {
                    if (jungle == true && corruption == false)
                    {
                        if (cavern == true)
                        {
                            if (Main.rand.Next(18) == 1)
                            {
                                return true;
                            }
                        }
                    }
                }
                // In hardmode, any depth and biome qualifies except corruption, meteor and the
                // outskirts, at 1 in 200.
                if (Main.hardMode == true && invasion == false 
                    && corruption == false && outskirts == false)
                {
                    if (Main.rand.Next(200) == 1)
                    {
                        return true;
                    }
                }
                // Reached when no block matched or every roll missed.
                return false;
            }
            // SpawnNPC Method End
    
            // AI Method Start
            public void AI()
            {
                // Stats Start
                bool shootsProjectiles = true;
                // These locals are set again at the start of every call, so they are the whole
                // configuration. With these values the NPC shoots but never opens doors, casts,
                // teleports, lunges or drowns. Because enrageLifeFraction is 0, the enraged speeds
                // never take effect.
                bool opensDoors = false;
                bool castsSpells = false;
                bool canTeleport = false;
                // npc.ai[3] counts stuck ticks against this limit. At or above it the NPC stops
                // picking targets and falls back to wandering.
                int stuckThreshold = 1 * 60; // 1 second
                // A counter above this limit (600 ticks) snaps back to 0. That ends the stuck
                // phase and allows targeting again.
                int stuckResetLimit = 10 * stuckThreshold; // 10 seconds
                bool fleesInDaylight = false;
                bool givesUpOnDoors = false;
                int idleSound = 0;
                int idleSoundChance = 1000;
                float acceleration = 0.08f;
                float topSpeed = 1.3f;
                float braking = 0.2f;
                // The stuck counter only winds down while horizontal speed is above this value, so
                // slow creeping does not clear it.
                double unstuckSpeed = 0.9;
                float enrageLifeFraction = 0f;
                float enragedAcceleration = 0.14f;
                float enragedTopSpeed = 3.8f;
                bool checksFarAhead = false;
                bool jumpsOverGaps = true;
                bool lunges = false;
                float lungeMinSpeed = 1f;
                float lungeRangeX = 100f;
                float lungeRangeY = 50f;
                float lungeJumpSpeed = 4f;
                float lungeMaxSpeed = 3f;
                // Starting an aim sets npc.ai[1] to this value, and the shot fires when it has
                // counted down to 30 (60 / 2 in integer math). That is about 30 ticks after the
                // aim begins, and the pose ends 30 ticks later.
                int shotCooldown = 60;
                // Passed to NewProjectile as the damage value; shotType is the projectile
                // kind.
                int shotDamage = 45;
                int shotType = 81;
                // The shot vector is rescaled to this length, in pixels per tick.
                float shotSpeed = 11f;
                // Added to npc.ai[1] on every door hit. A door gives way at 10.
                float doorHitStrength = 2f;
                bool breaksDoors = false;
                bool hopsWhenStopped = false;
                bool floatsInLava = false;
                bool canDrown = false;
                // Stats End
                bool turningAround = false;
                // turningAround is true when the NPC stands on the ground while sliding against
                // its facing, for example still braking after a turn. That state counts as stuck
                // below.
                if (npc.velocity.Y == 0f)
                {
                    // Both tests require being on the ground (velocity.Y of 0), so a mid-air
                    // reversal never sets the flag.
                    if (npc.velocity.X > 0f && npc.direction < 0 || npc.velocity.X < 0f && npc.direction > 0)
                    {
                        turningAround = true;
                    }
                }
                // When resting exactly still on the ground, the NPC hops up by 8 and 2 toward its
                // facing. A direction of 0 gives no hop.
                if (hopsWhenStopped)
                {
                    if (npc.velocity.Y == 0f && npc.velocity.X == 0f && npc.direction < 0)
                    {
                        npc.velocity.Y -= 8f;
                        npc.velocity.X -= 2f;
                    }
                    else if (npc.velocity.Y == 0f && npc.velocity.X == 0f && npc.direction > 0)
                    {
                        npc.velocity.Y -= 8f;
                        npc.velocity.X += 2f;
                    }
                }
                // Adds an upward push of 2 on every tick spent in lava.
                if (floatsInLava && npc.lavaWet)
                {
                    npc.velocity.Y -= 2f;
                }
                // An ai[3] of exactly -120 is set only by the teleport search further down, so
                // this block runs on the tick after a jump. It zeroes the velocity and clears the
                // marker first, so the effect plays only once.
                if (canTeleport && npc.ai[3] == -120f)
                {
                    npc.velocity = Vector2.Zero;
                    npc.ai[3] = 0f;
                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                    Vector2 center = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
                    float offsetX = npc.oldPos[2].X + (float)npc.width * 0.5f - center.X;
                    float offsetY = npc.oldPos[2].Y + (float)npc.height * 0.5f - center.Y;
                    // The offset points from the current center toward the center three samples
                    // back in oldPos, and is scaled to length 2. Example: an offset of (30, 40)
                    // has length 50, so it is multiplied by 0.04 to give (1.2, 1.6).
                    float offsetLength = (float)Math.Sqrt((double)(offsetX * offsetX + offsetY * offsetY));
                    offsetLength = 2f / offsetLength;
                    offsetX *= offsetLength;
                    offsetY *= offsetLength;
                    // Twenty dust particles at the new spot drift toward the old spot. Each has
                    // gravity off and its X speed doubled after creation.
                    for (int i = 0; i < 20; i++)
                    {
                        int dustIndex = Dust.NewDust(npc.position, npc.width, npc.height, 71, offsetX, offsetY, 200, default(Color), 2f);
                        Main.dust[dustIndex].noGravity = true;
                        Dust dust = Main.dust[dustIndex];
                        dust.velocity.X = dust.velocity.X * 2f;
                    }
                    // Twenty more at the old spot move the opposite way, so both ends of the jump
                    // show particles.
                    for (int j = 0; j < 20; j++)
                    {
                        int oldDustIndex = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -offsetX, -offsetY, 200, default(Color), 2f);
                        Main.dust[oldDustIndex].noGravity = true;
                        Dust oldDust = Main.dust[oldDustIndex];
                        oldDust.velocity.X = oldDust.velocity.X * 2f;
                    }
                }
                // With shootsProjectiles, the stuck timer pauses while an aim pose is active
                // (npc.ai[2] > 0), so standing still to shoot does not count as being stuck.
                if (!shootsProjectiles || npc.ai[2] <= 0f)
                {
                    // Once ai[3] reaches stuckThreshold, the middle test keeps it climbing whether
                    // or not the NPC moves. Example: blocked against a wall, it reaches 60 after
                    // one second, then keeps rising to 601, where the reset clears it. Below the
                    // threshold, the counter goes down only while moving faster than unstuckSpeed.
                    if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= (float)stuckThreshold || turningAround)
                    {
                        npc.ai[3] += 1f;
                    }
                    else if ((double)Math.Abs(npc.velocity.X) > unstuckSpeed && npc.ai[3] > 0f)
                    {
                        npc.ai[3] -= 1f;
                    }
                    // Taking a hit also zeroes the counter, which pulls the NPC back into
                    // targeting at once.
                    if (npc.justHit || npc.ai[3] > (float)stuckResetLimit)
                    {
                        npc.ai[3] = 0f;
                    }
                    // Exactly equal, so the network update is flagged on the single tick the
                    // threshold is crossed.
                    if (npc.ai[3] == (float)stuckThreshold)
                    {
                        npc.netUpdate = true;
                    }
                }
                bool targeted = false;
                // Targets the closest player only while not stuck. With fleesInDaylight set, it
                // also skips retargeting above ground in daytime.
                if (!fleesInDaylight || !Main.dayTime || (double)npc.position.Y > Main.worldSurface * 16.0)
                {
                    // Targeting happens only below the stuck threshold. With idleSound at 0, the
                    // sound roll is skipped.
                    if (npc.ai[3] < (float)stuckThreshold)
                    {
                        if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
                        {
                            Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
                        }
                        // With canDrown set, retargeting here happens only while dry. Wet ticks
                        // are handled by the drowning block at the end.
                        if (!canDrown)
                        {
                            npc.TargetClosest(true);
                        }
                        else
                        {
                            if (!npc.wet)
                            {
                                npc.TargetClosest(true);
                            }
                        }
                        targeted = true;
                    }
                }

                // Wandering runs when no target was chosen this tick (stuck, or fleeing daylight)
                // and no aim pose is active.
                if (!targeted && (!shootsProjectiles || npc.ai[2] <= 0f))
                {
                    // position.Y / 16 is in tiles, the same unit as Main.worldSurface. Capping
                    // timeLeft at 10 keeps any larger value from lasting while fleeing above
                    // ground in daytime.
                    if (fleesInDaylight && Main.dayTime && npc.position.Y / 16f < (float)Main.worldSurface && npc.timeLeft > 10)
                    {
                        npc.timeLeft = 10;
                    }
                    // Turning needs two ticks in a row of standing still. The first sets ai[0] to
                    // 1 and the second flips direction and clears it. Any horizontal speed clears
                    // the flag.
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
                    // A direction of 0 is forced to 1 so the acceleration step below has a sign to
                    // push with.
                    if (npc.direction == 0)
                    {
                        npc.direction = 1;
                    }
                }
                bool lowLife = false;
                // Example: with enrageLifeFraction 0.5 and lifeMax 400, the swap happens below 200
                // life.
                if (enrageLifeFraction > 0f && (float)npc.life < (float)npc.lifeMax * enrageLifeFraction)
                {
                    lowLife = true;
                }
                if (lowLife)
                {
                    acceleration = enragedAcceleration;
                    topSpeed = enragedTopSpeed;
                }
                // && binds tighter than ||, so this reads as !shootsProjectiles || (ai[2] <= 0 &&
                // !confused). With shooting on, the NPC does not drive itself forward while aiming
                // or confused.
                if (!shootsProjectiles || npc.ai[2] <= 0f && !npc.confused)
                {
                    // Above top speed, each grounded tick multiplies velocity by 1 - braking. With
                    // 0.2, a speed of 2.0 becomes 1.6 and then 1.28, which is back under the 1.3
                    // cap. In the air there is no braking.
                    if ((double)Math.Abs(npc.velocity.X) > (double)topSpeed)
                    {
                        if (npc.velocity.Y == 0f)
                        {
                            npc.velocity *= 1f - braking;
                        }
                    }
                    else if ((npc.velocity.X < topSpeed && npc.direction == 1) || (npc.velocity.X > -topSpeed && npc.direction == -1))
                    {
                        // Teleporting NPCs also lose 1% of horizontal speed per tick while
                        // turningAround is set.
                        if (canTeleport) {
                            if (turningAround) {
                                npc.velocity.X = npc.velocity.X * 0.99f;
                            }
                        }
                        // Accelerates toward the facing by acceleration each tick, then clamps.
                        // At 0.08 a tick it goes from rest to the 1.3 cap in about 17 ticks.
                        npc.velocity.X = npc.velocity.X + (float)npc.direction * acceleration;
                        // Example: 1.25 + 0.08 = 1.33, which is over 1.3, so the speed is set to
                        // exactly 1.3 in the facing direction.
                        if ((float)npc.direction * npc.velocity.X > topSpeed)
                        {
                            npc.velocity.X = (float)npc.direction * topSpeed;
                        }
                    }
                }
                // Aiming works as a small state machine. ai[1] is a countdown, and ai[2] holds the
                // pose: 0 means not aiming, and 1 to 5 run from straight down through level to
                // straight up.
                if (shootsProjectiles)
                {
                    if (npc.confused)
                    {
                        // Confusion cancels any pose but leaves the countdown where it is.
                        npc.ai[2] = 0f;
                    }
                    else
                    {
                        if (npc.ai[1] > 0f)
                        {
                            npc.ai[1] -= 1f;
                        }
                        // A hit cancels the pose and sets the countdown to 30, so a new aim cannot
                        // start for 30 ticks.
                        if (npc.justHit)
                        {
                            npc.ai[1] = 30f;
                            npc.ai[2] = 0f;
                        }
                        if (npc.ai[2] > 0f)
                        {
                            // Facing is refreshed on every aiming tick, so the NPC turns to follow
                            // a target that moves past it.
                            npc.TargetClosest(true);
                            if (npc.ai[1] == (float)(shotCooldown / 2))
                            {
                                Vector2 shotOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
                                float shotX = Main.player[npc.target].position.X + (float)(Main.player[npc.target].width / 2) - shotOrigin.X;
                                // The aim point is raised by a tenth of the horizontal gap, so a
                                // target 200 pixels away is aimed 20 pixels high. Each axis then
                                // gets random jitter of -40 to 40 pixels, since Next's upper bound
                                // is exclusive.
                                float shotArc = Math.Abs(shotX) * 0.1f;
                                float shotY = Main.player[npc.target].position.Y + (float)(Main.player[npc.target].height / 2) - shotOrigin.Y - shotArc;
                                shotX += (float)Main.rand.Next(-40, 41);
                                shotY += (float)Main.rand.Next(-40, 41);
                                float shotLength = (float)Math.Sqrt((double)(shotX * shotX + shotY * shotY));
                                npc.netUpdate = true;
                                // Rescales the vector to length shotSpeed. Example: (300, -400)
                                // has length 500, so the scale is 11 / 500 = 0.022, giving a
                                // velocity of (6.6, -8.8). The spawn point then moves one step
                                // along it, away from the NPC's center.
                                shotLength = shotSpeed / shotLength;
                                shotX *= shotLength;
                                shotY *= shotLength;
                                shotOrigin.X += shotX;
                                shotOrigin.Y += shotY;
                                // The projectile is created only when Main.netMode is not 1. The
                                // pose update below runs in every mode.
                                if (Main.netMode != 1)
                                {
                                    Projectile.NewProjectile(shotOrigin.X, shotOrigin.Y, shotX, shotY, shotType, shotDamage, 0f, Main.myPlayer, null);
                                }
                                // Screen Y grows downward. If |y| is more than twice |x|, the shot
                                // is steep: downward gives pose 1 and upward gives 5. If |x| is
                                // more than twice |y|, the shot is level and gives 3. Anything in
                                // between gives 2 (down) or 4 (up). The (6.6, -8.8) example passes
                                // neither ratio test and rises, so it gives 4.
                                if ((double)Math.Abs(shotY) > (double)Math.Abs(shotX) * 2.0)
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
                                else if ((double)Math.Abs(shotX) > (double)Math.Abs(shotY) * 2.0)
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
                            // Leaving the ground or running out the countdown ends the cycle and
                            // zeroes both slots. Otherwise the NPC slows by 10% per tick and its
                            // sprite faces the target.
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
                        // A new aim starts only when idle, grounded, past its cooldown, with a
                        // living target and a clear line between the two hitboxes.
                        if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                        {
                            // This vector only chooses the opening pose and applies the 700 pixel
                            // range check, and no projectile is made here. The shot fired at the
                            // halfway point recomputes its direction with fresh jitter.
                            float aimSpeed = 10f;
                            Vector2 aimOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
                            float aimX = Main.player[npc.target].position.X + (float)(Main.player[npc.target].width / 2) - aimOrigin.X;
                            float aimArc = Math.Abs(aimX) * 0.1f;
                            float aimY = Main.player[npc.target].position.Y + (float)(Main.player[npc.target].height / 2) - aimOrigin.Y - aimArc;
                            aimX += (float)Main.rand.Next(-40, 41);
                            aimY += (float)Main.rand.Next(-40, 41);
                            float aimLength = (float)Math.Sqrt((double)(aimX * aimX + aimY * aimY));
                            // The range is measured after the jitter is added, so a target near
                            // 700 pixels can pass on one tick and fail on the next.
                            if (aimLength < 700f)
                            {
                                npc.netUpdate = true;
                                // Starting an aim halves horizontal speed at once. The 10% per
                                // tick slowdown above then continues it.
                                npc.velocity.X = npc.velocity.X * 0.5f;
                                aimLength = aimSpeed / aimLength;
                                aimX *= aimLength;
                                aimY *= aimLength;
                                npc.ai[2] = 3f;
                                npc.ai[1] = (float)shotCooldown;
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
                        }
                    }
                }
                // A spell charge builds in customAi1 by 0.2 to 0.4 times npc.scale per tick,
                // because Next(2, 5) returns 2 to 4. At scale 1 it reaches 10 in 25 to 50 ticks.
                if (castsSpells && Main.netMode != 1 && !Main.player[npc.target].dead)
                {
                    customAi1 += (float)Main.rand.Next(2, 5) * 0.1f * npc.scale;
                    if (customAi1 >= 10f)
                    {
                        npc.TargetClosest(true);
                        // Once charged, each tick needs line of sight and a 1 in 90 roll. The
                        // charge is not spent on a miss, so the attempt repeats on every later
                        // tick.
                        if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height) && Main.rand.Next(90) == 1)
                        {
                            float boltSpeed = 9f;
                            Vector2 boltOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
                            float boltX = Main.player[npc.target].position.X + (float)(Main.player[npc.target].width / 2) - boltOrigin.X + (float)Main.rand.Next(-20, 21);
                            float boltY = Main.player[npc.target].position.Y + (float)(Main.player[npc.target].height / 2) - boltOrigin.Y + (float)Main.rand.Next(-20, 21);
                            // A bolt fires only while the NPC is already moving horizontally
                            // toward the target. Only a fired bolt resets the charge to 1, so a
                            // charged NPC moving the wrong way keeps trying.
                            if ((boltX < 0f && npc.velocity.X < 0f) || (boltX > 0f && npc.velocity.X > 0f))
                            {
                                float boltLength = (float)Math.Sqrt((double)(boltX * boltX + boltY * boltY));
                                boltLength = boltSpeed / boltLength;
                                boltX *= boltLength;
                                boltY *= boltLength;
                                int damage = 45;
                                // The projectile type is looked up by name in Config.projectileID,
                                // not fixed in this method.
                                int boltType = Config.projectileID["Archer Bolt"];
                                int boltIndex = Projectile.NewProjectile(boltOrigin.X, boltOrigin.Y, boltX, boltY, boltType, damage, 0f, Main.myPlayer, null);
                                // The new projectile's timeLeft and aiStyle are overwritten right
                                // after creation, through the index NewProjectile returned.
                                Main.projectile[boltIndex].timeLeft = 600;
                                Main.projectile[boltIndex].aiStyle = 1;
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                customAi1 = 1f;
                            }
                            npc.netUpdate = true;
                        }
                    }
                }
                // The ground probe reads the tile row 8 pixels below the feet across every column
                // the hitbox covers. Example: X 100 with width 18 spans columns 6 and 7.
                bool onGround = false;
                if (npc.velocity.Y == 0f) {
                    int groundY = (int)(npc.position.Y + (float)npc.height + 8f) / 16;
                    int leftX = (int)npc.position.X / 16;
                    int rightX = (int)(npc.position.X + (float)npc.width) / 16;
                    for (int tileX = leftX; tileX <= rightX; tileX++)
                    {
                        // A null tile in that row ends AI for this tick, so the ledge, teleport
                        // and drowning steps below do not run.
                        if (Main.tile[tileX, groundY] == null) {
                            return;   
                        }
                        if (Main.tile[tileX, groundY].active && Main.tileSolid[(int)Main.tile[tileX, groundY].type])
                        {
                            onGround = true;
                            break;
                        }
                    }
                }
                if (onGround) {
                    // frontX is the tile column 15 pixels ahead of center in the facing direction.
                    // frontY is the tile row 15 pixels above the feet, which is the row the feet
                    // stand in.
                    int frontX = (int)((npc.position.X + (float)(npc.width / 2) + (float)(15 * npc.direction)) / 16f);
                    int frontY = (int)((npc.position.Y + (float)npc.height - 15f) / 16f);
                    if (checksFarAhead)
                    {
                        // The far check looks one tile past the hitbox's leading edge instead of
                        // 15 pixels from center.
                        frontX = (int)((npc.position.X + (float)(npc.width / 2) + (float)((npc.width / 2 + 16) * npc.direction)) / 16f);
                    }
                    // Every tile the checks below read is created if null, so the reads cannot
                    // dereference null. This writes empty Tile objects into Main.tile.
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
                    // Type 10 is compared directly against the tile just above the feet row. Door
                    // handling reuses ai[2] as a push timer and clears ai[3], so pushing on a door
                    // does not count as being stuck.
                    if (Main.tile[frontX, frontY - 1].active && Main.tile[frontX, frontY - 1].type == 10 && opensDoors != false)     
                    {
                        npc.ai[2] += 1f;
                        npc.ai[3] = 0f;
                        // A door is hit after 60 ticks of pushing. Each hit adds doorHitStrength to
                        // npc.ai[1], so with 2 the door breaks on the fifth hit, when it reaches
                        // 10 (clamped).
                        if (npc.ai[2] >= 60f)
                        {
                            // Outside a blood moon, an NPC with givesUpOnDoors has its hit count
                            // cleared before every hit, so the count never gets past one hit's
                            // worth and the door never gives way.
                            if (!Main.bloodMoon && givesUpOnDoors) {
                                npc.ai[1] = 0f;
                            }
                            // Each hit pushes the NPC back half a pixel per tick, away from the
                            // door.
                            npc.velocity.X = 0.5f * (float)(-(float)npc.direction);
                            npc.ai[1] += doorHitStrength;
                            npc.ai[2] = 0f;
                            bool breakDoor = false;
                            if (npc.ai[1] >= 10f)
                            {
                                breakDoor = true;
                                npc.ai[1] = 10f;
                            }
                            // Every hit calls KillTile with true as its third argument. The later
                            // call with false is the one reached only when the door gives way and
                            // breaksDoors is set.
                            WorldGen.KillTile(frontX, frontY - 1, true, false, false, null);
                            if (breakDoor && Main.netMode != 1)
                            {
                                if (breaksDoors)
                                {
                                    WorldGen.KillTile(frontX, frontY - 1, false, false, false, null);
                                    if (Main.netMode == 2)
                                    {
                                        NetMessage.SendData(17, -1, -1, "", 0, (float)frontX, (float)(frontY - 1), 0f, 0);
                                    }
                                }
                                else
                                {
                                    // If OpenDoor returns false, the stuck counter is set straight
                                    // to the threshold and the NPC halts, so it starts wandering
                                    // instead of pushing forever.
                                    bool doorOpened = WorldGen.OpenDoor(frontX, frontY, npc.direction);
                                    if (!doorOpened)
                                    {
                                        npc.ai[3] = (float)stuckThreshold;
                                        npc.netUpdate = true;
                                        npc.velocity.X = 0f;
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
                        // Ledge jumps happen only while moving the way the sprite faces. The
                        // higher the solid tile in front, the stronger the jump: head height or
                        // above gives 8 or 7, one tile above the feet gives 6, and the feet row
                        // gives 5.
                        if ((npc.velocity.X < 0f && npc.spriteDirection == -1) || (npc.velocity.X > 0f && npc.spriteDirection == 1))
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
                            else if (Main.tile[frontX, frontY - 1].active && Main.tileSolid[(int)Main.tile[frontX, frontY - 1].type])
                            {
                                npc.velocity.Y = -6f;
                                npc.netUpdate = true;
                            }
                            else if (Main.tile[frontX, frontY].active && Main.tileSolid[(int)Main.tile[frontX, frontY].type])
                            {
                                npc.velocity.Y = -5f;
                                npc.netUpdate = true;
                            }
                            else if (npc.directionY < 0 && jumpsOverGaps && (!Main.tile[frontX, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX, frontY + 1].type]) && (!Main.tile[frontX + npc.direction, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX + npc.direction, frontY + 1].type]))
                            {
                                npc.velocity.Y = -8f;
                                npc.velocity.X = npc.velocity.X * 1.5f;
                                npc.netUpdate = true;
                            }
                            else
                            {
                                // With a clear path ahead, a door-opening NPC drops any half-done
                                // door push and hit count.
                                if (opensDoors)
                                {
                                    npc.ai[1] = 0f;
                                    npc.ai[2] = 0f;
                                }
                            }
                        }
                        // Distances are measured center to center. Lunging is off in this
                        // configuration.
                        if (lunges == true && npc.velocity.Y == 0f && (float)Math.Abs(npc.position.X + (float)(npc.width / 2) - (Main.player[npc.target].position.X + (float)(Main.player[npc.target].width / 2))) < lungeRangeX && (float)Math.Abs(npc.position.Y + (float)(npc.height / 2) - (Main.player[npc.target].position.Y + (float)(Main.player[npc.target].height / 2))) < lungeRangeY)
                        {
                            // Within 100 by 50 pixels of the target, and moving at least
                            // lungeMinSpeed toward it, the NPC doubles its horizontal speed up to
                            // 3 and lunges upward at 4.
                            if ((npc.direction > 0 && npc.velocity.X >= lungeMinSpeed) || (npc.direction < 0 && npc.velocity.X <= - lungeMinSpeed))
                            {
                                // Doubling and clamping to lungeMaxSpeed: with lungeMinSpeed 1 and
                                // lungeMaxSpeed 3, a speed of 1.2 becomes 2.4 and 2 becomes 3.
                                npc.velocity.X = npc.velocity.X * 2f;
                                if (npc.velocity.X > lungeMaxSpeed)
                                {
                                    npc.velocity.X = lungeMaxSpeed;
                                }
                                else
                                {
                                    if ((double)npc.velocity.X < -(double)lungeMaxSpeed)
                                    {
                                        npc.velocity.X = -(float)lungeMaxSpeed;
                                    }
                                }
                                npc.velocity.Y = -(float)lungeJumpSpeed;
                                npc.netUpdate = true;
                            }
                        }
                        // While rising, a teleporting NPC's upward speed grows by 10% per tick.
                        if (canTeleport && npc.velocity.Y < 0f)
                        {
                            npc.velocity.Y = npc.velocity.Y * 1.1f;
                        }
                    }
                }
                else if (opensDoors)
                {
                    // When the front-tile checks are skipped because the NPC is off the ground,
                    // door-opening NPCs reset ai[1] and ai[2].
                    npc.ai[1] = 0f;
                    npc.ai[2] = 0f;
                }
                if (Main.netMode != 1)
                {
                    // Teleporting is tried on every tick the stuck counter is at or over the
                    // threshold, and only when Main.netMode is not 1.
                    if (canTeleport && npc.ai[3] >= (float)stuckThreshold)
                    {
                        int targetTileX = (int)Main.player[npc.target].position.X / 16;
                        int targetTileY = (int)Main.player[npc.target].position.Y / 16;
                        int npcTileX = (int)npc.position.X / 16;
                        int npcTileY = (int)npc.position.Y / 16;
                        int teleportRange = 20;
                        int attempts = 0;
                        bool teleported = false;
                        // If the summed X and Y distance to the target is over 2000 pixels, the
                        // search is skipped: setting attempts to 100 and teleported to true keeps
                        // the loop from running.
                        if ((float)(Math.Abs(npc.position.X - Main.player[npc.target].position.X) + Math.Abs(npc.position.Y - Main.player[npc.target].position.Y)) > 2000f)
                        {
                            attempts = 100;
                            teleported = true;
                        }
                        while (!teleported && attempts < 100)
                        {
                            attempts++;
                            // Each attempt picks a random column and starting row from target - 20
                            // up to target + 19, since Next's upper bound is exclusive. It then
                            // scans downward to the bottom of that range.
                            int tryX = Main.rand.Next(targetTileX - teleportRange, targetTileX + teleportRange);
                            int tryY = Main.rand.Next(targetTileY - teleportRange, targetTileY + teleportRange);
                            for (int tileY = tryY; tileY < targetTileY + teleportRange; tileY++)
                            {
                                // A candidate tile must be outside a 6-tile box around the target
                                // and a 1-tile box around the NPC, and it must be active.
                                if ((tileY < targetTileY - 6 || tileY > targetTileY + 6 || tryX < targetTileX - 6 || tryX > targetTileX + 6) && (tileY < npcTileY - 1 || tileY > npcTileY + 1 || tryX < npcTileX - 1 || tryX > npcTileX + 1) && Main.tile[tryX, tileY].active)
                                {
                                    bool safeSpot = true;
                                    bool requiresWall = false;
                                    if (requiresWall && Main.tile[tryX, tileY - 1].wall == 0)
                                    {
                                        safeSpot = false;
                                    }
                                    else if (Main.tile[tryX, tileY - 1].lava)
                                    {
                                        safeSpot = false;
                                    }
                                    // The landing tile must be solid with no lava above it, and
                                    // three columns by four rows above it must be free of solid
                                    // tiles, so the body fits.
                                    if (safeSpot && Main.tileSolid[(int)Main.tile[tryX, tileY].type] && !Collision.SolidTiles(tryX - 1, tryX + 1, tileY - 4, tileY - 1))
                                    {
                                        // Centers the NPC on the column and puts its feet on the
                                        // tile's top edge. Example: column 100 with width 18 gives
                                        // X = 1600 - 9 = 1591. The -120 marker triggers the
                                        // arrival effect on the next tick.
                                        npc.position.X = (float)(tryX * 16 - npc.width / 2);
                                        npc.position.Y = (float)(tileY * 16 - npc.height);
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
                // The budget is refilled only on dry ticks, so leaving the water at any point
                // resets the whole drowning sequence.
                if (canDrown) {
                    if (!npc.wet)
                    {
                        npc.TargetClosest(true);
                        drownTimer = drownTimerMax;
                    }
                    if (npc.wet)
                    {
                        drownTimer--;
                    }
                    // While the budget is above the risk threshold, the NPC keeps tracking its
                    // target underwater.
                    if (npc.wet && drownTimer > drowningRisk)
                    {
                        npc.TargetClosest(true);
                    }
                    else if (npc.wet && drownTimer <= drowningRisk)
                    {
                        // Past the threshold, the NPC still picks a target but is steered by
                        // directionY -1 and its current X speed, and its despawn timer is cut to
                        // 10.
                        npc.TargetClosest(false);
                        if (npc.timeLeft > 10) {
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
                    // From 0 downward, each wet tick takes one life.
                    if (drownTimer <= 0)
                    {
                        // When life reaches 0, AI plays the sound, calls npc.NPCLoot, flags a
                        // network update and returns.
                        npc.life--;
                        if (npc.life <= 0)
                        {
                            Main.PlaySound(4, (int)npc.position.X, (int)npc.position.Y, 1);
                            npc.NPCLoot();
                            npc.netUpdate = true;
                            return;
                        }
                    }
                }
            }
            // AI Method End
    
            // NPCLoot Method Start
        public void NPCLoot()
            {
                // Runs only when life is 0 or less. It spawns five gore pieces at the NPC's
                // top-left position: one "Man Hunter Gore 1" and two each of the other two names.
                // Each axis of a piece's velocity is a random step of 0.2 between -6 and 6, since
                // Next(-30, 31) returns -30 to 30.
                if (npc.life <= 0)
                {
                    Gore.NewGore(npc.position, new Vector2((float)(Main.rand.Next(-30, 31) * 0.2), (float)(Main.rand.Next(-30, 31) * 0.2)), "Man Hunter Gore 1", 1.1f, -1);
                    Gore.NewGore(npc.position, new Vector2((float)(Main.rand.Next(-30, 31) * 0.2), (float)(Main.rand.Next(-30, 31) * 0.2)), "Man Hunter Gore 2", 1.1f, -1);
                    Gore.NewGore(npc.position, new Vector2((float)(Main.rand.Next(-30, 31) * 0.2), (float)(Main.rand.Next(-30, 31) * 0.2)), "Man Hunter Gore 3", 1.1f, -1);
                    Gore.NewGore(npc.position, new Vector2((float)(Main.rand.Next(-30, 31) * 0.2), (float)(Main.rand.Next(-30, 31) * 0.2)), "Man Hunter Gore 2", 1.1f, -1);
                    Gore.NewGore(npc.position, new Vector2((float)(Main.rand.Next(-30, 31) * 0.2), (float)(Main.rand.Next(-30, 31) * 0.2)), "Man Hunter Gore 3", 1.1f, -1);
                }
            }
        }
}
    // NPCLoot Method End
