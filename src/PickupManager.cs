using System;
using UnityEngine;

public class PickupManager : MonoBehaviour {
    public GameObject[] Pickups;
    public float PickupRadius = 2;

    // the count of pickups left, each time it changes and the first time
    public event Action<int> OnPickupsUpdate;

    private int reportedCount = -1;

    private void Awake() {
        Dependencies.Set<PickupManager>(this);
    }

    private void Update() {
        Vector3 playerPos = Dependencies.Get<Player>().transform.position;
        int count = 0;
        foreach (GameObject pickup in Pickups) {
            if (pickup.activeSelf && (pickup.transform.position - playerPos).magnitude < PickupRadius) {
                pickup.SetActive(false);
            }
            if (pickup.activeSelf) {
                count++;
            }
        }

        if (count != reportedCount) {
            reportedCount = count;
            if (OnPickupsUpdate != null) {
                OnPickupsUpdate(count);
            }
        }
    }
}
