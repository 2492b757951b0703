namespace Terraria
{
    /// <summary>
    /// Spit that can be parried by a held item and converts ground when it hits.
    /// </summary>
    public class Vile_Spit_2_Projectile
    {
        public Projectile projectile;

        public Vile_Spit_2_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void AI()
        {
            for (int index1 = 0; index1 < 2; ++index1)
            {
                int index2 = Dust.NewDust(new Microsoft.Xna.Framework.Vector2(this.projectile.position.X, this.projectile.position.Y + 2f), this.projectile.width, this.projectile.height, 18, this.projectile.velocity.X * 0.1f, this.projectile.velocity.Y * 0.1f, 80, new Microsoft.Xna.Framework.Color(), 1.3f);
                Main.dust[index2].velocity = Main.dust[index2].velocity * 0.3f;
                Main.dust[index2].noGravity = true;
            }
            Microsoft.Xna.Framework.Rectangle rectangle1 = new Microsoft.Xna.Framework.Rectangle((int) this.projectile.position.X, (int) this.projectile.position.Y, this.projectile.width, this.projectile.height);
            // The projectile dies when it overlaps any player's held-item rectangle, which is what
            // allows it to be parried.
            foreach (Player player in Main.player)
            {
                // This assumes every slot in Main.player has an inventory and a valid
                // selectedItem.
                Microsoft.Xna.Framework.Rectangle rectangle2 = new Microsoft.Xna.Framework.Rectangle((int) player.itemLocation.X, (int) player.itemLocation.Y, player.inventory[player.selectedItem].width, player.inventory[player.selectedItem].height);
                if (rectangle2.Intersects(rectangle1))
                    this.projectile.Kill();
            }
            // The base AI runs after the custom checks, so a parried spit still gets one base AI
            // call in this tick.
            this.projectile.AI(true);
        }

        public bool tileCollide(Microsoft.Xna.Framework.Vector2 CollideVel)
        {
            // Tiles are only changed outside netMode 1, the client; the server then pushes the
            // changes to everyone.
            if (Main.netMode != 1)
            {
                int index1 = (int) ((double) this.projectile.position.X + (double) (this.projectile.width / 2)) / 16;
                int index2 = (int) ((double) this.projectile.position.Y + (double) (this.projectile.height / 2)) / 16;
                int num = 8;
                // The x range includes +num but the y range stops before +num, so the scanned box
                // is not symmetric.
                for (int index3 = index1 - num; index3 <= index1 + num; ++index3)
                {
                    for (int index4 = index2 - num; index4 < index2 + num; ++index4)
                    {
                        // The Manhattan distance must be under 4 (half of 8), which makes the
                        // converted area a small diamond.
                        if ((double) (System.Math.Abs(index3 - index1) + System.Math.Abs(index4 - index2)) < (double) num * 0.5)
                        {
                            if ((int) Main.tile[index3, index4].type == 2)
                            {
                                Main.tile[index3, index4].type = (ushort) 23;
                                // The tile is reframed after its type changes so the neighbouring
                                // tiles update their appearance.
                                WorldGen.SquareTileFrame(index3, index4, true);
                                // Only a server (netMode 2) sends the changed tile to all clients,
                                // with -1 meaning broadcast.
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, index3, index4, 1);
                            }
                            else if ((int) Main.tile[index3, index4].type == 1)
                            {
                                Main.tile[index3, index4].type = (ushort) 25;
                                WorldGen.SquareTileFrame(index3, index4, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, index3, index4, 1);
                            }
                            else if ((int) Main.tile[index3, index4].type == 53)
                            {
                                Main.tile[index3, index4].type = (ushort) 112;
                                WorldGen.SquareTileFrame(index3, index4, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, index3, index4, 1);
                            }
                            else if ((int) Main.tile[index3, index4].type == 109)
                            {
                                Main.tile[index3, index4].type = (ushort) 23;
                                WorldGen.SquareTileFrame(index3, index4, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, index3, index4, 1);
                            }
                            else if ((int) Main.tile[index3, index4].type == 117)
                            {
                                Main.tile[index3, index4].type = (ushort) 25;
                                WorldGen.SquareTileFrame(index3, index4, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, index3, index4, 1);
                            }
                            else if ((int) Main.tile[index3, index4].type == 116)
                            {
                                Main.tile[index3, index4].type = (ushort) 112;
                                WorldGen.SquareTileFrame(index3, index4, true);
                                if (Main.netMode == 2)
                                    NetMessage.SendTileSquare(-1, index3, index4, 1);
                            }
                        }
                    }
                }
            }
            // Hitting a tile always removes the spit, and returning false tells the caller not to
            // run its own collision.
            this.projectile.active = false;
            return false;
        }

        public void Kill()
        {
            // The Kill only plays a sound and deactivates the projectile; the parry check calls it
            // directly.
            Main.PlaySound(4, (int) this.projectile.position.X, (int) this.projectile.position.Y, 9);
            this.projectile.active = false;
        }
    }
}
