using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the seven treatment cases (0 to 6) that DentistsCabinet goes through in turn.
/// </summary>
public class SpawnTasksController : MonoBehaviour
{
	[SerializeField] private List<DiseasesSpawnTask> _spawnTasks;

	public DiseasesSpawnTask GetSpawnTask(int taskIndex)
	{
		return _spawnTasks[taskIndex];
	}
}
