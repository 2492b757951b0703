/*
 * Steers a ball toward the owner's cursor while the spell is held, launches it on release, and
 * breaks it into four falling icicles and a dust burst when it dies. AI runs once per call: the
 * sound pacing, one dust particle, rotation and the cap on falling speed are not gated on
 * ownership, but cursor steering and launch run only for the owner and only while ai[0] is 0.
 * Release sets ai[0] to 1, which ends all steering. Kill checks projectile.active and clears it as
 * its last step, so the icicles, the 40 dust particles and the network messages come out once per
 * ball.
 */
using System;

using Microsoft.Xna.Framework;

namespace Terraria
{
    /// <summary>
    /// Wraps one Projectile and keeps no state of its own, so AI and Kill read and write that
    /// projectile's fields directly.
    /// </summary>
    public class Spell_Ice_4_Ball_Projectile
    {

        // -- Fields --

        public Projectile projectile;

        // -- Constructor --

        public Spell_Ice_4_Ball_Projectile(Projectile projectile)
        {
            // Bind
            this.projectile = projectile;
        }

        // -- Custom Methods --

        // Used by spells for projectile movement and animations
        public void AI()
        {
            // Regulate the sound played by the projectile
            if (projectile.soundDelay == 0)
            {
                // Adds the absolute components as a cheap speed measure. A velocity of (3, -4)
                // gives 7 and plays the sound, while a ball hovering almost still under the cursor
                // stays silent.
                float speedSum = (float)(Math.Abs(projectile.velocity.X) + Math.Abs(projectile.velocity.Y));
                if (speedSum > 2f)
                {
                    // Setting soundDelay to 10 keeps the sound from restarting every tick. The
                    // outer check only passes again once soundDelay is back at 0.
                    projectile.soundDelay = 10;
                    Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 9);
                }
            }
            {
                // Spawn dust to represent small particles
                Vector2 position = new Vector2(projectile.position.X, projectile.position.Y);
                int width = projectile.width;
                int height = projectile.height;
                int dustType = 15;
                float speedX = 0f;
                float speedY = 0f;
                int alpha = 100;
                Color color = new Color();
                float scale = 2f;
                // NewDust returns an index into Main.dust, and the next lines edit that slot in
                // place.
                int dustIndex = Dust.NewDust(position, width, height, dustType, speedX, speedY, alpha, color, scale);
                Dust dust = Main.dust[dustIndex];
                dust.velocity *= 0.3f;
                // Moves the particle to the ball's centre, 4 to the right, plus a random jitter
                // from Main.rand.Next(-4, 5). With position.X 100 and width 16 that is 112 plus
                // jitter; an odd width such as 15 halves down to 7.
                Main.dust[dustIndex].position.X = projectile.position.X + (float)(projectile.width / 2) + 4f + (float)(Main.rand.Next(-4, 5));
                Main.dust[dustIndex].position.Y = projectile.position.Y + (float)(projectile.height / 2) + (float)(Main.rand.Next(-4, 5));
                Main.dust[dustIndex].noGravity = true;
            }
            // Only the owner's client reads its own mouse and channel state, so steering and
            // launch are decided on one machine.
            if ((int)Main.myPlayer == projectile.owner)
            {
                // ai[0] works as a latch: 0 while the spell is held and 1 after release. Once it
                // is 1, this whole block is skipped on every later tick.
                if (projectile.ai[0] == 0f)
                {
                    bool channel = Main.player[projectile.owner].channel;
                    if (channel)
                    {
                        // Move the projectile depending on user input
                        float speed = 12f;
                        Vector2 center = new Vector2(projectile.position.X + (float)projectile.width * 0.5f, projectile.position.Y + (float)projectile.height * 0.5f);
                        // Mouse coordinates are on screen, so adding screenPosition turns them
                        // into world coordinates. The result is the vector from the ball's centre
                        // to the cursor.
                        float directionX = (float)Main.mouseX + Main.screenPosition.X - center.X;
                        float directionY = (float)Main.mouseY + Main.screenPosition.Y - center.Y;
                        float directionLength = (float)Math.Sqrt((double)(directionX * directionX + directionY * directionY));
                        directionLength = (float)Math.Sqrt((double)(directionX * directionX + directionY * directionY));
                        // Far from the cursor the vector is scaled down to length 12. An offset of
                        // (30, 40) has length 50, giving a factor of 0.24 and a velocity of (7.2,
                        // 9.6).
                        if (directionLength > speed)
                        {
                            directionLength = speed / directionLength;
                            directionX *= directionLength;
                            directionY *= directionLength;
                            // Both sides are multiplied by 1000 and truncated to int, so changes
                            // smaller than a thousandth do not raise netUpdate; 7.2004 and 7.2001
                            // both become 7200.
                            bool changed = (int)(directionX * 1000f) != (int)(projectile.velocity.X * 1000f) || (int)(directionY * 1000f) != (int)(projectile.velocity.Y * 1000f);
                            if (changed)
                            {
                                projectile.netUpdate = true;
                            }
                            projectile.velocity.X = directionX;
                            projectile.velocity.Y = directionY;
                        }
                        else
                        {
                            // Within 12 of the cursor the raw offset becomes the velocity, so (3,
                            // 4) stays (3, 4) and the step shrinks as the ball nears the cursor.
                            bool changed = (int)(directionX * 1000f) != (int)(projectile.velocity.X * 1000f) || (int)(directionY * 1000f) != (int)(projectile.velocity.Y * 1000f);
                            if (changed)
                            {
                                projectile.netUpdate = true;
                            }
                            projectile.velocity.X = directionX;
                            projectile.velocity.Y = directionY;
                        }
                    }
                    else if (projectile.ai[0] == 0f)
                    {
                        // Shoot the projectile after the user releases the mouse
                        projectile.ai[0] = 1f;
                        // Reached once the owner stops channelling. netUpdate is raised whatever
                        // the velocity turns out to be, because ai[0] itself has just changed.
                        projectile.netUpdate = true;
                        float speed = 12f;
                        Vector2 center = new Vector2(projectile.position.X + (float)projectile.width * 0.5f, projectile.position.Y + (float)projectile.height * 0.5f);
                        // This is the same cursor vector as in steering, but below it is always
                        // rescaled to exactly 12 instead of only being capped.
                        float directionX = (float)Main.mouseX + Main.screenPosition.X - center.X;
                        float directionY = (float)Main.mouseY + Main.screenPosition.Y - center.Y;
                        float directionLength = (float)Math.Sqrt((double)(directionX * directionX + directionY * directionY));
                        // A cursor resting exactly on the ball's centre gives no direction. That
                        // case drops the icicle volley at once and aims along the line from the
                        // owner's centre to the ball instead.
                        bool zeroLength = directionLength == 0f;
                        if (zeroLength)
                        {
                            // Spawn rest of projectiles
                            Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                            Projectile.NewProjectile(projectile.position.X + (float)projectile.width * 5, projectile.position.Y + (float)projectile.height * 4, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                            Projectile.NewProjectile(projectile.position.X + (float)projectile.width * -3, projectile.position.Y + (float)projectile.height * 7, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                            Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height * 10, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);

                            // Aim the projectile away from the player
                            center = new Vector2(Main.player[projectile.owner].position.X + (float)(Main.player[projectile.owner].width / 2), Main.player[projectile.owner].position.Y + (float)(Main.player[projectile.owner].height / 2));
                            // Pointing from the owner's centre to the ball's centre makes the
                            // launch head away from the player.
                            directionX = projectile.position.X + (float)projectile.width * 0.5f - center.X;
                            directionY = projectile.position.Y + (float)projectile.height * 0.5f - center.Y;
                            directionLength = (float)Math.Sqrt((double)(directionX * directionX + directionY * directionY));
                        }

                        // Rescales to speed 12. A cursor offset of (60, -80) has length 100,
                        // giving a factor of 0.12 and a velocity of (7.2, -9.6).
                        directionLength = speed / directionLength;
                        directionX *= directionLength;
                        directionY *= directionLength;
                        projectile.velocity.X = directionX;
                        projectile.velocity.Y = directionY;
                        // A ball whose velocity is still exactly zero after launch ends at once
                        // through Kill.
                        bool stopped = projectile.velocity.X == 0f && projectile.velocity.Y == 0f;
                        if (stopped)
                        {
                            projectile.Kill();
                        }
                    }
                }
            }
            // Rotate the projectile depending on movement
            int type = projectile.type;
            // Type 34 spins by 0.3 per tick in its facing direction, while any other type turns to
            // face its travel.
            if (type == 34)
            {
                projectile.rotation += 0.3f * (float)projectile.direction;
            }
            else
            {
                bool moving = projectile.velocity.X != 0f || projectile.velocity.Y != 0f;
                if (moving)
                {
                    // The angle of travel from Atan2, minus a fixed 2.355. When the velocity is
                    // zero, rotation is left as it was.
                    projectile.rotation = (float)Math.Atan2((double)projectile.velocity.Y, (double)projectile.velocity.X) - 2.355f;
                }
            }
            // Only downward speed is capped, at 16; upward and sideways speeds are not limited
            // here.
            bool tooFast = projectile.velocity.Y > 16f;
            if (tooFast)
            {
                projectile.velocity.Y = 16f;
            }
        }

