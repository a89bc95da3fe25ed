/*
 * While the summed slip of wheels on soft ground exceeds SlipThreshold, emits one particle each
 * time the object moves EmitDist, leaving a spaced trail. Each particle takes the object's current
 * rotation.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleTailEmitter : MonoBehaviour
{
	public WheelEffects[] Wheels;
	public float SlipThreshold = 1f;
	public float EmitDist = 1.25f;

	ParticleSystem particles;
	ParticleSystem.EmitParams emitParams;
	Transform trans;

	Vector3 lastPos;

	Skidmarks skidmarks;
	
	void Start () 
	{
		particles = GetComponent<ParticleSystem>();
		emitParams = new ParticleSystem.EmitParams();
		trans = transform;
	}

	void Update () 
	{
		float slipSum = 0f;

		for(int i = 0; i < Wheels.Length; i++)
		{
			if(Wheels[i].IsSoftGround)
			{
				slipSum += Wheels[i].ForwardSlip + Wheels[i].SidewaysSlip;
			}
		}
		
		bool emit = slipSum > SlipThreshold;
	
		Vector3 currentPos = trans.position;
		
		if(emit)
		{
			// lastPos updates only on emission, so spacing is measured from the last particle, not
			// the last frame.
			if((currentPos - lastPos).sqrMagnitude > EmitDist * EmitDist)
			{
				emitParams.rotation3D = transform.eulerAngles;
				particles.Emit(emitParams, 1);
				lastPos = currentPos;
			}			
		}
	}
}
