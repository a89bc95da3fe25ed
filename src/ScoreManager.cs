/*
 * Counts elapsed play time as the score, starting from zero in Start. Listeners get OnScoreUpdate
 * once at start and then only after the score has grown by more than Tolerance, which is about
 * every 0.1 s by default. Disabling the component, as Game and PickupZone do, freezes the score.
 */
using System;
using UnityEngine;

public class ScoreManager : MonoBehaviour {
    public float Score { get; private set; }
    private float lastScore;
    public float Tolerance = 0.1f;
    public event Action<float> OnScoreUpdate;

    private void Awake() {
        Dependencies.Set<ScoreManager>(this);
    }

    private void Start() {
        Score = 0;
        lastScore = 0;
        if (OnScoreUpdate != null) {
            OnScoreUpdate(Score);
        }
    }

    void Update() {
        Score += Time.deltaTime;
        if (Score > lastScore + Tolerance) {
            lastScore = Score;
            if (OnScoreUpdate != null) {
                OnScoreUpdate(Score);
            }
        }
    }
}
