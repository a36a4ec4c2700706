/*
 * One task a location can give: kill enemyTotalCount of enemyID for chestID, offered to players
 * whose level lies in levelMin..levelMax.
 */
using System;

[Serializable]
public class DataTask
{
	public string locationID;
	public int levelMin;
	public int levelMax;
	public int enemyTotalCount;
	public Chars enemyID;
	public Chests chestID;

	static public DataTask Create(string locationID, int levelMin, int levelMax, int enemyTotalCount, Chars enemyID, Chests chestID)
	{
		DataTask dataTask = new DataTask();
		dataTask.locationID = locationID;
		dataTask.levelMin = levelMin;
		dataTask.levelMax = levelMax;
		dataTask.enemyTotalCount = enemyTotalCount;
		dataTask.enemyID = enemyID;
		dataTask.chestID = chestID;
		return dataTask;
	}
}
