/*
 * Drives a hostile knight NPC: SpawnNPC rolls spawn chances from the player's zone, depth,
 * hardmode and time of day, and AI runs once per tick on the wrapped NPC. AI is tuned by flags in
 * its first lines; with the values shown, projectiles, spears, doors, lunges and drowning are off,
 * while teleporting and boredom are on. Per-tick state lives in npc.ai, mainly ai[3] as a stuck
 * counter that starts a teleport at 60 and marks arrival with -120. Fields on this object carry
 * the spear charge, boredom and drowning timers across ticks. NPCLoot scatters gore once life
 * reaches zero.
 */
using Microsoft.Xna.Framework;
using System;

namespace Terraria
{
    /// <summary>
    /// Fields here persist between AI calls, unlike the tuning locals, which AI rebuilds on every
    /// call.
    /// </summary>
    public class Red_Knight_of_Artorias_NPC
    {
        /// <summary>
        /// AI and NPCLoot read and write this NPC, so it must be assigned before either runs;
        /// SpawnNPC does not touch it.
        /// </summary>
        public NPC npc;

        /// <summary>
        /// Spear charge: it grows by 0.2 to 0.4 times npc.scale per tick, but only while throwSpear
        /// is set.
        /// </summary>
        float customAi1 = 0;
        /// <summary>
        /// Counts ticks spent at zero horizontal speed while not bored; moving does not clear it,
        /// so still ticks add up until a boredom spell ends.
        /// </summary>
        int boredTimer = 0;
        /// <summary>
        /// Counts ticks spent bored; once it exceeds bReset, boredom ends.
        /// </summary>
        int boredResetT = 0;
        bool bored = false;
        /// <summary>
        /// With canDrown set, drownTimer runs down from drownTimerMax while wet; at
        /// drowningRisk (800 ticks under water) it turns to leave, and at 0 it starts losing life.
        /// </summary>
        int drownTimerMax = 2000;
        int drownTimer = 2000;
        int drowningRisk = 1200;
        /// <summary>
        /// boredTimer must exceed this, so the second still tick since the last reset starts
        /// boredom.
        /// </summary>
        int tBored = 1;
        /// <summary>
        /// Boredom lasts until boredResetT exceeds 50, which takes 51 ticks.
        /// </summary>
        int bReset = 50;
        public Red_Knight_of_Artorias_NPC() { }
        public Red_Knight_of_Artorias_NPC(NPC npc)
        {
            this.npc = npc;
        }

