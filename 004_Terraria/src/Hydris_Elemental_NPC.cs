/*
 * Drives one hostile walking NPC: it decides where the NPC may naturally spawn, what a contact hit
 * does to a player, how the NPC moves each tick, and the dust it leaves on death. AI is meant to
 * be called once per tick and keeps its state across ticks in npc.ai slots: ai[0] counts stopped
 * ticks before a turn, and ai[3] counts stuck ticks. ai[3] also holds -120 as a marker that a
 * teleport just happened, which the next tick reads to play the arrival effects. Local flags at
 * the top of AI switch whole branches on or off. As set here, shooting, spellcasting, door
 * bashing, lunging, drowning, lava floating, hopping and daylight fleeing are all off, while
 * walking, enrage, step climbing, gap jumping and teleporting are live.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    /// <summary>
    /// Each instance wraps one NPC and keeps per-NPC counters (drownTimer, customAi1, customspawn1)
    /// outside npc.ai, so every NPC needs its own instance.
    /// </summary>
    public class Hydris_Elemental_NPC
    {
        #region NPC
        /// <summary>
        /// The NPC this object drives. AI and NPCLoot dereference it on every call, so it must be
        /// set before either of them runs.
        /// </summary>
        public NPC npc;

        /// <summary>
        /// Spell charge. The spell branch adds 0.2 to 0.4 times npc.scale to it each tick, casting
        /// is allowed once it reaches 10, and each cast puts it back to 1.
        /// </summary>
        private float customAi1 = 0f;
        /// <summary>
        /// Number of copies the spell branch has spawned. Spawning stops once it reaches 17, so one
        /// NPC spawns at most 17 copies.
        /// </summary>
        private float customspawn1 = 0f;

        #region Constructor
        
        /// <summary>
        /// Leaves npc null, so the field has to be assigned before AI or NPCLoot is called.
        /// </summary>
        public Hydris_Elemental_NPC()
        {

        }

        public Hydris_Elemental_NPC(NPC npc)
        {
            this.npc = npc;
        }
        #endregion

        #region Spawn
        /// <summary>
        /// Drowning budget in ticks. It refills to 2000 out of water and drops by 1 per wet tick.
        /// At drowningRisk (1200), which is 800 wet ticks in, the NPC gives up its target and
        /// flees. At 0 it loses 1 life per tick. All of this only runs when canDrown is set.
        /// </summary>
        private int drownTimerMax = 2000;
        private int drownTimer = 2000;
        private int drowningRisk = 1200;

        /// <summary>
        /// x and y are tile coordinates. Returns true only in super-hardmode, for a player in the
        /// evil biome and not in the dungeon, with y below Main.rockLayer and above the bottom 200
        /// rows, and then only on a 1-in-1500 roll.
        /// </summary>
        public bool SpawnNPC(int x, int y, int playerID)
        {
            // Outside super-hardmode the NPC never spawns naturally, whatever the other conditions
            // are.
            if (ModWorld.superHardmode)
            {

                //Spawn at: Evil biome, depth, not dungeon, rand spawn
                if (Main.player[playerID].zoneEvil && y > Main.rockLayer && y < Main.maxTilesY - 200 && !Main.player[playerID].zoneDungeon && Main.rand.Next(1500) == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion
        #region Damage Player
        
        /// <summary>
        /// The damage value is passed by reference but left unchanged. The only effect of a contact
        /// hit is the chance to add buffs.
        /// </summary>
        public void DamagePlayer(Player player, ref int damage)
        {

            // 50% chance. When it hits, buffs 13 and 33 are both added for 3600 ticks, which is 60
            // seconds at 60 ticks per second.
            if (Main.rand.Next(2) == 0)
            {
                player.AddBuff(13, 3600, false);
                player.AddBuff(33, 3600, false);
            }
        }
        #endregion
        #region AI
        /// <summary>
        /// One tick of behaviour, in this order: detect turning, finish any teleport from the last
        /// tick, update the stuck count, retarget or wander, apply enrage, accelerate, (shoot),
        /// (cast spells), check the ground and jump, teleport if stuck, then (drown). Later steps
        /// read values that earlier steps changed in the same tick, so reordering changes the
        /// behaviour.
        /// </summary>
        public void AI()
        {
            // These locals are fixed settings for a general walker routine. Flipping a flag turns
            // on the matching branch further down.
            bool shootsProjectiles = false;
            bool opensDoors = false;
            bool castsSpells = false;
            bool canTeleport = true;
            // A count of 20 ticks without progress counts as stuck, which is about a third of a
            // second.
            int stuckThreshold = 20;
            int stuckResetLimit = 10 * stuckThreshold;
            bool fleesInDaylight = false;
            bool givesUpOnDoors = false;
            int idleSound = 0;
            int idleSoundChance = 1000;
            // Speeds are in pixels per tick. acceleration is added each tick toward the facing
            // side, up to topSpeed.
            float acceleration = (float)0.08;
            float topSpeed = (float)2.8;
            // Above topSpeed on the ground, velocity is multiplied by 1 - 0.2 = 0.8 each tick. For
            // example, 4.0 becomes 3.2.
            float braking = (float)0.2;
            double unstuckSpeed = (double)0.9;
            // Enrage starts when life drops below 40% of lifeMax. For example, with lifeMax 1000
            // it starts at life 399.
            float enrageLifeFraction = (float)0.4;
            float enragedAcceleration = (float)0.14;
            float enragedTopSpeed = (float)3.9;
            bool checksFarAhead = false;
            bool jumpsOverGaps = true;
            bool lunges = false;
            float lungeMinSpeed = (float)1;
            float lungeRangeX = (float)100;
            float lungeRangeY = (float)50;
            float lungeJumpSpeed = (float)4;
            float lungeMaxSpeed = (float)3;
            int shotCooldown = 70;
            int shotDamage = 35;
            // The projectile id is looked up by name on every call, before any flag is checked.
            int shotType = Config.projectileID["Enemy Spell Meteor"];
            float shotSpeed = (float)11;
            float doorHitStrength = (float)2;
            bool breaksDoors = false;
            bool hopsWhenStopped = false;
            bool floatsInLava = false;
            bool canDrown = false;
            // Set only while on the ground and moving against the facing direction, which means
            // the NPC has just turned. It feeds the stuck count and a small speed damping.
            bool turningAround = false;
            if (npc.velocity.Y == 0)
            {
                if (npc.velocity.X > 0 && npc.direction < 0 || npc.velocity.X < 0 && npc.direction > 0)
                {
                    turningAround = true;
                }
            }

            // When standing still on the ground, this gives a hop of 8 upward and 2 toward the
            // facing side.
            if (hopsWhenStopped)
            {
                if ((npc.velocity.Y == 0f) && (npc.velocity.X == 0) && npc.direction < 0)
                {
                   npc.velocity.Y -= 8;
                   npc.velocity.X -= 2;
                }
                else if ((npc.velocity.Y == 0f) && (npc.velocity.X == 0) && npc.direction > 0)
                {
                   npc.velocity.Y -= 8;
                   npc.velocity.X += 2;
                }
            }



            //Like a true lava slime
            if (floatsInLava)
            {
                // While touching lava, upward speed is added each tick so the NPC bobs to the
                // surface.
                if (npc.lavaWet)
                {
                    npc.velocity.Y -= 2;
                }
            }

            Vector2 center;
            float dirX;
            float dirY;
            float length;
            int i;
            int dustIndex;
            int j;
            int dustIndex2;
            // ai[3] is -120 only on the tick after the teleport below moved the NPC. Zeroing ai[3]
            // here restarts the stuck count.
            if (canTeleport & npc.ai[3] == -120)
            {
                npc.velocity *= 0; npc.ai[3] = 0;

                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                // oldPos[2] is an older recorded position, used here as the spot the NPC left.
                // dirX and dirY point from the new centre back toward it.
                dirX = npc.oldPos[2].X + npc.width * 0.5f - center.X;
                dirY = npc.oldPos[2].Y + npc.height * 0.5f - center.Y;
                length = (float)Math.Sqrt(dirX * dirX + dirY * dirY);
                // Scales the direction to length 2. For example, an offset of (300, 400) has
                // length 500, giving a factor of 0.004 and a velocity of (1.2, 1.6).
                length = 2f / length;
                dirX *= length;
                dirY *= length;
                // Twenty dust particles at the new spot drift toward the old one, and the loop
                // below sends twenty from the old spot the opposite way, so the two streams meet.
                // Gravity is off and horizontal speed is doubled.
                for (i = 0; i < 20; ++i)
                {
                    dustIndex = Dust.NewDust(npc.position, npc.width, npc.height, 71, dirX, dirY, 200, default(Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X = dust.velocity.X * 2f;
                }
                for (j = 0; j < 20; ++j)
                { 
                     dustIndex2 = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -dirX, -dirY, 200, default(Color), 2f);
                    Main.dust[dustIndex2].noGravity = true;
                    Dust dust = Main.dust[dustIndex2];
                    dust.velocity.X = dust.velocity.X * 2f;
                }

            }

            // shootsProjectiles is the local constant false, so this block runs every tick. The
            // ai[2] test only matters if shootsProjectiles is set to true.
            if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                // ai[3] counts ticks spent stuck. It grows while the NPC has not moved sideways or
                // is sliding against its own facing. Once it reaches stuckThreshold it keeps
                // growing, so the teleport below can trigger.
                if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= stuckThreshold || turningAround)
                {
                    npc.ai[3] += 1f;
                }
                else
                {
                    // ai[3] only drops when the NPC moves faster than unstuckSpeed (0.9) and the
                    // count is still positive, so a slow crawl neither raises nor lowers it.
                    if ((double)Math.Abs(npc.velocity.X) > unstuckSpeed && npc.ai[3] > 0f)
                    {
                        npc.ai[3] -= 1f;
                    }
                }
                // A hit, or a count above stuckResetLimit (10 × 20 = 200), resets the stuck count.
                // This caps how long the NPC stays in the stuck state when the teleport keeps
                // failing.
                if (npc.justHit || npc.ai[3] > (float)stuckResetLimit)
                {
                    npc.ai[3] = 0f;
                }
                // Syncs to clients once, on the exact tick the count reaches stuckThreshold.
                if (npc.ai[3] == (float)stuckThreshold)
                {
                    npc.netUpdate = true;
                }
            }
            // With fleesInDaylight false, only the stuck count decides this branch. Below 20 the
            // NPC keeps retargeting the closest player. At 20 or more it stops retargeting and
            // wanders instead, so the teleport can pick a spot near the last target.
            if ((!fleesInDaylight || !Main.dayTime || (double)npc.position.Y > Main.worldSurface * 16.0) && npc.ai[3] < (float)stuckThreshold)
            {
                if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
                {
                    Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
                }
                // With canDrown set, a wet NPC stops retargeting here, and the drowning code at
                // the end handles targeting instead.
                if (!canDrown)
                {
                    npc.TargetClosest(true);
                }
                else if (!npc.wet)
                {
                    npc.TargetClosest(true);
                }
            }
            else if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                // fleesInDaylight is false, so this daytime despawn never fires as configured.
                if (fleesInDaylight && Main.dayTime && npc.position.Y / 16f < Main.worldSurface && npc.timeLeft > 10)
                {
                    npc.timeLeft = 10;
                }
    

                // Wander turn. The first grounded tick with no movement sets ai[0] to 1, and a
                // second one in a row reverses the facing and clears it. Any sideways speed clears
                // ai[0], so the NPC turns only after two motionless ticks.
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
                // Direction 0 would stop acceleration, since acceleration is multiplied by
                // direction, so it defaults to facing right.
                if (npc.direction == 0)
                {
                    npc.direction = 1;
                }
            }
            bool enraged = false;
            if (enrageLifeFraction > 0f && (float)npc.life < (float)npc.lifeMax * enrageLifeFraction)
            {
                enraged = true;
            }
            // Enraged speeds replace the normal ones for this tick only. The check is repeated
            // every call, so healing back above 40% restores normal speed.
            if (enraged)
            {
                acceleration = enragedAcceleration;
                topSpeed = enragedTopSpeed;
            }

            // Because shootsProjectiles is false, the first clause is always true, so the confused
            // test never blocks movement.
            if (!shootsProjectiles || npc.ai[2] <= 0f && !npc.confused)
            {

                // Over the cap, the NPC brakes only while on the ground. In the air it keeps its
                // speed, so jumps and knockback carry further.
                if ((double)Math.Abs(npc.velocity.X) > topSpeed)
                {
                    if (npc.velocity.Y == 0f)
                    {
                        npc.velocity *= 1f - braking;
                    }
                }
                else if (npc.velocity.X < topSpeed && npc.direction == 1 || npc.velocity.X > -topSpeed && npc.direction == -1)
                {
                    if (canTeleport)
                    {
                        // A 1% damping while turning slightly slows the reversal, before
                        // acceleration is added.
                        if (turningAround)
                        {
                            npc.velocity.X *= 0.99f;
                        }
                    }
                    npc.velocity.X += (float)npc.direction * acceleration;
                    // Clamps speed along the facing to topSpeed, so acceleration can never
                    // overshoot the cap.
                    if ((float)npc.direction * npc.velocity.X > topSpeed)
                    {
                        npc.velocity.X = (float)npc.direction * topSpeed;
                    }
                }
            }
            Vector2 shotOrigin;
            float shotX;
            float shotDist;
            float shotY;
            Vector2 aimOrigin;
            float aimX;
            float aimDist;
            float aimY;
            float aimSpeed;
            // shootsProjectiles is false, so this whole spell-casting block is inactive as
            // configured. ai[1] is the cast timer and ai[2] is the aim-direction pose.
            if (shootsProjectiles)
            {
                if (npc.confused)
                {
                    npc.ai[2] = 0f;
                }
                else
                {
                    // ai[1] counts down to 0 once per tick.
                    if (npc.ai[1] > 0f)
                    {
                        npc.ai[1] -= 1f;
                    }
                    // A hit cancels the aiming pose and sets the timer to 30, so no new cast can
                    // start for 30 ticks.
                    if (npc.justHit)
                    {
                        npc.ai[1] = 30f;
                        npc.ai[2] = 0f;
                    }
                    if (npc.ai[2] > 0f)
                    {
                        npc.TargetClosest(true);
                        // The shot fires when the timer passes half the cooldown, which is 35 of
                        // 70.
                        if (npc.ai[1] == (float)(shotCooldown / 2))
                        {
                            shotOrigin = new Vector2(npc.position.X + ((float)npc.width * 0.5f), npc.position.Y + ((float)npc.height * 0.5f));
                            shotX = (float)Main.player[npc.target].position.X + ((float)Main.player[npc.target].width * 0.5f) - shotOrigin.X;
                            // The aim point is raised by 10% of the horizontal distance, so the
                            // shot arcs over distant targets. Each axis then gets a random offset
                            // of -40 to 40 pixels.
                            shotDist =  Math.Abs(shotX) * 0.1f;
                            shotY = (float)Main.player[npc.target].position.Y + ((float)Main.player[npc.target].height * 0.5f) - shotOrigin.Y - shotDist;
                            shotX += (float)Main.rand.Next(-40, 41);
                            shotY += (float)Main.rand.Next(-40, 41);
                            
                            shotDist =  (float)Math.Sqrt((double)(shotX * shotX + shotY * shotY));

                            npc.netUpdate = true;
                            // Scales the aim vector to length shotSpeed (11), which sets the
                            // projectile speed. The spawn point is pushed one velocity step ahead
                            // of the centre.
                            shotDist = shotSpeed / shotDist;
                            shotX *= shotDist;
                            shotY *= shotDist;
                            shotOrigin.X += shotX;
                            shotOrigin.Y += shotY;
                            // Projectiles are created only when this is not a multiplayer client
                            // (netMode 1), so clients don't spawn copies.
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(shotOrigin.X, shotOrigin.Y, shotX, shotY, shotType, shotDamage, 0f, Main.myPlayer);
                            }
                            // The pose follows the shot's main direction. If the vertical part is
                            // more than twice the horizontal, the pose is 1 for down or 5 for up.
                            // If the horizontal part is more than twice the vertical, it is 3.
                            // Otherwise it is 2 for diagonal down or 4 for diagonal up. For
                            // example, (3, 8) gives 1, because 8 > 6.
                            if ( Math.Abs(shotY) > Math.Abs(shotX) * 2f)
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
                            else if ( Math.Abs(shotX) > Math.Abs(shotY) * 2f)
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
                        // Leaving the ground or running out the timer ends the cast. While aiming
                        // on the ground, the NPC slows by 10% per tick and faces its target.
                        if (npc.velocity.Y != 0f || npc.ai[1] <= 0f)
                        {
                            npc.ai[2] = 0f;
                            npc.ai[1] = 0f;
                        }
                        else
                        {
                            npc.velocity.X *= 0.9f;

                            npc.spriteDirection = npc.direction;
                        }
                    }
                    // A new cast needs all of these: no active pose, standing on the ground, timer
                    // at 0, a living target, and a clear line to it.
                    if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                    {
                        // aimSpeed only scales the vector used to choose the pose. No projectile
                        // is created at this step.
                        aimSpeed = 10f;
                        aimOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height * 0.5f);
                        aimX = (float)Main.player[npc.target].position.X + ((float)Main.player[npc.target].width * 0.5f) - aimOrigin.X;
                        aimDist =  Math.Abs(aimX) * 0.1f;
                        aimY = (float)Main.player[npc.target].position.Y + ((float)Main.player[npc.target].height * 0.5f) - aimOrigin.Y - aimDist;
                        aimX += (float)Main.rand.Next(-40, 41);
                        aimY += (float)Main.rand.Next(-40, 41);
                     
                        aimDist =  (float)Math.Sqrt((double)(aimX * aimX + aimY * aimY));
                        // A cast only starts within 700 px of the target. ai[1] is set to
                        // shotCooldown, so the shot lands 35 ticks later.
                        if (aimDist < 700f)
                        {
                            npc.netUpdate = true;
                            npc.velocity.X *= 0.5f;
                            aimDist = aimSpeed / aimDist;
                            aimX *= aimDist;
                            aimY *= aimDist;
                            npc.ai[2] = 3f;
                            npc.ai[1] = (float)shotCooldown;
                            if ( Math.Abs(aimY) > Math.Abs(aimX) * 2f)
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
                            else if ( Math.Abs(aimX) > Math.Abs(aimY) * 2f)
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
            float healSpeed;
            Vector2 healOrigin;
            float healX;
            float healY;
            float healDist;
            int healDamage;
            int healType;
            int healProj;
            float drainSpeed;
            Vector2 drainOrigin;
            float drainX;
            float drainY;
            float drainDist;
            int drainDamage;
            int drainType;
            int drainProj;
            float strikeSpeed;
            Vector2 strikeOrigin;
            float strikeX;
            float strikeY;
            float strikeDist;
            int strikeDamage;
            int strikeType;
            int strikeProj;
            // castsSpells is false, so this spellcaster branch is inactive as configured.
            if (castsSpells && Main.netMode != 1 && !Main.player[npc.target].dead)
            {
                // Being hit clears ai[2], the aiming pose.
                if (npc.justHit)
                {
                    npc.ai[2] = 0f;
                }
                // For example, at scale 1 the charge grows by 0.2 to 0.4 per tick, so going from 1
                // to 10 takes about 23 to 45 ticks.
                customAi1 += (float)Main.rand.Next(2, 5) * 0.1f * npc.scale;
                if (customAi1 >= 10f)
                {
                    npc.TargetClosest(true);
                    // A 1-in-250 roll per charged tick spawns a copy at the centre, until 17
                    // copies exist. It also sets ai[0] to a random value from -59 to 20.
                    if (customspawn1 < 17f && Main.rand.Next(250) == 1)
                    {
                        NPC.NewNPC((int)npc.position.X + npc.width / 2, (int)npc.position.Y + npc.height / 2, "Hydris Elemental", 0);
                        npc.ai[0] = (float)(20 - Main.rand.Next(80));
                        customspawn1 += 1f;
                    }
                    // A 1-in-45 roll heals 10 life, capped at lifeMax. The projectile it creates
                    // at the centre has zero damage, zero velocity and timeLeft 0, so it serves
                    // only as a visual effect.
                    if (Main.rand.Next(45) == 1)
                    {
                        npc.ai[3] = 1f;
                        npc.life += 10;
                        if (npc.life > npc.lifeMax)
                        {
                            npc.life = npc.lifeMax;
                        }
                        healSpeed = 8f;
                        healOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height / 2);
                        healX = 0f;
                        healY = 0f;
                        healDist =  (float)Math.Sqrt((double)(healX * healX + healY * healY));
                        healDist = healSpeed / healDist;
                        healX *= 0;
                        healY *= 0;
                        healDamage = 0;
                        healType = Config.projectileID["Enemy Spell Effect Healing"];
                        healProj = Projectile.NewProjectile(healOrigin.X, healOrigin.Y, healX, healY, healType, healDamage, 0f, Main.myPlayer);
                        Main.projectile[healProj].timeLeft = 0;
                        Main.projectile[healProj].aiStyle = 1;
                        Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                        customAi1 = 1f;
                        npc.netUpdate = true;
                    }
                    // With a clear line to the target, a 1-in-50 roll takes 10 from the target's
                    // statLife directly, skipping the normal damage path. It shows the same effect
                    // projectile and sound as the heal.
                    if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height) && Main.rand.Next(50) == 1)
                    {
                        npc.ai[3] = 1f;
                        Main.player[npc.target].statLife -= 10;
                        if (npc.life > npc.lifeMax)
                        {
                            npc.life = npc.lifeMax;
                        }
                        drainSpeed = 8f;
                        drainOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height / 2);
                        drainX = 0f;
                        drainY = 0f;
                        drainDist =  (float)Math.Sqrt((double)(drainX * drainX + drainY * drainY));
                        drainDist = drainSpeed / drainDist;
                        drainX *= 0;
                        drainY *= 0;
                        drainDamage =  0;
                        drainType = Config.projectileID["Enemy Spell Effect Healing"];
                        drainProj = Projectile.NewProjectile(drainOrigin.X, drainOrigin.Y, drainX, drainY, drainType, drainDamage, 0f, Main.myPlayer);
                        Main.projectile[drainProj].timeLeft = 0;
                        Main.projectile[drainProj].aiStyle = 1;
                        Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                        customAi1 = 1f;
                        npc.netUpdate = true;
                    }
                    // A 1-in-100 roll aims at the target's centre with a random offset of -20 to
                    // 20 pixels. It fires only if the target is on the side the NPC is moving
                    // toward. netUpdate is set either way, but the charge resets only when a shot
                    // fires.
                    if (Main.rand.Next(100) == 1)
                    {
                        strikeSpeed = 8f;
                        strikeOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height / 2);
                        strikeX = Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f - strikeOrigin.X + (float)Main.rand.Next(-20, 21);
                        strikeY = Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f - strikeOrigin.Y + (float)Main.rand.Next(-20, 21);
                        if (strikeX < 0f && npc.velocity.X < 0f || strikeX > 0f && npc.velocity.X > 0f)
                        {
                            // Scales the aim to speed 8. For example, an offset of (300, 400) has
                            // length 500, giving a factor of 0.016 and a velocity of (4.8, 6.4).
                            strikeDist =  (float)Math.Sqrt((double)(strikeX * strikeX + strikeY * strikeY));
                            strikeDist = strikeSpeed / strikeDist;
                            strikeX *= strikeDist;
                            strikeY *= strikeDist;
                            strikeDamage = 110;
                            strikeType = Config.projectileID["Enemy Spell Sudden Death Strike"];
                            strikeProj = Projectile.NewProjectile(strikeOrigin.X, strikeOrigin.Y, strikeX, strikeY, strikeType, strikeDamage, 0f, Main.myPlayer);
                            // The strike gets a short life of 8 ticks and aiStyle 23, set right
                            // after it is created.
                            Main.projectile[strikeProj].timeLeft = 8;
                            Main.projectile[strikeProj].aiStyle = 23;
                            Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                            customAi1 = 1f;
                        }
                        npc.netUpdate = true;
                    }
                }
            }
            bool onGround = false;
            // Ground check, done only when there is no vertical speed. It scans the tile row 8 px
            // below the feet across the NPC's width, and one active solid tile is enough.
            if (npc.velocity.Y == 0f)
            {
                // Tile coordinates are pixels / 16. For example, position.Y 320 and height 40 give
                // (320 + 40 + 8) / 16 = 23.
                int groundY = (int)(npc.position.Y + (float)npc.height + 8f) / 16;
                int leftX = (int)npc.position.X / 16;
                int rightX = (int)(npc.position.X + (float)npc.width) / 16;
                for (int tileX = leftX; tileX <= rightX; tileX++)
                {
                    if (Main.tile[tileX, groundY] == null)
                    {
                        // An unloaded tile under the NPC ends AI for this tick, so the jump,
                        // teleport and drowning steps are skipped too.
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
                // The probe column is 15 px ahead of the centre, and the probe row is 15 px above
                // the feet. For example, X 100, width 20, facing right gives (100 + 10 + 15) / 16
                // = tile 7.
                int frontX = (int)((npc.position.X + (float)(npc.width / 2) + (float)(15 * npc.direction)) / 16f);
                int frontY = (int)((npc.position.Y + (float)npc.height - 15f) / 16f);
                if (checksFarAhead)
                {
                    // Looks further ahead: half the width plus 16 px past the centre.
                    frontX = (int)((npc.position.X + (float)(npc.width / 2) + (float)((npc.width / 2 + 16) * npc.direction)) / 16f);
                }
                // Fills empty entries in the probed cells with fresh tiles, so the .active and
                // .type reads below do not hit null.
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
                if (Main.tile[frontX + (int)npc.direction, frontY - 1] == null)
                {
                    Main.tile[frontX + (int)npc.direction, frontY - 1] = new Tile();
                }
                if (Main.tile[frontX + (int)npc.direction, frontY + 1] == null)
                {
                    Main.tile[frontX + (int)npc.direction, frontY + 1] = new Tile();
                }
                // Tile type 10 is tested as the closed door. opensDoors is false, so this
                // door-bashing branch never runs as configured.
                if (Main.tile[frontX, frontY - 1].active && Main.tile[frontX, frontY - 1].type == 10 && opensDoors != false)
                {
                    // ai[2] counts ticks spent at the door, and ai[3] is cleared so bashing a door
                    // never counts as being stuck.
                    npc.ai[2] += 1f;
                    npc.ai[3] = 0f;
                    // The bash lands every 60 ticks and each one adds doorHitStrength (2) to ai[1].
                    // The door gives way at 10, so after 5 hits or about 300 ticks.
                    if (npc.ai[2] >= 60f)
                    {
                        // Outside a blood moon, with givesUpOnDoors set, ai[1] is reset before
                        // each hit, so it stays at 2 and the door never gives way.
                        if (!Main.bloodMoon)
                        {
                            if (givesUpOnDoors )
                            {
                                npc.ai[1] = 0f;
                            }
                        }
                        // Each hit knocks the NPC back 0.5 px per tick away from the door.
                        npc.velocity.X = 0.5f * (float)(-(float)npc.direction);
                        npc.ai[1] += doorHitStrength;
                        npc.ai[2] = 0f;
                        bool doorBroken = false;
                        if (npc.ai[1] >= 10f)
                        {
                            doorBroken = true;
                            npc.ai[1] = 10f;
                        }
                        // The first KillTile with fail=true only plays the hit effect. The second
                        // one, in the breaksDoors case, actually removes the tile.
                        WorldGen.KillTile(frontX, frontY - 1, true, false, false);
                        if (doorBroken && Main.netMode != 1)
                        {
                            if (breaksDoors)
                            {
                                WorldGen.KillTile(frontX, frontY - 1, false, false, false);
                                // When running as the server (netMode 2), clients are told about
                                // the removed tile.
                                if (Main.netMode == 2)
                                {
                                    NetMessage.SendData(17, -1, -1, "", 0, (float)frontX, (float)(frontY - 1), 0f);
                                }
                            }
                            else
                            {
                                // When opening the door fails, the NPC is marked stuck (ai[3] =
                                // 20) and stopped, which hands control to the teleport step.
                                bool doorOpened = WorldGen.OpenDoor(frontX, frontY, (int)npc.direction);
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
                                        NetMessage.SendData(19, -1, -1, "", 0, (float)frontX, (float)frontY, (float)npc.direction);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Climbing only runs while moving the way the sprite faces. The jump is
                    // stronger the higher the blocking wall: a solid tile at row frontY-3 gives
                    // -8, at frontY-2 gives -7, at frontY-1 gives -6, and at frontY alone gives
                    // -5. Higher rows are checked first, so the tallest obstacle decides.
                    if (npc.velocity.X < 0f && npc.spriteDirection == -1 || npc.velocity.X > 0f && npc.spriteDirection == 1)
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
                            else
                            {
                                if (Main.tile[frontX, frontY].active && Main.tileSolid[(int)Main.tile[frontX, frontY].type])
                                {
                                    npc.velocity.Y = -5f;
                                    npc.netUpdate = true;
                                }
                                else
                                {
                                    // Gap jump: when directionY is negative and both the tile
                                    // below the probe and the one beyond it are empty or not
                                    // solid, the NPC jumps at -8 and speeds up sideways by 50%.
                                    if (npc.directionY < 0 && jumpsOverGaps
                                        && (!Main.tile[frontX, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX, frontY + 1].type])
                                        && (!Main.tile[frontX + (int)npc.direction, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX + (int)npc.direction, frontY + 1].type]))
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
                    // lunges is false, so this close-range lunge never runs as configured.
                    if (lunges && npc.velocity.Y == 0f && Math.Abs(npc.position.X + (float)(npc.width / 2) - ((float)Main.player[npc.target].position.X + (float)(Main.player[npc.target].width / 2))) < lungeRangeX && Math.Abs(npc.position.Y + (float)(npc.height / 2) - ((float)Main.player[npc.target].position.Y + (float)(Main.player[npc.target].height / 2))) < lungeRangeY)
                    {
                        // A lunge needs at least 1 px/tick of speed toward the facing side. It
                        // doubles that speed and caps it at 3, then jumps at 4. For example, 1.2
                        // becomes 2.4, and 2.0 becomes 4, which is capped to 3.
                        if ((float)npc.direction > 0 && npc.velocity.X >= lungeMinSpeed || (float)npc.direction < 0 && npc.velocity.X <= -lungeMinSpeed)
                        {
                            npc.velocity.X = npc.velocity.X * 2f;
                            if (npc.velocity.X > lungeMaxSpeed)
                            {
                                npc.velocity.X = lungeMaxSpeed;
                            }
                            else
                            {
                                if (npc.velocity.X < -lungeMaxSpeed)
                                {
                                    npc.velocity.X = -lungeMaxSpeed;
                                }
                            }
                            npc.velocity.Y = -lungeJumpSpeed;
                            npc.netUpdate = true;
                        }
                    }
                    // velocity.Y was 0 when the ground check ran, so a negative value here comes
                    // from a jump set this tick, and that jump gets 10% more height. For example,
                    // -8 becomes -8.8.
                    if (canTeleport && (double)npc.velocity.Y < 0.0)
                    {
                        npc.velocity.Y = npc.velocity.Y * 1.1f;
                    }
                }
            }
            else
            {
                // In the air, the door counters are cleared so a bash doesn't carry over between
                // landings.
                if (opensDoors)
                {
                    npc.ai[1] = 0f;
                    npc.ai[2] = 0f;
                }
            }
            // Teleporting happens only when this is not a multiplayer client. The new position
            // reaches clients through netUpdate.
            if (Main.netMode != 1)
            {
                if (canTeleport && npc.ai[3] >= stuckThreshold)
                {
                    int targetTileX = (int)(Main.player[npc.target].position.X / 16f);
                    int targetTileY = (int)(Main.player[npc.target].position.Y / 16f);
                    int npcTileX = (int)(npc.position.X / 16f);
                    int npcTileY = (int)(npc.position.Y / 16f);
                    int range = 20;
                    int attempts = 0;
                    bool teleported = false;
                    // If the summed horizontal and vertical distance to the target is over 2000
                    // px, the search is skipped entirely. The NPC stays put, and ai[3] keeps
                    // climbing until the reset at 200.
                    if ((double)( Math.Abs(npc.position.X - Main.player[npc.target].position.X) + Math.Abs(npc.position.Y - Main.player[npc.target].position.Y)) > 2000.0)
                    {
                        attempts = 100;
                        teleported = true;
                    }
                    // Up to 100 attempts. Each one picks a random column and starting row from
                    // targetTile - 20 up to targetTile + 19, since the upper bound is exclusive,
                    // then scans down that column toward targetTileY + 19.
                    while (!teleported && attempts < 100)
                    {
                        attempts++;
                        int tryX = Main.rand.Next(targetTileX - range, targetTileX + range);
                        int tryStartY = Main.rand.Next(targetTileY - range, targetTileY + range);
                        for (int tryY = tryStartY; tryY < targetTileY + range; tryY++)
                        {
                            // A spot must be more than 6 tiles from the target on at least one
                            // axis, and not in the 3×3 tiles around the NPC's current tile. This
                            // keeps the NPC from landing on the player or back where it started.
                            if (tryY < targetTileY - 6 || tryY > targetTileY + 6 || tryX < targetTileX - 6 || tryX > targetTileX + 6)
                            {
                                if (tryY < npcTileY - 1 || tryY > npcTileY + 1 || tryX < npcTileX - 1 || tryX > npcTileX + 1)
                                {
                                    if (Main.tile[tryX, tryY].active)
                                    {
                                        bool canStand = true;
                                        bool requireWall = false;
                                        // requireWall is false, so only lava directly above the
                                        // tile blocks the spot here.
                                        if (requireWall && Main.tile[tryX, tryY - 1].wall == 0)
                                        {
                                            canStand = false;
                                        }
                                        else
                                        {
                                            if (Main.tile[tryX, tryY - 1].lava)
                                            {
                                                canStand = false;
                                            }
                                        }
                                        // The tile must be solid, with a clear 3-wide, 4-tall
                                        // space above it for the NPC to stand in.
                                        if (canStand && Main.tileSolid[(int)Main.tile[tryX, tryY].type] && !Collision.SolidTiles(tryX - 1, tryX + 1, tryY - 4, tryY - 1))
                                        {
                                            // The NPC is placed centred on the tile, feet on its
                                            // top edge, and the scan stops here.
                                            npc.position.X = (float)(tryX * 16 - npc.width / 2);
                                            npc.position.Y = (float)(tryY * 16 - npc.height);
                                            npc.netUpdate = true;
                                            // -120 tells the next tick to play the arrival sound
                                            // and dust and clear the count. Because it is below
                                            // 20, normal targeting resumes right away.
                                            npc.ai[3] = -120f;
                                            teleported = true;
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
                // Out of water the NPC retargets and its drowning budget is refilled.
                if (!npc.wet)
                {
                    npc.TargetClosest(true);
                    drownTimer = drownTimerMax;
                }
                if (npc.wet)
                {
                    drownTimer -= 1;
                }
                if (npc.wet && drownTimer > drowningRisk)
                {
                    npc.TargetClosest(true);
                }
                // Past the risk point the NPC drops its target, shortens its despawn timer to 10
                // ticks, and heads up. It faces whichever way it is already moving sideways.
                if (npc.wet && drownTimer <= drowningRisk)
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
                // Once the budget is spent, the NPC loses 1 life per tick. At 0 life it plays the
                // death sound, drops loot through the NPC's own NPCLoot, and syncs.
                if (drownTimer <= 0)
                {
                    npc.life -= 1;
                    if (npc.life <= 0)
                    {
                        Main.PlaySound(4, (int)npc.position.X, (int)npc.position.Y, 1);
                        npc.NPCLoot();
                        npc.netUpdate = true;
                    }
                }
            }
        }
        #endregion

        #region NPCLoot
        /// <summary>
        /// Creates nine dust particles of type 4 at the NPC's bounds on death, with scales from 1
        /// to 3 and a small drift down and to the right. No items are dropped here.
        /// </summary>
        public void NPCLoot()
        {

            Dust.NewDust(this.npc.position, this.npc.width, this.npc.height, 4, 0.3f, 0.3f, 200, new Color(), 1f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, new Color(), 2f);
            Dust.NewDust(this.npc.position, this.npc.width, this.npc.height, 4, 0.2f, 0.2f, 200, new Color(), 2f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, new Color(), 3f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, new Color(), 2f);
            Dust.NewDust(this.npc.position, this.npc.width, this.npc.height, 4, 0.2f, 0.2f, 200, new Color(), 2f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, new Color(), 2f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, new Color(), 2f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, new Color(), 2f);
        }
        #endregion
        #endregion
    }
}
