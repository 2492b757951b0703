/*
 * Runs the program's non-public static Main through reflection with command-line style arguments,
 * then checks the exit code and any file it wrote. Each test makes its own random folder under the
 * temp path, so runs share no files. The gli test first points the static GLPath field at one of
 * these folders, so the launcher file lands where a fresh GLI can load it back.
 */
using System;
using System.IO;
using System.Reflection;
using Game_Launcher_3;
using Xunit;

public class ProgramTests
{
  /// <summary>
  /// Resolved once, when the class is first used. Every test needs the assembly Terraria006 to load
  /// and to contain Terraria.Program.
  /// </summary>
  private static readonly Type Program = Assembly.Load("Terraria006").GetType("Terraria.Program");

  private static int Run(params string[] args)
  {
    // The argument array is wrapped in an object array so reflection passes it as Main's single
    // string[] parameter rather than spreading it. The boxed result is the exit code.
    return (int)Program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
  }

  private static string TempDir()
  {
    // A random file name gives a folder no other test uses. It is only created, never deleted.
    string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(dir);
    return dir;
  }

  [Fact]
  public void GliWritesTheLauncherFileThatGliLoads()
  {
    string dir = TempDir();
    string launcher = TempDir();
    // The three bytes written here make the hash expected below predictable.
    File.WriteAllText(Path.Combine(dir, "tConfig.exe"), "abc");
    Program.GetField("GLPath").SetValue(null, launcher);

    Assert.Equal(0, Run("gli", dir));

    GLI gli = new GLI();
    gli.Load(Path.Combine(launcher, "tConfig.gli3"));
    Assert.Equal("tConfig", gli.AppName);
    // The expected hash of the content abc, in uppercase hex.
    Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", gli.AppHash);
    Assert.Equal(Path.Combine(dir, "tConfig.exe"), gli.AppPath);
    // The version string joins a leading part with the same 0.35.3a that the version command
    // writes.
    Assert.Equal("1.1.2 0.35.3a", gli.AppVersion);
  }

  [Fact]
  public void HashExitsTwoOnAnotherFile()
  {
    string dir = TempDir();
    File.WriteAllText(Path.Combine(dir, "f"), "abc");
    // Success exits 0 and usage errors exit 1, so exit 2 marks hashing a file that is not the
    // expected one.
    Assert.Equal(2, Run("hash", Path.Combine(dir, "f")));
  }

  [Fact]
  public void VersionWritesTheVersionString()
  {
    string file = Path.Combine(TempDir(), "v.txt");
    Assert.Equal(0, Run("version", file));
    Assert.Equal("0.35.3a", File.ReadAllText(file));
  }

  [Fact]
  public void IsGL3ReadsTheExecutableDescription()
  {
    string dir = TempDir();
    // The test assembly copied in as Terraria.exe reports 0, while the program's own assembly
    // copied in the same way reports 1. So isGL3 tells the two apart by reading the executable's
    // description.
    File.Copy(typeof(ProgramTests).Assembly.Location, Path.Combine(dir, "Terraria.exe"));
    Assert.Equal(0, Run("isGL3", dir));
    string other = TempDir();
    File.Copy(Program.Assembly.Location, Path.Combine(other, "Terraria.exe"));
    Assert.Equal(1, Run("isGL3", other));
  }

  [Fact]
  public void TooFewArgumentsOrUnknownCommandExitOne()
  {
    // hash with no path is one argument short. An unknown command with enough arguments also exits
    // 1.
    Assert.Equal(1, Run("hash"));
    Assert.Equal(1, Run("other", "x"));
  }
}
