using UnityEngine;

namespace devm {
    [RequireComponent(typeof(CarController))]
    public class CarUserControl : MonoBehaviour {
        private CarController car;
        private AntiStuck antiStuck;

        private void Awake() {
            car = GetComponent<CarController>();
            antiStuck = GetComponent<AntiStuck>();
        }

        private void FixedUpdate() {
            float h = Input.GetAxis("Horizontal");
            float v = Input.GetAxis("Vertical");
            antiStuck.SteerDirection = h;
            car.Move(h, v, 0);
        }
    }
}
