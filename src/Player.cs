using UnityEngine;

public class Player : MonoBehaviour {
    public float Health = 100;
    public WheelEffects[] Wheels;

    public int WheelsGroundedCount {
        get {
            int count = 0;
            foreach (WheelEffects wheel in Wheels) {
                if (wheel.IsGrounded) {
                    count++;
                }
            }
            return count;
        }
    }

    private void Awake() {
        Dependencies.Set<Player>(this);
    }

    public void Hurt(float amount) {
        bool wasAlive = Health > 0;
        Health -= amount;
        if (wasAlive && Health <= 0) {
            MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PlayerKilled));
        }
    }
}
