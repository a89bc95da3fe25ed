using UnityEngine;

/// <summary>
/// Keeps the skidmark sections in a fixed ring, the oldest overwritten first. Each section joins
/// the one at its LastIndex; -1 starts a new strip. No mesh is built: nothing renders them.
/// </summary>
public class Skidmarks : MonoBehaviour {
    public struct MarkSection {
        public Vector3 Pos;
        public Vector3 Normal;
        public Vector3 Dir;
        public float Width;
        public Color32 Color;
        public int LastIndex;
    }

    public int MaxMarks = 1024;

    public MarkSection[] Marks { get; private set; }

    private int markIndex;

    private void Awake() {
        Marks = new MarkSection[MaxMarks];
    }

    public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex, Vector3 dir, Color32 color) {
        color.a = (byte)(Mathf.Clamp01(intensity) * 255);
        Marks[markIndex] = new MarkSection { Pos = pos, Normal = normal, Dir = dir, Width = width, Color = color, LastIndex = lastIndex };
        int index = markIndex;
        markIndex = (markIndex + 1) % MaxMarks;
        return index;
    }
}
