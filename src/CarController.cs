using UnityEngine;

namespace devm {
    /// <summary>
    /// Drives the car's body along the ground: accel and steering in -1..1, footbrake in 0..1.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class CarController : MonoBehaviour {
        public float MaxSpeed = 25;
        public float Acceleration = 10;
        public float BrakeDeceleration = 30;
        public float TurnSpeed = 120;

        private Rigidbody body;

        private void Awake() {
            body = GetComponent<Rigidbody>();
        }

        public void Move(float steering, float accel, float footbrake) {
            Vector3 forward = transform.forward;
            forward.y = 0;
            forward.Normalize();

            float speed = Vector3.Dot(body.velocity, forward);
            speed = Mathf.Clamp(speed + accel * Acceleration * Time.deltaTime, -MaxSpeed / 2, MaxSpeed);
            speed = Mathf.MoveTowards(speed, 0, footbrake * BrakeDeceleration * Time.deltaTime);

            // turns as fast as it goes, the wrong way round in reverse
            float turn = steering * TurnSpeed * Time.deltaTime * speed / MaxSpeed;
            transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;

            body.velocity = forward * speed + Vector3.up * body.velocity.y;
        }
    }
}