        /// <summary>
        /// Returns true on a successful spawn roll for the player with index PID; x and y are not
        /// read. Four checks run in turn and the first success returns, so the chances add up where
        /// zones overlap.
        /// </summary>
        public bool SpawnNPC(int x, int y, int PID)
        {
            Player player = Main.player[PID];
            bool meteor = player.zoneMeteor;
            bool jungle = player.zoneJungle;
            bool dungeon = player.zoneDungeon;
            bool evil = player.zoneEvil;
            bool holy = player.zoneHoly;
            // The depth bands compare pixel Y against tile rows times 16: surface, then
            // underground down to rockLayer, then caverns down to 200 tiles above the world
            // bottom, then underworld.
            bool surface = player.position.Y < Main.worldSurface * 16;
            bool underground = player.position.Y >= Main.worldSurface * 16 && player.position.Y < Main.rockLayer * 16;
            bool caverns = player.position.Y >= Main.rockLayer * 16 && player.position.Y < (Main.maxTilesY - 200) * 16;
            bool underworld = player.position.Y >= (Main.maxTilesY - 200) * 16;
            bool leftWorld = player.position.X < 3600;

            // Hardmode surface at night outside meteor, dungeon and evil zones: Next(6000) == 1
            // gives a 1 in 6000 chance per call.
            if (!meteor && !dungeon && !evil)
            {
                if (surface && Main.hardMode && !Main.dayTime && Main.rand.Next(6000) == 1)
                {
                    return true;
                }
            }
            // Underground in a meteor zone during hardmode, by day or night, at 1 in 1650.
            if (Main.hardMode && meteor && !evil)
            {
                if (underground && Main.rand.Next(1650) == 1)
                {
                    return true;
                }
            }
            // In the dungeon at cavern depth during hardmode nights, at 1 in 3000.
            if (Main.hardMode && !Main.dayTime && dungeon && !evil)
            {
                if (caverns && Main.rand.Next(3000) == 1)
                {
                    return true;
                }
            }
            // In the underworld on hardmode nights at 1 in 700, with no zone test, so evil zones
            // also qualify here.
            if (Main.hardMode && underworld && !Main.dayTime && Main.rand.Next(700) == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs one tick: it detects turning, plays the teleport arrival effect, updates the stuck
        /// counter and facing, applies enrage, trail dust and walking, then the optional shots and
        /// spears, ground jumps, the teleport search, drowning and boredom, in that order.
        /// </summary>
        public void AI()
        {
            bool shootsProjectiles = false;
            bool opensDoors = false;
            bool throwSpear = false;
            bool canTeleport = true;
            // A knight counts as stuck after 60 ticks; the counter wraps to 0 past 600.
            int stuckThreshold = 60;
            int stuckResetLimit = 10 * stuckThreshold;
            bool fleesInDaylight = false;
            bool givesUpOnDoors = false;
            int idleSound = 0;

            int idleSoundChance = 1000;
            float acceleration = 0.07f;
            float topSpeed = 4f;
            float braking = 0.2f;
            double unstuckSpeed = 0.9;
            // Enrage applies below 40% life: with lifeMax 1000, life 399 switches to acceleration
            // 0.14 and top speed 6.
            float enrageLifeFraction = 0.4f;
            float enragedAcceleration = 0.14f;
            float enragedTopSpeed = 6f;

            // Projectile specific stuff
            bool checksFarAhead = false;
            bool jumpsOverGaps = true;
            bool lunges = false;
            float lungeMinSpeed = 1f;

            float lungeRangeX = 100; // Player checks if the player is x distance away from the npc
            float lungeRangeY = 50;

            float lungeJumpSpeed = 4;
            float lungeMaxSpeed = 3;

            int shotCooldown = 70;
            int shotDamage = 35;
            int shotType = Config.projectileID["Enemy Spell Meteor"];
            float shotSpeed = 11f;
            float doorHitStrength = 2f;
            bool breaksDoors = false;
            bool canDrown = false;
            bool getsBored = true;

            // Set only on the ground, when velocity opposes facing; it adds to the stuck count and
            // slows the knight by 1%.
            bool turningAround = false;

            // horizontal direction flip
            if (npc.velocity.Y == 0)
            {
                // Facing and moving in different directions
                if (npc.velocity.X > 0 && npc.direction < 0 || npc.velocity.X < 0 && npc.direction > 0)
                {
                    turningAround = true;
                }
            }

            // The teleport search sets ai[3] to -120 when it moves the knight, so the next tick
            // plays this arrival effect once: velocity is zeroed, the counter restarts at 0, and
            // dust bursts appear at the new spot and at oldPos[2].
            if (canTeleport && npc.ai[3] == -120.0)
            {
                npc.velocity *= 0.0f;
                npc.ai[3] = 0.0f;
                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);

                Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);

                // This vector points from the current center toward the position two ticks back;
                // 2/dist scales it to length 2, so at dist 400 the factor is 0.005.
                float disX = npc.oldPos[2].X + npc.width * 0.5f - center.X;
                float disY = npc.oldPos[2].Y + npc.height * 0.5f - center.Y;
                float dist = (float)Math.Sqrt((double)(disX * disX + disY * disY));

                dist = 2f / dist;

                disX *= dist;
                disY *= dist;

                for (int index = 0; index < 20; ++index)
                {
                    int dustIndex = Dust.NewDust(npc.position, npc.width, npc.height, 71, disX, disY, 200, new Color(), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X = dust.velocity.X * 2f;
                }
                for (int index = 0; index < 20; ++index)
                {
                    // The second burst sits at the old spot with the reversed vector, so its dust
                    // heads toward the new position.
                    int dustIndex = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -disX, -disY, 200, new Color(), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X = dust.velocity.X * 2f;
                }
            }

            // With shootsProjectiles false this stuck bookkeeping runs every tick.
            if (!shootsProjectiles || npc.ai[2] <= 0.0)
            {
                // Once the counter reaches 60 it keeps rising whatever the motion, until it passes
                // stuckResetLimit and wraps back to 0.
                if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= stuckThreshold || turningAround)
                {
                    ++npc.ai[3];
                }
                else if ((double)Math.Abs(npc.velocity.X) > unstuckSpeed && npc.ai[3] > 0.0)
                {
                    --npc.ai[3];
                }
                // A hit zeroes the count, so the teleport search, which needs 60, is put off while
                // the knight takes damage.
                if (npc.justHit || npc.ai[3] > stuckResetLimit)
                {
                    npc.ai[3] = 0.0f;
                }
                if (npc.ai[3] == stuckThreshold)
                {
                    // netUpdate is raised only on the tick the count equals exactly 60, when the
                    // knight first counts as stuck.
                    npc.netUpdate = true;
                }
            }

            // Movement direction
            if (!fleesInDaylight || !Main.dayTime || (double)npc.position.Y > Main.worldSurface * 16.0)
            {
                // Below the threshold the knight retargets every tick; with canDrown false the
                // condition on the next test is always true.
                if (npc.ai[3] < stuckThreshold)
                {
                    if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
                    {
                        Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
                    }
                    if (!canDrown || (canDrown && !npc.wet) || (getsBored && boredTimer > tBored))
                    {
                        npc.TargetClosest();
                    }
                }
                else
                {
                    // Once stuck and standing still on the ground, ai[0] alternates: the first
                    // such tick sets it to 1, the next flips direction and clears it, so direction
                    // flips every second still tick. Any horizontal motion clears ai[0].
                    if (!shootsProjectiles || npc.ai[2] <= 0.0)
                    {
                        if (fleesInDaylight && Main.dayTime && npc.position.Y / 16f < Main.worldSurface && npc.timeLeft > 10)
                        {
                            npc.timeLeft = 10;
                        }
                        if (npc.velocity.X == 0.0)
                        {
                            if (npc.velocity.Y == 0.0)
                            {
                                if (npc.ai[0] == 0.0)
                                {
                                    npc.ai[0] = 1f;
                                }
                                else // Invert direction
                                {
                                    npc.direction *= -1;
                                    npc.spriteDirection = npc.direction;
                                    npc.ai[0] = 0.0f;
                                }
                            }
                        }
                        else
                        {
                            npc.ai[0] = 0.0f;
                        }
                        if (npc.direction == 0)
                        {
                            // A zero direction would stop acceleration, so it defaults to facing
                            // right.
                            npc.direction = 1;
                        }
                    }
                }
            }

            bool lowLife = enrageLifeFraction > 0 && npc.life < npc.lifeMax * enrageLifeFraction;
            if (lowLife) // Under set life percent, and has set life percent above 0
            {
                acceleration = enragedAcceleration;
                topSpeed = enragedTopSpeed;
            }

            // Red trail dust spawns every tick with its X velocity shifted by -6 from the
            // knight's.
            int trailDust = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 6, npc.velocity.X - 6, npc.velocity.Y, 150, Color.Red, 1f); // Trail
            Main.dust[trailDust].noGravity = true;

