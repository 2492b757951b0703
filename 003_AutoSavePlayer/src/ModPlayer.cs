/*
 * Autosaves the local player. Each update adds the update timer's elapsed seconds to a shared
 * total and saves once that total passes 50000. It also saves whenever an inventory slot holds a
 * different Item than the snapshot taken on the previous update.
 */
using System.IO;

using Terraria;

namespace AutoSavePlayer
{
    public class ModPlayer
    {
        public static double SaveTime = 0;

        public static Player OldPlayer = new Player(false);

        public static Player MyPlayer
        {
            get
            {
                return Main.player[Main.myPlayer];
            }
            set
            {
                Main.player[Main.myPlayer] = value;
            }
        }

        public void PreUpdatePlayer(Player player)
        {
            // Runs only for the local player, and only while netMode is below 2.
            if (Main.netMode < 2 && player.whoAmi == Main.myPlayer)
            {
                SaveTime += Main.updateTimer.Elapsed.TotalSeconds;

                if (SaveTime > 50000)
                {
                    SaveMyPlayer("Timer");
                    SaveTime = 0;
                }

                for (int i = 0; i < MyPlayer.inventory.Length; i++)
                {
                    // Compares Item references, not contents. The first differing slot triggers
                    // one save and ends the loop.
                    if (MyPlayer.inventory[i] != OldPlayer.inventory[i])
                    {
                        SaveMyPlayer("Inventory Change");

                        break;
                    }
                }

                // Keeps the slots as they are now, in an array of its own, for the next update.
                OldPlayer.inventory = (Item[])MyPlayer.inventory.Clone();
            }
        }

        public static void SaveMyPlayer(string context)
        {
            // The save path joins the game's player folder and file name, and the white chat line
            // reports it with the context text.
            var path = Path.Combine(Main.PlayerPath, Main.playerPathName);

            Player.SavePlayer(MyPlayer, path);

            Main.NewText("Player '" + MyPlayer.name + "' has been saved to \"" + path + "\" (" + context + ")", 255, 255, 255);
        }
    }
}
