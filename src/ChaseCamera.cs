using UnityEngine;

/// <summary>
/// On the main camera: follows the player from behind and above, looking at it.
/// </summary>
public class ChaseCamera : MonoBehaviour {
    public float Distance = 8;
    public float Height = 3;
    public float FollowSpeed = 3;
    public float MinFov = 60;

    // 0 freezes the follow, 1 is full speed
    public float TimeScale { get; set; }

    private void Awake() {
        TimeScale = 1;
    }

    public void SnapTo(Vector3 position, Vector3 direction) {
        transform.position = position;
        transform.rotation = Quaternion.LookRotation(direction);
    }

    private void LateUpdate() {
        Transform target = Dependencies.Get<Player>().transform;
        float t = FollowSpeed * TimeScale * Time.deltaTime;
        Vector3 wanted = target.position - target.forward * Distance + Vector3.up * Height;
        transform.position = Vector3.Lerp(transform.position, wanted, t);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), t);
    }
}
