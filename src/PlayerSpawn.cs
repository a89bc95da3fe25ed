/*
 * Registers itself and, in Start, spawns the drop ship with the player's rigidbody as its cargo
 * and this transform as its landing pose. DropShip reads both only after its own Start has waited
 * one frame.
 */
using UnityEngine;

public class PlayerSpawn : MonoBehaviour {
    private void Awake() {
        Dependencies.Set<PlayerSpawn>(this);
    }

    void Start() {
        var player = Dependencies.Get<Player>();
        var game = Dependencies.Get<Game>();
        GameObject dropshipGo = Instantiate(game.DropShipPrefab);
        dropshipGo.GetComponent<DropShip>().Cargo = player.GetComponent<Rigidbody>();
        dropshipGo.GetComponent<DropShip>().SpawnPosRot = transform;
    }
}
