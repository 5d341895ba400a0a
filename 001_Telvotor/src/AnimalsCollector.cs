/*
 * Wraps the shared animal list in Master.data.gameData for enumeration, counting and lookup by id,
 * reading it live on each call.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public class AnimalsCollector:IEnumerable<Animals>
{
	public int Length{get{return Master.data.gameData._animals.Count;}}

	public IEnumerator<Animals> GetEnumerator(){
		return Master.data.gameData._animals.GetEnumerator();
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	public Animals this[int i]
	{
		get{ 
			foreach (Animals a in Master.data.gameData._animals) {
				if (a.id == i)
					return a;
			}
			// No matching id falls back to the first entry.
			return Master.data.gameData._animals [0];
		}
	}
}
[System.Serializable]
public class LevelUP
{
	public int num,xp,reward_hearts,reward_pearls;
}
