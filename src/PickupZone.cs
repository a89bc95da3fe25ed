/*
 * Ends the level once every pickup is collected and the player drives into this trigger. Start
 * hides PickupEnabledObjects and arms the zone when PickupManager reports a count of zero.
 * Entering the trigger then runs the pickup sequence once.
 */
using System.Collections;
using UnityEngine;

public class PickupZone : MonoBehaviour {

    public GameObject[] PickupEnabledObjects;

    private bool enablePickup;

    private void Awake() {
        Dependencies.Set<PickupZone>(this);
    }

    private void Start() {
        PickupManager pickupManager = Dependencies.Get<PickupManager>();

        for (int i = 0; i < PickupEnabledObjects.Length; ++i) {
            PickupEnabledObjects[i].SetActive(false);
        }

        // Once armed, the zone stays armed until it is triggered; later non-zero counts do not
        // disarm it.
        pickupManager.OnPickupsUpdate += (count) => {
            if (count == 0) {
                enablePickup = true;
                for (int i = 0; i < PickupEnabledObjects.Length; ++i) {
                    PickupEnabledObjects[i].SetActive(true);
                }
            }
        };
    }

    private IEnumerator PickupPlayer() {
        // PickupZoneActivated stops path recording before the score stops and player input is
        // disabled.
        MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PickupZoneActivated));

        Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.LevelComplete, 0.5f);

        Dependencies.Get<ScoreManager>().enabled = false;

        // disable input, and move forward
        Player player = Dependencies.Get<Player>();
        player.GetComponent<devm.CarUserControl>().enabled = false;
        player.GetComponent<AntiStuck>().SteerDirection = 0;

        // move forward, stop the car
        devm.CarController controller = player.GetComponent<devm.CarController>();
        controller.Move(0, 0, 1);
        yield return new WaitForSeconds(0.2f);
        var body = player.GetComponent<Rigidbody>();
        Vector3 vel = body.velocity;
        // Only the horizontal velocity is zeroed, so the car still settles under gravity.
        vel.x = vel.z = 0;
        body.velocity = vel;
        yield return new WaitForSeconds(0.5f);

        DropShip dropship = Dependencies.Get<DropShip>();
        var delivery = dropship.PickupPlayer();

        // Waits until the drop ship has carried the car out, then one more second before
        // dispatching LevelComplete.
        yield return new WaitUntil(() => delivery.IsResolved);

        Debug.Log("Pickup complete");

        yield return new WaitForSeconds(1f);

        MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.LevelComplete));
    }

    private void OnTriggerEnter(Collider other) {
        if (!other.CompareTag("Player")) {
            return;
        }

        if (!enablePickup) {
            return;
        }

        // Cleared before the coroutine starts so that repeated trigger entries during the sequence
        // cannot start it a second time.
        enablePickup = false;
        StartCoroutine(PickupPlayer());
    }
}
