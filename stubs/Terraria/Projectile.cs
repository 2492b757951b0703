// Stand-in for the game's Projectile: a new one takes the first free slot, gets the loaded part's Global_Projectile
// and its own script class (named after it, as "Spell_Ice_1_Ball_Projectile") bound, and runs Initialize; each
// update the host runs PreAI, the script's AI (or the vanilla one), a vanilla AI that moves it by its velocity, and
// PostAI; a solid tile ends it unless its tileCollide says otherwise; Kill runs PreKill, its Kill and PostKill.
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
      { 4, ("Eye Laser", 1) }, { 5, ("Death Laser", 1) }, { 6, ("Eye Fire", 23) },
    };

    public bool active, hide, netUpdate, tileCollide = true;
    public int type, owner, identity, whoAmI, damage, timeLeft, aiStyle, alpha, direction = 1, frame, frameCounter, soundDelay, width = 10, height = 10;
    public string name = "";
    public float knockBack, rotation;
    public float[] ai = new float[2];
    public Vector2 position, velocity;
    private bool moved;

    public static int NewProjectile(float x, float y, float speedX, float speedY, string name, int damage, float knockBack, float owner, Item item = null)
    {
      return NewProjectile(x, y, speedX, speedY, Config.projectileID[name], damage, knockBack, owner, item);
    }

    public static int NewProjectile(float x, float y, float speedX, float speedY, int type, int damage, float knockBack, float owner, Item item = null)
    {
      int i = Array.FindIndex(Main.projectile, p => !p.active);
      Projectile p = new Projectile();
      Main.projectile[i] = p;
      p.active = true;
      p.identity = p.whoAmI = i;
      p.type = type;
      p.name = Config.projDefs.Name(type);
      if (vanilla.ContainsKey(type)) p.aiStyle = vanilla[type].Item2;
      p.position = new Vector2(x, y);
      p.velocity = new Vector2(speedX, speedY);
      p.damage = damage;
      p.knockBack = knockBack;
      p.owner = (int)owner;
      p.timeLeft = 600;
      p.Bind("Global_Projectile", Codable.ParseName(p.name) + "_Projectile");
      p.RunMethod("Initialize");
      return i;
    }

    // One update, as the host runs it.
    public void Update()
    {
      moved = false;
      if (Allows("PreAI"))
      {
        RunMethod("AI");
        AI(false);
      }
      RunMethod("PostAI");
      int x = (int)((position.X + width / 2) / 16), y = (int)((position.Y + height / 2) / 16);
      if (active && tileCollide && Collision.SolidTiles(x, x, y, y) && (!HasMethod("tileCollide", 1) || RunMethod("tileCollide", velocity))) Kill();
      if (active && --timeLeft <= 0) Kill();
    }

    // The vanilla AI stand-in: it moves the projectile by its velocity, once an update.
    public void AI(bool fromScript)
    {
      if (moved) return;
      position += velocity;
      moved = true;
    }

    public void Kill()
    {
      if (!active) return;
      RunMethod("PreKill");
      RunMethod("Kill");
      active = false;
      RunMethod("PostKill");
    }
  }
}
