using UnityEngine;

[RequireComponent(typeof(AudioLowPassFilter))]
public class MusicPlayer : MonoBehaviour {
    public bool LowPassFilter {
        set { GetComponent<AudioLowPassFilter>().enabled = value; }
    }

    private void Awake() {
        Dependencies.Set<MusicPlayer>(this);
    }
}
