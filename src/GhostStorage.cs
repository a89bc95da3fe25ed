/*
 * Stores ghost paths as JSON files in persistentDataPath, each named with the level id and a hex
 * timestamp. GetPaths loads every file for a level and caches that list in latestPaths. SavePath
 * works against the cache and, once it holds three or more paths, replaces the slowest one only if
 * the new path is faster. GetPaths must therefore run for the same level before SavePath, because
 * the cache is null until then.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

using LitJson;
using System;

[Serializable]
public class Path {
    public DateTime creationDate;
    public string userId;
    public string countryCode;
    public string levelId;
    public List<int> pathData;
    /// <summary>
    /// The run's score at completion; SavePath treats lower values as better.
    /// </summary>
    public float time;
    public string type = "WormEscape";
    [NonSerialized]
    public string FileName; // not serialized
}

public class GhostStorage {

    private const int maxPaths = 3; // hold this many "best" paths per level
    private const bool savePathsToServer = false;
    private const string prefix = "level_";

    private static List<Path> latestPaths;

    public static List<Path> GetPaths(string levelId) {
        var files = Directory.GetFiles(Application.persistentDataPath);
        List<Path> list = new List<Path>();
        // The trailing dot keeps level "1" from matching the files of level "10".
        string searchPrefix = prefix + levelId + ".";
        foreach (string file in files) {
            // Only the part after the last directory separator is compared with the prefix.
            string shortName = file.Substring(file.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
            if (shortName.StartsWith(searchPrefix)) {
                string json = File.ReadAllText(file);
                Path path = LitJson.JsonMapper.ToObject<Path>(json);
                path.FileName = file;
                list.Add(path);
            }
        }
        // The cache reflects the disk only as of this call; files saved later are not in it.
        latestPaths = list;
        return list;
    }

    private static long UnixTimeNow() {
        var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
        return (long)timeSpan.TotalSeconds;
    }

    public static void SavePath(Path newPath, string levelId, bool yesImCallingThisAfterGetPathsForThisLevel) {
        float start = Time.realtimeSinceStartup;

        // delete worst of the latest paths
        if (latestPaths.Count >= maxPaths) {
            // Example: with cached times 40, 55 and 62, a new 50 deletes the 62 file and is saved,
            // while a new 70 is dropped; a tie is also dropped.
            float worstTime = 0;
            Path worstPath = null;
            for (int i = 0; i < latestPaths.Count; ++i) {
                Path path = latestPaths[i];
                if (path.time > worstTime) {
                    worstTime = path.time;
                    worstPath = path;
                }
            }

            if (worstTime > newPath.time && worstPath != null) {
                File.Delete(worstPath.FileName);
            } else {
                Debug.Log("Not saving path, all existing are better");
                return;
            }
        }

        // Unix seconds in hex keep file names short and unique per second.
        string timestamp = UnixTimeNow().ToString("X");

        string filepath = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + prefix + levelId + "." + timestamp + ".json";

        string json = LitJson.JsonMapper.ToJson(newPath);
        File.WriteAllText(filepath, json);
        Debug.Log("Saved path, time: " + (Time.realtimeSinceStartup - start));
    }
}