        // Spawn particles on death
        public void Kill()
        {
            // Because the last step clears active, a second call to Kill spawns, plays and sends
            // nothing.
            bool active = projectile.active;
            if (active)
            {
                // Zeroing timeLeft marks the lifetime as used up along with the death.
                projectile.timeLeft = 0;
                Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 10);
                // The burst makes four icicles, then 20 passes of dust.
                Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                Projectile.NewProjectile(projectile.position.X + (float)projectile.width * 5, projectile.position.Y + (float)projectile.height * 4, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                Projectile.NewProjectile(projectile.position.X + (float)projectile.width * -3, projectile.position.Y + (float)projectile.height * 7, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height * 10, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                // Each of the 20 passes adds two particles, 40 in all, spread over the ball's box
                // shifted back by one velocity step.
                for (int i = 0; i < 20; i++)
                {
                    {
                        Vector2 position = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                        int width = projectile.width;
                        int height = projectile.height;
                        int dustType = 15;
                        float speedX = 0f;
                        float speedY = 0f;
                        int alpha = 100;
                        Color color = new Color();
                        float scale = 2f;
                        int dustIndex = Dust.NewDust(position, width, height, dustType, speedX, speedY, alpha, color, scale);
                        Main.dust[dustIndex].noGravity = true;
                        Dust dust = Main.dust[dustIndex];
                        // The first particle of each pair is scale 2, has no gravity and has its
                        // velocity doubled. The second keeps scale 1 and is not edited.
                        dust.velocity *= 2f;
                        Vector2 position2 = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                        int width2 = projectile.width;
                        int height2 = projectile.height;
                        int dustType2 = 15;
                        float speedX2 = 0f;
                        float speedY2 = 0f;
                        int alpha2 = 100;
                        Color color2 = new Color();
                        float scale2 = 1f;
                        int dustIndex2 = Dust.NewDust(position2, width2, height2, dustType2, speedX2, speedY2, alpha2, color2, scale2);
                    }
                }
                // Network messages and world edits come only from the owner, so they are not
                // repeated on every machine that runs Kill.
                bool isOwner = projectile.owner == Main.myPlayer;
                if (isOwner)
                {
                    bool isMultiplayer = Main.netMode != 0;
                    if (isMultiplayer)
                    {
                        // Message 29 carries the projectile's identity and owner, and is sent
                        // whenever netMode is not 0.
                        NetMessage.SendData(29, -1, -1, "", projectile.identity, (float)projectile.owner, 0f, 0f, 0);
                    }
                    // -1 means no item was dropped, which keeps the item sync below from firing.
                    int itemIndex = -1;
                    int aiStyle = projectile.aiStyle;
                    // For aiStyle 10, Kill tries to place tile type 0 at the ball's centre and
                    // drops one item of type 2 when that cannot be done.
                    if (aiStyle == 10)
                    {
                        // Dividing by 16 turns a world coordinate into a Main.tile index: a centre
                        // X of 805 gives 50.
                        int tileX = (int)(projectile.position.X + (float)(projectile.width / 2)) / 16;
                        int tileY = (int)(projectile.position.Y + (float)(projectile.width / 2)) / 16;
                        int tileType = 0;
                        int itemType = 2;
                        // An already active tile cannot take the new one, so the item is dropped
                        // instead.
                        bool occupied = Main.tile[tileX, tileY].active;
                        if (occupied)
                        {
                            bool hasItem = itemType > 0;
                            if (hasItem)
                            {
                                itemIndex = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, projectile.width, projectile.height, itemType, 1, false, 0);
                            }
                        }
                        else
                        {
                            // Success is judged by reading the tile back: it must now be active
                            // and of type 0.
                            WorldGen.PlaceTile(tileX, tileY, tileType, false, true, -1, 0);
                            bool placed = Main.tile[tileX, tileY].active && (int)Main.tile[tileX, tileY].type == tileType;
                            if (placed)
                            {
                                // Message 17 reports the new tile with its coordinates and type.
                                NetMessage.SendData(17, -1, -1, "", 1, (float)tileX, (float)tileY, (float)tileType, 0);
                            }
                            else
                            {
                                bool hasItem = itemType > 0;
                                if (hasItem)
                                {
                                    itemIndex = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, projectile.width, projectile.height, itemType, 1, false, 0);
                                }
                            }
                        }
                    }
                    // Sync the dropped item only when netMode is 1 and an item was actually
                    // created.
                    bool syncItem = Main.netMode == 1 && itemIndex >= 0;
                    if (syncItem)
                    {
                        NetMessage.SendData(21, -1, -1, "", itemIndex, 0f, 0f, 0f, 0);
                    }
                }
                // Cleared last so that everything above ran while the ball still counted as
                // active.
                projectile.active = false;
            }
        }
    }
}
