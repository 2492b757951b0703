/*
 * Runs one custom NPC through a wrapped NPC instance: a spawn test, a debuff applied when it hits
 * a player, a per-tick AI routine and a dust-only death effect. AI reads a block of local tuning
 * flags at its top, then walks, rests, shoots or casts, jumps obstacles, handles doors, teleports
 * near its target when stuck and drowns, each section gated by those flags. The four npc.ai slots
 * are shared across sections: ai[3] is the stuck counter and also a -120 marker after a teleport,
 * ai[1] and ai[2] hold shot or door state, and ai[0] drives direction flips and is set by a
 * summon. The fields customAi1, customspawn1 and the drown timers carry state between ticks that
 * the NPC's own slots do not hold.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    /// <summary>
    /// Wraps an NPC so this behavior can drive it; every member except SpawnNPC reads or writes the
    /// wrapped npc.
    /// </summary>
    public class Corrupted_Elemental_NPC
    {
        /// <summary>
        /// The wrapped NPC. Only the constructor that takes an NPC sets it, so AI and NPCLoot need
        /// that constructor or a later assignment first.
        /// </summary>
        public NPC npc;
        /// <summary>
        /// Spell charge. It grows every tick in the casting section and is dropped back to 1 after
        /// a heal, a drain or a fired strike, so a new charge starts at 1 rather than 0.
        /// </summary>
        private float customAi1 = 0;
        /// <summary>
        /// Counts NPCs summoned by this instance; summoning stops once it reaches 17.
        /// </summary>
        private float customspawn1 = 0;
        /// <summary>
        /// Value the drown timer is reset to on every dry tick.
        /// </summary>
        private int drownTimerMax = 2000;
        /// <summary>
        /// Counts down once per wet tick. With the defaults, 800 wet ticks (2000 - 1200) pass
        /// before the NPC tries to flee the water, and 2000 wet ticks pass before it starts losing
        /// life.
        /// </summary>
        private int drownTimer = 2000;
        /// <summary>
        /// Threshold under which the drown timer makes the NPC stop chasing and head out of the
        /// water.
        /// </summary>
        private int drowningRisk = 1200;

        //Empty Constructor
        public Corrupted_Elemental_NPC()
        {
        }

        /// <summary>
        /// Binds this behavior to the NPC it will control.
        /// </summary>
        public Corrupted_Elemental_NPC(NPC npc)
        {
            this.npc = npc;
        }

        /// <summary>
        /// Returns true only in super hardmode, for a player in an evil zone and not in the
        /// dungeon, with the tile row y below the rock layer and more than 200 rows above the world
        /// bottom, and then only on a 1 in 8 roll. playerID must be a valid index into Main.player.
        /// </summary>
        public bool SpawnNPC(int x, int y, int playerID)
        {
            if (ModWorld.superHardmode)
            {
                if (Main.player[playerID].zoneEvil && y > Main.rockLayer && y < Main.maxTilesY - 200 && Main.player[playerID].zoneDungeon == false && Main.rand.Next(8) == 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Applies buff IDs 13 and 33 to the player, each for 3600 ticks; the damage amount and the
        /// NPC are not read.
        /// </summary>
        private void DealtPlayer(Player player, double damage, NPC npc)
        {
            player.AddBuff(13, 3600, false);
            player.AddBuff(33, 3600, false);
        }

        /// <summary>
        /// Runs once per update tick. The locals set first are tuning values, so flipping a flag
        /// here switches a whole section below on or off. Most later sections read ai slots written
        /// by earlier ones in the same tick.
        /// </summary>
        public void AI()
        {
            //Booleans
            bool shootsProjectiles = false;
            bool opensDoors = false;
            bool castsSpells = false; //spew
            bool canTeleport = true; //Teleport
            // A stuck count of 20 ticks triggers wandering and a teleport attempt; past 200 the
            // count is reset to 0.
            int stuckThreshold = 20;
            int stuckResetLimit = 10 * stuckThreshold;
            bool fleesInDaylight = false;
            bool givesUpOnDoors = false;
            int idleSound = 0;
            int idleSoundChance = 1000;
            float acceleration = 0.08f;
            float topSpeed = 2.8f;
            float braking = 0.2f;
            // The NPC must move faster than this in pixels per tick before the stuck count starts
            // to fall.
            double unstuckSpeed = 0.9;
            // Enraged below 20% of max life. With lifeMax 1000, that is life under 200, when
            // acceleration rises to 0.14 and top speed to 3.6.
            float enrageLifeFraction = 0.2f;
            float enragedAcceleration = 0.14f;
            float enragedTopSpeed = 3.6f;
            bool checksFarAhead = false;
            bool jumpsOverGaps = true;
            bool lunges = false;
            float lungeMinSpeed = 1f;
            float lungeRangeX = 100f;
            float lungeRangeY = 50f;
            float lungeJumpSpeed = 4f;
            float lungeMaxSpeed = 3f;
            int shotCooldown = 70;
            int shotDamage = 35;
            // Looked up by name in the projectile table. Only the shooting section uses it.
            int type = Config.projectileID["Enemy Spell Meteor"]; //Fire
            float shotSpeed = 11f;
            float doorHitStrength = 2f;
            bool hopsWhenStopped = false;
            bool breaksDoors = false;
            bool floatsInLava = false;
            bool canDrown = false;
            bool turningAround = false;

            // Turning around means the NPC is on the ground while its velocity points against the
            // way it faces.
            if (this.npc.velocity.Y == 0f)
            {
                if ((this.npc.velocity.X > 0f && this.npc.direction < 0) || (this.npc.velocity.X < 0f && this.npc.direction > 0))
                {
                    turningAround = true;
                }
            }
            // When set, a stopped grounded NPC hops up 8 and 2 sideways in its facing direction.
            if (hopsWhenStopped)
            {
                if (this.npc.velocity.Y == 0f && this.npc.velocity.X == 0f && this.npc.direction < 0)
                {
                    this.npc.velocity.Y -= 8f;
                    this.npc.velocity.X -= 2f;
                }
                else if (this.npc.velocity.Y == 0f && this.npc.velocity.X == 0f && this.npc.direction > 0)
                {
                    this.npc.velocity.Y -= 8f;
                    this.npc.velocity.X += 2f;
                }
            }
            if (floatsInLava && this.npc.lavaWet)
            {
                this.npc.velocity.Y -= 2f;
            }
            // ai[3] is set to -120 only by a successful teleport, so this block runs on the tick
            // after one. It freezes the NPC, clears the marker and draws two dust trails between
            // the new spot and oldPos[2].
            if (canTeleport && this.npc.ai[3] == -120f)
            {
                this.npc.velocity *= 0f;
                this.npc.ai[3] = 0f;
                Main.PlaySound(2, (int)this.npc.position.X, (int)this.npc.position.Y, 8);

                // The dust push is the vector from the current center to the old center, scaled to
                // length 2. If the old spot was 30 px to the left, dustX is -30 * (2 / 30) = -2.
                Vector2 center = new Vector2(this.npc.position.X + this.npc.width * 0.5f, this.npc.position.Y + this.npc.height * 0.5f);
                float dustX = this.npc.oldPos[2].X + this.npc.width * 0.5f - center.X;
                float dustY = this.npc.oldPos[2].Y + this.npc.height * 0.5f - center.Y;
                float dustScale = (float)Math.Sqrt((double)(dustX * dustX + dustY * dustY));
                dustScale = 2f / dustScale;
                dustX *= dustScale;
                dustY *= dustScale;
                // The first 20 dust particles rise at the new spot and drift toward the old one.
                // The next 20 rise at the old spot and drift the other way.
                for (int dustCount = 0; dustCount < 20; dustCount++)
                {
                    int dustIndex = Dust.NewDust(this.npc.position, this.npc.width, this.npc.height, 71, dustX, dustY, 200, default(Microsoft.Xna.Framework.Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust newDust = Main.dust[dustIndex];
                    newDust.velocity.X = newDust.velocity.X * 2f;
                }
                for (int oldDustCount = 0; oldDustCount < 20; oldDustCount++)
                {
                    int oldDustIndex = Dust.NewDust(this.npc.oldPos[2], this.npc.width, this.npc.height, 71, -dustX, -dustY, 200, default(Microsoft.Xna.Framework.Color), 2f);
                    Main.dust[oldDustIndex].noGravity = true;
                    Dust oldDust = Main.dust[oldDustIndex];
                    oldDust.velocity.X = oldDust.velocity.X * 2f;
                }
            }
            // The stuck counter is only updated while no shot is in progress (ai[2] <= 0), so
            // standing still to shoot does not count as stuck.
            if (!shootsProjectiles || this.npc.ai[2] <= 0f)
            {
                // Once the count reaches the threshold it keeps climbing every tick, even if the
                // NPC moves again. It falls only while under the threshold and moving faster than
                // unstuckSpeed.
                if (this.npc.position.X == this.npc.oldPosition.X || this.npc.ai[3] >= (float)stuckThreshold || turningAround)
                {
                    this.npc.ai[3] += 1f;
                }
                else if ((double)Math.Abs(this.npc.velocity.X) > unstuckSpeed && this.npc.ai[3] > 0f)
                {
                    this.npc.ai[3] -= 1f;
                }
                // A hit or passing 200 clears the count, so a stuck NPC that cannot teleport gets
                // a fresh chase after 200 ticks.
                if (this.npc.justHit || this.npc.ai[3] > (float)stuckResetLimit)
                {
                    this.npc.ai[3] = 0f;
                }
                // Sends one network update at the tick the NPC first counts as stuck.
                if (this.npc.ai[3] == (float)stuckThreshold)
                {
                    this.npc.netUpdate = true;
                }
            }
            // Not stuck, and not caught by the daylight rule: retarget the closest player every
            // tick. When canDrown is set, retarget only while dry, since the drowning section
            // picks its own targeting once wet.
            if ((!fleesInDaylight || !Main.dayTime || this.npc.position.Y > Main.worldSurface * 16.0) && this.npc.ai[3] < (float)stuckThreshold)
            {
                if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
                {
                    Main.PlaySound(idleSound, (int)this.npc.position.X, (int)this.npc.position.Y, 1);
                }
                if (!canDrown)
                {
                    this.npc.TargetClosest(true);
                }
                if (canDrown && !this.npc.wet)
                {
                    this.npc.TargetClosest(true);
                }
            }
            else if (!shootsProjectiles || this.npc.ai[2] <= 0f)
            {

                // A fleeing NPC above the surface in daytime gets its despawn timer cut to 10.
                if (fleesInDaylight && Main.dayTime && this.npc.position.Y / 16f < Main.worldSurface && this.npc.timeLeft > 10)
                {
                    this.npc.timeLeft = 10;
                }

                // Stuck wandering: ai[0] is a two-tick toggle. The first tick standing fully still
                // sets it to 1, the next flips direction and clears it, and any horizontal
                // movement clears it again.
                if (this.npc.velocity.X == 0f)
                {
                    if (this.npc.velocity.Y == 0f)
                    {
                        if (this.npc.ai[0] == 0f)
                        {
                            this.npc.ai[0] = 1f;
                        }
                        else
                        {
                            this.npc.direction *= -1;
                            this.npc.spriteDirection = this.npc.direction;
                            this.npc.ai[0] = 0f;
                        }
                    }
                }
                else
                {
                    this.npc.ai[0] = 0f;
                }
                // Keeps direction nonzero so the walking code below always has a sign to
                // accelerate toward.
                if (this.npc.direction == 0)
                {
                    this.npc.direction = 1;
                }
            }
            bool enraged = false;
            if (enrageLifeFraction > 0f && this.npc.life < (float)this.npc.lifeMax * enrageLifeFraction)
            {
                enraged = true;
            }
            if (enraged)
            {
                acceleration = enragedAcceleration;
                topSpeed = enragedTopSpeed;
            }
            // && binds tighter than ||, so this reads as not shooting, or (no shot active and not
            // confused).
            if (!shootsProjectiles || this.npc.ai[2] <= 0f && !this.npc.confused)
            {
                // Over top speed and on the ground, the whole velocity is scaled by 0.8 each tick
                // (braking 0.2). In the air, speed is left alone.
                if (Math.Abs(this.npc.velocity.X) > topSpeed)
                {
                    if (this.npc.velocity.Y == 0f)
                    {
                        this.npc.velocity *= 1f - braking;
                    }
                }
                else if ((double)this.npc.velocity.X < (double)topSpeed && this.npc.direction == 1 || (double)this.npc.velocity.X > (double)(-(double)topSpeed) && this.npc.direction == -1)
                {
                    if (turningAround && canTeleport)
                    {
                        // While turning, the old velocity is first damped by 1%, which slightly
                        // speeds up the reversal.
                        this.npc.velocity.X = this.npc.velocity.X * 0.99f;
                    }
                    this.npc.velocity.X += (float)this.npc.direction * acceleration;
                    if ((float)this.npc.direction * this.npc.velocity.X > topSpeed)
                    {
                        this.npc.velocity.X = (float)this.npc.direction * topSpeed;
                    }
                }
            }
            // Shot state: ai[1] is the cooldown, counting down one per tick, and ai[2] is a
            // nonzero aim pose from 1 to 5 while a shot is being taken. Confusion cancels the
            // pose.
            if (shootsProjectiles)
            {
                if (this.npc.confused)
                {
                    this.npc.ai[2] = 0f;
                }
                else
                {
                    if (this.npc.ai[1] > 0f)
                    {
                        this.npc.ai[1] -= 1f;
                    }
                    if (this.npc.justHit)
                    {
                        // Being hit cancels the shot and sets a 30-tick cooldown before the next
                        // one can start.
                        this.npc.ai[1] = 30f;
                        this.npc.ai[2] = 0f;
                    }
                    if (this.npc.ai[2] > 0f)
                    {

                        this.npc.TargetClosest(true);
                        // The projectile leaves at the middle of the cooldown. shotCooldown / 2 is
                        // integer division, 35 here, so the shot fires 35 ticks after the wind-up
                        // sets ai[1] to 70.
                        if (this.npc.ai[1] == (float)(shotCooldown / 2))
                        {
                            Vector2 shotOrigin = new Vector2(this.npc.position.X + this.npc.width * 0.5f, this.npc.position.Y + this.npc.height * 0.5f);
                            float aimX = Main.player[this.npc.target].position.X + Main.player[this.npc.target].width * 0.5f - shotOrigin.X;
                            // The aim point is raised by 10% of the horizontal distance to arc the
                            // shot. A target 200 px to the side is aimed 20 px higher.
                            float aimArc = Math.Abs(aimX) * 0.1f;
                            float aimY = Main.player[this.npc.target].position.Y + Main.player[this.npc.target].height * 0.5f - shotOrigin.Y - aimArc;
                            // Next(-40, 41) excludes 41, so each axis gets a jitter of -40 to 40
                            // px.
                            aimX += (float)Main.rand.Next(-40, 41);
                            aimY += (float)Main.rand.Next(-40, 41);
                            float aimScale = (float)Math.Sqrt((double)(aimX * aimX + aimY * aimY));
                            this.npc.netUpdate = true;
                            // Scales the aim to length shotSpeed (11). The spawn point is then
                            // pushed one velocity step along the aim, out from the center.
                            aimScale = shotSpeed / aimScale;
                            aimX *= aimScale;
                            aimY *= aimScale;
                            shotOrigin.X += aimX;
                            shotOrigin.Y += aimY;
                            // The projectile is only created when netMode is not 1; the aim and
                            // the pose are still computed.
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(shotOrigin.X, shotOrigin.Y, aimX, aimY, type, shotDamage, 0f, Main.myPlayer);
                            }
                            // Pose from the aim's slope. It is steep when |y| > 2|x|: 1 when
                            // pointing down (positive Y), 5 when pointing up. It is flat (3) when
                            // |x| > 2|y|, and otherwise diagonal: 2 down, 4 up. For aim (3, 8), 8
                            // > 6 and Y is positive, so the pose is 1.
                            if ((double)Math.Abs(aimY) > (double)Math.Abs(aimX) * 2.0)
                            {
                                if (aimY > 0f)
                                {
                                    this.npc.ai[2] = 1f;
                                }
                                else
                                {
                                    this.npc.ai[2] = 5f;
                                }
                            }
                            else if ((double)Math.Abs(aimX) > (double)Math.Abs(aimY) * 2.0)
                            {
                                this.npc.ai[2] = 3f;
                            }
                            else if (aimY > 0f)
                            {
                                this.npc.ai[2] = 2f;
                            }
                            else
                            {
                                this.npc.ai[2] = 4f;
                            }
                        }
                        // Leaving the ground or running out of cooldown ends the shot. Otherwise
                        // the NPC slows by 10% a tick and keeps its sprite facing the target.
                        if (this.npc.velocity.Y != 0f || this.npc.ai[1] <= 0f)
                        {
                            this.npc.ai[2] = 0f;
                            this.npc.ai[1] = 0f;
                        }
                        else
                        {
                            this.npc.velocity.X = this.npc.velocity.X * 0.9f;
                            this.npc.spriteDirection = this.npc.direction;
                        }
                    }
                    // A new shot starts only when no shot is active, the NPC is grounded, the
                    // cooldown is spent, the target is alive and a clear line exists to it.
                    if (this.npc.ai[2] <= 0f && this.npc.velocity.Y == 0f && this.npc.ai[1] <= 0f && !Main.player[this.npc.target].dead && Collision.CanHit(this.npc.position, this.npc.width, this.npc.height, Main.player[this.npc.target].position, Main.player[this.npc.target].width, Main.player[this.npc.target].height))
                    {
                        float windUpSpeed = 10f;
                        Vector2 origin = new Vector2(this.npc.position.X + this.npc.width * 0.5f, this.npc.position.Y + this.npc.height * 0.5f);
                        float aimX = Main.player[this.npc.target].position.X + Main.player[this.npc.target].width * 0.5f - origin.X;
                        float aimArc = Math.Abs(aimX) * 0.1f;
                        float aimY = Main.player[this.npc.target].position.Y + Main.player[this.npc.target].height * 0.5f - origin.Y - aimArc;
                        aimX += (float)Main.rand.Next(-40, 41);
                        aimY += (float)Main.rand.Next(-40, 41);
                        float aimDistance = (float)Math.Sqrt((double)(aimX * aimX + aimY * aimY));
                        // The distance includes the jitter; a target 700 px or more away is not
                        // engaged.
                        if (aimDistance < 700f)
                        {
                            this.npc.netUpdate = true;
                            this.npc.velocity.X = this.npc.velocity.X * 0.5f;
                            // Scaling by windUpSpeed / distance keeps the aim's direction, so the
                            // pose chosen below matches the slope of the raw aim. The speed value
                            // itself is not used further.
                            aimDistance = windUpSpeed / aimDistance;
                            aimX *= aimDistance;
                            aimY *= aimDistance;
                            this.npc.ai[2] = 3f;
                            // Starting the cooldown at 70 puts the actual shot 35 ticks later, in
                            // the branch above.
                            this.npc.ai[1] = (float)shotCooldown;
                            if ((double)Math.Abs(aimY) > (double)Math.Abs(aimX) * 2.0)
                            {
                                if (aimY > 0f)
                                {
                                    this.npc.ai[2] = 1f;
                                }
                                else
                                {
                                    this.npc.ai[2] = 5f;
                                }
                            }
                            else if ((double)Math.Abs(aimX) > (double)Math.Abs(aimY) * 2.0)
                            {
                                this.npc.ai[2] = 3f;
                            }
                            else if (aimY > 0f)
                            {
                                this.npc.ai[2] = 2f;
                            }
                            else
                            {
                                this.npc.ai[2] = 4f;
                            }
                        }
                    }
                }
            }

            if (castsSpells)
            {
                // Casting runs only when netMode is not 1 and the current target is alive.
                if (Main.netMode != 1 && !Main.player[this.npc.target].dead)
                {
                    if (this.npc.justHit)
                    {
                        this.npc.ai[2] = 0f;
                    }

                    // Next(2, 5) gives 2, 3 or 4. At scale 1 the charge grows 0.2 to 0.4 per tick,
                    // so going from 1 to 10 takes roughly 23 to 45 ticks. The charge stays at or
                    // above 10, rolling every tick, until a spell resets it.
                    customAi1 += 0.1f * this.npc.scale * (Main.rand.Next(2, 5));
                    if (customAi1 >= 10)
                    {
                        this.npc.TargetClosest(true);

                        // Summons stop after 17. Each attempt succeeds on a 1 in 250 roll, since
                        // Next(250) == 1 hits one value of 250.
                        if (customspawn1 < 17)
                        {
                            if (Main.rand.Next(250) == 1)
                            {
                                NPC.NewNPC((int)this.npc.position.X + this.npc.width / 2, (int)this.npc.position.Y + this.npc.height / 2, "Hydris Elemental", 0);
                                // Gives ai[0] a random value from -59 to 20, which replaces the
                                // wander toggle's state.
                                this.npc.ai[0] = (float)(20 - Main.rand.Next(80));
                                customspawn1++;
                            }
                        }

                        // A 1 in 45 heal of 10 life, capped at lifeMax. Setting ai[3] to 1 also
                        // drops any stuck count back below the threshold, which delays a teleport.
                        if (Main.rand.Next(45) == 1)
                        {
                            this.npc.ai[3] = 1f;
                            this.npc.life += 10;
                            if (this.npc.life > this.npc.lifeMax)
                            {
                                this.npc.life = this.npc.lifeMax;
                            }
                            float healSpeed = 8f;
                            Vector2 healOrigin = new Vector2(this.npc.position.X + this.npc.width * 0.5f, this.npc.position.Y + this.npc.height / 2);
                            float healX = 0;
                            float healY = 0;
                            float healScale = (float)Math.Sqrt((double)(healX * healX + healY * healY));
                            healScale = healSpeed / healScale;
                            healX *= 0;
                            healY *= 0;
                            // The effect projectile has zero speed and zero damage, with its
                            // lifetime set to 0 and its aiStyle set to 1 right after creation.
                            int healDamage = 0;
                            int healType = Config.projectileID["Enemy Spell Effect Healing"]; //Healing
                            int healProjectile = Projectile.NewProjectile(healOrigin.X, healOrigin.Y, healX, healY, healType, healDamage, 0f, Main.myPlayer);
                            Main.projectile[healProjectile].timeLeft = 0;
                            Main.projectile[healProjectile].aiStyle = 1;
                            Main.PlaySound(2, (int)this.npc.position.X, (int)this.npc.position.Y, 17);
                            customAi1 = 1f;
                            this.npc.netUpdate = true;
                        }

                        //Drain Life 

                        if (Collision.CanHit(this.npc.position, this.npc.width, this.npc.height, Main.player[this.npc.target].position, Main.player[this.npc.target].width, Main.player[this.npc.target].height))
                        {
                            // A 1 in 50 drain, only while a clear line exists to the target.
                            if (Main.rand.Next(50) == 1)
                            {
                                this.npc.ai[3] = 1f;
                                // Damage is applied straight to statLife, bypassing the normal
                                // hurt path, so defense does not reduce it and no hurt sound or
                                // effect plays. The caster gains the 10 life; a player left with
                                // no life dies.
                                Main.player[this.npc.target].statLife -= 10;
                                this.npc.life += 10;
                                if (Main.player[this.npc.target].statLife <= 0)
                                {
                                    // Death is reported with the fixed drain amount of 10 and the
                                    // message text; whether it runs depends only on statLife after
                                    // the subtraction.
                                    Main.player[this.npc.target].KillMe(10.0, 0, false, " was drained of life.");
                                }
                                // The cap is applied after the gain, so a full-health caster still
                                // drains the player but gains nothing.
                                if (this.npc.life > this.npc.lifeMax)
                                {
                                    this.npc.life = this.npc.lifeMax;
                                }
                                float drainSpeed = 8f;
                                Vector2 drainOrigin = new Vector2(this.npc.position.X + this.npc.width * 0.5f, this.npc.position.Y + this.npc.height / 2);
                                float drainX = 0;
                                float drainY = 0;
                                float drainScale = (float)Math.Sqrt((double)(drainX * drainX + drainY * drainY));
                                drainScale = drainSpeed / drainScale;
                                drainX *= 0;
                                drainY *= 0;
                                int drainDamage = 0;
                                int drainType = Config.projectileID["Enemy Spell Effect Healing"]; //Healing
                                int drainProjectile = Projectile.NewProjectile(drainOrigin.X, drainOrigin.Y, drainX, drainY, drainType, drainDamage, 0f, Main.myPlayer);
                                Main.projectile[drainProjectile].timeLeft = 0;
                                Main.projectile[drainProjectile].aiStyle = 1;
                                Main.PlaySound(2, (int)this.npc.position.X, (int)this.npc.position.Y, 17);
                                customAi1 = 1f;
                                this.npc.netUpdate = true;
                            }
                        }

                        // A 1 in 100 strike roll. It fires only if the target, jittered by up to
                        // 20 px, lies on the side the NPC is moving toward; a stopped NPC never
                        // fires it. The network update below is requested on every roll that wins.
                        if (Main.rand.Next(100) == 1)
                        {
                            float strikeSpeed = 8f;
                            Vector2 strikeOrigin = new Vector2(this.npc.position.X + this.npc.width * 0.5f, this.npc.position.Y + this.npc.height / 2);
                            float strikeX = Main.player[this.npc.target].position.X + Main.player[this.npc.target].width * 0.5f - strikeOrigin.X + Main.rand.Next(-20, 21);
                            float strikeY = Main.player[this.npc.target].position.Y + Main.player[this.npc.target].height * 0.5f - strikeOrigin.Y + Main.rand.Next(-20, 21);
                            if ((strikeX < 0f && this.npc.velocity.X < 0f) || (strikeX > 0f && this.npc.velocity.X > 0f))
                            {
                                float strikeScale = (float)Math.Sqrt((double)(strikeX * strikeX + strikeY * strikeY));
                                // Scales the aim to length 8.
                                strikeScale = strikeSpeed / strikeScale;
                                strikeX *= strikeScale;
                                strikeY *= strikeScale;
                                int strikeDamage = 110;
                                int strikeType = Config.projectileID["Enemy Spell Sudden Death Strike"];
                                int strikeProjectile = Projectile.NewProjectile(strikeOrigin.X, strikeOrigin.Y, strikeX, strikeY, strikeType, strikeDamage, 0f, Main.myPlayer);
                                // A short lifetime of 8 ticks limits how far the strike travels.
                                // aiStyle is overridden to 23 after creation.
                                Main.projectile[strikeProjectile].timeLeft = 8;
                                Main.projectile[strikeProjectile].aiStyle = 23;

                                Main.PlaySound(2, (int)this.npc.position.X, (int)this.npc.position.Y, 17);

                                // Only a fired strike resets the charge. A won roll that fails the
                                // side test leaves the charge at 10 or more for the next tick.
                                customAi1 = 1f;
                            }
                            this.npc.netUpdate = true;
                        }

                    }
                }
            }

            bool onGround = false;

            // Ground test, run only while vertical speed is zero. It scans the tile row 8 px below
            // the feet across the NPC's width. With position.Y 320 and height 40, the row is (320
            // + 40 + 8) / 16 = 23.
            if (this.npc.velocity.Y == 0f)
            {
                int groundY = (int)((this.npc.position.Y + (float)this.npc.height + 8f) / 16f);
                int leftX = (int)(this.npc.position.X / 16f);
                int rightX = (int)((this.npc.position.X + (float)this.npc.width) / 16f);
                for (int i = leftX; i <= rightX; i++)
                {
                    if (Main.tile[i, groundY] == null)
                    {
                        // A missing tile under the NPC ends AI for this tick. Jumping, teleporting
                        // and drowning are all skipped.
                        return;
                    }
                    if (Main.tile[i, groundY].active && Main.tileSolid[(int)Main.tile[i, groundY].type])
                    {
                        onGround = true;
                        break;
                    }
                }
            }
            if (onGround)
            {
                // The probe column is 15 px ahead of center, and the probe row is 15 px above the
                // feet. With position.X 100, width 20 and direction 1: (100 + 10 + 15) / 16 = 7.
                int aheadX = (int)((this.npc.position.X + (float)(this.npc.width / 2) + (float)(15 * this.npc.direction)) / 16f);
                int aheadY = (int)((this.npc.position.Y + (float)this.npc.height - 15f) / 16f);
                // The far check moves the probe to half the width plus one tile beyond center.
                if (checksFarAhead)
                {
                    aheadX = (int)((this.npc.position.X + (float)(this.npc.width / 2) + (float)((this.npc.width / 2 + 16) * this.npc.direction)) / 16f);
                }
                // Fills empty slots with blank tiles so the solidity reads below never see null.
                if (Main.tile[aheadX, aheadY] == null)
                {
                    Main.tile[aheadX, aheadY] = new Tile();
                }
                if (Main.tile[aheadX, aheadY - 1] == null)
                {
                    Main.tile[aheadX, aheadY - 1] = new Tile();
                }
                if (Main.tile[aheadX, aheadY - 2] == null)
                {
                    Main.tile[aheadX, aheadY - 2] = new Tile();
                }
                if (Main.tile[aheadX, aheadY - 3] == null)
                {
                    Main.tile[aheadX, aheadY - 3] = new Tile();
                }
                if (Main.tile[aheadX, aheadY + 1] == null)
                {
                    Main.tile[aheadX, aheadY + 1] = new Tile();
                }
                if (Main.tile[aheadX + this.npc.direction, aheadY - 1] == null)
                {
                    Main.tile[aheadX + this.npc.direction, aheadY - 1] = new Tile();
                }
                if (Main.tile[aheadX + this.npc.direction, aheadY + 1] == null)
                {
                    Main.tile[aheadX + this.npc.direction, aheadY + 1] = new Tile();
                }
                // Tile type 10 directly ahead is what this code handles as a door. ai[2] counts
                // ticks spent pressing against it and ai[3] is cleared, so being blocked here
                // never counts as stuck.
                if (Main.tile[aheadX, aheadY - 1].active && Main.tile[aheadX, aheadY - 1].type == 10 && opensDoors)
                {
                    this.npc.ai[2] += 1f;
                    this.npc.ai[3] = 0f;
                    // Every 60 ticks of pressing lands one hit. Each hit adds doorHitStrength to
                    // ai[1] and pushes the NPC back 0.5 px per tick. With strength 2, the fifth
                    // hit (300 ticks) reaches 10 and counts as broken.
                    if (this.npc.ai[2] >= 60f)
                    {
                        // givesUpOnDoors clears the hit total before the new hit is added, but
                        // only when there is no blood moon.
                        if (!Main.bloodMoon)
                        {
                            if (givesUpOnDoors)
                            {
                                this.npc.ai[1] = 0f;
                            }
                        }
                        this.npc.velocity.X = 0.5f * (float)(-(float)this.npc.direction);
                        this.npc.ai[1] += doorHitStrength;
                        this.npc.ai[2] = 0f;
                        bool doorBroken = false;
                        if (this.npc.ai[1] >= 10f)
                        {
                            doorBroken = true;
                            this.npc.ai[1] = 10f;
                        }
                        // Runs on every hit, not only the last.
                        WorldGen.KillTile(aheadX, aheadY - 1, true, false, false);

                        // Resolution happens only when netMode is not 1. Depending on breaksDoors,
                        // the door is either destroyed or opened toward the NPC's facing, and on
                        // netMode 2 the change is sent to others.
                        if (doorBroken && Main.netMode != 1)
                        {
                            if (breaksDoors)
                            {
                                WorldGen.KillTile(aheadX, aheadY - 1, false, false, false);
                                if (Main.netMode == 2)
                                {
                                    NetMessage.SendData(17, -1, -1, "", 0, (float)aheadX, (float)(aheadY - 1), 0f, 0);
                                }
                            }
                            else
                            {
                                bool doorOpened = WorldGen.OpenDoor(aheadX, aheadY, this.npc.direction);
                                // If the door will not open, the NPC is marked as just reaching
                                // the stuck threshold and stopped, which hands it to the teleport
                                // section below.
                                if (!doorOpened)
                                {
                                    this.npc.ai[3] = (float)stuckThreshold;
                                    this.npc.netUpdate = true;
                                    this.npc.velocity.X = 0f;
                                }
                                if (Main.netMode == 2)
                                {
                                    if (doorOpened)
                                    {
                                        NetMessage.SendData(19, -1, -1, "", 0, (float)aheadX, (float)aheadY, (float)this.npc.direction, 0);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Step-up jumps only when moving the way the sprite faces. The tallest blocked
                    // height is checked first: two high tiles give -8, one at two tiles up gives
                    // -7, one tile up -6, and the probe row itself -5.
                    if ((this.npc.velocity.X < 0f && this.npc.spriteDirection == -1) || (this.npc.velocity.X > 0f && this.npc.spriteDirection == 1))
                    {
                        if (Main.tile[aheadX, aheadY - 2].active && Main.tileSolid[(int)Main.tile[aheadX, aheadY - 2].type])
                        {
                            if (Main.tile[aheadX, aheadY - 3].active && Main.tileSolid[(int)Main.tile[aheadX, aheadY - 3].type])
                            {
                                this.npc.velocity.Y = -8f;
                                this.npc.netUpdate = true;
                            }
                            else
                            {
                                this.npc.velocity.Y = -7f;
                                this.npc.netUpdate = true;
                            }
                        }
                        else if (Main.tile[aheadX, aheadY - 1].active && Main.tileSolid[(int)Main.tile[aheadX, aheadY - 1].type])
                        {
                            this.npc.velocity.Y = -6f;
                            this.npc.netUpdate = true;
                        }
                        else if (Main.tile[aheadX, aheadY].active && Main.tileSolid[(int)Main.tile[aheadX, aheadY].type])
                        {
                            this.npc.velocity.Y = -5f;
                            this.npc.netUpdate = true;
                        }
                        else
                        {
                            // Gap jump: needs directionY below 0, and no solid tile under the
                            // probe column or the next column in the facing direction. The jump is
                            // -8 up with horizontal speed raised by half.
                            if (this.npc.directionY < 0 && jumpsOverGaps && (!Main.tile[aheadX, aheadY + 1].active || !Main.tileSolid[(int)Main.tile[aheadX, aheadY + 1].type]) && (!Main.tile[aheadX + this.npc.direction, aheadY + 1].active || !Main.tileSolid[(int)Main.tile[aheadX + this.npc.direction, aheadY + 1].type]))
                            {
                                this.npc.velocity.Y = -8f;
                                this.npc.velocity.X = this.npc.velocity.X * 1.5f;
                                this.npc.netUpdate = true;
                            }
                            else
                            {
                                // With no jump needed, the door counters are cleared so a partial
                                // door attempt does not carry over.
                                if (opensDoors)
                                {
                                    this.npc.ai[1] = 0f;
                                    this.npc.ai[2] = 0f;
                                }
                            }
                        }
                    }
                    // Lunge: grounded, within 100 px horizontally and 50 px vertically of the
                    // target, and already moving at least 1 px per tick toward it. Horizontal
                    // speed doubles, then is clamped to ±3, and the NPC hops up at 4.
                    if (lunges && this.npc.velocity.Y == 0f && Math.Abs(this.npc.position.X + (float)(this.npc.width / 2) - (Main.player[this.npc.target].position.X + (float)(Main.player[this.npc.target].width / 2))) < lungeRangeX && Math.Abs(this.npc.position.Y + (float)(this.npc.height / 2) - (Main.player[this.npc.target].position.Y + (float)(Main.player[this.npc.target].height / 2))) < lungeRangeY && ((this.npc.direction > 0 && this.npc.velocity.X >= lungeMinSpeed) || (this.npc.direction < 0 && this.npc.velocity.X <= -lungeMinSpeed)))
                    {
                        this.npc.velocity.X = this.npc.velocity.X * 2f;
                        if (this.npc.velocity.X > lungeMaxSpeed)
                        {
                            this.npc.velocity.X = lungeMaxSpeed;
                        }
                        else
                        {
                            if (this.npc.velocity.X < -lungeMaxSpeed)
                            {
                                this.npc.velocity.X = -lungeMaxSpeed;
                            }
                        }
                        this.npc.velocity.Y = -lungeJumpSpeed;
                        this.npc.netUpdate = true;
                    }
                    // With teleporting enabled, any upward speed is raised 10%, so a -8 jump
                    // becomes -8.8.
                    if (canTeleport && this.npc.velocity.Y < 0f)
                    {
                        this.npc.velocity.Y = this.npc.velocity.Y * 1.1f;
                    }
                }
            }
            else
            {
                // Airborne: door progress is cleared.
                if (opensDoors)
                {
                    this.npc.ai[1] = 0f;
                    this.npc.ai[2] = 0f;
                }
            }

            // Teleport search runs only when netMode is not 1 and the NPC has been stuck for at
            // least 20 ticks.
            if (Main.netMode != 1)
            {
                if (canTeleport && this.npc.ai[3] >= (float)stuckThreshold)
                {
                    // Positions are cast to int before dividing by 16, giving tile coordinates
                    // through integer division.
                    int targetTileX = (int)Main.player[this.npc.target].position.X / 16;
                    int targetTileY = (int)Main.player[this.npc.target].position.Y / 16;
                    int npcTileX = (int)this.npc.position.X / 16;
                    int npcTileY = (int)this.npc.position.Y / 16;
                    int range = 20;
                    int attempts = 0;
                    bool teleported = false;
                    // A target more than 2000 px away by summed axis distances ends the search at
                    // once, without moving the NPC.
                    if (Math.Abs(this.npc.position.X - Main.player[this.npc.target].position.X) + Math.Abs(this.npc.position.Y - Main.player[this.npc.target].position.Y) > 2000f)
                    {
                        attempts = 100;
                        teleported = true;
                    }

                    while (!teleported && attempts < 100)
                    {
                        attempts++;
                        // Next excludes its upper bound, so candidate columns and start rows run
                        // from 20 below to 19 above the target's tile.
                        int tryX = Main.rand.Next(targetTileX - range, targetTileX + range);
                        int tryY = Main.rand.Next(targetTileY - range, targetTileY + range);
                        // The inner loop stops at the first spot found, so the NPC lands on the
                        // highest matching floor below the start row.
                        for (int y = tryY; y < targetTileY + range; y++)
                        {
                            // Skips any tile within 6 tiles of the target in both axes (a 13 by 13
                            // block) and any tile within 1 tile of the NPC's own tile.
                            if ((y < targetTileY - 6 || y > targetTileY + 6 || tryX < targetTileX - 6 || tryX > targetTileX + 6) && (y < npcTileY - 1 || y > npcTileY + 1 || tryX < npcTileX - 1 || tryX > npcTileX + 1))
                            {
                                if (Main.tile[tryX, y].active)
                                {
                                    bool safeSpot = true;
                                    bool needsWall = false;
                                    // needsWall is false here, so the wall test never rejects a
                                    // spot; only lava directly above does.
                                    if (needsWall && Main.tile[tryX, y - 1].wall == 0)
                                    {
                                        safeSpot = false;
                                    }
                                    else if (Main.tile[tryX, y - 1].lava)
                                    {
                                        safeSpot = false;
                                    }
                                    // Needs a solid floor tile and no solid tiles in the 3 by 4
                                    // block above it, so the NPC has room to stand.
                                    if (safeSpot && Main.tileSolid[(int)Main.tile[tryX, y].type] && !Collision.SolidTiles(tryX - 1, tryX + 1, y - 4, y - 1))
                                    {
                                        // Centers the NPC on the tile column with its feet on the
                                        // floor's top edge.
                                        this.npc.position.X = (float)(tryX * 16 - this.npc.width / 2);
                                        this.npc.position.Y = (float)(y * 16 - this.npc.height);
                                        this.npc.netUpdate = true;
                                        // The -120 marker makes the next tick run the arrival
                                        // effect at the top of AI. If all 100 tries fail, the
                                        // stuck count keeps rising until it resets past 200.
                                        this.npc.ai[3] = -120f;
                                        teleported = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Drowning: the timer refills on every dry tick and falls by one on every wet tick.
            if (canDrown)
            {
                if (!this.npc.wet)
                {
                    this.npc.TargetClosest(true);
                    drownTimer = drownTimerMax;
                }
                if (this.npc.wet)
                {
                    drownTimer--;
                }
                if (this.npc.wet && drownTimer > drowningRisk)
                {
                    this.npc.TargetClosest(true);
                }
                else if (this.npc.wet && drownTimer <= drowningRisk)
                {
                    // Past the risk point the NPC keeps chasing no target, gets a 10-tick despawn
                    // timer and aims upward. Its facing ends at 1 when moving right, otherwise -1.
                    this.npc.TargetClosest(false);
                    if (this.npc.timeLeft > 10)
                    {
                        this.npc.timeLeft = 10;
                    }
                    this.npc.directionY = -1;
                    if (this.npc.velocity.Y > 0)
                    {
                        this.npc.direction = 1;
                    }
                    this.npc.direction = -1;
                    if (this.npc.velocity.X > 0)
                    {
                        this.npc.direction = 1;
                    }
                }
                // After the timer runs out, the NPC loses 1 life per wet tick. The timer keeps
                // falling below 0 while wet.
                if (drownTimer <= 0)
                {
                    this.npc.life--;
                    // At 0 life this plays a sound and calls the NPC's own NPCLoot, not the method
                    // in this class, then requests a network update.
                    if (this.npc.life <= 0)
                    {
                        Main.PlaySound(4, (int)this.npc.position.X, (int)this.npc.position.Y, 1);

                        this.npc.NPCLoot();
                        this.npc.netUpdate = true;
                    }
                }
            }
        }

        //In place of the NPC class method
        public void NPCLoot()
        {
            Dust.NewDust(this.npc.position, this.npc.width, this.npc.height, 4, 0.3f, 0.3f, 200, default(Microsoft.Xna.Framework.Color), 1f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, default(Microsoft.Xna.Framework.Color), 2f);
            Dust.NewDust(this.npc.position, this.npc.width, this.npc.height, 4, 0.2f, 0.2f, 200, default(Microsoft.Xna.Framework.Color), 2f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, default(Microsoft.Xna.Framework.Color), 3f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, default(Microsoft.Xna.Framework.Color), 2f);
            Dust.NewDust(this.npc.position, this.npc.width, this.npc.height, 4, 0.2f, 0.2f, 200, default(Microsoft.Xna.Framework.Color), 2f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, default(Microsoft.Xna.Framework.Color), 2f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, default(Microsoft.Xna.Framework.Color), 2f);
            Dust.NewDust(this.npc.position, this.npc.height, this.npc.width, 4, 0.2f, 0.2f, 200, default(Microsoft.Xna.Framework.Color), 2f);

        }
    }
}
