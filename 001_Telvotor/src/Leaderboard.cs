/*
 * XML-serializable leaderboard holding the user's rank id and an array of User rows read from a
 * Users element with user items.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class Leaderboard : XMLData {

	public int userRankID;

	[XmlArray("Users"),XmlArrayItem("user")]
	public User[] users = new User[0];

	[Serializable]
	public class User {
		public string rank;
		public int user_id;
		public string costum_picture;
		public string user_name;
		public string xp;
		public string level;
		public string location;
		public string flag;
		}

}
