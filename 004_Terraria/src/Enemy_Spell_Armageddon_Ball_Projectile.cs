/*
 * Drives an enemy spell ball that flies on its current velocity, with a dust trail, heading-based
 * rotation and a fall cap of 16. Kill plays a sound, lets only the owner's client spawn an "Enemy
 * Spell Armageddon" projectile, leaves a two-puff dust burst and marks the ball inactive. It then
 * gives the local player a 900-long buff if the ball's next-step box overlaps that player. Unlike
 * the storm ball, this AI has no steering and no state in ai[0].
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Enemy_Spell_Armageddon_Ball_Projectile
	{
		public Projectile projectile;
		public Enemy_Spell_Armageddon_Ball_Projectile(Projectile projectile)
		{
			this.projectile = projectile;
		}
		public void AI()
		{
			// The sound waits for soundDelay to be zero and for |vx|+|vy| above 2; for example,
			// velocity (1.5,-1) sums to 2.5 and plays. The reset to 10 spaces out repeats.
			if ((double)this.projectile.soundDelay == 0.0 && (Math.Abs(this.projectile.velocity.X) + Math.Abs(this.projectile.velocity.Y) > 2f))
			{
				this.projectile.soundDelay = 10;
				Main.PlaySound(2, (int)this.projectile.position.X, (int)this.projectile.position.Y, 9);
			}
			Vector2 position = new Vector2(this.projectile.position.X, this.projectile.position.Y);
			int width = this.projectile.width;
			int height = this.projectile.height;
			int type = 15;
			float speedX = 0f;
			float speedY = 0f;
			int alpha = 100;
			int index = Dust.NewDust(position, width, height, type, speedX, speedY, alpha, default(Color), 2f);
			Dust dust = Main.dust[index];
			dust.velocity *= 0.3f;
			// The dust is recentred on the ball, 4 to the right, with a random -4 to 4 jitter on
			// each axis.
			Main.dust[index].position.X = this.projectile.position.X + (float)(this.projectile.width / 2) + 4f + (float)Main.rand.Next(-4, 5);
			Main.dust[index].position.Y = this.projectile.position.Y + (float)(this.projectile.height / 2) + (float)Main.rand.Next(-4, 5);
			Main.dust[index].noGravity = true;
			// A stopped ball keeps its last rotation instead of taking the angle of a zero vector.
			if ((double)this.projectile.velocity.X != 0.0 || (double)this.projectile.velocity.Y != 0.0)
			{
				this.projectile.rotation = (float)Math.Atan2((double)this.projectile.velocity.Y, (double)this.projectile.velocity.X) - 2.355f;
			}
			// Only falling speed is capped.
			if ((double)this.projectile.velocity.Y > 16.0)
			{
				this.projectile.velocity.Y = 16f;
			}
		}
		public void Kill()
		{
			// A second Kill returns here, so the spawn, dust and buff below happen once.
			if (!this.projectile.active)
			{
				return;
			}
			this.projectile.timeLeft = 0;
			Main.PlaySound(2, (int)this.projectile.position.X, (int)this.projectile.position.Y, 10);
			if (this.projectile.owner == Main.myPlayer)
			{
				// The spawn point is three widths right and five and a half heights below
				// position; for example, a 20x20 ball gives (+60,+110).
				int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)(this.projectile.width * 3), this.projectile.position.Y + (float)(this.projectile.height * 5) + (float)((double)((float)this.projectile.height) * 0.5), 0f, 0f, "Enemy Spell Armageddon", 100, 8f, this.projectile.owner, null);
			}
			Vector2 position = new Vector2(this.projectile.position.X - this.projectile.velocity.X, this.projectile.position.Y - this.projectile.velocity.Y);
			int width = this.projectile.width;
			int height = this.projectile.height;
			int type = 15;
			float speedX = 0f;
			float speedY = 0f;
			int alpha = 100;
			int dustIndex = Dust.NewDust(position, width, height, type, speedX, speedY, alpha, default(Color), 2f);
			Main.dust[dustIndex].noGravity = true;
			Dust dust = Main.dust[dustIndex];
			dust.velocity *= 2f;
			Vector2 position2 = new Vector2(this.projectile.position.X - this.projectile.velocity.X, this.projectile.position.Y - this.projectile.velocity.Y);
			int width2 = this.projectile.width;
			int height2 = this.projectile.height;
			int type2 = 15;
			speedX = 0f;
			speedY = 0f;
			alpha = 100;
			dustIndex = Dust.NewDust(position2, width2, height2, type2, speedX, speedY, alpha, default(Color), 1f);
			// The overlap test below runs after active is cleared and uses the position and
			// velocity the ball still holds.
			this.projectile.active = false;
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
			// Only the local player is tested, so each client applies the buff to its own player.
			if (projectileRect.Intersects(playerRect))
			{
				Main.player[Main.myPlayer].AddBuff(24, 900, false);
			}
		}
	}
}
