/*
 * Records the name of the scene now loaded and the one before it, updating both in Awake and again
 * whenever OnLevelWasLoaded runs.
 */
using UnityEngine;

public class PreScene : MonoBehaviour
{
    void Awake()
    {
        this.OnLevelWasLoaded();
    }

	public string preLevelName
	{
		get;
		private set;
	}

	public string curLevelName
	{
		get;
		private set;
	}

    void OnLevelWasLoaded()
    {
		preLevelName = curLevelName;
		curLevelName = Application.loadedLevelName;
    }
}