            // Movement
            if (!shootsProjectiles || npc.ai[2] <= 0.0 && !npc.confused)
            {
                // && binds tighter than ||, so with shootsProjectiles false this block runs every
                // tick, confused or not. Above top speed, braking cuts both components by 20% but
                // only on the ground: X speed 5 becomes 4.
                if ((double)Math.Abs(npc.velocity.X) > (double)topSpeed)
                {
                    if (npc.velocity.Y == 0.0)
                        npc.velocity *= 1f - braking;
                }
                else if (npc.velocity.X < topSpeed && npc.direction == 1 || (npc.velocity.X > -topSpeed && npc.direction == -1))
                {
                    // Turning shaves 1% off the speed before the push toward the new facing is
                    // added.
                    if (canTeleport)
                    {
                        if (turningAround)
                        {
                            npc.velocity.X = npc.velocity.X * 0.99f;
                        }
                    }

                    // Acceleration goes toward the facing each tick and is capped at topSpeed; at
                    // 0.07 a standing knight reaches 4 in about 57 ticks.
                    npc.velocity.X = npc.velocity.X + (float)npc.direction * acceleration;

                    if ((double)npc.direction * (double)npc.velocity.X > (double)topSpeed)
                    {
                        // The cap keeps the sign of direction: facing left with X speed -4.05 is
                        // set to -4.
                        npc.velocity.X = (float)npc.direction * topSpeed;
                    }
                }
            }

