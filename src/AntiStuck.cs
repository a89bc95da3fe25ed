/*
 * Each frame, detects when the rigidbody has nearly stopped while something blocks its front, and
 * after a set time spins it about the vertical axis. Separately, it pushes a tipped vehicle back
 * upright when the Player on the same object reports fewer than two grounded wheels. The front
 * probe is a ray or, if enabled, a sideways capsule, starting at FrontPos in local space.
 * SteerDirection, set from outside, picks the sign of the spin.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class AntiStuck : MonoBehaviour
{
    public Vector3 FrontPos = new Vector3(0, 0, 1f);
    public float RayDist = 2f;
    public float VelocityThreshold = 1f;
    public float StuckTimeThreshold = 1f;
    public float TorqueForce = 1.2f;

    public LayerMask RaycastMask;

    /// <summary>
    /// The sign and size of this value scale the unstick torque, so zero gives no spin.
    /// </summary>
    public float SteerDirection {private get; set;}

    Rigidbody body;
    Transform trans;
    /// <summary>
    /// Seconds the vehicle has been both slow and blocked; it resets whenever either condition
    /// lapses.
    /// </summary>
    float stuckTime;

    [Header("Capsule")]
    public bool UseCapsuleCast;

    public float CapsuleHeightHalf = 1f;
    public float CapsuleRadius = 0.75f;

    Player player;


    [Header("NeverUpsideDown")]
    public Vector2 CorrectionForces = new Vector2(0.2f, 0.5f);
    public float CorrectionAngularThreshold = 2.5f;

    void Start()
    {
        body = GetComponent<Rigidbody>();
        player = GetComponent<Player>();
        trans = transform;
    }

    void Update()
    {
        // Compares squared speed to avoid a square root: with threshold 1, a speed of 0.8 gives
        // 0.64 < 1 and counts as slow.
        bool isStuck = body.velocity.sqrMagnitude < VelocityThreshold*VelocityThreshold;

        if(isStuck)
        {
            if(UseCapsuleCast)
            {
                // The capsule axis runs along local right, centred on FrontPos, so the sweep
                // forward covers a width of 2×CapsuleHeightHalf plus the radius on each end.
                Vector3 capsuleEndRight = trans.TransformPoint(FrontPos + Vector3.right*CapsuleHeightHalf);
                Vector3 capsuleEndLeft = trans.TransformPoint(FrontPos - Vector3.right*CapsuleHeightHalf);

                if(Physics.CapsuleCast(
                    capsuleEndRight,
                    capsuleEndLeft,
                    CapsuleRadius, trans.forward, RayDist, RaycastMask))
                {
                    Debug.DrawRay(capsuleEndRight, trans.forward*RayDist, Color.red);
                    Debug.DrawRay(capsuleEndLeft, trans.forward*RayDist, Color.red);
                    stuckTime += Time.deltaTime;
                }
                else
                {
                    stuckTime = 0;
                }
            }
            else
            {
                Vector3 rayOrigin = trans.TransformPoint(FrontPos);

                if(Physics.Raycast(rayOrigin, trans.forward, RayDist, RaycastMask))
                {
                    Debug.DrawRay(rayOrigin, trans.forward * RayDist, Color.red);
                    stuckTime += Time.deltaTime;
                }
                else
                {
                    stuckTime = 0;
                }
            }

            if(stuckTime > StuckTimeThreshold)
            {
                // Torque is added only while the yaw rate stays under 5 rad/s, so repeated frames
                // can't spin it up without bound.
                if(Mathf.Abs(body.angularVelocity.y) < 5f)
                {
                    // VelocityChange ignores mass, so the yaw rate gains
                    // SteerDirection×TorqueForce on each frame that qualifies.
                    body.AddTorque(0, SteerDirection * TorqueForce, 0, ForceMode.VelocityChange);
                }
            }
        }
        else
        {
            stuckTime = 0f;
        }




        // trans.up.y is the cosine of the tilt from vertical: 1 upright, 0 on its side, negative
        // upside down.
        float upDot = trans.up.y;

        //correction
        if(upDot < 0.35f && player.WheelsGroundedCount < 2)
        {
            Vector3 angVel = body.angularVelocity;
            Vector2 vel = new Vector2(angVel.x, angVel.z);
            // Skips correction while the vehicle is still rolling or pitching fast, so it doesn't
            // fight an ongoing tumble.
            if(vel.magnitude < CorrectionAngularThreshold)
            {
                // Below 0.1 (on its side or worse) the larger y force is used; between 0.1 and
                // 0.35 the smaller x force.
                float force = upDot < 0.1 ? CorrectionForces.y : CorrectionForces.x;
                // Equal and opposite pushes above and below the centre form a couple that turns
                // local up toward world up with no net linear change.
                body.AddForceAtPosition(Vector3.up * force, trans.position + trans.up, ForceMode.VelocityChange);
                body.AddForceAtPosition(-Vector3.up * force, trans.position - trans.up, ForceMode.VelocityChange);
            }
        }
    }
}
