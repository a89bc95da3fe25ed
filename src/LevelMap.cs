using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelMap : MonoBehaviour {
    public string[] Levels = { SceneLoader.SceneName.Level1.ToString() };

    // a level's id is the name of its scene
    public string CurrentLevel {
        get { return SceneManager.GetActiveScene().name; }
    }

    public int CurrentLevelIndex {
        get { return Array.IndexOf(Levels, CurrentLevel); }
    }

    private void Awake() {
        Dependencies.Set<LevelMap>(this);
    }
}
