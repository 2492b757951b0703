/*
 * Keeps a two-line version file current from a console menu: the first line holds a dotted
 * three-part version and the second a fixed download address. Main shows the stored version and
 * the values one step up and one step down, then waits for a key and calls the matching writer.
 * Each writer reads the current version through GetCurrentVersion before it deletes and recreates
 * the file. GetNewVersion and GetPreviousVersion turn that text into the neighbouring version. The
 * file path and download address are the shared state.
 */
using System;
using System.IO;
using System.Threading;

namespace XInput_NetBuilder
{
    public class Program
    {
        /// <summary>
        /// Every menu action reads and rewrites this file, and the writers keep it at exactly two
        /// lines so that GetCurrentVersion accepts it.
        /// </summary>
        public static readonly string VersionFile = @"C:\Users\SampleUser\Dropbox\Public\TerrariaXInput\version.txt";
        public static readonly string DownloadFile = "https://dl.dropboxusercontent.com/u/00000000/TerrariaXInput/XInput.obj";

        public static void Main(string[] args)
        {
            bool running = true;
            bool firstPass = true;
            while (running)
            {
                // The short pause before the menu is redrawn is skipped on the first pass so the
                // menu appears at once.
                if (!firstPass)
                {
                    Wait(200);
                }
                firstPass = false;

                Console.WriteLine("Current online version is v{0}.", GetCurrentVersion());
                Console.WriteLine();
                // If the stored text is not a three-part number, these lines show
                // [UNSUPPORTED_VALUE] instead of a version.
                Console.WriteLine("Press 'U' to update it to v{0} OR", GetNewVersion(GetCurrentVersion()));
                Console.WriteLine("Press 'D' to downgrade it to v{0} OR", GetPreviousVersion(GetCurrentVersion()));
                Console.WriteLine("Press 'C' to set it to a custom version number OR");
                Console.WriteLine("Press 'Q' to quit....");

                bool handled = false;
                // Keys other than U, D, C and Q fall through the switch without setting handled,
                // so this loop keeps reading until a listed key is pressed; ReadKey(true) keeps
                // the pressed key from being echoed.
                while (!handled)
                {
                    switch (Console.ReadKey(true).Key)
                    {
                        case ConsoleKey.U:
                            Console.WriteLine("Updating value and saving file...");
                            UpdateVersionFile();
                            Console.WriteLine("Done.");
                            handled = true;
                            break;
                        case ConsoleKey.D:
                            Console.WriteLine("Downgrading value and saving file...");
                            DowngradeVersionFile();
                            Console.WriteLine("Done.");
                            handled = true;
                            break;
                        case ConsoleKey.C:
                            Console.WriteLine("Enter a custom version number...");
                            // The typed text is saved as it is, with no format check, so a later U
                            // or D on it may show [UNSUPPORTED_VALUE].
                            string input = Console.ReadLine();
                            Console.WriteLine("Changing value and saving file...");
                            ChangeVersionFile(input);
                            Console.WriteLine("Done.");
                            handled = true;
                            break;
                        case ConsoleKey.Q:
                            handled = true;
                            running = false;
                            break;
                    }
                }
            }
            Console.WriteLine("Exiting...");
        }

        public static void Wait(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Returns the first line only when the file exists with exactly two lines, and a missing
        /// or differently shaped file reads as 0.0.0. I/O or access errors give a bracketed marker
        /// with no dots, which the version steppers then reject.
        /// </summary>
        public static string GetCurrentVersion()
        {
            try
            {
                if (File.Exists(VersionFile) &&
                    File.ReadAllLines(VersionFile).Length == 2)
                {
                    return File.ReadAllLines(VersionFile)[0];
                }
                else
                {
                    return "0.0.0";
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return "[FILE_LOAD_ERROR]";
            }
        }

        public static string GetNewVersion(string version)
        {
            string[] split = version.Split('.');
            int temp = 0;

            if (split.Length < 3)
            {
                return "[UNSUPPORTED_VALUE]";
            }
            if (!(
                int.TryParse(split[0], out temp) &&
                int.TryParse(split[1], out temp) &&
                int.TryParse(split[2], out temp)))
            {
                return "[UNSUPPORTED_VALUE]";
            }

            int major = int.Parse(split[0]),
                minor = int.Parse(split[1]),
                build = int.Parse(split[2]);

            // Minor and build roll over after 9 like digits: 1.2.9 becomes 1.3.0 and 1.9.9 becomes
            // 2.0.0, while major has no ceiling.
            if (build < 9)
            {
                build++;
            }
            else
            {
                build = 0;
                if (minor < 9)
                {
                    minor++;
                }
                else
                {
                    minor = 0;
                    major++;
                }
            }

            return string.Format("{0}.{1}.{2}", major, minor, build);
        }

        public static string GetPreviousVersion(string version)
        {
            string[] split = version.Split('.');
            int temp = 0;

            if (split.Length < 3)
            {
                return "[UNSUPPORTED_VALUE]";
            }
            if (!(
                int.TryParse(split[0], out temp) &&
                int.TryParse(split[1], out temp) &&
                int.TryParse(split[2], out temp)))
            {
                return "[UNSUPPORTED_VALUE]";
            }

            int major = int.Parse(split[0]),
                minor = int.Parse(split[1]),
                build = int.Parse(split[2]);

            // Mirrors the increment: a zero part wraps to 9 and borrows from the next part, so
            // 1.3.0 becomes 1.2.9 and 2.0.0 becomes 1.9.9.
            if (build > 0)
            {
                build--;
            }
            else
            {
                build = 9;
                if (minor > 0)
                {
                    minor--;
                }
                else
                {
                    minor = 9;
                    major--;
                }
            }

            return string.Format("{0}.{1}.{2}", major, minor, build);
        }

        public static void UpdateVersionFile()
        {
            // The old version must be read before the delete, because afterwards GetCurrentVersion
            // would find no file and yield 0.0.0.
            string oldVersion = GetCurrentVersion();
            File.Delete(VersionFile);
            // CreateNew fails if the file still exists, which is why the delete comes first; the
            // two WriteLine calls produce the two-line layout that GetCurrentVersion checks for.
            StreamWriter writer = new StreamWriter(File.Open(VersionFile, FileMode.CreateNew, FileAccess.Write));
            writer.WriteLine(GetNewVersion(oldVersion));
            writer.WriteLine(DownloadFile);
            writer.Close();
        }

        public static void DowngradeVersionFile()
        {
            // Uses the same read, delete and recreate order as UpdateVersionFile, but steps the
            // version down.
            string oldVersion = GetCurrentVersion();
            File.Delete(VersionFile);
            StreamWriter writer = new StreamWriter(File.Open(VersionFile, FileMode.CreateNew, FileAccess.Write));
            writer.WriteLine(GetPreviousVersion(oldVersion));
            writer.WriteLine(DownloadFile);
            writer.Close();
        }

        public static void ChangeVersionFile(string version)
        {
            string oldVersion = GetCurrentVersion();
            File.Delete(VersionFile);
            // The supplied text becomes the first line unchanged, followed by the download
            // address.
            StreamWriter writer = new StreamWriter(File.Open(VersionFile, FileMode.CreateNew, FileAccess.Write));
            writer.WriteLine(version);
            writer.WriteLine(DownloadFile);
            writer.Close();
        }
    }
}
