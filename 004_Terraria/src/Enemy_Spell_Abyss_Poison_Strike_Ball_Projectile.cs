/*
 * Drives an enemy spell ball that moves by the shared projectile AI. On each tick it gives the
 * local player two buffs if its next-step box overlaps that player. When the ball dies, Kill plays
 * a sound, lets only the owning client spawn an "Enemy Spell Abyss Poison Strike" projectile, and
 * leaves a two-puff dust burst. Both methods act on the wrapped Projectile that the constructor
 * receives.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Enemy_Spell_Abyss_Poison_Strike_Ball_Projectile
	{
		public Projectile projectile;
		public Enemy_Spell_Abyss_Poison_Strike_Ball_Projectile(Projectile projectile)
		{
			this.projectile = projectile;
		}
		public void AI()
		{
			// The base movement runs first, so the hit box below is built from the position and
			// velocity that the base movement leaves.
			this.projectile.AI(true);
			// The box is shifted by one step of velocity, with each component truncated to int, so
			// it tests where the ball is about to be rather than where it is.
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
			// Only Main.myPlayer is tested, so each client checks its own player; both buffs last
			// 600.
			if (projectileRect.Intersects(playerRect))
			{
				Main.player[Main.myPlayer].AddBuff(20, 600, false);
				Main.player[Main.myPlayer].AddBuff(22, 600, false);
			}
			// This is raised on every tick, hit or not.
			this.projectile.netUpdate = true;
		}
		public void Kill()
		{
			// An inactive projectile returns at once, so a repeated Kill spawns nothing a second
			// time.
			if (!this.projectile.active)
			{
				return;
			}
			this.projectile.timeLeft = 0;
			Main.PlaySound(2, (int)this.projectile.position.X, (int)this.projectile.position.Y, 10);
			if (this.projectile.owner == Main.myPlayer)
			{
				// The child appears at position plus width and height with no speed; for example,
				// a 16x16 ball at (100,200) spawns it at (116,216).
				int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)this.projectile.width, this.projectile.position.Y + (float)this.projectile.height, 0f, 0f, "Enemy Spell Abyss Poison Strike", 95, 1f, this.projectile.owner, null);
			}
			// Both puffs start one velocity step behind the ball. The first is scale 2, ignores
			// gravity and has its velocity doubled; the second is scale 1 with default settings.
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
			// Cleared last, after every spawn, so the guard above stops any later call.
			this.projectile.active = false;
		}
	}
}
