/*
 * Plays a short enemy spell animation and, until it ends, gives the local player a 900-long buff
 * whenever the spell's next-step box overlaps that player.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Enemy_Spell_Abyss_Storm_Projectile
	{
		public Projectile projectile;
		public Enemy_Spell_Abyss_Storm_Projectile(Projectile projectile)
		{
			this.projectile = projectile;
		}
		public void AI()
		{
			this.projectile.frameCounter++;
			// The frame advances every fourth tick, so frame 7 arrives after 28 ticks. The
			// projectile is then killed, and no hit test runs on that tick.
			if (this.projectile.frameCounter > 3)
			{
				this.projectile.frame++;
				this.projectile.frameCounter = 0;
			}
			if (this.projectile.frame >= 7)
			{
				this.projectile.Kill();
				return;
			}
			Rectangle projectileRect = new Rectangle
			{
				X = (int)this.projectile.position.X + (int)this.projectile.velocity.X,
				Y = (int)this.projectile.position.Y + (int)this.projectile.velocity.Y,
				Width = this.projectile.width,
				Height = this.projectile.height
			};
			Rectangle playerRect = new Rectangle
			{
				X = (int)Main.player[Main.myPlayer].position.X,
				Y = (int)Main.player[Main.myPlayer].position.Y,
				Width = Main.player[Main.myPlayer].width,
				Height = Main.player[Main.myPlayer].height
			};
			if (projectileRect.Intersects(playerRect))
			{
				Main.player[Main.myPlayer].AddBuff(24, 900, false);
			}
		}
	}
}
