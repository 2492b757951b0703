/*
 * Loads the configuration on mod load, except in server mode or on a dedicated server.
 */
using System;
using Terraria;

namespace AutoSavePlayer
{
	public class ModGeneric
	{
		public void OnLoad()
		{
			if(Main.netMode < 2 && !Main.dedServ)
			AutoSaveMod.LoadConfig();
		}
		public void ServerCommand(String text)
		{
		}
	}
}
