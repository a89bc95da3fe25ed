/*
 * Each physics step reads its WheelCollider's ground hit and publishes grounded state, soft-ground
 * state (collider tagged Ground) and absolute slip for other scripts to read. It also toggles dust
 * objects and lays skidmark segments through the Skidmarks object found by tag. Dust particles
 * come both from strong slip and on a steady interval while on soft ground.
 */
using UnityEngine;

[RequireComponent(typeof(WheelCollider))]
public class WheelEffects : MonoBehaviour
{
	/// <summary>
	/// -1 starts a new skidmark strip; otherwise the previously returned ID continues the same
	/// strip.
	/// </summary>
	int skidmarkID = -1;
	public float SlipLimit = 0.2f; 
	public float SlipLimitSideways = 0.2f; 
	public float SlipLimitParticles = 0.3f; 
	public float WheelWidth = 1f;
	public float SegmentDist = 0.1f;
	public GameObject DustShapeFx;
	public GameObject DustShapeFxExtra;
	public float IntensityMul = 0.15f;
	public float ParticleInterval = 0.5f;

	public float ForwardSlip {get; private set;}
	public float SidewaysSlip {get; private set;}
	public bool IsSoftGround{get; private set;}
	public bool IsGrounded{get; private set;}

	ParticleSystem particles;
	float particleIntervalCount;

	Vector3 lastSkidPos;

	WheelCollider wheelCollider;

	Skidmarks skidmarks;
	
	void Start()
	{
		skidmarks = GameObject.FindGameObjectWithTag("Skidmarks").GetComponent<Skidmarks>();
		wheelCollider = GetComponent<WheelCollider>();
		particles = GetComponentInChildren<ParticleSystem>();
		// A random start phase keeps the wheels from emitting interval particles on the same step.
		particleIntervalCount = Random.Range(0f, ParticleInterval);
	}

	void FixedUpdate()
	{
		WheelHit wheelHit;
		IsGrounded = wheelCollider.GetGroundHit(out wheelHit);
		IsSoftGround = IsGrounded && wheelHit.collider.CompareTag("Ground");
		DustShapeFx.SetActive(IsSoftGround);
		if(DustShapeFxExtra != null)
			DustShapeFxExtra.SetActive(IsSoftGround);
		
		if(IsGrounded)
		{
			ForwardSlip = Mathf.Abs(wheelHit.forwardSlip);
			SidewaysSlip = Mathf.Abs(wheelHit.sidewaysSlip);
		}
		else
		{
			ForwardSlip = 0f;
			SidewaysSlip = 0f;
		}
		
		if(ForwardSlip >= SlipLimit || SidewaysSlip >= SlipLimitSideways)
		{
			Vector3 skidPosition = wheelHit.point;
			bool addMark = true;

			// A new segment needs at least SegmentDist of travel since the last placed mark;
			// skipped steps keep the ID, so the strip continues.
			if((skidPosition - lastSkidPos).sqrMagnitude < SegmentDist * SegmentDist)
			{
				addMark = false;
			}
			else if(wheelHit.collider.CompareTag("NoSkidmarks"))
			{
				addMark = false;
			}
			else
			{
				lastSkidPos = skidPosition;
			}
			
			// The larger slip-to-limit ratio times IntensityMul: sideways slip 0.4 against a limit
			// of 0.2 gives 0.15×2 = 0.3, capped at 0.75.
			float intensity = IntensityMul * Mathf.Max(SidewaysSlip / SlipLimitSideways, ForwardSlip / SlipLimit);

			intensity = Mathf.Clamp(intensity, 0f, 0.75f);

			// Grey by default, reddish-brown on soft ground; alpha 0 is passed as given.
			Color32 skidColor = new Color32(40, 40, 40, 0);
			
			if(IsSoftGround)
			{
				skidColor.r = 120;
				skidColor.g = 20;
				skidColor.b = 0;
			}

			if(addMark)
				skidmarkID = skidmarks.AddSkidMark(skidPosition, Vector3.up, intensity, WheelWidth, skidmarkID, transform.forward, skidColor);
		}
		else
		{
			// Dropping below both limits ends the strip, so the next skid starts a fresh one.
			skidmarkID = -1;
		}

		if(IsSoftGround)
		{
			if(ForwardSlip >= SlipLimitParticles || SidewaysSlip >= SlipLimitParticles)
			{
				if(particles != null)
					particles.Emit(1);
			}
		}
		
		// Inside FixedUpdate, Time.deltaTime returns the fixed step.
		particleIntervalCount += Time.deltaTime;
		
		if(IsSoftGround)
		{
			if(particleIntervalCount > ParticleInterval)
			{
				if(particles != null)
					particles.Emit(1);
				
				particleIntervalCount = 0f;
			}
		}
	}
}
