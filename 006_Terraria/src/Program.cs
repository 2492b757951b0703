/*
 * Command-line helper that picks an action from the first argument, applies it to the path in the
 * second, and reports the outcome as the exit code. It can check a file's SHA-256 against a fixed
 * value, write a launcher JSON description, write the version string to a file, or check an
 * executable's file description.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;
namespace Terraria {
internal class Program {
	/// <summary>
	/// Fewer than two arguments or an unknown command returns 1.
	/// </summary>
	private static int Main(string[] args) {
		if (args.Length < 2) {
			return 1;
		} else {
			if (args[0]=="hash") {
				string hash = ComputeHash(args[1]);
				// The comparison is case-sensitive, so it depends on ComputeHash producing
				// uppercase hex.
				if (hash!="A803086E90166A64CC978BE7BF9E44C7022FEFF2410222973F75CA52D8BD257D") {
					return 2;
				} else {
					return 0;
				}
			} else if (args[0]=="gli") {
				GenerateGLI(args[1]);
				return 0;
			} else if (args[0]=="version") {
				File.WriteAllText(args[1], version);
				return 0;
			} else if (args[0]=="isGL3") {
				string exePath = Path.Combine(args[1], "Terraria.exe");
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(exePath);
				if (versionInfo.FileDescription.Equals("Game Launcher 3")) {
					return 0;
				} else {
					return 1;
				}
			} else {
				return 1;
			}
		}
	}
	public static string ComputeHash(string filepath) {
		byte[] bytes = File.ReadAllBytes(filepath);
		HashAlgorithm sha = new SHA256Managed();
		byte[] hashBytes = sha.ComputeHash(bytes);
		// Each byte becomes two uppercase hex digits, so a 32-byte digest gives 64 characters.
		return String.Concat(Array.ConvertAll(hashBytes, x => x.ToString("X2")));
	}
	public static void GenerateGLI(string path) {
		path = Path.Combine(path, "tConfig.exe");
		string hash = ComputeHash(path);
		// Backslashes are doubled so the path stays a valid JSON string.
		string json = "{"+Environment.NewLine+"    \"appAuthor\" : \"Normenex\","+Environment.NewLine+"    \"appHash\" : \""+hash+"\","+Environment.NewLine+"    \"appName\" : \"tConfig\","+Environment.NewLine+"    \"appPath\" : \""+path.Replace("\\", "\\\\")+"\","+Environment.NewLine+"    \"appVersion\" : \"1.1.2 "+version+"\""+Environment.NewLine+"}";
		StreamWriter writer = new StreamWriter(Path.Combine(GLPath, "tConfig.gli3"));
		writer.Write(json);
		writer.Close();
	}
	public static string version = "0.35.3a";
	public static string GLPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+Path.DirectorySeparatorChar+"My Games"+Path.DirectorySeparatorChar+"Terraria"+Path.DirectorySeparatorChar+"Game Launcher";
}
}
