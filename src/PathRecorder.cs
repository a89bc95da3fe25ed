/*
 * Records the player's path for ghost playback. Between the PlayerDelivered and
 * PickupZoneActivated events, Update samples the transform every SampleInterval seconds. It stores
 * an entry only when the player has moved more than SampleThresholdPosition from the last stored
 * one. LevelComplete wraps the samples and the score into a Path, which is written through
 * GhostStorage when PreLevelLoad arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PathRecorder : MonoBehaviour, IMeventListener<Mevent> {
    const int MaxSamples = 5000;
    public bool DrawDebug;
    public float SampleInterval = 0.1f;
    [Space]
    public float SampleThresholdPosition = 2;
    private Transform trans;
    /// <summary>
    /// The buffer is static and sized for MaxSamples entries, and Start clears it. The Path built
    /// on completion holds a reference to this same list.
    /// </summary>
    private static List<int> data = new List<int>(MaxSamples * PathEntry.StepSize + 10);
    private float timeUntilNext;
    private float gameTime;
    private PathEntry lastEntry;
    private float lastEntryTime;

    private Path recordedPath;
    private bool record;

	// Use this for initialization
	void Start () {
        if (!Dependencies.Get<Persistent>().SavedData.Settings.EnableGhosts) {
            enabled = false;
            return;
        }

        trans = transform;
        timeUntilNext = 0;
        gameTime = 0;
        lastEntryTime = 0;
        data.Clear();
        lastEntry = new PathEntry();
        // A sentinel at float.MaxValue height makes the first sample always exceed the distance
        // threshold.
        lastEntry.Pos = new Vector3(0, float.MaxValue, 0);
        record = false;

        MeventDispatcher<Mevent>.Instance.AddListener(this);
	}

    private void OnDestroy() {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    // Update is called once per frame
    void Update () {
        // gameTime runs even before recording starts, so the first entry's DeltaTime covers the
        // time since Start.
        gameTime += Time.deltaTime;
        timeUntilNext -= Time.deltaTime;

        if (!record) {
            return;
        }

        if (timeUntilNext < 0) {
            timeUntilNext = SampleInterval;
            Vector3 pos = trans.position;
            // DeltaTime is measured from the last stored entry. For example, standing still for 3
            // s with a 2-unit threshold gives the next stored entry a delta of about 3 s.
            if ((pos - lastEntry.Pos).magnitude > SampleThresholdPosition) {
                // store last sample
                lastEntry.Pos = pos;
                lastEntry.Rotation = trans.rotation;
                lastEntry.DeltaTime = gameTime - lastEntryTime;
                lastEntryTime = gameTime;

                // Beyond 5000 entries further samples are not stored, but lastEntry still
                // advances.
                if (data.Count / PathEntry.StepSize < MaxSamples) {
                    PathEntry.AddEntry(data, lastEntry);
                }
            }
        }
	}

    public void OnMevent(Mevent mevent) {
        if (mevent.Type == Mevent.MeventType.LevelComplete) {
            string userid = "not_set";
            string levelId = Dependencies.Get<LevelMap>().CurrentLevel;

            recordedPath = new Path();
            recordedPath.creationDate = System.DateTime.UtcNow;
            recordedPath.countryCode = "-";
            recordedPath.userId = userid;
            recordedPath.levelId = levelId;
            recordedPath.pathData = data;
            // The score is elapsed play time, which GhostStorage compares to keep the fastest
            // runs.
            recordedPath.time = Dependencies.Get<ScoreManager>().Score;

        } else if (mevent.Type == Mevent.MeventType.PreLevelLoad) {
            if (recordedPath != null) {
                GhostStorage.SavePath(recordedPath, recordedPath.levelId, true);
            }
        } else if (mevent.Type == Mevent.MeventType.PlayerDelivered) {
            record = true;
        } else if (mevent.Type == Mevent.MeventType.PickupZoneActivated) {
            record = false;
        }
    }
}