            // Projectile targetting player // BOMB
            if (shootsProjectiles)
            {
                // Shot cycle: ai[1] is a cooldown counting down, and ai[2] holds a pose from 1 to
                // 5 while shooting, which also pauses walking and stuck counting.
                if (npc.confused)
                {
                    npc.ai[2] = 0.0f;
                }
                else
                {
                    if (npc.ai[1] > 0)
                    {
                        --npc.ai[1];
                    }
                    if (npc.justHit)
                    {
                        npc.ai[1] = 30f;
                        npc.ai[2] = 0.0f;
                    }
                    if (npc.ai[2] > 0.0) // Calculations for projectiles
                    {
                        npc.TargetClosest(true);

                        // The shot fires when the cooldown reaches half of shotCooldown, 35 of 70
                        // ticks.
                        if (npc.ai[1] == shotCooldown / 2)
                        {

                            Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                            float dirX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - center.X;
                            float arc = Math.Abs(dirX) * 0.1f;
                            // Aim is raised by 10% of the horizontal gap to lob the shot: a gap of
                            // 300 lifts it by 30 pixels before ±40 jitter. The vector is then
                            // scaled to length shotSpeed and the shot starts one step along it.
                            float dirY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - center.Y - arc;
                            dirX = dirX + (float)Main.rand.Next(-40, 41);
                            dirY = dirY + (float)Main.rand.Next(-40, 41);
                            float distance = (float)Math.Sqrt((double)dirX * (double)dirX + (double)dirY * (double)dirY);
                            npc.netUpdate = true;
                            float aimScale = shotSpeed / distance;
                            dirX = dirX * aimScale;
                            dirY = dirY * aimScale;
                            center.X = center.X + dirX;
                            center.Y = center.Y + dirY;
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(center.X, center.Y, dirX, dirY, shotType, shotDamage, 0.0f, Main.myPlayer);
                            }
                            // Pose from angle: mostly vertical (|y| > 2|x|) gives 1 downward or 5
                            // upward, mostly horizontal gives 3, and the diagonals give 2 down or
                            // 4 up.
                            if ((double)Math.Abs(dirY) > (double)Math.Abs(dirX) * 2.0)
                            {
                                if ((double)dirY > 0.0)
                                {
                                    npc.ai[2] = 1f;
                                }
                                else
                                {
                                    npc.ai[2] = 5f;
                                }
                            }
                            else if ((double)Math.Abs(dirX) > (double)Math.Abs(dirY) * 2.0)
                            {
                                npc.ai[2] = 3f;
                            }
                            else if ((double)dirY > 0.0)
                            {
                                npc.ai[2] = 2f;
                            }
                            else
                            {
                                npc.ai[2] = 4f;
                            }
                        }
                        // Leaving the ground or finishing the cooldown ends the pose; otherwise
                        // the knight slows 10% per tick and faces its direction.
                        if (npc.velocity.Y != 0.0 || npc.ai[1] <= 0.0)
                        {
                            npc.ai[2] = 0.0f;
                            npc.ai[1] = 0.0f;
                        }
                        else
                        {
                            npc.velocity.X = npc.velocity.X * 0.9f;
                            npc.spriteDirection = npc.direction;
                        }
                    }
                    // A new attack needs the knight grounded and idle, the target alive and in
                    // line of sight, and a jittered distance under 700. It then halves X speed,
                    // sets the cooldown to 70 and picks the pose by the same angle rules.
                    if (npc.ai[2] <= 0.0 && npc.velocity.Y == 0.0 && npc.ai[1] <= 0.0 && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                    {
                        float speed = 10f;
                        Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                        float dirX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - center.X;
                        float arc = Math.Abs(dirX) * 0.1f;
                        float dirY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - center.Y - arc;
                        dirX = dirX + (float)Main.rand.Next(-40, 41);
                        dirY = dirY + (float)Main.rand.Next(-40, 41);
                        float distance = (float)Math.Sqrt((double)dirX * (double)dirX + (double)dirY * (double)dirY);
                        if ((double)distance < 700.0)
                        {
                            npc.netUpdate = true;
                            npc.velocity.X = npc.velocity.X * 0.5f;
                            distance = speed / distance;
                            dirX *= distance;
                            dirY *= distance;
                            npc.ai[2] = 3f;
                            npc.ai[1] = shotCooldown;
                            if ((double)Math.Abs(dirY) > (double)Math.Abs(dirX) * 2.0)
                            {
                                if ((double)dirY > 0.0)
                                {
                                    npc.ai[2] = 1f;
                                }
                                else
                                {
                                    npc.ai[2] = 5f;
                                }
                            }
                            else if ((double)Math.Abs(dirX) > (double)Math.Abs(dirY) * 2.0)
                            {
                                npc.ai[2] = 3f;
                            }
                            else if ((double)dirY > 0.0)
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

            // holdProjectile, BLACK KNIGHT SPEAR /////////////////////////
            if (!bored)
            {
                // Spear throws need throwSpear and a living target, and only run when Main.netMode
                // is not 1. With charge at 10 or more, each tick has a 1 in 40 chance given line
                // of sight. The throw only happens while moving toward the target, and resets the
                // charge to 1. At scale 1 the charge gains 0.3 per tick on average, so it takes
                // about 30 ticks.
                if (throwSpear && Main.netMode != 1 && !Main.player[npc.target].dead)
                {
                    if (npc.justHit)
                    {
                        npc.ai[2] = 0.0f;
                    }
                    customAi1 += (float)Main.rand.Next(2, 5) * 0.1f * npc.scale;
                    if ((double)customAi1 >= 10.0)
                    {
                        npc.TargetClosest();
                        if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height) && Main.rand.Next(40) == 1)
                        {
                            float spearSpeed = 11f;
                            Vector2 spearOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));

                            float dirX = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - spearOrigin.X + (float)Main.rand.Next(-20, 20 + 1);
                            float dirY = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - spearOrigin.Y + (float)Main.rand.Next(-20, 20 + 1);
                            if ((double)dirX < 0.0 && (double)npc.velocity.X < 0.0 || (double)dirX > 0.0 && (double)npc.velocity.X > 0.0)
                            {
                                float distance = (float)Math.Sqrt((double)dirX * (double)dirX + (double)dirY * (double)dirY);
                                float scale = spearSpeed / distance;
                                float velX = dirX * scale;
                                float velY = dirY * scale;
                                int damage = 100;
                                int type = Config.projectileID["Black Knights Spear"];
                                int spear = Projectile.NewProjectile(spearOrigin.X, spearOrigin.Y, velX, velY, type, damage, 0.0f, Main.myPlayer);
                                // The spawned spear's aiStyle is overwritten to 1 after creation.
                                Main.projectile[spear].aiStyle = 1;
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                customAi1 = 1f;
                            }
                            npc.netUpdate = true;
                        }
                    }
                }
            }

