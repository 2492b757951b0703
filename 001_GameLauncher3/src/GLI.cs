using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Game_Launcher_3
{
  /// <summary>
  /// Data contract for the JSON file. The field names are the JSON keys, so renaming a field
  /// changes the file format.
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
      // This is stored before reading, so FileName holds the path even if parsing then throws.
      this.filename = filename;
      StreamReader sr = new StreamReader(filename);
      DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(GLIData));
      GLIData tmpV;
      try
      {
        tmpV = (GLIData)serializer.ReadObject(sr.BaseStream);
      }
      finally
      {
        sr.Close();
      }

      // A field missing from the JSON is read back as null. It is mapped to "" so the properties
      // are never null after Load.
      appHash = tmpV.appHash == null ? "" : tmpV.appHash;
      appName = tmpV.appName == null ? "" : tmpV.appName;
      appPath = tmpV.appPath == null ? "" : tmpV.appPath;
      appVersion = tmpV.appVersion == null ? "" : tmpV.appVersion;
      appAuthor = tmpV.appAuthor == null ? "" : tmpV.appAuthor;

    }

    public void Save(string filename)
    {
      GLIData tmpV = new GLIData();
      tmpV.appAuthor = appAuthor == "" ? "" : appAuthor;
      tmpV.appHash = appHash == "" ? "" : appHash;
      tmpV.appName = appName == "" ? "" : appName;
      tmpV.appVersion = appVersion == "" ? "" : appVersion;
      tmpV.appPath = appPath == "" ? "" : appPath;
      DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(GLIData));

      MemoryStream msOD = new MemoryStream();
      Game_Launcher_3.JsonFormatter JSONFormatter = new Game_Launcher_3.JsonFormatter();
      serializer.WriteObject(msOD, tmpV);
      string jsonString = "";
      // Rewind so the reader starts at the beginning of the serialized JSON, not at the end where
      // WriteObject left it.
      msOD.Position = 0;
      StreamReader sr = new StreamReader(msOD);
      jsonString = sr.ReadToEnd();
      sr.Close();
      msOD.Close();

      bool attrChanged = false;
      try
      {
        // If the file does not exist or its attributes can't be read, the read-only step is
        // skipped.
        attrChanged = (File.GetAttributes(filename) & FileAttributes.ReadOnly)
            == FileAttributes.ReadOnly;
      }
      catch
      {
        attrChanged = false;
      }
      if (attrChanged)
      {
        try
        {
          // Only the ReadOnly bit is cleared; the file's other attributes are kept.
          File.SetAttributes(filename, File.GetAttributes(filename) & ~FileAttributes.ReadOnly);
        }
        catch { }
      }
      // A write error is passed on to the caller; the file is closed either way.
      FileStream filenew = null;
      try
      {
        // FileMode.Create truncates an existing file, so shorter JSON leaves no old text behind.
        filenew = File.Open(filename, FileMode.Create, FileAccess.ReadWrite);
        StreamWriter sw = new StreamWriter(filenew);
        sw.Write(JSONFormatter.PrettyPrint(jsonString));
        sw.Close();

      }
      finally
      {
        if (filenew != null) filenew.Close();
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
