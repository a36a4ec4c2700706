/*
 * A battle location: its wand look, the tasks it can give, the weighted list of enemies met there
 * and its live task (never null; saved by DataTaskLive itself).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DataLocation : DataProduct
{
	[SerializeField] private string _locationID;
	[SerializeField] private WandState _wandState;
	[SerializeField] private DataTaskLive _dataLiveTask;
	private List<DataTask> _arrayTasks = new List<DataTask>();
	private List<Chars> _arrayEnemies = new List<Chars>();
	private List<int> _arrayPossibilities = new List<int>();

	static public DataLocation Create(string locationID, WandState wandState, string name, int level, int priceInCoins, int priceInCrystals)
	{
		DataLocation dataLocation = new DataLocation();
		dataLocation._locationID = locationID;
		dataLocation.SetData(wandState, name, level, priceInCoins, priceInCrystals);
		dataLocation.Restore();
		dataLocation._dataLiveTask = DataTaskLive.Create(locationID);
		return dataLocation;
	}

	public void SetData(WandState wandState, string name, int level, int priceInCoins, int priceInCrystals)
	{
		SetProductData(name, level, priceInCoins, priceInCrystals);
		_wandState = wandState;
	}

	public void AddTask(DataTask task)
	{
		_arrayTasks.Add(task);
	}

	public void ClearTasks()
	{
		_arrayTasks.Clear();
	}

	public void AddChar(Chars enemyID, int possibility)
	{
		_arrayEnemies.Add(enemyID);
		_arrayPossibilities.Add(possibility);
	}

	public void ClearCharPossibilities()
	{
		_arrayEnemies.Clear();
		_arrayPossibilities.Clear();
	}

	/// <summary>
	/// Picks an enemy by weight: with weights 1 and 3 the second comes three times as often.
	/// </summary>
	public Chars GetNextEnemy()
	{
		int total = 0;
		for (int i = 0; i < _arrayPossibilities.Count; i++)
		{
			total += _arrayPossibilities[i];
		}

		int rand = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < _arrayEnemies.Count; i++)
		{
			rand -= _arrayPossibilities[i];
			if (rand < 0)
			{
				return _arrayEnemies[i];
			}
		}

		return _arrayEnemies.Count != 0 ? _arrayEnemies[0] : Chars.NONE;
	}

	public void ClearLiveTask()
	{
		_dataLiveTask.Clear();
	}

	/// <summary>
	/// Makes a random task fitting the player's level live; with none fitting the task stays as it
	/// was.
	/// </summary>
	public void ActivateNewTask(int playerLevel)
	{
		List<DataTask> arrayFiltered = _arrayTasks.FindAll(task => task.levelMin <= playerLevel && playerLevel <= task.levelMax);

		if (arrayFiltered.Count != 0)
		{
			_dataLiveTask.Activate(arrayFiltered[UnityEngine.Random.Range(0, arrayFiltered.Count)]);
		}
	}

	public override string ProductID
	{
		get { return _locationID; }
	}

	public string LocationID
	{
		get { return _locationID; }
	}

	public WandState WandState
	{
		get { return _wandState; }
	}

	public DataTaskLive DataLiveTask
	{
		get { return _dataLiveTask; }
	}
}
