/*
 * Pressing C applies a random velocity change at a random point on the player found through
 * Dependencies.
 */
using UnityEngine;

public class DebugPusher : MonoBehaviour
{
	public float PushForceStrength = 13f; 

	Player player;
	// Use this for initialization
	void Start ()
	{
		player = Dependencies.Get<Player>();
	}

	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.C))
		{
			Vector3 pushDir = Random.onUnitSphere;
			pushDir.Normalize();
			// Fixing y after sampling gives a mostly horizontal push with constant lift, so its
			// length varies with the horizontal part.
			pushDir.y = 0.4f;
			Vector3 pushPoint = Random.onUnitSphere;
			pushPoint.y = 0.2f;
			player.GetComponent<Rigidbody>().AddForceAtPosition(pushDir*PushForceStrength, player.transform.TransformPoint(pushPoint), ForceMode.VelocityChange);
		}
	}
}
