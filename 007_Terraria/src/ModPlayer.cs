/*
 * Lets the use-tile control fire the item in the tenth hotbar slot (index 9) when the cursor is
 * not on a reachable usable tile or chat target. UpdatePlayer runs each unpaused frame. It detects
 * the frame use-tile is first pressed and, while firingSlot10 is set, forces slot 9 selected,
 * presses use-item and later restores the earlier slot. Initialize resets this per-player state
 * and adds to the shared usableTiles list, which canUse reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Terraria
{
    public partial class ModPlayer
    {
        private bool firingSlot10 = false;
        private bool mainChannel = false;
        private bool mainReuse = false;
        private bool mainUseTile = false;
        private bool oldUseTile = false;
        private bool fakeSlot = false;
        private int mainSelectedItem = 0;
        private int oldSelectedItem = 0;
        private int mainTime = 0;
        private int oldSlot = 0;

        /// <summary>
        /// Static, so it is shared by every instance. Initialize only adds to it, and its Contains
        /// check keeps types from being added twice.
        /// </summary>
        private static List<int> usableTiles = new List<int>(new int[]
        {
            4, 10, 11, 13, 21, 29, 33, 49, 55, 79, 85, 97, 99, 103, 104, 125, 128, 132, 135, 136, 139, 144
        });
        private static List<int> talkingNPCs = new List<int>(new int[]
        {
            17, 18, 19, 20, 22, 37, 38, 54, 105, 107, 106, 108, 123, 124, 142
        });

        public void Initialize()
        {
            firingSlot10 = false;
            mainChannel = false;
            mainReuse = false;
            mainUseTile = false;
            oldUseTile = false;
            fakeSlot = false;

            mainSelectedItem = 0;
            oldSelectedItem = 0;
            mainTime = 0;
            oldSlot = 0;
            foreach (int type in Config.tileDefs.assemblyByType.Keys)
            {
                Assembly tileDef = Config.tileDefs.assemblyByType[type];
                // Looks for a type named "Terraria." plus the parsed tile name plus "Tile"; a tile
                // whose assembly has no such type, or no UseTile(Player, int, int) method, is not
                // added.
                Type defType = tileDef.GetType("Terraria." + Codable.ParseName(Main.tileName[type]) + "Tile");
                if (defType != null)
                {
                    MethodInfo mi = defType.GetMethod("UseTile", new Type[] { typeof(Player), typeof(int), typeof(int) });
                    if (mi != null)
                    {
                        if (!usableTiles.Contains(type))
                        {
                            usableTiles.Add(type);
                        }
                    }
                }
            }
        }

        public static bool canUse(Player p)
        {
            // Converts the cursor to tile coordinates at 16 pixels per tile, e.g. mouseX 100 with
            // screenPosition.X 1500 gives tile 1600 / 16 = 100.
            int i = (int)((Main.mouseX + Main.screenPosition.X) / 16f);
            int j = (int)((Main.mouseY + Main.screenPosition.Y) / 16f);
            int type = Main.tile[i, j].type;
            int pretendType = 0;
            // pretendType stays 0 when the tile type has no entry.
            Config.tileDefs.pretendType.TryGetValue(type, out pretendType);
            // Only when releaseUseTile is set can this return true; then the tile's own type, its
            // pretend type or the torch control each suffice.
            if (p.releaseUseTile)
            {
                if (usableTiles.Contains(type) || usableTiles.Contains(pretendType) || p.controlTorch)
                {
                    return true;
                }
            }
            return false;
        }

        public void UpdatePlayer(Player p)
        {
            if (Main.gamePaused) return;

            // While firing, oldSelectedItem stays frozen so it still holds the slot chosen before
            // slot 9 was forced.
            if (!firingSlot10)
            {
                oldSelectedItem = mainSelectedItem;
            }
            mainSelectedItem = p.selectedItem;

            // Comparing this frame's use-tile state with the last frame's lets the branch below
            // react only on the press edge.
            oldUseTile = mainUseTile;
            mainUseTile = p.controlUseTile;

            if (firingSlot10)
            {
                // If the selection moved off slot 9, firing is cancelled; returning here also
                // skips writing the selection back.
                if (mainSelectedItem != 9)
                {
                    firingSlot10 = false;
                    return;
                }
                // The player's own use-item press is suppressed; for channel items, holding
                // use-tile keeps use-item pressed instead.
                if (p.controlUseItem)
                {
                    p.controlUseItem = false;
                }
                if(mainUseTile)
                {
                    p.controlUseTile = false;
                    if (mainChannel)
                    {
                        p.controlUseItem = true;
                    }
                }
                else
                {
                    mainChannel = false;
                    mainReuse = true;
                }
                // mainTime counts down from the item's useAnimation, e.g. 20 frames. Once it is
                // below 1 and the item is idle, a held use-tile refires when reuse is set;
                // otherwise the saved slot is restored, with 0 used when it was 9 or above.
                mainTime--;
                if(mainTime < 1 && p.itemAnimation == 0 && p.itemTime == 0)
                {
                    if (mainUseTile)
                    {
                        if (mainReuse)
                        {
                            mainTime = p.inventory[9].useAnimation;
                            mainReuse = p.inventory[9].autoReuse;
                            mainChannel = p.inventory[9].channel;
                            firingSlot10 = true;
                            p.controlUseItem = true;
                            p.controlUseTile = false;
                        }
                    }
                    else
                    {
                        if(oldSlot < 9)
                        {
                            mainSelectedItem = oldSlot;
                        }
                        else
                        {
                            mainSelectedItem = 0;
                        }
                        firingSlot10 = false;
                    }
                }
            }
            else if (mainUseTile && !oldUseTile)
            {
                // Firing is skipped while an item is animating, when slot 9 is empty, or when the
                // cursor is on a reachable tile that canUse or canChat accepts, so normal tile
                // interaction takes priority.
                if (p.itemAnimation != 0 || p.itemTime != 0 || (canReach(p) && (canUse(p) || canChat(p)) || p.inventory[9].type == 0)) return;
                mainTime = p.inventory[9].useAnimation;
                mainReuse = p.inventory[9].autoReuse;
                mainChannel = p.inventory[9].channel;
                firingSlot10 = true;
                oldSlot = p.selectedItem;
                mainSelectedItem = 9;
                p.controlUseItem = true;
                p.controlUseTile = false;
            }
            else if(mainSelectedItem == 9)
            {
                // Outside firing, slot 9 cannot stay selected: coming from slot 0 it goes to 8,
                // otherwise to 0.
                if(oldSelectedItem == 0)
                {
                    mainSelectedItem = 8;
                }
                else
                {
                    mainSelectedItem = 0;
                }
            }
            // Every path that does not return early writes the chosen slot back to the player.
            p.selectedItem = mainSelectedItem;
        }
    }
}
