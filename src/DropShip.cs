/*
 * Flies the player's vehicle into the level and later carries it out again, driving every motion
 * with DOTween. Start waits one frame and then runs DeliverPlayer, which holds the cargo kinematic
 * while the ship descends. When the ship arrives, DeliverPlayer releases the cargo, restores the
 * chase camera and flies off. PickupPlayer runs the reverse flight and returns a promise that
 * resolves once the ship has left. While carryCargo is set, Update pins the cargo rigidbody to the
 * ship's pose, and the dust effect follows the ship at ground height.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class DropShip : MonoBehaviour {
    public Rigidbody Cargo;
    public ParticleSystem DustParticles;

    /// <summary>
    /// Write-only switch for the main camera's ChaseCamera component, which is kept off while the
    /// ship controls the view.
    /// </summary>
    protected bool ChaseCamEnable {
        set {
            Camera cam = Camera.main;
            var chase = cam.GetComponent<ChaseCamera>();
            chase.enabled = value;
        }
    }

    public float AnimDurationIn = 2;
    public float AnimDurationOut = 3;
    public AudioSource Audio;
    protected bool carryCargo;

	private void Awake () {
        Dependencies.Set<DropShip>(this);
	}

    void ResumeAudio() {
        if (Dependencies.Get<Persistent>().SavedData.SfxEnabled) {
            Audio.Play();
        } else {
            Audio.Stop();
        }
    }

	IEnumerator Start() {
        if (DustParticles != null) {
            // Reparents the dust to the ship's parent so that the ship's tilt does not move it,
            // and Update can place it at ground height.
            DustParticles.transform.SetParent(transform.parent, false);
            DustParticles.transform.eulerAngles = new Vector3(-90, 0, 0);
        }
        ResumeAudio();
        // Volume starts at zero; DeliverPlayer fades it up once the game runs at full time scale.
        Audio.volume = 0;
        yield return new WaitForEndOfFrame(); // we need to wait for vehicle to be placed in visu map first
        StartCoroutine(DeliverPlayer());
	}

    public Transform SpawnPosRot { get; set; }

    /// <summary>
    /// Reads SpawnPosRot and Cargo, so both must be assigned before Start finishes its one-frame
    /// wait; PlayerSpawn assigns them right after instantiating the ship.
    /// </summary>
    protected virtual IEnumerator DeliverPlayer() {
        carryCargo = true;
        gameObject.SetActive(true);
        DustParticles.gameObject.SetActive(true);

        Cargo.isKinematic = true;
        ChaseCamEnable = false;

        Vector3 spawnPos = SpawnPosRot.position;
        Vector3 spawnRot = SpawnPosRot.eulerAngles;
        Vector3 spawnFwd = SpawnPosRot.forward;

        var cam = Camera.main;
        var chase = cam.GetComponent<ChaseCamera>();

        chase.SnapTo(spawnPos - Vector3.up * 10, SpawnPosRot.forward);
        // The camera starts frozen 10 units below the spawn point with a field of view 30 degrees
        // wider than MinFov, which eases back to MinFov over two seconds.
        chase.TimeScale = 0;
        var normFov = chase.MinFov;
        cam.fieldOfView = normFov + 30;
		DOTween.To(
			() => cam.fieldOfView,
            x => cam.fieldOfView = x,
            normFov,
            2).SetEase(Ease.InSine);

		// move in to target
		Vector3 dir = Quaternion.AngleAxis(25, Vector3.up) * spawnFwd;
		// Approach line: the spawn forward rotated 25 degrees about the up axis, starting 75 units
		// behind the spawn and ending 100 units past it, with both ends 5 units higher.
		Vector3 startPos = spawnPos - dir * 75;
		Vector3 exitPos = spawnPos + dir * 100;
		startPos = startPos + Vector3.up * 5;
		exitPos = exitPos + Vector3.up * 5;
		transform.position = startPos;
		transform.localRotation = Quaternion.Euler(20, spawnRot.y - 10, -30);
		
		// Holds the approach while the game is paused or slowed, so the flight in starts at normal
		// speed.
		yield return new WaitWhile(() => Time.timeScale < 1);
		
		Audio.DOFade(0.8f, AnimDurationIn);
		
		Tweener moveIn = transform.DOMove (spawnPos, AnimDurationIn);
		moveIn.SetEase (Ease.InSine);
		
		Tweener turnIn = transform.DORotate (new Vector3(-10, spawnRot.y, 10), AnimDurationIn);
		turnIn.SetEase (Ease.OutCubic);
		
		// On arrival the cargo is handed to physics, the chase camera's time scale eases from 0 to
		// 1 over one second, and PlayerDelivered is dispatched, which starts path recording in
		// PathRecorder.
		moveIn.OnComplete (() => {
			carryCargo = false;
			ChaseCamEnable = true;
			Cargo.isKinematic = false;
			
			var slomo = DOTween.To(
				() => chase.TimeScale,
				x => chase.TimeScale = x,
				1, 1);
			slomo.SetEase(Ease.OutQuart);
			
			MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PlayerDelivered));
			
			Tweener moveOut = transform.DOMove(exitPos, AnimDurationOut);
			moveOut.SetEase (Ease.InQuad);
			
			Tweener turnOut = transform.DORotate (new Vector3(30, spawnRot.y+40, -30), AnimDurationOut);
			turnOut.SetEase (Ease.OutCubic);
			
			moveOut.OnComplete (() => {
				Audio.Stop();
				gameObject.SetActive(false);
				DustParticles.gameObject.SetActive(false);
			});
		});
	}

    /// <summary>
    /// The ship starts 70 units behind the cargo and 20 units up, reaches the cargo in
    /// AnimDurationIn, then grabs it and climbs to the mirrored point ahead. The chase camera stays
    /// disabled, and the returned promise resolves when the exit move completes.
    /// </summary>
    public virtual Promises.Promise PickupPlayer() {
        ChaseCamEnable = false;

        gameObject.SetActive(true);
        DustParticles.gameObject.SetActive(true);
        ResumeAudio();

        Vector3 pos = Cargo.transform.position;
        Vector3 targetRot = Cargo.transform.eulerAngles;
        Vector3 dir = Cargo.transform.forward;
        // Example: a cargo forward of (0,0,1) gives a start of pos+(0,20,-70) and an exit of
        // pos+(0,20,70); the y part of dir is dropped, so a tilted cargo shortens the horizontal
        // offset.
        dir = dir.normalized * 70;

        Vector3 startPos = pos + new Vector3(-dir.x, 20, -dir.z);
        Vector3 exitPos = pos + new Vector3(dir.x, 20, dir.z);

        transform.position = startPos;
        transform.rotation = Quaternion.Euler(20, targetRot.y - 30, -20);

        var moveIn = transform.DOMove(pos, AnimDurationIn);
        moveIn.SetEase(Ease.InSine);
        transform.DORotate(new Vector3(0, targetRot.y, 10), AnimDurationIn).SetEase(Ease.InSine);

        var def = new Promises.Deferred();
        moveIn.OnComplete(delegate {
            carryCargo = true;
            Cargo.isKinematic = true;

            var moveOut = transform.DOMove(exitPos, AnimDurationOut);
            moveOut.SetEase(Ease.InQuad);
            transform.DORotate(new Vector3(30, targetRot.y + 30, -30), AnimDurationOut).SetEase(Ease.InQuad);

            Audio.DOFade(0, AnimDurationIn * 2);

            moveOut.OnComplete(() => {
                def.Resolve();
            });
        });

        return def.Promise();
    }

    /// <summary>
    /// Zeroing the velocities every frame stops physics from building up speed that would carry
    /// over when the cargo is released.
    /// </summary>
    protected void Update() {
        if (carryCargo) {
            Cargo.transform.position = transform.position;
            Cargo.transform.rotation = transform.rotation;
            Cargo.velocity = Vector3.zero;
            Cargo.angularVelocity = Vector3.zero;
        }
        if (DustParticles != null) {
            var pos = transform.position;
            // The dust stays at height 1 directly below the ship, wherever the ship flies.
            pos.y = 1;
            DustParticles.transform.position = pos;
        }
    }
}
