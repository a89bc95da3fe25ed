/*
 * Packs one path sample into eight ints in a flat list and reads it back. Position and quaternion
 * components are stored as tenths, and delta time as milliseconds. StepSize is the stride between
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathEntry {
    public const int StepSize = 8;

    public Vector3 Pos;
    public Quaternion Rotation;
    public float DeltaTime;

    /// <summary>
    /// index must be the start of an entry, a multiple of StepSize, with seven more ints after it.
    /// </summary>
    public static PathEntry GetEntry(List<int> data, int index) {
        PathEntry entry = new PathEntry();
        entry.Pos = ToVec3(data, index);
        entry.Rotation = ToQuat(data, index + 3);
        entry.DeltaTime = data[index + 7] / 1000f;
        return entry;
    }

    public static void AddEntry(List<int> data, PathEntry entry) {
        // Example: x = 12.34 is stored as 123 and read back as 12.3; a rotation component of 0.707
        // becomes 7 and is read back as 0.7.
        data.Add(Mathf.RoundToInt(entry.Pos.x * 10));
        data.Add(Mathf.RoundToInt(entry.Pos.y * 10));
        data.Add(Mathf.RoundToInt(entry.Pos.z * 10));
        data.Add(Mathf.RoundToInt(entry.Rotation.x * 10));
        data.Add(Mathf.RoundToInt(entry.Rotation.y * 10));
        data.Add(Mathf.RoundToInt(entry.Rotation.z * 10));
        data.Add(Mathf.RoundToInt(entry.Rotation.w * 10));
        // A DeltaTime of 0.1234 s is stored as 123 and read back as 0.123.
        data.Add(Mathf.RoundToInt(entry.DeltaTime * 1000));
    }

    static Quaternion ToQuat(List<int> data, int i) {
        Quaternion q = new Quaternion();
        q.x = data[i++] / 10f;
        q.y = data[i++] / 10f;
        q.z = data[i++] / 10f;
        q.w = data[i++] / 10f;
        return q;
    }

    public static Vector3 ToVec3(List<int> data, int i) {
        Vector3 v = new Vector3();
        v.x = data[i++] / 10f;
        v.y = data[i++] / 10f;
        v.z = data[i++] / 10f;
        return v;
    }
}
