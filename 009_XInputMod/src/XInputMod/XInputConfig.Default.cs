using System.IO;

namespace XInputMod
{
	public static partial class XInputConfig
	{
		/// <summary>
		/// Replaces the config file with the defaults: its version under [INI], then every setting, control and
		/// stick as XInput.SaveDefaultSettings writes them.
		/// </summary>
		public static void SaveDefaultFile()
		{
			if (File.Exists(FilePath))
			{
				File.Delete(FilePath);
			}
			Set("INI", "VERSION", XInput.CONFIG_FILE_VERSION);
			XInput.SaveDefaultSettings();
		}
	}
}
