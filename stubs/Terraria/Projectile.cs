// Stand-in for the game's Projectile: a new one takes the first free slot, gets the loaded part's Global_Projectile
// (and its own script class) bound, and runs Initialize; each update the host runs PreAI, a vanilla AI that moves
// it by its velocity, and PostAI; Kill runs PreKill and PostKill around it.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Terraria
{
  public class Projectile : Codable
  {
    // type: name and AI style of the few vanilla projectiles this project's runs use.
    public static readonly Dictionary<int, (string, int)> vanilla = new Dictionary<int, (string, int)>
    {
      { 1, ("Bullet", 1) }, { 2, ("Magic Missile", 9) }, { 3, ("Green Laser", 1) },
    };

    public bool active, hide;
    public int type, owner, identity, whoAmI, damage, timeLeft, aiStyle, width = 10, height = 10;
    public string name = "";
    public float knockBack;
    public Vector2 position, velocity;

    public static int NewProjectile(float x, float y, float speedX, float speedY, int type, int damage, float knockBack, int owner)
    {
      int i = Array.FindIndex(Main.projectile, p => !p.active);
      Projectile p = new Projectile();
      Main.projectile[i] = p;
      p.active = true;
      p.identity = p.whoAmI = i;
      p.type = type;
      (p.name, p.aiStyle) = vanilla[type];
      p.position = new Vector2(x, y);
      p.velocity = new Vector2(speedX, speedY);
      p.damage = damage;
      p.knockBack = knockBack;
      p.owner = owner;
      p.timeLeft = 600;
      p.Bind("Global_Projectile");
      p.RunMethod("Initialize");
      return i;
    }

    // One update, as the host runs it.
    public void Update()
    {
      if (RunMethod("PreAI")) AI(false);
      RunMethod("PostAI");
      if (active && --timeLeft <= 0) Kill();
    }

    public void AI(bool useScript)
    {
      position += velocity;
    }

    public void Kill()
    {
      if (!active) return;
      RunMethod("PreKill");
      active = false;
      RunMethod("PostKill");
    }
  }
}
