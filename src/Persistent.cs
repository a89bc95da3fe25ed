using System.IO;
using UnityEngine;

public class Settings {
    public float Difficulty = 1;
    public bool EnableGhosts = true;
}

public class SavedData {
    public Settings Settings = new Settings();
    public bool SfxEnabled = true;
    public VehicleType SelectedVehicle = VehicleType.Buggy;
}

/// <summary>
/// Lives across scenes and holds the saved data, read from the save file when there is one.
/// </summary>
public class Persistent : MonoBehaviour {
    public const string SaveFile = "save.json";

    public SavedData SavedData { get; private set; }

    private void Awake() {
        DontDestroyOnLoad(gameObject);
        string file = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + SaveFile;
        SavedData = File.Exists(file) ? LitJson.JsonMapper.ToObject<SavedData>(File.ReadAllText(file)) : new SavedData();
        Dependencies.Set<Persistent>(this);
    }
}
