/*
 * Tests Program's version-file helpers and version arithmetic, each test in a fresh empty
 * temporary working folder so that no version file is there at the start.
 */
using System.IO;
using XInput_NetBuilder;
using Xunit;

public class ProgramTests
{
  public ProgramTests()
  {
    // The version file is named by a fixed path, which on this system is a file in the working folder.
    string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(dir);
    // xUnit builds a new instance for every test, so each test gets its own folder and no version
    // file carries over between tests.
    Directory.SetCurrentDirectory(dir);
  }

  [Fact]
  public void UpdateDowngradeAndCustomRewriteTheFile()
  {
    Program.ChangeVersionFile("1.2.9");
    Program.UpdateVersionFile();
    Assert.Equal("1.3.0", Program.GetCurrentVersion());
    Program.DowngradeVersionFile();
    Program.DowngradeVersionFile();
    // Two downgrades from 1.3.0 go through 1.2.9 to 1.2.8, and the file's second line holds
    // DownloadFile.
    Assert.Equal(new[] { "1.2.8", Program.DownloadFile }, File.ReadAllLines(Program.VersionFile));
  }

  [Fact]
  public void FileOfAnotherShapeReadsAsZero()
  {
    Assert.Equal("0.0.0", Program.GetCurrentVersion());
    File.WriteAllText(Program.VersionFile, "1.2.3\n");
    // A one-line file still reads as zero.
    Assert.Equal("0.0.0", Program.GetCurrentVersion());
    using (File.Open(Program.VersionFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
    {
      // With no sharing allowed, the read fails and gives this marker.
      Assert.Equal("[FILE_LOAD_ERROR]", Program.GetCurrentVersion());
    }
  }

  [Fact]
  public void VersionsRollOverBothWays()
  {
    Assert.Equal("2.0.0", Program.GetNewVersion("1.9.9"));
    Assert.Equal("1.9.9", Program.GetPreviousVersion("2.0.0"));
    // Below zero the rollover yields a leading minus.
    Assert.Equal("-1.9.9", Program.GetPreviousVersion("0.0.0"));
  }

  [Fact]
  public void UnsupportedValuesGiveTheMarker()
  {
    Assert.Equal("[UNSUPPORTED_VALUE]", Program.GetNewVersion("1.2"));
    Assert.Equal("[UNSUPPORTED_VALUE]", Program.GetPreviousVersion("1.x.3"));
  }
}
