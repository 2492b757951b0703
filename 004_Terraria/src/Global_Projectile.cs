/*
 * Adds 30 damage to three projectile kinds when Initialize runs. Each kind is found by comparing
 * the wrapped projectile's type with an entry looked up by name in Config.projDefs.byName.
 */
namespace Terraria
{
    public class Global_Projectile
    {
        public Projectile projectile;

        public Global_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void Initialize()
        {
            // Damage is added, not set, so calling Initialize twice on one projectile adds 60.
            if (this.projectile.type == Config.projDefs.byName["Eye Laser"].type)
            {
                this.projectile.damage += 30;
            }
            if (this.projectile.type == Config.projDefs.byName["Death Laser"].type)
            {
                this.projectile.damage += 30;
            }
            if (this.projectile.type == Config.projDefs.byName["Eye Fire"].type)
            {
                this.projectile.damage += 30;
            }
        }
    }
}
