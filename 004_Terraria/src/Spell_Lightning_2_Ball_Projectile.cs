using System;

using Microsoft.Xna.Framework;

namespace Terraria
{
    /// <summary>
    /// Wraps one game projectile and drives its per-tick movement and its death burst; every method
    /// reads and writes the bound projectile directly.
    /// </summary>
    public class Spell_Lightning_2_Ball_Projectile
    {

        // -- Fields --

        public Projectile projectile;

        // -- Constructor --

        public Spell_Lightning_2_Ball_Projectile(Projectile projectile)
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
                // The sum of absolute components is a cheap speed estimate; a velocity of (3, -1)
                // gives 4.
                float length_0_0 = (float)(Math.Abs(projectile.velocity.X) + Math.Abs(projectile.velocity.Y));
                if (length_0_0 > 2f)
                {
                    // The sound replays only after soundDelay counts back down to zero, at most
                    // once per 10 ticks while moving.
                    projectile.soundDelay = 10;
                    Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 9);
                }
            }
            {
                // Spawn dust to represent small particles
                Vector2 pos_0_0 = new Vector2(projectile.position.X, projectile.position.Y);
                int width_0_0 = projectile.width;
                int height_0_0 = projectile.height;
                int type_0_0 = 15;
                float x_0_0 = 0f;
                float y_0_0 = 0f;
                int alpha_0_0 = 100;
                Color color_0_0 = new Color();
                float scale_0_0 = 2f;
                // The returned index is used to adjust the same dust through Main.dust.
                int dust_0_0 = Dust.NewDust(pos_0_0, width_0_0, height_0_0, type_0_0, x_0_0, y_0_0, alpha_0_0, color_0_0, scale_0_0);
                Dust dust_1_0 = Main.dust[dust_0_0];
                dust_1_0.velocity *= 0.3f;
                // Next(-4, 5) yields -4 to 4 inclusive, keeping the dust within 4 pixels of the
                // centre, 4 pixels right on X.
                Main.dust[dust_0_0].position.X = projectile.position.X + (float)(projectile.width / 2) + 4f + (float)(Main.rand.Next(-4, 5));
                Main.dust[dust_0_0].position.Y = projectile.position.Y + (float)(projectile.height / 2) + (float)(Main.rand.Next(-4, 5));
                Main.dust[dust_0_0].noGravity = true;
            }
            // Only the owning client steers with its own mouse; others get the velocity through
            // netUpdate.
            if ((int)Main.myPlayer == projectile.owner)
            {
                // ai[0] is 0 while steered and 1 once released; it never returns to 0 here.
                if (projectile.ai[0] == 0f)
                {
                    bool channel_1_0 = Main.player[projectile.owner].channel;
                    if (channel_1_0)
                    {
                        // Move the projectile depending on user input
                        float speed_2_0 = 12f;
                        Vector2 vector_3_0 = new Vector2(projectile.position.X + (float)projectile.width * 0.5f, projectile.position.Y + (float)projectile.height * 0.5f);
                        float direction_x_3_0 = (float)Main.mouseX + Main.screenPosition.X - vector_3_0.X;
                        float direction_y_3_0 = (float)Main.mouseY + Main.screenPosition.Y - vector_3_0.Y;
                        float direction_length_3_0 = (float)Math.Sqrt((double)(direction_x_3_0 * direction_x_3_0 + direction_y_3_0 * direction_y_3_0));
                        direction_length_3_0 = (float)Math.Sqrt((double)(direction_x_3_0 * direction_x_3_0 + direction_y_3_0 * direction_y_3_0));
                        // A far cursor is approached at 12 pixels per tick; a near one is reached
                        // in a single tick.
                        if (direction_length_3_0 > speed_2_0)
                        {
                            // The scale factor is 12 / distance; a cursor 48 pixels away gives
                            // 0.25, turning (48, 0) into (12, 0).
                            direction_length_3_0 = speed_2_0 / direction_length_3_0;
                            direction_x_3_0 *= direction_length_3_0;
                            direction_y_3_0 *= direction_length_3_0;
                            // A 1/1000 precision comparison avoids a sync every tick over float
                            // noise.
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
                        // is forced.
                        projectile.netUpdate = true;
                        float speed_6_0 = 12f;
                        Vector2 vector_7_0 = new Vector2(projectile.position.X + (float)projectile.width * 0.5f, projectile.position.Y + (float)projectile.height * 0.5f);
                        float direction_x_7_0 = (float)Main.mouseX + Main.screenPosition.X - vector_7_0.X;
                        float direction_y_7_0 = (float)Main.mouseY + Main.screenPosition.Y - vector_7_0.Y;
                        float direction_length_7_0 = (float)Math.Sqrt((double)(direction_x_7_0 * direction_x_7_0 + direction_y_7_0 * direction_y_7_0));
                        bool zeroLength_8_0 = direction_length_7_0 == 0f;
                        // With the cursor exactly on the centre, a bolt spawns in place and the
                        // orb aims away from the player instead.
                        if (zeroLength_8_0)
                        {
                            // Spawn rest of projectiles
                            Projectile.NewProjectile(projectile.position.X + (float)(projectile.width / 2), projectile.position.Y + (float)(projectile.height / 2), 0f, 0f, Config.projectileID["Spell Lightning 2 Bolt 1"], projectile.damage, 8f, projectile.owner);

                            // Aim the projectile away from the player
                            vector_7_0 = new Vector2(Main.player[projectile.owner].position.X + (float)(Main.player[projectile.owner].width / 2), Main.player[projectile.owner].position.Y + (float)(Main.player[projectile.owner].height / 2));
                            direction_x_7_0 = projectile.position.X + (float)projectile.width * 0.5f - vector_7_0.X;
                            direction_y_7_0 = projectile.position.Y + (float)projectile.height * 0.5f - vector_7_0.Y;
                            direction_length_7_0 = (float)Math.Sqrt((double)(direction_x_7_0 * direction_x_7_0 + direction_y_7_0 * direction_y_7_0));
                        }

                        // If the player's centre also matches the projectile's centre, the
                        // length stays zero and so does the velocity.
                        direction_length_7_0 = direction_length_7_0 == 0f ? 0f : speed_6_0 / direction_length_7_0;
                        direction_x_7_0 *= direction_length_7_0;
                        direction_y_7_0 *= direction_length_7_0;
                        projectile.velocity.X = direction_x_7_0;
                        projectile.velocity.Y = direction_y_7_0;
                        // A projectile with zero launch velocity is removed at once.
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
            // Type 34 spins steadily; every other type faces along its velocity.
            if (type_10_0 == 34)
            {
                projectile.rotation += 0.3f * (float)projectile.direction;
            }
            else
            {
                bool moving_11_0 = projectile.velocity.X != 0f || projectile.velocity.Y != 0f;
                if (moving_11_0)
                {
                    // Subtracting 2.355, about 3π/4, matches the sprite's drawn orientation.
                    projectile.rotation = (float)Math.Atan2((double)projectile.velocity.Y, (double)projectile.velocity.X) - 2.355f;
                }
            }
            // Only downward speed is capped at 16.
            bool tooFast_12_0 = projectile.velocity.Y > 16f;
            if (tooFast_12_0)
            {
                projectile.velocity.Y = 16f;
            }
        }

        // Spawn particles on death
        public void Kill()
        {
            // The active check keeps the burst and messages from repeating on a second Kill.
            bool active_29_0 = projectile.active;
            if (active_29_0)
            {
                projectile.timeLeft = 0;
                Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 10);
                // One bolt at the centre point, then 20 passes of dust.
                Projectile.NewProjectile(projectile.position.X + (float)(projectile.width / 2), projectile.position.Y + (float)(projectile.height / 2), 0f, 0f, Config.projectileID["Spell Lightning 2 Bolt 1"], projectile.damage, 8f, projectile.owner);
                for (int i_16_0 = 0; i_16_0 < 20; i_16_0++)
                {
                    {
                        // Dust starts one tick's travel behind the projectile.
                        Vector2 pos_0_0 = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                        int width_0_0 = projectile.width;
                        int height_0_0 = projectile.height;
                        int type_0_0 = 15;
                        float x_0_0 = 0f;
                        float y_0_0 = 0f;
                        int alpha_0_0 = 100;
                        Color color_0_0 = new Color();
                        float scale_0_0 = 2f;
                        int dust_17_16 = Dust.NewDust(pos_0_0, width_0_0, height_0_0, type_0_0, x_0_0, y_0_0, alpha_0_0, color_0_0, scale_0_0);
                        Main.dust[dust_17_16].noGravity = true;
                        Dust dust_18_16 = Main.dust[dust_17_16];
                        dust_18_16.velocity *= 2f;
                        Vector2 vector2_20_16 = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                        int width_20_16 = projectile.width;
                        int height_20_16 = projectile.height;
                        int type_20_16 = 15;
                        float x_20_16 = 0f;
                        float y_20_16 = 0f;
                        int alpha_20_16 = 100;
                        Color color_20_16 = new Color();
                        float scale_20_16 = 1f;
                        int dust_28_16 = Dust.NewDust(vector2_20_16, width_20_16, height_20_16, type_20_16, x_20_16, y_20_16, alpha_20_16, color_20_16, scale_20_16);
                    }
                }
                // Only the owner announces the kill and drops items, so each happens once.
                bool isOwner_32_0 = projectile.owner == Main.myPlayer;
                if (isOwner_32_0)
                {
                    bool isMultiplayer_33_0 = Main.netMode != 0;
                    if (isMultiplayer_33_0)
                    {
                        NetMessage.SendData(29, -1, -1, "", projectile.identity, (float)projectile.owner, 0f, 0f, 0);
                    }
                    int itemIndex_34_0 = -1;
                    int aiStyle_35_0 = projectile.aiStyle;
                    if (aiStyle_35_0 == 10)
                    {
                        // Tiles are 16 pixels; the row also uses width / 2, which is the centre
                        // row only for square projectiles.
                        int tileX_36_0 = (int)(projectile.position.X + (float)(projectile.width / 2)) / 16;
                        int tileY_37_0 = (int)(projectile.position.Y + (float)(projectile.width / 2)) / 16;
                        int tileType_38_0 = 0;
                        int itemType_39_0 = 2;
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
                            // PlaceTile can fail silently, so the result is read back before
                            // deciding between sync and item drop.
                            WorldGen.PlaceTile(tileX_36_0, tileY_37_0, tileType_38_0, false, true, -1, 0);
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
                    // Item sync is sent only from a client and only if an item exists.
                    bool syncItem_44_0 = Main.netMode == 1 && itemIndex_34_0 >= 0;
                    if (syncItem_44_0)
                    {
                        NetMessage.SendData(21, -1, -1, "", itemIndex_34_0, 0f, 0f, 0f, 0);
                    }
                }
                // Clearing active last keeps position and size readable for the steps above.
                projectile.active = false;
            }
        }
    }
}
