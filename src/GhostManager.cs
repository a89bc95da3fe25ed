/*
 * If ghosts are enabled in the settings, loads every stored path for the current level and spawns
 * one ghost per path with at least one full entry, handing each ghost its Path.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostManager : MonoBehaviour {

    public GameObject GhostPrefab;

	// Use this for initialization
	void Start () {
        if (!Dependencies.Get<Persistent>().SavedData.Settings.EnableGhosts) {
            enabled = false;
            return;
        }

        var levelMap = Dependencies.Get<LevelMap>();
        List<Path> paths = GhostStorage.GetPaths(levelMap.CurrentLevel);

        foreach (Path path in paths) {
            // no data
            if (path.pathData.Count < PathEntry.StepSize) {
                continue;
            }

            GameObject ghost = GameObject.Instantiate(GhostPrefab);
            // Each ghost is named after its creation date so it can be told apart in the
            // hierarchy.
            ghost.name = "Ghost " + path.creationDate.ToString();
            ghost.GetComponent<Ghost>().Path = path;
        }

    }
}
