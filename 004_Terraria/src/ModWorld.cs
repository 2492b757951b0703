using System.Collections.Generic;

namespace Terraria
{
    /// <summary>
    /// This mod's world state. Nothing here sets it: the world (or a run) does.
    /// </summary>
    public class ModWorld
    {
        /// <summary>
        /// The harder world mode that most of this mod's enemies need before they spawn or fight at full strength.
        /// </summary>
        public static bool superHardmode = false;

        /// <summary>
        /// The bosses slain in this world, by name.
        /// </summary>
        public static Dictionary<string, bool> Slayed = new Dictionary<string, bool>();
    }
}
