/*
 * Reads and writes a launcher entry made of an app's name, hash, author, version and path as JSON
 * through DataContractJsonSerializer, with GLIData as the on-disk shape and GLI as the in-memory
 * copy. Load copies fields out of GLIData and Save builds a fresh GLIData, so the two stay
 * separate.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Game_Launcher_3
{
  /// <summary>
  /// Its member names are the JSON keys; renaming a field changes the file format.
  /// </summary>
  [DataContract]
  public class GLIData
  {
    [DataMember]
    public string appName;
    [DataMember]
    public string appHash;
    [DataMember]
    public string appAuthor;
    [DataMember]
    public string appVersion;
    [DataMember]
    public string appPath;

  }

  public class GLI
  {
    public void Load(string filename)
    {
      // FileName changes even if the read below throws.
      this.filename = filename;
      StreamReader sr = new StreamReader(filename);
      DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(GLIData));
      GLIData data;
      try
      {
        data = (GLIData)serializer.ReadObject(sr.BaseStream);
      }
      finally
      {
        sr.Close();
      }

      // Missing or null keys become "", so the properties are never null after Load unless a
      // setter assigns null.
      appHash = data.appHash == null ? "" : data.appHash;
      appName = data.appName == null ? "" : data.appName;
      appPath = data.appPath == null ? "" : data.appPath;
      appVersion = data.appVersion == null ? "" : data.appVersion;
      appAuthor = data.appAuthor == null ? "" : data.appAuthor;

    }

    /// <summary>
    /// Save does not update FileName.
    /// </summary>
    public void Save(string filename)
    {
      GLIData data = new GLIData();
      data.appAuthor = appAuthor;
      data.appHash = appHash;
      data.appName = appName;
      data.appVersion = appVersion;
      data.appPath = appPath;
      DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(GLIData));

      // The JSON is built in memory and read back as a string so it can go through
      // formatter.PrettyPrint before writing.
      MemoryStream stream = new MemoryStream();
      JsonFormatter formatter = new JsonFormatter();
      serializer.WriteObject(stream, data);
      // Rewinds so ReadToEnd starts at the first byte instead of the end.
      stream.Position = 0;
      StreamReader sr = new StreamReader(stream);
      string jsonString = sr.ReadToEnd();
      sr.Close();
      stream.Close();

      bool readOnly = false;
      try
      {
        // GetAttributes throws for a missing file; that case counts as not read-only.
        readOnly = (File.GetAttributes(filename) & FileAttributes.ReadOnly)
            == FileAttributes.ReadOnly;
      }
      catch
      {
        readOnly = false;
      }
      if (readOnly)
      {
        try
        {
          // If clearing fails, File.Open below throws instead. The flag is not restored
          // afterwards.
          File.SetAttributes(filename, File.GetAttributes(filename) & ~FileAttributes.ReadOnly);
        }
        catch { }
      }
      // A write error is passed on to the caller; the file is closed either way.
      FileStream file = null;
      try
      {
        // Create truncates an existing file or makes a new one.
        file = File.Open(filename, FileMode.Create, FileAccess.ReadWrite);
        StreamWriter sw = new StreamWriter(file);
        sw.Write(formatter.PrettyPrint(jsonString));
        sw.Close();

      }
      finally
      {
        if (file != null) file.Close();
      }
    }

    public string FileName
    {
      get { return filename; }
      set { filename = value; }
    }
    public string AppName
    {
      get { return appName; }
      set { appName = value; }
    }
    public string AppHash
    {
      get { return appHash; }
      set { appHash = value; }
    }
    public string AppAuthor
    {
      get { return appAuthor; }
      set { appAuthor = value; }
    }
    public string AppPath
    {
      get { return appPath; }
      set { appPath = value; }
    }
    public string AppVersion
    {
      get { return appVersion; }
      set { appVersion = value; }
    }
    private string appName = "";
    private string appHash = "";
    private string appAuthor = "";
    private string appVersion = "";
    private string appPath = "";
    private string filename = "";
  }
}
