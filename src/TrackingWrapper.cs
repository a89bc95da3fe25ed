using UnityEngine;

/// <summary>
/// Stand-in for the analytics service, which is not part of this code: screens are logged.
/// </summary>
public class TrackingWrapper : MonoBehaviour {
    private void Awake() {
        Dependencies.Set<TrackingWrapper>(this);
    }

    public void LogScreen(ScreenId screen, int index) {
        Debug.Log("Screen: " + screen + " " + index);
    }
}
