using System;

using Microsoft.Xna.Framework;

namespace Terraria
{
    /// <summary>
    /// Wraps one game projectile and drives its per-tick movement and its death burst; every method
    /// reads and writes the bound projectile directly.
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
                // The sum of absolute components is a cheap speed estimate, not the true vector
                // length; a velocity of (3, -1) gives 4.
                float length_0_0 = (float)(Math.Abs(projectile.velocity.X) + Math.Abs(projectile.velocity.Y));
                if (length_0_0 > 2f)
                {
                    // The sound replays only after soundDelay counts back down to zero, so a
                    // moving orb plays it at most once per 10 ticks.
                    projectile.soundDelay = 10;
                    Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 9);
                }
            }
            {
                // Spawn dust to represent small particles
                Vector2 pos_0_0 = new Vector2(projectile.position.X, projectile.position.Y);
                // Dust spawns over the projectile's box and is then moved next to its centre, so
                // the box only seeds the dust's initial state.
                int width_0_0 = projectile.width;
                int height_0_0 = projectile.height;
                int type_0_0 = 15;
                float x_0_0 = 0f;
                float y_0_0 = 0f;
                int alpha_0_0 = 100;
                Color color_0_0 = new Color();
                float scale_0_0 = 2f;
                // The returned index is used to reach the same dust in Main.dust for the
                // adjustments below.
                int dust_0_0 = Dust.NewDust(pos_0_0, width_0_0, height_0_0, type_0_0, x_0_0, y_0_0, alpha_0_0, color_0_0, scale_0_0);
                Dust dust_1_0 = Main.dust[dust_0_0];
                dust_1_0.velocity *= 0.3f;
                // Next(-4, 5) yields -4 to 4 inclusive, so the dust lands within 4 pixels of the
                // centre, shifted 4 pixels right on X.
                Main.dust[dust_0_0].position.X = projectile.position.X + (float)(projectile.width / 2) + 4f + (float)(Main.rand.Next(-4, 5));
                Main.dust[dust_0_0].position.Y = projectile.position.Y + (float)(projectile.height / 2) + (float)(Main.rand.Next(-4, 5));
                Main.dust[dust_0_0].noGravity = true;
            }
            // Only the owning client reads its own mouse and steers; other clients receive the
            // velocity through netUpdate.
            if ((int)Main.myPlayer == projectile.owner)
            {
                // ai[0] is the phase flag: 0 while being steered, 1 once released; it never
                // returns to 0 here.
                if (projectile.ai[0] == 0f)
                {
                    bool channel_1_0 = Main.player[projectile.owner].channel;
                    if (channel_1_0)
                    {
                        // Move the projectile depending on user input
                        float speed_2_0 = 12f;
                        // Steering aims from the projectile's centre toward the cursor in world
                        // space, which is mouse position plus screenPosition.
                        Vector2 vector_3_0 = new Vector2(projectile.position.X + (float)projectile.width * 0.5f, projectile.position.Y + (float)projectile.height * 0.5f);
                        float direction_x_3_0 = (float)Main.mouseX + Main.screenPosition.X - vector_3_0.X;
                        float direction_y_3_0 = (float)Main.mouseY + Main.screenPosition.Y - vector_3_0.Y;
                        float direction_length_3_0 = (float)Math.Sqrt((double)(direction_x_3_0 * direction_x_3_0 + direction_y_3_0 * direction_y_3_0));
                        direction_length_3_0 = (float)Math.Sqrt((double)(direction_x_3_0 * direction_x_3_0 + direction_y_3_0 * direction_y_3_0));
                        // A cursor farther than 12 pixels is approached at exactly 12 per tick; a
                        // nearer one is reached in a single tick.
                        if (direction_length_3_0 > speed_2_0)
                        {
                            // The scale factor is 12 / distance; a cursor 48 pixels away gives
                            // 0.25, turning (48, 0) into (12, 0).
                            direction_length_3_0 = speed_2_0 / direction_length_3_0;
                            direction_x_3_0 *= direction_length_3_0;
                            direction_y_3_0 *= direction_length_3_0;
                            // Components are compared at 1/1000 precision so tiny float drift does
                            // not trigger a network sync every tick.
                            bool netUpdate_4_0 = (int)(direction_x_3_0 * 1000f) != (int)(projectile.velocity.X * 1000f) || (int)(direction_y_3_0 * 1000f) != (int)(projectile.velocity.Y * 1000f);
                            if (netUpdate_4_0)
                            {
                                projectile.netUpdate = true;
                            }
                            projectile.velocity.X = direction_x_3_0;
                            projectile.velocity.Y = direction_y_3_0;
                        }
                        else
                        {
                            // Within 12 pixels the raw offset becomes the velocity, so the orb
                            // snaps onto the cursor.
                            bool netUpdate_5_0 = (int)(direction_x_3_0 * 1000f) != (int)(projectile.velocity.X * 1000f) || (int)(direction_y_3_0 * 1000f) != (int)(projectile.velocity.Y * 1000f);
                            if (netUpdate_5_0)
                            {
                                projectile.netUpdate = true;
                            }
                            projectile.velocity.X = direction_x_3_0;
                            projectile.velocity.Y = direction_y_3_0;
                        }
                    }
                    else if (projectile.ai[0] == 0f)
                    {
                        // Shoot the projectile after the user releases the mouse
                        projectile.ai[0] = 1f;
                        // The phase change and launch velocity must reach other clients, so a sync
                        // is forced unconditionally.
                        projectile.netUpdate = true;
                        float speed_6_0 = 12f;
                        Vector2 vector_7_0 = new Vector2(projectile.position.X + (float)projectile.width * 0.5f, projectile.position.Y + (float)projectile.height * 0.5f);
                        float direction_x_7_0 = (float)Main.mouseX + Main.screenPosition.X - vector_7_0.X;
                        float direction_y_7_0 = (float)Main.mouseY + Main.screenPosition.Y - vector_7_0.Y;
                        float direction_length_7_0 = (float)Math.Sqrt((double)(direction_x_7_0 * direction_x_7_0 + direction_y_7_0 * direction_y_7_0));
                        bool zeroLength_8_0 = direction_length_7_0 == 0f;
                        // With the cursor exactly on the centre there is no aim direction; the
                        // spell spawns icicles and aims away from the player instead.
                        if (zeroLength_8_0)
                        {
                            // Spawn rest of projectiles
                            Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                            // The four icicles sit at fixed multiples of the projectile size from
                            // its corner, each falling at 5 pixels per tick.
                            Projectile.NewProjectile(projectile.position.X + (float)projectile.width * 5, projectile.position.Y + (float)projectile.height * 4, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                            Projectile.NewProjectile(projectile.position.X + (float)projectile.width * -3, projectile.position.Y + (float)projectile.height * 7, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                            Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height * 10, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);

                            // Aim the projectile away from the player
                            vector_7_0 = new Vector2(Main.player[projectile.owner].position.X + (float)(Main.player[projectile.owner].width / 2), Main.player[projectile.owner].position.Y + (float)(Main.player[projectile.owner].height / 2));
                            // Aims along the line from the player's centre to the projectile's
                            // centre.
                            direction_x_7_0 = projectile.position.X + (float)projectile.width * 0.5f - vector_7_0.X;
                            direction_y_7_0 = projectile.position.Y + (float)projectile.height * 0.5f - vector_7_0.Y;
                            direction_length_7_0 = (float)Math.Sqrt((double)(direction_x_7_0 * direction_x_7_0 + direction_y_7_0 * direction_y_7_0));
                        }

                        // If the player's centre also equals the projectile's centre, the length
                        // is still 0 and the division gives non-finite components, not zero.
                        direction_length_7_0 = speed_6_0 / direction_length_7_0;
                        direction_x_7_0 *= direction_length_7_0;
                        direction_y_7_0 *= direction_length_7_0;
                        projectile.velocity.X = direction_x_7_0;
                        projectile.velocity.Y = direction_y_7_0;
                        // A zero velocity after launch leaves the projectile nowhere to fly, so it
                        // is removed at once.
                        bool stopped_9_0 = projectile.velocity.X == 0f && projectile.velocity.Y == 0f;
                        if (stopped_9_0)
                        {
                            projectile.Kill();
                        }
                    }
                }
            }
            // Rotate the projectile depending on movement
            int type_10_0 = projectile.type;
            // Type 34 spins steadily in its facing direction; every other type faces along its
            // velocity.
            if (type_10_0 == 34)
            {
                projectile.rotation += 0.3f * (float)projectile.direction;
            }
            else
            {
                bool moving_11_0 = projectile.velocity.X != 0f || projectile.velocity.Y != 0f;
                if (moving_11_0)
                {
                    // Subtracting 2.355, about 3π/4, offsets the angle to match the sprite's drawn
                    // orientation.
                    projectile.rotation = (float)Math.Atan2((double)projectile.velocity.Y, (double)projectile.velocity.X) - 2.355f;
                }
            }
            // Only downward speed is capped at 16; upward and sideways speeds are left unbounded.
            bool tooFast_12_0 = projectile.velocity.Y > 16f;
            if (tooFast_12_0)
            {
                projectile.velocity.Y = 16f;
            }
        }

        // Spawn particles on death
        public void Kill()
        {
            // The active check stops the burst and network messages repeating if Kill runs again
            // on a dead projectile.
            bool active_29_0 = projectile.active;
            if (active_29_0)
            {
                // Zeroing timeLeft keeps the expiry path from requesting another kill.
                projectile.timeLeft = 0;
                Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 10);
                // The burst makes four icicles, then 20 passes of dust.
                Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                Projectile.NewProjectile(projectile.position.X + (float)projectile.width * 5, projectile.position.Y + (float)projectile.height * 4, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                Projectile.NewProjectile(projectile.position.X + (float)projectile.width * -3, projectile.position.Y + (float)projectile.height * 7, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height * 10, 0f, 5f, Config.projectileID["Spell Ice 4 Icicle"], projectile.damage, 3f, projectile.owner);
                for (int i_16_0 = 0; i_16_0 < 20; i_16_0++)
                {
                    {
                        // Dust starts one tick's travel behind the projectile, where it was on the
                        // previous tick.
                        Vector2 pos_0_0 = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                        int width_0_0 = projectile.width;
                        int height_0_0 = projectile.height;
                        int type_0_0 = 15;
                        float x_0_0 = 0f;
                        float y_0_0 = 0f;
                        int alpha_0_0 = 100;
                        Color color_0_0 = new Color();
                        float scale_0_0 = 2f;
                        int dust_20_16 = Dust.NewDust(pos_0_0, width_0_0, height_0_0, type_0_0, x_0_0, y_0_0, alpha_0_0, color_0_0, scale_0_0);
                        Main.dust[dust_20_16].noGravity = true;
                        Dust dust_21_16 = Main.dust[dust_20_16];
                        // Doubling the large dust's speed scatters it outward; the smaller second
                        // dust keeps its default velocity.
                        dust_21_16.velocity *= 2f;
                        Vector2 vector2_23_16 = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                        int width_23_16 = projectile.width;
                        int height_23_16 = projectile.height;
                        int type_23_16 = 15;
                        float x_23_16 = 0f;
                        float y_23_16 = 0f;
                        int alpha_23_16 = 100;
                        Color color_23_16 = new Color();
                        float scale_23_16 = 1f;
                        int dust_28_16 = Dust.NewDust(vector2_23_16, width_23_16, height_23_16, type_23_16, x_23_16, y_23_16, alpha_23_16, color_23_16, scale_23_16);
                    }
                }
                // Only the owner announces the kill and drops items, so each happens once across
                // the network.
                bool isOwner_32_0 = projectile.owner == Main.myPlayer;
                if (isOwner_32_0)
                {
                    // A netMode of 0 means single player, where there is no one to notify.
                    bool isMultiplayer_33_0 = Main.netMode != 0;
                    if (isMultiplayer_33_0)
                    {
                        NetMessage.SendData(29, -1, -1, "", projectile.identity, (float)projectile.owner, 0f, 0f, 0);
                    }
                    int itemIndex_34_0 = -1;
                    int aiStyle_35_0 = projectile.aiStyle;
                    if (aiStyle_35_0 == 10)
                    {
                        // World pixels map to 16-pixel tiles; the row also uses width / 2, so it
                        // equals the centre row only for a square projectile.
                        int tileX_36_0 = (int)(projectile.position.X + (float)(projectile.width / 2)) / 16;
                        // Without bounds checks, a projectile near the world edge can produce an
                        // index outside Main.tile.
                        int tileY_37_0 = (int)(projectile.position.Y + (float)(projectile.width / 2)) / 16;
                        int tileType_38_0 = 0;
                        int itemType_39_0 = 2;
                        // An occupied tile gets an item dropped instead; an empty one first gets a
                        // tile placement attempt.
                        bool active_40_0 = Main.tile[tileX_36_0, tileY_37_0].active;
                        if (active_40_0)
                        {
                            bool hasItem_41_0 = itemType_39_0 > 0;
                            if (hasItem_41_0)
                            {
                                itemIndex_34_0 = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, projectile.width, projectile.height, itemType_39_0, 1, false, 0);
                            }
                        }
                        else
                        {
                            WorldGen.PlaceTile(tileX_36_0, tileY_37_0, tileType_38_0, false, true, -1, 0);
                            // PlaceTile can fail silently, so the tile is read back and an item is
                            // dropped if the expected type is absent.
                            bool placed_42_0 = Main.tile[tileX_36_0, tileY_37_0].active && (int)Main.tile[tileX_36_0, tileY_37_0].type == tileType_38_0;
                            if (placed_42_0)
                            {
                                NetMessage.SendData(17, -1, -1, "", 1, (float)tileX_36_0, (float)tileY_37_0, (float)tileType_38_0, 0);
                            }
                            else
                            {
                                bool hasItem_43_0 = itemType_39_0 > 0;
                                if (hasItem_43_0)
                                {
                                    itemIndex_34_0 = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, projectile.width, projectile.height, itemType_39_0, 1, false, 0);
                                }
                            }
                        }
                    }
                    // Item sync is sent only from a client (netMode 1) and only if an item was
                    // actually created.
                    bool syncItem_44_0 = Main.netMode == 1 && itemIndex_34_0 >= 0;
                    if (syncItem_44_0)
                    {
                        NetMessage.SendData(21, -1, -1, "", itemIndex_34_0, 0f, 0f, 0f, 0);
                    }
                }
                // Clearing active last lets the steps above still read the projectile's position
                // and size.
                projectile.active = false;
            }
        }
    }
}
