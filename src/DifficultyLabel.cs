/*
 * Shows the saved difficulty setting on this object's Text component once at start, formatted to
 * two decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyLabel : MonoBehaviour {
    // Use this for initialization
    void Start () {
        var txt = GetComponent<Text>();
        txt.text = "diff: " + Dependencies.Get<Persistent>().SavedData.Settings.Difficulty.ToString("F2");
    }
}
