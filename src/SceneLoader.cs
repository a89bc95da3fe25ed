using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {
    public enum SceneName {
        Menu,
        Level1
    }

    private void Awake() {
        Dependencies.Set<SceneLoader>(this);
    }

    public void ReloadScene() {
        Load(SceneManager.GetActiveScene().name);
    }

    public void LoadScene(SceneName scene, bool async) {
        Load(scene.ToString());
    }

    private void Load(string scene) {
        MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PreLevelLoad));
        SceneManager.LoadScene(scene);
    }
}