            if (canTeleport) // Door opening
            {
                // Ground test: it scans the tiles under the knight's full width in the row 8
                // pixels below its feet and stops at the first active solid one.
                bool onGround = false;
                if ((double)npc.velocity.Y == 0.0)
                {
                    int tileY = (int)((double)npc.position.Y + (double)npc.height + 8.0) / 16;
                    int tileX = (int)((double)npc.position.X / 16.0);

                    for (int tileXEnd = (int)((double)npc.position.X + (double)npc.width) / 16; tileX <= tileXEnd; ++tileX)
                    {
                        if (Main.tile[tileX, tileY] == null)
                        {
                            // A null tile here ends the whole AI call for this tick, so teleport,
                            // drowning and boredom steps are skipped.
                            return;
                        }
                        else if (Main.tile[tileX, tileY].active && Main.tileSolid[(int)Main.tile[tileX, tileY].type])
                        {
                            onGround = true;
                            break;
                        }
                    }
                }
                if (onGround)
                {
                    // x is the tile column 15 pixels ahead of center in the facing direction, and
                    // y is the tile 15 pixels above the feet. checksFarAhead moves x to half a
                    // width plus 16 pixels ahead.
                    int x = (int)(((double)npc.position.X + (double)(npc.width / 2) + (double)(15 * npc.direction)) / 16.0);
                    int y = (int)(((double)npc.position.Y + (double)npc.height - 15.0) / 16.0);
                    if (checksFarAhead)
                    {
                        x = (int)(((double)npc.position.X + (double)(npc.width / 2) + (double)((npc.width / 2 + 16) * npc.direction)) / 16.0);
                    }
                    // Missing tiles in the probed cells are created, so the tests below never read
                    // null.
                    if (Main.tile[x, y] == null)
                    {
                        Main.tile[x, y] = new Tile();
                    }
                    if (Main.tile[x, y - 1] == null)
                    {
                        Main.tile[x, y - 1] = new Tile();
                    }
                    if (Main.tile[x, y - 2] == null)
                    {
                        Main.tile[x, y - 2] = new Tile();
                    }
                    if (Main.tile[x, y - 3] == null)
                    {
                        Main.tile[x, y - 3] = new Tile();
                    }
                    if (Main.tile[x, y + 1] == null)
                    {
                        Main.tile[x, y + 1] = new Tile();
                    }
                    if (Main.tile[x + npc.direction, y - 1] == null)
                    {
                        Main.tile[x + npc.direction, y - 1] = new Tile();
                    }
                    if (Main.tile[x + npc.direction, y + 1] == null)
                    {
                        Main.tile[x + npc.direction, y + 1] = new Tile();
                    }
                    // Door handling needs opensDoors, which is false here, so the knight always
                    // takes the jump branch below.
                    if (Main.tile[x, y - 1].active && Main.tile[x, y - 1].type == 10 && opensDoors)
                    {
                        // ai[2] times the hits at one per 60 ticks and ai[3] is held at 0 so
                        // standing at a door does not count as stuck; each hit pushes the knight
                        // back 0.5 and adds doorHitStrength to ai[1].
                        npc.ai[2] += 1f;
                        npc.ai[3] = 0.0f;
                        if ((double)npc.ai[2] >= 60.0)
                        {
                            if (!Main.bloodMoon && givesUpOnDoors)
                            {
                                npc.ai[1] = 0.0f;
                            }
                            npc.velocity.X = 0.5f * (float)(-(float)npc.direction);
                            npc.ai[1] = npc.ai[1] + doorHitStrength;
                            npc.ai[2] = 0.0f;
                            bool doorBroken = false;
                            // ai[1] is capped at 10 and doorHitStrength is 2, so the door opens
                            // on every fifth attempt, once every 60 ticks.
                            if ((double)npc.ai[1] >= 10.0)
                            {
                                doorBroken = true;
                                npc.ai[1] = 10f;
                            }
                            WorldGen.KillTile(x, y - 1, true, false, false, null);
                            if (doorBroken && Main.netMode != 1)
                            {
                                if (breaksDoors)
                                {
                                    WorldGen.KillTile(x, y - 1, false, false, false, null);
                                    if (Main.netMode == 2)
                                    {
                                        // Only when Main.netMode is 2 is the tile change sent as
                                        // message 17 to all.
                                        NetMessage.SendData(17, -1, -1, "", 0, (float)x, (float)(y - 1), 0.0f, 0);
                                    }
                                }
                                else
                                {
                                    // A door that will not open marks the knight stuck (ai[3] =
                                    // 60) and stops it, so the teleport search runs next.
                                    bool doorOpened = WorldGen.OpenDoor(x, y, npc.direction);
                                    if (!doorOpened)
                                    {
                                        npc.ai[3] = stuckThreshold;
                                        npc.netUpdate = true;
                                        npc.velocity.X = 0.0f;
                                    }
                                    if (Main.netMode == 2)
                                    {
                                        if (doorOpened)
                                        {
                                            NetMessage.SendData(19, -1, -1, "", 0, (float)x, (float)y, (float)npc.direction, 0);

                                        }
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        // Jumps happen only when moving the way the sprite faces. Obstacle height
                        // picks the launch speed: a solid cell at y-2 gives 8, or 7 without y-3
                        // solid; one at y-1 gives 6, and one at y gives 5 (all upward).
                        if (((double)npc.velocity.X < 0.0 && npc.spriteDirection == -1 || (double)npc.velocity.X > 0.0 && npc.spriteDirection == 1))
                        {
                            if (Main.tile[x, y - 2].active && Main.tileSolid[(int)Main.tile[x, y - 2].type])
                            {
                                if (Main.tile[x, y - 3].active && Main.tileSolid[(int)Main.tile[x, y - 3].type])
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
                            else if (Main.tile[x, y - 1].active && Main.tileSolid[(int)Main.tile[x, y - 1].type])
                            {
                                npc.velocity.Y = -6f;
                                npc.netUpdate = true;
                            }
                            else if (Main.tile[x, y].active && Main.tileSolid[(int)Main.tile[x, y].type])
                            {
                                npc.velocity.Y = -5f;
                                npc.netUpdate = true;
                            }
                            else
                            {
                                // Gap jump: with directionY negative and neither the cell under
                                // the front column nor the next one ahead solid, the knight
                                // launches at -8 and gains 50% X speed.
                                if ((int)npc.directionY < 0 && jumpsOverGaps && (!Main.tile[x, y + 1].active || !Main.tileSolid[(int)Main.tile[x, y + 1].type]) && (!Main.tile[x + npc.direction, y + 1].active || !Main.tileSolid[(int)Main.tile[x + npc.direction, y + 1].type]))
                                {
                                    npc.velocity.Y = -8f;
                                    npc.velocity.X = npc.velocity.X * 1.5f;
                                    npc.netUpdate = true;
                                }
                                else if (opensDoors)
                                {
                                    npc.ai[1] = 0.0f;
                                    npc.ai[2] = 0.0f;
                                }
                            }
                        }
                        // Lunges need lunges set and the target within 100 pixels horizontally and
                        // 50 vertically; X speed doubles, is clamped to ±3, and Y is set to -4.
                        if (lunges && npc.velocity.Y == 0.0 && (double)Math.Abs((float)((double)npc.position.X + (double)(npc.width / 2) - ((double)Main.player[npc.target].position.X + (double)(Main.player[npc.target].width / 2)))) < (double)lungeRangeX && (double)Math.Abs((float)((double)npc.position.Y + (double)(npc.height / 2) - ((double)Main.player[npc.target].position.Y + (double)(Main.player[npc.target].height / 2)))) < lungeRangeY)
                        {
                            if ((npc.direction > 0 && (double)npc.velocity.X >= lungeMinSpeed) || npc.direction < 0 && (double)npc.velocity.X <= (double)-lungeMinSpeed)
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
                        // This branch runs only for a knight that was grounded, so a negative Y
                        // here is a jump set this tick and the 10% boost applies once: -8 becomes
                        // -8.8.
                        if (canTeleport && (double)npc.velocity.Y < 0.0)
                        {
                            npc.velocity.Y = npc.velocity.Y * 1.1f;
                        }
                    }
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

            // MATERIALISE
            if (Main.netMode != 1)
            {
                // Only runs when Main.netMode is not 1, after 60 stuck ticks; the player and
                // knight tile coordinates come from their top-left pixel positions divided by 16.
                if (canTeleport && npc.ai[3] >= stuckThreshold)
                {
                    // Center of player
                    int targetX = (int)Main.player[npc.target].position.X / 16;
                    int targetY = (int)Main.player[npc.target].position.Y / 16;

                    // Center of this
                    int npcX = (int)npc.position.X / 16;
                    int npcY = (int)npc.position.Y / 16;

                    int tpRange = 20;

                    int attempts = 0; // keep an upward limit on checks. this could potentially be infinite!
                    bool teleported = false;

                    // If the distance between the npc and player is larger than 2 screens(in tiles),
                    // we should not limit the amount of checks we perform.
                    // Also mark this as a success, so the while loop doesn't execute.
                    if (Math.Abs(npc.position.X - Main.player[npc.target].position.X) + Math.Abs(npc.position.Y - Main.player[npc.target].position.Y) > 2000.0)
                    {
                        // For example, gaps of 1500 and 600 pixels sum to 2100, so no search runs;
                        // the stuck count keeps rising until it passes 600 and resets.
                        attempts = 100;
                        teleported = true;
                    }

                    // If this has failed less than 100 times, generate another set of tile positions. otherwise, stop failing.
                    while (attempts < 100)
                    {
                        attempts++;
                        // Random.Next leaves out the upper bound, so the columns tried run from
                        // targetX-20 to targetX+19.
                        int tpX = Main.rand.Next(targetX - tpRange, targetX + tpRange);
                        // Rows are likewise tried from targetY-20 to targetY+19.
                        int tpY = Main.rand.Next(targetY - tpRange, targetY + tpRange);

                        // Each try scans one column downward from the random row to targetY+19 for
                        // the first usable floor.
                        for (int searchY = tpY; searchY < targetY + tpRange; searchY++)
                        {
                            // Don't move npc within 4 tiles of the player.
                            if (searchY < targetY - 4 || searchY > targetY + 4 || tpX < targetX - 4 || tpX > targetX + 4)
                            {
                                // Cells within one tile of the knight's own tile are skipped, so
                                // it never lands where it stands.
                                if (searchY < npcY - 1 || searchY > npcY + 1 || tpX < npcX - 1 || tpX > npcX + 1)
                                {
                                    // Make sure tile is active
                                    if (Main.tile[tpX, searchY].active)
                                    {
                                        // With checkWallAir false only the lava test can reject a
                                        // spot.
                                        bool checkWallAir = false;

                                        bool canSpawn = true;
                                        // Don't buttfuck the npc into the air if searching for liquids
                                        if (checkWallAir && Main.tile[tpX, searchY - 1].wall == 0)
                                        {
                                            canSpawn = false;
                                        }
                                        // Don't buttfuck the npc into water / lava
                                        else if (Main.tile[tpX, searchY - 1].lava)
                                        {
                                            canSpawn = false;
                                        }

                                        // Make sure this tile is solid and there's at least 3 tiles above it..
                                        if (canSpawn && Main.tileSolid[(int)Main.tile[tpX, searchY].type] && !Collision.SolidTiles(tpX - 1, tpX + 1, searchY - 4, searchY - 1))
                                        {
                                            // .. and move the zombie up there.
                                            npc.position.X = tpX * 16 - npc.width / 2;
                                            // The knight's center lands on the column's left edge
                                            // with its feet on the floor tile: tpX 100 and width
                                            // 18 give X 1591, center 1600.
                                            npc.position.Y = searchY * 16 - npc.height;

                                            npc.netUpdate = true;

                                            // -120 drops the counter below 60, ending the search,
                                            // and the next tick plays the arrival effect.
                                            npc.ai[3] = -120.0f;
                                            teleported = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // The for loop stops at the first good row in that column; this break
                        // leaves the outer tries.
                        if (teleported)
                        {
                            break;
                        }
                    }
                }
            }

            // Off with canDrown false. Wet ticks drain drownTimer, any dry tick refills it to
            // 2000, and at 1200 the knight gives up the chase.
            if (canDrown)
            {
                if (!npc.wet) // not water
                {
                    npc.TargetClosest();
                    drownTimer = drownTimerMax;
                }
                else // water
                {
                    drownTimer--;
                }
                if (npc.wet && drownTimer > drowningRisk) // Head to the player
                {
                    npc.TargetClosest();
                }
                else if (npc.wet && drownTimer <= drowningRisk) // LEAVE
                {
                    npc.TargetClosest(false); // Switch targets
                    if (npc.timeLeft > 10)
                    {
                        npc.timeLeft = 10;
                    }
                    // When leaving it points upward and faces the way it moves horizontally: right
                    // if X speed is positive, otherwise left.
                    npc.directionY = -1;
                    if (npc.velocity.Y > 0.0)
                    {
                        npc.direction = 1;
                    }
                    npc.direction = -1;
                    if (npc.velocity.X > 0.0)
                    {
                        npc.direction = 1;
                    }
                }

                if (drownTimer <= 0) // Don't drown all the way to the moon
                {
                    // Once the timer is spent, each wet tick costs 1 life; at 0 life it plays a
                    // sound and calls NPCLoot.
                    npc.life--;
                    if (npc.life <= 0)
                    {
                        Main.PlaySound(4, (int)npc.position.X, (int)npc.position.Y, 1);
                        npc.NPCLoot();
                        npc.netUpdate = true;
                    }
                }
            }

            if(getsBored)
            {
                // Boredom starts on the second still tick since the last reset: the knight
                // switches targets without turning to face, caps timeLeft at 10, and faces its
                // direction of motion.
                if (!bored && npc.velocity.X == 0) // Too bored
                {
                    boredTimer++;
                    if (boredTimer > tBored)
                    {
                        boredResetT = 0;
                        npc.TargetClosest(false); // Switch targets
                        if (npc.timeLeft > 10)
                        {
                            npc.timeLeft = 10;
                        }
                        npc.directionY = -1;
                        if (npc.velocity.Y > 0.0)
                        {
                            npc.direction = 1;
                        }
                        npc.direction = -1;
                        if (npc.velocity.X > 0.0)
                        {
                            npc.direction = 1;
                        }
                        bored = true;
                    }
                }
                if (bored)
                {
                    // After 51 bored ticks the counters clear and the knight retargets facing the
                    // player; while bored the spear code is skipped.
                    boredResetT++;
                    if (boredResetT > bReset)
                    {
                        boredTimer = 0;
                        npc.TargetClosest(true); // Switch targets
                        bored = false;
                    }
                }
            }
        }

        public void NPCLoot()
        {
            // Gore spawns only once life is 0 or below: five pieces at the top-left position, with
            // pieces 2 and 3 used twice. Next(-30, 31) times 0.2 gives each axis a speed from -6
            // to 6 in steps of 0.2.
            if (npc.life <= 0)
            {
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 1");
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 2");
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 3");
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 2");
                Gore.NewGore(npc.position, new Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Red Knight Gore 3");
            }
        }
    }
}
