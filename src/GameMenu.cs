/*
 * In-game menu that turns on the music low-pass filter while it exists. Retry reloads the current
 * scene and Menu loads the menu scene. The filter is switched off again when the menu is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour {

    public Button MenuBtn;
    public Button RetryBtn;

    private void Start() {
        Dependencies.Get<MusicPlayer>().LowPassFilter = true;

        RetryBtn.onClick.AddListener(() => {
            Dependencies.Get<SceneLoader>().ReloadScene();
        });

        MenuBtn.onClick.AddListener(() => {
            Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.Menu, true);
        });
    }

    private void OnDestroy() {
        Dependencies.Get<MusicPlayer>().LowPassFilter = false;
    }
}
