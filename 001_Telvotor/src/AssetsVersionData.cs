/*
 * Holds the asset pack's version data, which is saved to and loaded from an XML file through its
 * base class. The list is the working copy and the array exists only for serialization. ToList
 * must therefore run after loading, and SaveIn fills the array just for the write.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AssetsVersionData : XMLData
{
    public int packVersion;
    public DateTime relaseDate;
    public string cloudFiles;
    public bool checkeed;
    public AssetData[] assetsArray;
    public List<AssetData> assetsList = new List<AssetData>();

    public void ToList()
    {
        assetsList = new List<AssetData>(assetsArray);
        assetsArray = null;
    }
    public int assetIDByName(string name)
    {
        for (int i = 0; i < assetsList.Count; i++)
        {
            if (assetsList[i].name == name)
                return i;
        }
        return -1;
    }
    public bool isAssetReady(int id)
    {
        return assetsList[id].ready;
    }
    public void SaveIn()
    {
        assetsArray = assetsList.ToArray();
        Save(MasterData.filePath + MasterData.assetsDataFilePath, typeof(AssetsVersionData));
        assetsArray = null;
    }
}
