using UnityEngine;

public class VehicleMap : MonoBehaviour {
    // one prefab per VehicleType, in its order
    public GameObject[] Vehicles;

    public GameObject Get(VehicleType type) {
        return Vehicles[(int)type];
    }
}
