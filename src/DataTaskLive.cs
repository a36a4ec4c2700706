/*
 * A location's current task and its progress. It is saved in PlayerPrefs under
 * "LiveTask_<locationID>" as "<state>_<enemyID>_<enemyCount>_<enemyTotalCount>_<chestID>" on every
 * change, so a task and its kills survive restarts until the daily reroll clears it.
 */
using System;
using UnityEngine;

[Serializable]
public class DataTaskLive
{
	[SerializeField] private string _locationID;
	[SerializeField] private TaskState _state = TaskState.PASSIVE;
	[SerializeField] private Chars _enemyID;
	[SerializeField] private int _enemyCount;
	[SerializeField] private int _enemyTotalCount;
	[SerializeField] private Chests _chestID;

	/// <summary>
	/// Restores the saved task of the location, or starts PASSIVE when none was saved.
	/// </summary>
	static public DataTaskLive Create(string locationID)
	{
		DataTaskLive dataTaskLive = new DataTaskLive();
		dataTaskLive._locationID = locationID;

		string saved = PlayerPrefs.GetString(dataTaskLive.Key);
		if (saved != string.Empty)
		{
			string[] arrayData = saved.Split('_');
			dataTaskLive._state = (TaskState)Enum.Parse(typeof(TaskState), arrayData[0]);
			dataTaskLive._enemyID = (Chars)Enum.Parse(typeof(Chars), arrayData[1]);
			dataTaskLive._enemyCount = Convert.ToInt32(arrayData[2]);
			dataTaskLive._enemyTotalCount = Convert.ToInt32(arrayData[3]);
			dataTaskLive._chestID = (Chests)Enum.Parse(typeof(Chests), arrayData[4]);
		}
		return dataTaskLive;
	}

	private string Key
	{
		get { return "LiveTask_" + _locationID; }
	}

	private void Save()
	{
		PlayerPrefs.SetString(Key, _state + "_" + _enemyID + "_" + _enemyCount + "_" + _enemyTotalCount + "_" + _chestID);
	}

	/// <summary>
	/// Takes the task as the live one with no kills yet.
	/// </summary>
	public void Activate(DataTask task)
	{
		_state = TaskState.IDLE;
		_enemyID = task.enemyID;
		_enemyCount = 0;
		_enemyTotalCount = task.enemyTotalCount;
		_chestID = task.chestID;
		Save();
	}

	public void Clear()
	{
		_state = TaskState.PASSIVE;
		_enemyCount = 0;
		_chestID = Chests.NO;
		Save();
	}

	/// <summary>
	/// Counts a kill of the task's enemy while the task runs; returns whether the task changed.
	/// The kill that reaches the total finishes it.
	/// </summary>
	public bool AddKill(Chars enemyID)
	{
		if ((_state != TaskState.IDLE && _state != TaskState.ACTIVE) || enemyID != _enemyID)
		{
			return false;
		}

		_enemyCount++;
		_state = _enemyCount < _enemyTotalCount ? TaskState.ACTIVE : TaskState.FINISHED;
		Save();
		return true;
	}

	public TaskState State
	{
		get { return _state; }
	}

	public string LocationID
	{
		get { return _locationID; }
	}

	public Chars EnemyID
	{
		get { return _enemyID; }
	}

	public int EnemyCount
	{
		get { return _enemyCount; }
	}

	public int EnemyTotalCount
	{
		get { return _enemyTotalCount; }
	}

	public Chests ChestID
	{
		get { return _chestID; }
	}
}
