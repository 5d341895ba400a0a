/*
 * Holds the data shapes for messages exchanged with the game server. Most of them derive from
 * ServerCallBack and so carry its callback string. Public fields let a serializer map message keys
 * to members by name. GameDataStream carries a list of named integer columns.
 */
using System;
using UnityEngine;

[System.Serializable]
public class JSONUserStream : ServerCallBack
{
    public int vc_hearts;
    public int vc_pearls;
    public int xp;
    public int level;
    public int purchases;
    public string purchase;
    public int statement;
}

/// <summary>
/// Base type whose callback field is inherited by every stream type here except JSONSellFishStream.
/// </summary>
public class ServerCallBack
{ 
    public string callback;
}
public class JSONMarketRemoteItemDetails : ServerCallBack
{
    public int id;
    public int user_id;
    public int species_id;
    public int price;
    public int currency;
}

[System.Serializable]
public class JSONCreateUserStream : ServerCallBack
{
    public int id;
    public string username;
    public string ssid;
    public string location_short;
    public string location_long;
    public string city;
    public string timezone;
    public int actions_count;
    public string picture;
    public string password;
    public string keychain;
    public string wordpress_id;
    public string selledFishID;
    public int developer_mode;
}

/// <summary>
/// Has no callback field, since it does not derive from ServerCallBack.
/// </summary>
[System.Serializable]
public class JSONSellFishStream
{
    public string ssid;
    public int fishID;
    public int speciesID;
    public int price;
}

[System.Serializable]
public class JSONNotificationsStream : ServerCallBack
{
    public string messagesCount;
}
public class GameDataStream : ServerCallBack
{
    [System.Serializable]
    public class Column
    {
        public string name;
        public int value;

        public Column(string name, int value)
        {
            this.name = name;
            this.value = value;
        }
    }

    public Column[] columns;
}
