using UnityEngine;

public class AudioPlayer : MonoBehaviour {
    public enum ID {
        LevelComplete
    }

    public AudioSource Source;
    // one clip per ID, in its order
    public AudioClip[] Clips;

    private void Awake() {
        Dependencies.Set<AudioPlayer>(this);
    }

    public void Play(ID id, float volume) {
        if (Dependencies.Get<Persistent>().SavedData.SfxEnabled) {
            Source.PlayOneShot(Clips[(int)id], volume);
        }
    }
}
