/*
 * Makes this object the monsters' target for LifeTime seconds, with a detached pulse ring
 * following it, then restores the target and destroys both.
 */
using UnityEngine;

public class Decoy : MonoBehaviour 
{
	public float LifeTime = 10;
	public Transform PulseRing;

	float age;

	void Start () 
	{
		age = 0;
		Dependencies.Get<MonsterManager>().SetNewTarget(transform);
		// Reparenting lets the ring keep a fixed world rotation while Update copies only position.
		PulseRing.SetParent(transform.parent);
		PulseRing.eulerAngles = Vector3.zero;
	}

	void Update () 
	{
		age += Time.deltaTime;

		PulseRing.position = transform.position;
		
		if(age > LifeTime)
		{
			Dependencies.Get<MonsterManager>().ResetTarget();
			Destroy(gameObject);
			Destroy(PulseRing.gameObject);
		}
	}
}
