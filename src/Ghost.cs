/*
 * Replays a recorded Path by interpolating position and rotation between pairs of decoded
 * PathEntry samples as local time advances. It disables itself when the path ends, or at start if
 * the path holds fewer than two entries.
 */
using UnityEngine;

public class Ghost : MonoBehaviour {
    private int pathIndex;
    private float time;
    private PathEntry nextEntry;
    private PathEntry lastEntry;
    private float lastTime;
    private float nextTime;
    public Path Path { get; set; }

    private Transform trans;

    // Use this for initialization
    void Start() {
        pathIndex = 0;
        // At least two entries (16 ints) are needed to form one segment to interpolate.
        if (Path.pathData.Count < PathEntry.StepSize * 2) {
            enabled = false;
            return;
        }
        trans = transform;
        lastEntry = PathEntry.GetEntry(Path.pathData, pathIndex);
        pathIndex += PathEntry.StepSize;
        nextEntry = PathEntry.GetEntry(Path.pathData, pathIndex);
        // lastTime and nextTime are cumulative playback times of the segment ends; for example,
        // deltas 0.5 and 0.3 give 0.5 and 0.8.
        lastTime = lastEntry.DeltaTime;
        nextTime = lastTime + nextEntry.DeltaTime;
        trans.position = lastEntry.Pos;
        trans.rotation = lastEntry.Rotation;
        time = 0;
    }

    // Update is called once per frame
    void Update() {
        time += Time.deltaTime;
        // InverseLerp clamps t to 0..1, so the ghost holds at the first entry until time passes
        // lastTime, matching the recorded wait before the first sample.
        float t = Mathf.InverseLerp(lastTime, nextTime, time);
        trans.position = Vector3.Lerp(lastEntry.Pos, nextEntry.Pos, t);
        trans.rotation = Quaternion.Lerp(lastEntry.Rotation, nextEntry.Rotation, t);
        // Only one segment advances per frame; the time window then shifts to start at the old
        // nextTime.
        if (t >= 1) {
            if (pathIndex + PathEntry.StepSize < Path.pathData.Count) {
                pathIndex += PathEntry.StepSize;
                lastEntry = nextEntry;
                nextEntry = PathEntry.GetEntry(Path.pathData, pathIndex);
                // lastEntry is now the old nextEntry, so this makes lastTime equal to the previous
                // nextTime.
                lastTime += lastEntry.DeltaTime; // forward local time base
                nextTime = lastTime + nextEntry.DeltaTime;
            } else {
                enabled = false;
            }
        }
    }
}
