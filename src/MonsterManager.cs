using UnityEngine;

/// <summary>
/// The monsters chase the target, which is the player unless another one is set.
/// </summary>
public class MonsterManager : MonoBehaviour {
    public Transform[] Monsters;
    public float Speed = 8;

    private Transform target;

    private void Awake() {
        Dependencies.Set<MonsterManager>(this);
    }

    public void SetNewTarget(Transform newTarget) {
        target = newTarget;
    }

    public void ResetTarget() {
        target = null;
    }

    private void Update() {
        Transform chased = target != null ? target : Dependencies.Get<Player>().transform;
        foreach (Transform monster in Monsters) {
            Vector3 goal = chased.position;
            goal.y = monster.position.y;
            if ((goal - monster.position).sqrMagnitude > 0) {
                monster.rotation = Quaternion.LookRotation(goal - monster.position);
            }
            monster.position = Vector3.MoveTowards(monster.position, goal, Speed * Time.deltaTime);
        }
    }
}
