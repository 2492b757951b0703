/*
 * Runs a custom dungeon caster enemy on top of a wrapped NPC, with a spawn check, a per-tick AI
 * routine, sprite frame selection and death gore. AI uses the npc.ai slots as timers: ai[0] paces
 * the aimed shots, ai[1] paces the slow-down and teleport cycle, ai[2] counts shots since the last
 * teleport, and ai[3] paces the sprout attack. A teleport resets ai[1] and ai[2], so each teleport
 * opens a new burst of up to five shots. At 50 life or less the dust gets heavier and teleports
 * come sooner. FindFrame and NPCLoot share no state with AI beyond the npc itself.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Dungeon_Mage_NPC
    {

        /// <summary>
        /// Every instance method dereferences this, so an instance built with the parameterless
        /// constructor needs it assigned before AI, FindFrame or NPCLoot run.
        /// </summary>
        public NPC npc;

        private float customAi1;


        public Dungeon_Mage_NPC()
        {
        }

        public Dungeon_Mage_NPC(NPC npc)
        {
            this.npc = npc;
        }

        /// <summary>
        /// Returns true only outside hard mode, while the given player is in the dungeon, and on a
        /// 1-in-20 roll.
        /// </summary>
        public static bool SpawnNPC(int x, int y, int playerID)
        {
            if (!Main.hardMode
                && Main.player[playerID].zoneDungeon
                && Main.rand.Next(20) == 0)
            {
                return true;
            }
            return false;
        }

        public void AI()
        {
            // While grounded, scans the tile row 8 px below the feet across the NPC's width; a
            // null tile there ends the whole AI tick early. Example: position.Y 100 and height 40
            // give row (148)/16 = 9.
            if (npc.velocity.Y == 0f)
            {
                int tileY = (int)((npc.position.Y + (float)npc.height + 8f) / 16f);
                int tileLeft = (int)(npc.position.X / 16f);
                int tileRight = (int)((npc.position.X + (float)npc.width) / 16f);
                for (int i = tileLeft; i <= tileRight; i++)
                {
                    if (Main.tile[i, tileY] == null)
                    {
                        return;
                    }
                    if (Main.tile[i, tileY].active && Main.tileSolid[(int)Main.tile[i, tileY].type])
                    {
                        break;
                    }
                }
            }
            // Cleared every tick and set again only by a shot, a teleport or a sprout roll further
            // down.
            npc.netUpdate = false;
            npc.ai[0] += 1f;
            npc.ai[1] += 1f;
            if (npc.life > 50)
            {
                int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 6, npc.velocity.X, npc.velocity.Y, 200, Color.Red, 1f);
                Main.dust[dustIndex].noGravity = true;
            }
            else if (npc.life <= 50)
            {
                int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 54, npc.velocity.X, npc.velocity.Y, 140, Color.Red, 2f);
                Main.dust[dustIndex].noGravity = true;
            }
            // Once ai[0] reaches 12 and fewer than 5 shots have gone out since the last teleport,
            // fires one shot and resets ai[0], so shots are 12 ticks apart.
            if (npc.ai[0] >= 12f)
                if (npc.ai[2] < 5f)
                {
                    float shotSpeed = 1f;
                    Vector2 center = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
                    int shotDamage = 25;
                    int shotType = Config.projectileID["Poison Flamess"];
                    // The angle points from the target to the caster, which is why cos and sin are
                    // negated below to aim the speed-1 shot at the player.
                    float angle = (float)Math.Atan2((double)(center.Y - (Main.player[npc.target].position.Y + (float)(Main.player[npc.target].height * 0.5f))), (double)(center.X - (Main.player[npc.target].position.X + (float)(Main.player[npc.target].width * 0.5f))));
                    Projectile.NewProjectile(center.X, center.Y, (float)(Math.Cos((double)angle) * (double)shotSpeed * -1.0), (float)(Math.Sin((double)angle) * (double)shotSpeed * -1.0), shotType, shotDamage, 0f, 0, null);
                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 20);
                    npc.ai[0] = 0f;
                    npc.ai[2]++;
                    npc.netUpdate = true;
                }
            // Damping starts 40 ticks into the cycle: the launch speed of 4 set by a teleport
            // drops to 0.68, then to about 0.12.
            if (npc.ai[1] >= 40f)
            {
                npc.velocity.X *= 0.17f;
                npc.velocity.Y *= 0.17f;
            }
            // Teleport trigger: ai[1] reaching 290 at over 50 life, or 150 at 50 or less.
            if (npc.ai[1] >= 290f && npc.life > 50 || npc.ai[1] >= 150f && npc.life <= 50)
            {
                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                for (int j = 0; j < 10; j++)
                {
                    int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 54, npc.velocity.X + Main.rand.Next(-10, 10), npc.velocity.Y + Main.rand.Next(-10, 10), 200, Color.Red, 2f);
                    Main.dust[dustIndex].noGravity = false;
                }
                // Sets ai[3] to a random angle in radians (0 to about 6.27), and the sprout
                // counter below counts up from there.
                npc.ai[3] = (float)(Main.rand.Next(360) * ((float)Math.PI / 180));
                npc.ai[2] = 0.0f;
                // Picks a new target when the current one is unset, is 255, is dead or is
                // inactive.
                if (npc.target < 0 || npc.target == 255 || Main.player[npc.target].dead || !Main.player[npc.target].active)
                {
                    npc.TargetClosest(true);
                }
                // With a dead target, the caster moves to the world origin and, if timeLeft is
                // above 10, it is zeroed and the tick ends. At 10 or less, the tick goes on.
                if (Main.player[npc.target].dead)
                {
                    npc.position.X = 0f;
                    npc.position.Y = 0f;

                    if (npc.timeLeft > 10)
                    {
                        npc.timeLeft = 0;
                        return;
                    }
                }
                else
                {
                    int playerTileX = (int)(Main.player[npc.target].position.X / 16f);
                    int playerTileY = (int)(Main.player[npc.target].position.Y / 16f);
                    int npcTileX = (int)(npc.position.X / 16f);
                    int npcTileY = (int)(npc.position.Y / 16f);
                    int range = 15;
                    int attempts = 0;
                    bool teleported = false;
                    // Beyond 4000 px of summed axis distance, the search is skipped. ai[1] is not
                    // reset, so the trigger fires again on the next tick.
                    if (Math.Abs(npc.position.X - Main.player[npc.target].position.X) + Math.Abs(npc.position.Y - Main.player[npc.target].position.Y) > 4000f)
                    {
                        attempts = 100;
                        teleported = true;
                    }
                    while (!teleported)
                    {
                        if (attempts >= 100)
                        {
                            break;
                        }
                        attempts++;
                        // Example with the player at tile (100, 200): the column is drawn from
                        // around 85 to 115, the start row from around 123 to 189, and the scan
                        // runs down to row 214.
                        int targetX = Main.rand.Next(playerTileX - range, playerTileX + range);
                        int startY = Main.rand.Next(playerTileY - range - 62, playerTileY + range - 26);
                        for (int k = startY; k < playerTileY + range; k++)
                        {
                            // A candidate must be an active tile outside a 9-tile box around the
                            // player and outside a 5-tile box around the caster.
                            if ((k < playerTileY - 9 || k > playerTileY + 9 || targetX < playerTileX - 9 || targetX > playerTileX + 9) && (k < npcTileY - 5 || k > npcTileY + 5 || targetX < npcTileX - 5 || targetX > npcTileX + 5) && Main.tile[targetX, k].active)
                            {
                                bool canTeleport = true;
                                // With requireWall false, only lava in the tile above can reject
                                // the spot.
                                bool requireWall = false;
                                if (requireWall && Main.tile[targetX, k - 1].wall == 0)
                                {
                                    canTeleport = false;
                                }
                                else if (Main.tile[targetX, k - 1].lava)
                                {
                                    canTeleport = false;
                                }
                                // The tile must be solid, with a clear space 3 tiles wide and 4
                                // tall above it. The caster is then centred on that column with
                                // its feet on the tile. Example: column 100, row 60, width 30,
                                // height 40 give X = 1585 and Y = 920.
                                if (canTeleport && Main.tileSolid[(int)Main.tile[targetX, k].type] && !Collision.SolidTiles(targetX - 1, targetX + 1, k - 4, k - 1))
                                {
                                    npc.TargetClosest(true);
                                    npc.position.X = (float)(targetX * 16 - npc.width / 2);
                                    npc.position.Y = (float)(k * 16 - npc.height);
                                    Vector2 newCenter = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y + (float)(npc.height / 2));
                                    float teleportAngle = (float)Math.Atan2((double)(newCenter.Y - (Main.player[npc.target].position.Y + (float)(Main.player[npc.target].height * 0.5f))), (double)(newCenter.X - (Main.player[npc.target].position.X + (float)(Main.player[npc.target].width * 0.5f))));
                                    // Launches toward the player at speed 4, and zeroing ai[1]
                                    // restarts the damping and teleport timers.
                                    npc.velocity.X = (float)((double)(Math.Cos((double)teleportAngle) * (double)4f) * -1.0);
                                    npc.velocity.Y = (float)((double)(Math.Sin((double)teleportAngle) * (double)4f) * -1.0);
                                    npc.netUpdate = true;
                                    teleported = true;
                                    npc.ai[1] = 0f;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // ai[3] also rises at the later increment, so it gains 2 per tick and passes 30
            // roughly 15 ticks after a reset.
            npc.ai[3]++;
            if (npc.ai[3] >= 30f)
            {
                // Once ready, each tick has a 1-in-6 roll, and netUpdate is set on every roll that
                // passes even when nothing fires.
                if (Main.rand.Next(6) == 0)
                {
                    float sproutSpeed = 4f;
                    // The sprout starts 220 px above the caster's centre and aims at the target's
                    // centre with up to 20 px of random jitter on each axis.
                    Vector2 spawnPos = new Vector2(npc.position.X + (float)npc.width * 0.5f, npc.position.Y - 220f + (float)(npc.height / 2));
                    float speedX = Main.player[npc.target].position.X + (float)Main.player[npc.target].width * 0.5f - spawnPos.X + (float)Main.rand.Next(-20, 21);
                    float speedY = Main.player[npc.target].position.Y + (float)Main.player[npc.target].height * 0.5f - spawnPos.Y + (float)Main.rand.Next(-20, 21);
                    // Fires only when the horizontal aim matches the sign of the caster's own
                    // horizontal velocity, so a caster with zero X velocity never fires.
                    if (speedX < 0f && npc.velocity.X < 0f || speedX > 0f && npc.velocity.X > 0f)
                    {
                        // Scales the aim to length 4. Example: (300, 400) has length 500, giving a
                        // factor of 0.008 and a velocity of (2.4, 3.2).
                        float length = (float)Math.Sqrt((double)(speedX * speedX + speedY * speedY));
                        length = sproutSpeed / length;
                        speedX *= length;
                        speedY *= length;
                        int sproutDamage = 45;
                        int sproutType = Config.projectileID["Miracle Sprouter"];
                        int projIndex = Projectile.NewProjectile(spawnPos.X, spawnPos.Y, speedX, speedY, sproutType, sproutDamage, 0f, Main.myPlayer, null);
                        Main.projectile[projIndex].timeLeft = 110;
                        Main.projectile[projIndex].aiStyle = 4;
                        Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 25);
                        npc.ai[3] = 0f;
                    }
                    npc.netUpdate = true;
                }
            }
            npc.ai[3]++;
            // When ai[3] reaches 600, ai[1] is set to 1 if it was 0 and to 0 otherwise, which
            // restarts the teleport timer. The tick then ends.
            if (npc.ai[3] >= 600f)
            {
                if (npc.ai[1] == 0f)
                {
                    npc.ai[1] = 1f;
                    return;
                }
                npc.ai[1] = 0f;
                return;
            }
        }

        /// <summary>
        /// When both velocity axes are under 2, the frame resets to the first one and the sprite
        /// faces the target. Otherwise the counter reaches 1 at once, so the frame advances every
        /// tick. Example: a 200 px texture with 4 frames gives 50 px frames, cycling 0, 50, 100,
        /// 150, 0. On a dedicated server there is no texture, so frameHeight stays 1.
        /// </summary>
        public void FindFrame(int currentFrame)
        {
            if (npc.velocity.X > -2f && npc.velocity.X < 2f && npc.velocity.Y > -2f && npc.velocity.Y < 2f)
            {
                npc.frameCounter = 0.0;
                npc.frame.Y = 0;
                if (npc.position.X > Main.player[npc.target].position.X)
                {
                    npc.spriteDirection = -1;
                }
                else
                {
                    npc.spriteDirection = 1;
                }
            }
            int frameHeight = 1;
            if (!Main.dedServ)
            {
                frameHeight = Main.npcTexture[npc.type].Height / Main.npcFrameCount[npc.type];
            }
            if (npc.velocity.X > -2f && npc.velocity.X < 2f && npc.velocity.Y > -2f && npc.velocity.Y < 2f)
            {
                npc.frameCounter = 0.0;
                npc.frame.Y = 0;
            }
            else
            {
                ++npc.frameCounter;
            }
            if (npc.frameCounter >= 1.0)
            {
                npc.frame.Y = npc.frame.Y + frameHeight;
                npc.frameCounter = 0.0;
            }
            if (npc.frame.Y >= frameHeight * Main.npcFrameCount[npc.type])
            {
                npc.frame.Y = 0;
            }
        }
        /// <summary>
        /// Only at life 0 or below, spawns five gore pieces at the centre, each with a random
        /// velocity of -6 to 6 on each axis (-30 to 30 times 0.2).
        /// </summary>
        public void NPCLoot()
        {
            Vector2 center = new Vector2(npc.position.X + ((float)npc.width * 0.5f), npc.position.Y + (float)(npc.height / 2));

            if (npc.life <= 0)
            {
                Gore.NewGore(center, new Vector2(((float)Main.rand.Next(-30, 31) * 0.2f), ((float)Main.rand.Next(-30, 31) * 0.2f)), "Undead Caster Gore 1", 1f);
                Gore.NewGore(center, new Vector2(((float)Main.rand.Next(-30, 31) * 0.2f), ((float)Main.rand.Next(-30, 31) * 0.2f)), "Undead Caster Gore 2", 1f);
                Gore.NewGore(center, new Vector2(((float)Main.rand.Next(-30, 31) * 0.2f), ((float)Main.rand.Next(-30, 31) * 0.2f)), "Undead Caster Gore 2", 1f);
                Gore.NewGore(center, new Vector2(((float)Main.rand.Next(-30, 31) * 0.2f), ((float)Main.rand.Next(-30, 31) * 0.2f)), "Undead Caster Gore 3", 1f);
                Gore.NewGore(center, new Vector2(((float)Main.rand.Next(-30, 31) * 0.2f), ((float)Main.rand.Next(-30, 31) * 0.2f)), "Undead Caster Gore 3", 1f);
            }
        }
    }
}
