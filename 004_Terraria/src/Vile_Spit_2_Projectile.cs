/*
 * Runs a spit projectile that trails dust, is killed on touching a player's held-item box, and
 * converts nearby tiles when it hits terrain. AI adds the dust, runs the overlap test, then calls
 * the projectile's own AI. tileCollide rewrites tile types in a small diamond around the spit,
 * unless netMode is 1, and then deactivates the spit.
 */
namespace Terraria
{
    public class Vile_Spit_2_Projectile
    {
        public Projectile projectile;

        public Vile_Spit_2_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void AI()
        {
            for (int i = 0; i < 2; ++i)
            {
                // Two dust per tick are placed 2 px below the spit. They start at 10% of its
                // velocity, drop to 30% of that, and ignore gravity.
                int dustIndex = Dust.NewDust(new Microsoft.Xna.Framework.Vector2(this.projectile.position.X, this.projectile.position.Y + 2f), this.projectile.width, this.projectile.height, 18, this.projectile.velocity.X * 0.1f, this.projectile.velocity.Y * 0.1f, 80, new Microsoft.Xna.Framework.Color(), 1.3f);
                Main.dust[dustIndex].velocity = Main.dust[dustIndex].velocity * 0.3f;
                Main.dust[dustIndex].noGravity = true;
            }
            Microsoft.Xna.Framework.Rectangle spitRect = new Microsoft.Xna.Framework.Rectangle((int) this.projectile.position.X, (int) this.projectile.position.Y, this.projectile.width, this.projectile.height);
            // Each held-item box comes from the player's itemLocation and the selected item's
            // width and height; any overlap calls Kill.
            foreach (Player player in Main.player)
            {
                Microsoft.Xna.Framework.Rectangle itemRect = new Microsoft.Xna.Framework.Rectangle((int) player.itemLocation.X, (int) player.itemLocation.Y, player.inventory[player.selectedItem].width, player.inventory[player.selectedItem].height);
                if (itemRect.Intersects(spitRect))
                    this.projectile.Kill();
            }
            // The projectile's own AI runs, called with true, after the dust and overlap steps.
            this.projectile.AI(true);
        }

        public bool tileCollide(Microsoft.Xna.Framework.Vector2 CollideVel)
        {
            // Conversion is skipped when netMode is 1. When netMode is 2, each changed tile is
            // sent as a 1-tile square with target -1.
            if (Main.netMode != 1)
            {
                int centerX = (int) ((double) this.projectile.position.X + (double) (this.projectile.width / 2)) / 16;
                int centerY = (int) ((double) this.projectile.position.Y + (double) (this.projectile.height / 2)) / 16;
                int range = 8;
                // The x range includes +range but the y range stops before +range, so the scanned
                // box is not symmetric.
                for (int x = centerX - range; x <= centerX + range; ++x)
                {
                    for (int y = centerY - range; y < centerY + range; ++y)
                    {
                        // Only tiles with Manhattan distance below 4 (range * 0.5) change, a
                        // diamond of 25 tiles. Because that diamond never reaches 4 rows away, the
                        // uneven loop bounds do not change the result.
                        if ((double) (System.Math.Abs(x - centerX) + System.Math.Abs(y - centerY)) < (double) range * 0.5)
                        {
                            // Types 2 and 109 become 23, 1 and 117 become 25, and 53 and 116
                            // become 112. Other types are left alone, and each changed tile goes
                            // through WorldGen.SquareTileFrame.
                            if ((int) Main.tile[x, y].type == 2)
                            {
                                Main.tile[x, y].type = (ushort) 23;
                                WorldGen.SquareTileFrame(x, y, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, x, y, 1);
                            }
                            else if ((int) Main.tile[x, y].type == 1)
                            {
                                Main.tile[x, y].type = (ushort) 25;
                                WorldGen.SquareTileFrame(x, y, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, x, y, 1);
                            }
                            else if ((int) Main.tile[x, y].type == 53)
                            {
                                Main.tile[x, y].type = (ushort) 112;
                                WorldGen.SquareTileFrame(x, y, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, x, y, 1);
                            }
                            else if ((int) Main.tile[x, y].type == 109)
                            {
                                Main.tile[x, y].type = (ushort) 23;
                                WorldGen.SquareTileFrame(x, y, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, x, y, 1);
                            }
                            else if ((int) Main.tile[x, y].type == 117)
                            {
                                Main.tile[x, y].type = (ushort) 25;
                                WorldGen.SquareTileFrame(x, y, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, x, y, 1);
                            }
                            else if ((int) Main.tile[x, y].type == 116)
                            {
                                Main.tile[x, y].type = (ushort) 112;
                                WorldGen.SquareTileFrame(x, y, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, x, y, 1);
                            }
                        }
                    }
                }
            }
            // On every netMode, the spit is deactivated and the method returns false.
            this.projectile.active = false;
            return false;
        }

        public void Kill()
        {
            // Kill changes no tiles and does not check active, so each call replays the sound.
            Main.PlaySound(4, (int) this.projectile.position.X, (int) this.projectile.position.Y, 9);
            this.projectile.active = false;
        }
    }
}
