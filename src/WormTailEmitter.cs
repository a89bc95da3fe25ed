/*
 * Emits a particle each time the object travels EmitDist, and optionally lays a ground skidmark
 * trail at fixed height, one segment per SkidDist of travel. Skidmarks is looked up by tag at
 * Start only when DrawSkidmarks is set.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class WormTailEmitter : MonoBehaviour
{
	[Space]
	public bool DrawSkidmarks;
	public float EmitDist = 1.25f;
	public float SkidDist = 2f;
	

	ParticleSystem particles;
	ParticleSystem.EmitParams emitParams;
	Transform trans;

	Vector3 lastPos;
	Vector3 lastSkidPos;

	Skidmarks skidmarks;
	
	void Start () 
	{
		particles = GetComponent<ParticleSystem>();
		emitParams = new ParticleSystem.EmitParams();
		trans = transform;

		if(DrawSkidmarks)
		{
			skidmarks = GameObject.FindGameObjectWithTag("Skidmarks").GetComponent<Skidmarks>();
		}
	}

	public void DiveEmit()
	{
	}

	int skidmarkID = -1;

	void Update () 
	{
		Vector3 currentPos = trans.position;
		
		if((currentPos - lastPos).sqrMagnitude > EmitDist * EmitDist)
		{
			emitParams.rotation3D = transform.eulerAngles;
			particles.Emit(emitParams, 1);
			lastPos = currentPos;
		}

		if(DrawSkidmarks)
		{
			// Below -3 the object counts as submerged, so no mark is drawn and lastSkidPos stays
			// unchanged.
			if(currentPos.y < -3f)
				return;

			// Flattening to y 0.1 makes the distance checks horizontal once a mark has been
			// placed.
			currentPos.y = 0.1f;
			
			if((currentPos - lastSkidPos).sqrMagnitude < SkidDist * SkidDist)
			{
				return;
			}

			// A jump of more than 20 units (400 squared) since the last mark starts a new strip
			// instead of bridging the gap.
			if((currentPos - lastSkidPos).sqrMagnitude > 400)
			{
				skidmarkID = -1;
			}

			lastSkidPos = currentPos;
			
			// Fixed intensity, 2-unit width and reddish-brown colour for every segment.
			float intensity = 0.3f;
			
			Color32 skidColor = new Color32(120, 20, 0, 0);

			skidmarkID = skidmarks.AddSkidMark(currentPos, Vector3.up, intensity, 2f, skidmarkID, transform.forward, skidColor);
		}
	}
}
