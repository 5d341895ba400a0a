/*
 * Describes one downloadable asset bundle: its name, version, relative path, ordering flag and
 * required/local flags. Fields without XmlIgnore are saved in the asset list, while the XmlIgnore
 * ones (download progress, target version, loaded prefab) exist only at runtime. UpdateToVersion
 * puts the record back into a pending-download state and makes sure its folder exists under
 * BundleAssets.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.IO;

[System.Serializable]
public class AssetData
{ 
    public string name;
    public int version;
    public string path;
    public int top;
    public bool required;
    public bool local;

    [XmlIgnore]
    public bool downloading;
    [XmlIgnore]
    public bool downloaded;
    public bool willBeDownloaded;
    public bool ready;
    [XmlIgnore]
    public int targetVersion;
    [XmlIgnore]
    public bool loaded;
    [XmlIgnore]
    public UnityEngine.Object prefab;

    public AssetData()
    {
       
    }

    public void UpdateToVersion(int ver)
    {
        downloaded = false;
        ready = false;
        // Version drops to 0 and is raised to targetVersion only after a download succeeds, so a
        // list saved before then still compares as older than the manifest.
        this.version = 0;
        willBeDownloaded = true;
        loaded = false;
        CheckDirectory();
        targetVersion = ver;
    }

    void CheckDirectory()
    {
        // Keeps every path segment except the last one. For example, "fish/shark.bundle" gives
        // total "fish/", and a path with no slash gives an empty string.
        var names = this.path.Split('/');
        string total = string.Empty;
        for(int i=0;i<names.Length-1;i++)
        {
            total += names[i]+"/";
        }
        string baseDir = Path.GetFullPath(MasterData.filePath + "/BundleAssets/");
        string targetDir = Path.GetFullPath(MasterData.filePath + "/BundleAssets/" + total);
        // If the resolved folder lands outside BundleAssets (for example through ".."), no
        // directory is created.
        if(!targetDir.StartsWith(baseDir, StringComparison.Ordinal))
        {
            return;
        }
        if(!Directory.Exists(MasterData.filePath+"/BundleAssets/"+total))
        {
            Directory.CreateDirectory(MasterData.filePath + "/BundleAssets/" + total);
        }
    }
}
