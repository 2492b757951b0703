/*
 * Decides whether a Dark Knight may spawn near a player, then runs its per-tick behaviour and its
 * death effect. SpawnNPC returns true or false from the player's zones, depth and position plus
 * random rolls. AI works mostly through the npc.ai slots, which carry state from one tick to the
 * next: ai[3] counts stuck ticks and, when it holds -120, marks a teleport that just happened;
 * ai[1] and ai[2] hold the cast cooldown and the cast pose; ai[0] is a latch for turning around. A
 * teleport made in one tick is shown as dust on the next tick, so AI has to run every tick for the
 * effect to appear. NPCLoot only produces dust, and only once life is zero or below.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Dark_Knight_NPC
    {
        #region Var

        //AI
        public NPC npc;
        /// <summary>
        /// Charge for the arrow attack. It persists between AI calls, grows by a random step each
        /// tick, and is set back to 1 after an arrow is fired.
        /// </summary>
        float customAi1 = 0;
        /// <summary>
        /// Drowning clock in ticks. It is reset to drownTimerMax while dry and falls by 1 per wet
        /// tick. Fleeing starts at drowningRisk, so after 3000 - 1200 = 1800 wet ticks, and damage
        /// starts when it reaches 0, after 3000 wet ticks.
        /// </summary>
        int drownTimerMax = 3000;
        int drownTimer = 3000;
        int drowningRisk = 1200;

        #endregion Var

        #region Constructors So that when the player spawns it does not crash

        /// <summary>
        /// npc stays null here, so AI and NPCLoot throw until a wrapper built with the other
        /// constructor, or a later assignment, supplies the NPC.
        /// </summary>
        public Dark_Knight_NPC() { }
        public Dark_Knight_NPC(NPC npc)
        {
            this.npc = npc;
        }

        #endregion Constructors So that when the player spawns it does not crash

        #region Spawning
        /// <summary>
        /// Returns true when this NPC may spawn near player PID. The first three checks share one
        /// set of conditions: super hardmode, no town NPCs nearby, none of the listed zones,
        /// between the surface and underworld layers, and outside the horizontal edge strips. Each
        /// check then makes its own roll. Next(n) == 1 hits 1 time in n, and a roll is drawn only
        /// when every earlier part of its condition passed. At night during a blood moon all three
        /// rolls can run, for a combined chance of 1 - 0.95 * 0.8 * 0.9 = 31.6%.
        /// </summary>
        public bool SpawnNPC(int x, int y, int PID)
        {
            bool zoneMeteor = Main.player[PID].zoneMeteor;
            bool zoneJungle = Main.player[PID].zoneJungle;
            bool zoneDungeon = Main.player[PID].zoneDungeon;
            bool zoneEvil = Main.player[PID].zoneEvil;
            bool Hallow = Main.player[PID].zoneHoly;

            // worldSurface and maxTilesY are counted in tiles, so they are multiplied by 16 to
            // compare with pixel positions. Y grows downward, so a smaller Y means higher up.
            bool ZoneOverworldHeight = ((Main.player[PID].position.Y) < Main.worldSurface * 16);
            // True within the bottom 200 tile rows of the world.
            bool zoneUnderworldHeight = ((Main.player[PID].position.Y) >= (((double)Main.maxTilesY) - 200) * 16);

            // Excludes the strip within 3600 pixels (225 tiles) of the left edge and the last 100
            // tiles at the right edge.
            bool spawntilex = ((Main.player[PID].position.X) < 3600) || (Main.player[PID].position.X > (Main.maxTilesX - 100) * 16) ? true : false;

            if (ModWorld.superHardmode && Main.player[PID].townNPCs < 1f && !zoneMeteor && !zoneJungle && !zoneDungeon && !zoneEvil && !ZoneOverworldHeight && !zoneUnderworldHeight && !Hallow && !spawntilex && Main.rand.Next(20) == 1)
            {
                //Sets the spawn Random Chance
                return true;
            }
            if (ModWorld.superHardmode && Main.player[PID].townNPCs < 1f && !zoneMeteor && !zoneJungle && !zoneDungeon && !zoneEvil && !ZoneOverworldHeight && !zoneUnderworldHeight && !Hallow && !spawntilex && Main.bloodMoon && Main.rand.Next(5) == 1)
            {
                //Sets the spawn Random Chance
                return true;
            }
            if (ModWorld.superHardmode && Main.player[PID].townNPCs < 1f && !zoneMeteor && !zoneJungle && !zoneDungeon && !zoneEvil && !ZoneOverworldHeight && !zoneUnderworldHeight && !Hallow && !spawntilex && !Main.dayTime && Main.rand.Next(10) == 1)
            {
                //Sets the spawn Random Chance
                return true;
            }
            return false;
        }

        #endregion Spawning

        #region AI

        /// <summary>
        /// Runs once per tick. Every tuning value below is a local that is rebuilt on each call, so
        /// only npc fields, customAi1 and drownTimer carry state across ticks. The blocks gated by
        /// false flags (doors, arrows, lunges, hops, drowning, enrage) never run with these
        /// settings.
        /// </summary>
        public void AI()
        {
            bool shootsProjectiles = true;
            bool opensDoors = false;
            bool castsSpells = false;
            bool canTeleport = true;
            // From stuckThreshold stuck ticks on, the knight wanders and then teleports; the
            // counter resets once it passes stuckResetLimit, here 400.
            int stuckThreshold = 40;
            int stuckResetLimit = 10 * stuckThreshold;
            bool fleesInDaylight = false;
            bool givesUpOnDoors = false;
            int idleSound = 0;
            int idleSoundChance = 1000;
            float acceleration = 0.4f;
            float topSpeed = 1.4f;
            float braking = 0.4f;
            double unstuckSpeed = 0.9;
            float enrageLifeFraction = 0;
            float enragedAcceleration = 2f;
            float enragedTopSpeed = 1f;
            bool checksFarAhead = false;
            bool jumpsOverGaps = true;
            bool lunges = false;
            float lungeMinSpeed = 1f;
            float lungeRangeX = 100f;
            float lungeRangeY = 50f;
            float lungeJumpSpeed = 4f;
            float lungeMaxSpeed = 3f;
            int shotCooldown = 80;
            int shotDamage = 90;
            int shotType = Config.projectileID["Enemy Spell Abyss Storm Wave"];
            float shotSpeed = 15f;
            float doorHitStrength = 2f;
            bool breaksDoors = false;
            bool hopsWhenStopped = false;
            bool floatsInLava = true;
            bool canDrown = false;
            bool turningAround = false;

            // turningAround marks moving against the facing on the ground, i.e. being pushed back;
            // it counts toward being stuck.
            if (npc.velocity.Y == 0f)
            {
                if (npc.velocity.X > 0f && npc.direction < 0 || npc.velocity.X < 0f && npc.direction > 0)
                {
                    turningAround = true;
                }
            }
            // With hopping on, a knight that stands fully still hops 8 up and 2 sideways toward
            // its facing.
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
            // prevents enemies from walking in lava to some degree
            if (floatsInLava && npc.lavaWet)
            {
                // Applied on every tick spent in lava. Because it makes velocity.Y nonzero, it
                // also keeps the ground probe further down from running during that tick.
                npc.velocity.Y -= 2f;
            }
            if (canTeleport)
            {
                // The teleport block sets -120 after moving the knight. On the next tick this
                // branch stops it, plays the sound and dust once, and sets the counter back to 0
                // so stuck counting starts fresh.
                if (npc.ai[3] == -120f)
                {
                    npc.velocity *= 0f;
                    npc.ai[3] = 0f;
                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                    Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                    float dirX = npc.oldPos[2].X + npc.width * 0.5f - center.X;
                    float dirY = npc.oldPos[2].Y + npc.height * 0.5f - center.Y;
                    float dist = (float)Math.Sqrt(dirX * dirX + dirY * dirY);
                    // Scales the offset to the stored earlier position down to length 2. For
                    // example, an offset of (300, 400) gives dist 500, a factor of 0.004 and a
                    // dust velocity of (1.2, 1.6).
                    dist = 2f / dist;
                    dirX *= dist;
                    dirY *= dist;
                    // 20 dust particles at the new spot drift toward the old spot, and 20 at the
                    // old spot drift the opposite way.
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
            }
            // Stuck counting pauses while a cast pose is active (ai[2] > 0), so standing still to
            // cast does not lead to a teleport.
            if (!shootsProjectiles || npc.ai[2] <= 0f)
            {
                // Counts up when not moving horizontally or pushed back, and keeps counting once
                // the threshold is reached. It counts down only while moving faster than
                // unstuckSpeed.
                if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= stuckThreshold || turningAround)
                {
                    npc.ai[3] += 1f;
                }
                else if ((double)Math.Abs(npc.velocity.X) > unstuckSpeed && npc.ai[3] > 0f)
                {
                    npc.ai[3] -= 1f;
                }
                // Taking a hit or passing stuckResetLimit resets the counter, so a knight under
                // fire does not teleport.
                if (npc.justHit || npc.ai[3] > stuckResetLimit)
                {
                    npc.ai[3] = 0f;
                }
                // Sends a network update only on the tick the counter reaches the threshold, which
                // is when the knight switches from chasing to wandering.
                if (npc.ai[3] == stuckThreshold)
                {
                    npc.netUpdate = true;
                }
            }
            // fleesInDaylight is false, so this reduces to ai[3] < stuckThreshold. Below the
            // threshold the knight keeps retargeting and facing the closest player; from the
            // threshold on it falls to the wander branch.
            if ((!fleesInDaylight || !Main.dayTime || npc.position.Y > Main.worldSurface * 16.0) && npc.ai[3] < stuckThreshold)
            {
                if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
                {
                    Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
                }
                // With drowning on, it retargets only while dry. The drowning block handles
                // targeting in water.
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
                if (fleesInDaylight && Main.dayTime && npc.position.Y / 16f < Main.worldSurface && npc.timeLeft > 10)
                {
                    npc.timeLeft = 10;
                }

                //Direction Switching
                if (npc.velocity.X == 0f)
                {
                    if (npc.velocity.Y == 0f)
                    {
                        // ai[0] works as a two-tick latch. The first tick at full stop arms it,
                        // the second flips the direction and clears it, and any horizontal motion
                        // clears it. A single stalled tick therefore does not turn the knight.
                        if (npc.ai[0] == 0f)
                        {
                            npc.ai[0] = 1f;
                        }
                        else
                        {
                            npc.direction = npc.direction *= -1;
                            npc.spriteDirection = npc.direction;
                            npc.ai[0] = 0f;
                        }
                    }
                }
                else
                {
                    npc.ai[0] = 0f;
                }
                // A direction of 0 would stop acceleration, since the speed change is direction *
                // acceleration.
                if (npc.direction == 0)
                {
                    npc.direction = 1;
                }
            }
            bool lowLife = false;
            // enrageLifeFraction is 0, so low-life speed tuning is off.
            if (enrageLifeFraction > 0f && npc.life < (float)npc.lifeMax * enrageLifeFraction)
            {
                lowLife = true;
            }
            if (lowLife)
            {
                acceleration = enragedAcceleration;
                topSpeed = enragedTopSpeed;
            }

            //Velocity and Acceleration
            if (!shootsProjectiles || npc.ai[2] <= 0f && !npc.confused)
            {
                //Deceleration
                if (Math.Abs(npc.velocity.X) > topSpeed)
                {
                    // Braking applies only on the ground. It scales velocity by 0.6 per tick, so
                    // 3.0 becomes 1.8, then 1.08, and from there acceleration takes over.
                    if (npc.velocity.Y == 0f)
                    {
                        npc.velocity *= 1f - braking;
                    }
                }
                //Acceleration on the else-if statement
                else if ((npc.velocity.X < topSpeed && npc.direction == 1) || (npc.velocity.X > -topSpeed && npc.direction == -1))
                {
                    if (canTeleport)
                    {
                        if (turningAround)
                        {
                            // When pushed back, speed is damped by 1% before the push toward the
                            // facing, which slows the reversal slightly.
                            npc.velocity.X *= 0.99f;
                        }
                    }
                    // Adds 0.4 per tick toward the facing and clamps at topSpeed, so it reaches 1.4
                    // from rest in 4 ticks.
                    npc.velocity.X = npc.velocity.X + (float)npc.direction * acceleration;
                    if ((float)npc.direction * npc.velocity.X > topSpeed)
                    {
                        npc.velocity.X = (float)npc.direction * topSpeed;
                    }
                }
            }

            if (shootsProjectiles)
            {
                // Green dust is emitted every tick, whatever state the knight is in.
                int shooterDust = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 27, npc.velocity.X, npc.velocity.Y, 150, Color.Green, 1f);
                Main.dust[shooterDust].noGravity = true;

                // Confusion cancels any cast pose, and that in turn lets stuck counting and
                // walking resume.
                if (npc.confused)
                {
                    npc.ai[2] = 0f;
                }
                else
                {
                    // ai[1] counts down from shotCooldown (80) once a cast begins; the shot fires
                    // halfway, at 40.
                    if (npc.ai[1] > 0f)
                    {
                        npc.ai[1] -= 1f;
                    }
                    if (npc.ai[2] > 0f)
                    {
                        npc.TargetClosest(true);
                        // ai[1] holds whole numbers and counts down by 1 from 80, so it equals 40
                        // on exactly one tick per cast, and that tick fires the shot.
                        if (npc.ai[1] == (float)(shotCooldown / 2))
                        {
                            Vector2 shotOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                            float shotX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - shotOrigin.X;
                            // Aims above the target's centre by 10% of the horizontal gap, giving
                            // the shot an arc. At 400 px away it aims 40 px high; then up to ±40
                            // px of random spread is added on each axis.
                            float shotArc = Math.Abs(shotX) * 0.1f;
                            float shotY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - shotOrigin.Y - shotArc;
                            shotX += (float)Main.rand.Next(-40, 41);
                            shotY += (float)Main.rand.Next(-40, 41);
                            float shotDist = (float)Math.Sqrt(shotX * shotX + shotY * shotY);
                            npc.netUpdate = true;
                            // Scales the aim vector to shotSpeed (15). The origin is moved one
                            // velocity step forward, so the projectile starts 15 px from the
                            // knight's centre along its path.
                            shotDist = shotSpeed / shotDist;
                            shotX *= shotDist;
                            shotY *= shotDist;
                            shotOrigin.X += shotX;
                            shotOrigin.Y += shotY;
                            // Only sides other than netMode 1 create the projectile, so it is not
                            // spawned twice.
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(shotOrigin.X, shotOrigin.Y, shotX, shotY, shotType, shotDamage, 0f, Main.myPlayer, null);
                            }
                            // Sorts the shot direction into pose values 1 to 5. A vertical part
                            // more than twice the horizontal gives 1 (down) or 5 (up); a
                            // horizontal part more than twice the vertical gives 3; anything else
                            // is diagonal, 2 down or 4 up. Y is positive downward.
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
                        // Leaving the ground or running out the cooldown ends the cast. Otherwise
                        // the knight slows by 10% per tick and keeps facing its target.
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
                    // A new cast starts only when the knight is on the ground, not already
                    // casting, off cooldown, facing a live target, and has line of sight to it.
                    if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !(Main.player[npc.target]).dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                    {
                        float aimSpeed = 10f;

                        Vector2 aimOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                        float aimX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - aimOrigin.X;
                        float aimArc = Math.Abs(aimX) * 0.1f;
                        float aimY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - aimOrigin.Y - aimArc;
                        aimX += (float)Main.rand.Next(-40, 41);
                        aimY += (float)Main.rand.Next(-40, 41);
                        float aimDist = (float)Math.Sqrt(aimX * aimX + aimY * aimY);
                        // The 700 px range is tested after the random spread is added, so a target
                        // near the edge may or may not qualify from tick to tick.
                        if (aimDist < 700f)
                        {
                            npc.netUpdate = true;
                            npc.velocity.X *= 0.5f;
                            // The pose depends only on the ratio of aimY to aimX, so scaling to
                            // aimSpeed does not change the result below.
                            aimDist = aimSpeed / aimDist;
                            aimX *= aimDist;
                            aimY *= aimDist;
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

            //Archery
            if (castsSpells && Main.netMode != 1 && !(Main.player[npc.target]).dead)
            {
                // Charge grows by 0.2-0.4 times the scale per tick. castsSpells is false, so this
                // block is inactive here.
                customAi1 += (float)Main.rand.Next(2, 5) * 0.1f * (float)npc.scale;
                // Once the charge reaches 10, each tick has a 1 in 90 chance to fire. An arrow
                // leaves only while the knight is moving toward the target horizontally, and only
                // a fired arrow resets the charge.
                if (customAi1 >= 10f)
                {
                    npc.TargetClosest(true);
                    if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height) && Main.rand.Next(90) == 1)
                    {
                        float projVelocity = 13f;
                        Vector2 arrowOrigin = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)npc.height / 2);
                        float arrowX = Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f - arrowOrigin.X + (float)Main.rand.Next(-20, 21);
                        float arrowY = Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f - arrowOrigin.Y + (float)Main.rand.Next(-20, 21);
                        if (arrowX < 0f && npc.velocity.X < 0f || arrowX > 0f && npc.velocity.X > 0f)
                        {
                            float arrowDist = (float)Math.Sqrt(arrowX * arrowX + arrowY * arrowY);
                            arrowDist = projVelocity / arrowDist;
                            arrowX *= arrowDist;
                            arrowY *= arrowDist;
                            int projDMG = 85;
                            int projType = Config.projectileID["Archer Bolt"];
                            int arrowIndex = Projectile.NewProjectile(arrowOrigin.X, arrowOrigin.Y, arrowX, arrowY, projType, projDMG, 0f, Main.myPlayer, null);
                            Main.projectile[arrowIndex].timeLeft = 600;
                            Main.projectile[arrowIndex].aiStyle = 1;
                            Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                            customAi1 = 1f;
                        }
                        npc.netUpdate = true;
                    }
                }
            }
            bool onGround = false;
            if (npc.velocity.Y == 0f)
            {
                // The probe row lies 8 px below the feet, and every tile column under the knight's
                // width is scanned for a solid active tile. If it finds a null tile, AI returns at
                // once, skipping the jump and teleport logic for that tick.
                int groundY = (int)((npc.position.Y + npc.height + 8) / 16f);
                int leftX = (int)npc.position.X / 16;
                for (int tileX = leftX; tileX <= (int)(npc.position.X + npc.width) / 16; tileX++)
                {
                    if (Main.tile[tileX, groundY] == null)
                    {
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
                // The probe looks 15 px ahead of the centre, in the tile row 15 px above the feet.
                // The rows above it, frontY - 1 to frontY - 3, form the wall the knight might have
                // to jump.
                int frontX = (int)((npc.position.X + npc.width / 2 + 15 * npc.direction) / 16f);
                int frontY = (int)((npc.position.Y + npc.height - 15f) / 16f);
                if (checksFarAhead)
                {
                    frontX = (int)((npc.position.X + npc.width / 2 + (npc.width / 2 + 16) * npc.direction) / 16f);
                }

                // Null tile slots are filled with blank tiles in the world array, so the .active
                // and .type reads below do not throw.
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

                //Door Opening
                if (Main.tile[frontX, frontY - 1].active && Main.tile[frontX, frontY - 1].type == 10 && opensDoors != false)
                {
                    npc.ai[2] += 1f;
                    npc.ai[3] = 0f;
                    // Every 60 ticks at the door it backs off and adds doorHitStrength to ai[1].
                    // After five rounds, ai[1] reaches 10 and it breaks or opens the door.
                    if (npc.ai[2] >= 60f)
                    {
                        if (!Main.bloodMoon)
                        {
                            if (givesUpOnDoors)
                            {
                                npc.ai[1] = 0f;
                            }
                        }
                        // On each 60-tick round the knight backs off at 0.5 px per tick against
                        // its facing.
                        npc.velocity.X = 0.5f * (float)(-(float)npc.direction);
                        npc.ai[1] += doorHitStrength;
                        npc.ai[2] = 0f;
                        bool doorBroken = false;
                        if (npc.ai[1] >= 10f)
                        {
                            doorBroken = true;
                            npc.ai[1] = 10f;
                        }
                        // The fail flag only shows the hit effect; the second KillTile, for
                        // breaksDoors, actually removes the tile.
                        WorldGen.KillTile(frontX, frontY - 1, true, false, false, null);
                        if (doorBroken && Main.netMode != 1)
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
                                // If the door will not open, the knight is pushed straight to the
                                // stuck threshold, which puts it into wander mode and, on sides
                                // where teleporting runs, makes it teleport.
                                bool doorOpened = WorldGen.OpenDoor(frontX, frontY, npc.direction);
                                if (!doorOpened)
                                {
                                    npc.ai[3] = (float)stuckThreshold;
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
                    // Jumps only while moving the way the sprite faces. The jump height depends on
                    // the highest solid tile ahead: 3 tiles up gives -8, 2 up gives -7, 1 up gives
                    // -6, and foot level gives -5.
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
                        else
                        {
                            bool jumpedGap = false;
                            // When directionY is negative and both the tile below the front and
                            // the next one beyond are empty, the knight leaps the gap: vertical
                            // speed -8 and 1.5 times its horizontal speed.
                            if (npc.directionY < 0 && jumpsOverGaps)
                            {
                                if (!Main.tile[frontX, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX, frontY + 1].type])
                                {
                                    if (!Main.tile[frontX + npc.direction, frontY + 1].active || !Main.tileSolid[(int)Main.tile[frontX + npc.direction, frontY + 1].type])
                                    {
                                        npc.velocity.Y = -8f;
                                        npc.velocity.X = npc.velocity.X * 1.5f;
                                        npc.netUpdate = true;
                                        jumpedGap = true;
                                    }
                                }
                            }
                            if (opensDoors && !jumpedGap)
                            {
                                npc.ai[1] = 0f;
                                npc.ai[2] = 0f;
                            }
                        }
                    }
                    // Lunging is disabled. With it on, a knight within 100 by 50 px of its target,
                    // moving at least 1 px per tick toward it, doubles its speed (capped at 3) and
                    // hops 4 up.
                    if (lunges && npc.velocity.Y == 0f && Math.Abs(npc.position.X + (npc.width / 2) - (Main.player[npc.target].position.X + (Main.player[npc.target].width / 2))) < lungeRangeX && Math.Abs(npc.position.Y + (npc.height / 2) - (Main.player[npc.target].position.Y + (Main.player[npc.target].height / 2))) < lungeRangeY)
                    {
                        if (npc.direction > 0 && npc.velocity.X >= lungeMinSpeed || npc.direction < 0 && npc.velocity.X <= -lungeMinSpeed)
                        {
                            npc.velocity.X *= 2f;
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
                    // While canTeleport is on, every rising tick boosts the upward speed by 10%,
                    // making jumps higher.
                    if (canTeleport && npc.velocity.Y < 0f)
                    {
                        // onGround needs velocity.Y to be 0 when it is checked, so inside this
                        // branch the boost hits on the tick a jump is set: -8 becomes -8.8.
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
                // teleportation
                if (canTeleport && npc.ai[3] >= stuckThreshold)
                {
                    int targetX = (int)Main.player[npc.target].position.X / 16;
                    int targetY = (int)Main.player[npc.target].position.Y / 16;
                    int npcX = (int)npc.position.X / 16;
                    int npcY = (int)npc.position.Y / 16;
                    int tpRange = 60;
                    int attempts = 0;
                    bool teleported = false;

                    // If the target is more than 100000 px away, measured as horizontal plus
                    // vertical distance, the search is skipped without moving the knight.
                    if (Math.Abs(npc.position.X - Main.player[npc.target].position.X) + Math.Abs(npc.position.Y - Main.player[npc.target].position.Y) > 100000f)
                    {
                        attempts = 100;
                        teleported = true;
                    }
                    while (!teleported && attempts < 100)
                    {
                        attempts++;
                        // Picks a random column and starting row within -60 to 59 tiles of the
                        // target, since Next's upper bound is exclusive. It then scans down for a
                        // landing tile. Up to 100 columns are tried per tick.
                        int tpX = Main.rand.Next(targetX - tpRange, targetX + tpRange);
                        int tpY = Main.rand.Next(targetY - tpRange, targetY + tpRange);
                        // The scan stops at the first valid tile in the column.
                        for (int tileY = tpY; tileY < targetY + tpRange; tileY++)
                        {
                            // A candidate must lie outside a 30-tile box around the target, not
                            // within 1 tile of the knight's own tile, and hold an active tile.
                            if ((tileY < targetY - 30 || tileY > targetY + 30 || tpX < targetX - 30 || tpX > targetX + 30) && (tileY < npcY - 1 || tileY > npcY + 1 || tpX < npcX - 1 || tpX > npcX + 1) && Main.tile[tpX, tileY].active)
                            {
                                bool canSpawn = true;
                                bool checkWallAir = false;
                                // checkWallAir is false, so only lava directly above the tile
                                // blocks a spot.
                                if (checkWallAir && Main.tile[tpX, tileY - 1].wall == 0)
                                {
                                    canSpawn = false;
                                }
                                else if (Main.tile[tpX, tileY - 1].lava)
                                {
                                    canSpawn = false;
                                }
                                // The tile must be solid, with a clear 3-wide by 4-tall space
                                // above it. The knight is then centred on that column with its
                                // feet on the tile top, and -120 is stored so the arrival effect
                                // plays on the next tick.
                                if (canSpawn && Main.tileSolid[(int)Main.tile[tpX, tileY].type] && !Collision.SolidTiles(tpX - 1, tpX + 1, tileY - 4, tileY - 1))
                                {
                                    npc.position.X = (float)(tpX * 16 - npc.width / 2);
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
            // Drowning logic; canDrown is false here, so it is inactive.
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
                // Above drowningRisk the knight keeps chasing. At or below it, it stops tracking
                // the player, shortens its despawn time to 10 and heads upward.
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
                // At 0 it loses 1 life per tick. When life runs out it plays a sound and calls
                // npc.NPCLoot directly.
                if (drownTimer <= 0)
                {
                    npc.life = npc.life - 1;
                    if (npc.life <= 0)
                    {
                        Main.PlaySound(4, (int)npc.position.X, (int)npc.position.Y, 1);
                        npc.NPCLoot();
                        npc.netUpdate = true;
                    }
                }
            }
        }

        #endregion AI

        #region Loot

        public void NPCLoot()
        {
            // Only a dead knight produces effects. Each of the 50 passes adds 4 dust particles
            // with random velocities of -40 to 38 per axis (even numbers, since Next(-20, 20)
            // gives -20 to 19, doubled), plus 6 more, for 500 particles in total.
            if (npc.life <= 0)
            {
                for (int i = 0; i < 50; i++)
                {
                    Color newColor = default(Color);
                    int dustIndex = Dust.NewDust(new Vector2(npc.position.X, npc.position.Y), npc.width, npc.height, 54, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, newColor, 2f);
                    Main.dust[dustIndex].noGravity = true;
                    dustIndex = Dust.NewDust(new Vector2(npc.position.X, npc.position.Y), npc.width, npc.height, 54, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, newColor, 2f);
                    Main.dust[dustIndex].noGravity = true;
                    dustIndex = Dust.NewDust(new Vector2(npc.position.X, npc.position.Y), npc.width, npc.height, 54, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, newColor, 3f);
                    Main.dust[dustIndex].noGravity = true;
                    dustIndex = Dust.NewDust(new Vector2(npc.position.X, npc.position.Y), npc.width, npc.height, 62, (float)(Main.rand.Next(-20, 20) * 2), (float)(Main.rand.Next(-20, 20) * 2), 100, newColor, 4f);
                    Main.dust[dustIndex].noGravity = false;

                    Dust.NewDust(npc.position, npc.height, npc.width, 14, 0.2f, 0.2f, 100, default(Color), 2f);
                    Dust.NewDust(npc.position, npc.height, npc.width, 14, 0.2f, 0.2f, 100, default(Color), 1f);
                    Dust.NewDust(npc.position, npc.height, npc.width, 14, 0.2f, 0.2f, 100, default(Color), 1f);
                    Dust.NewDust(npc.position, npc.height, npc.width, 14, 0.2f, 0.2f, 100, default(Color), 1f);
                    Dust.NewDust(npc.position, npc.height, npc.width, 14, 0.2f, 0.2f, 100, default(Color), 1f);
                    Dust.NewDust(npc.position, npc.height, npc.width, 14, 0.2f, 0.2f, 100, default(Color), 1f);
                }
            }
        }

        #endregion Loot
    }
}
