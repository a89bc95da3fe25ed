/*
 * Animates a drop arm that delivers the cargo rigidbody at a spawn point and later picks it up
 * again, using DOTween moves and the chase camera. Delivery runs as a coroutine that waits for
 * time scale to reach 1, then flies in. On arrival it frees the cargo, eases the camera back,
 * dispatches PlayerDelivered, and flies out before deactivating. Pickup returns a promise that
 * resolves once the arm has left with the cargo.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Promises;

public class DropArm : DropShip
{
	protected override IEnumerator DeliverPlayer()
	{
		carryCargo = true;
		gameObject.SetActive(true);
		Cargo.isKinematic = true;
		ChaseCamEnable = false;
		var spawnPos = SpawnPosRot.position;
		var spawnRot = SpawnPosRot.eulerAngles;
		var spawnDir = SpawnPosRot.forward;
		var cam = Camera.main;
		var chaseCam = cam.GetComponent<ChaseCamera>();
		chaseCam.SnapTo(spawnPos - Vector3.up * 10, SpawnPosRot.forward);

		// Freezing the chase camera's time scale holds it at the snapped pose until arrival ramps
		// it back to 1.
		chaseCam.TimeScale = 0;

		var camStartFov = chaseCam.MinFov;

		// Starting 30 degrees wider and tweening back to MinFov over 2 s gives a zoom-in on the
		// drop.
		cam.fieldOfView = camStartFov + 30;
		
		
		DOTween.To(()=> cam.fieldOfView, x=> cam.fieldOfView = x, camStartFov, 2f).SetEase(Ease.OutCubic);

		// Approach and exit lie behind the spawn on a line rotated 25° about vertical, 75 and 100
		// units away, both raised 5 units.
		var outDir = Quaternion.AngleAxis(25, Vector3.up) * spawnDir;

		var startPos = spawnPos - outDir * 75;

		var exitPos = spawnPos - outDir * 100;

		startPos = startPos + Vector3.up* 5;
		exitPos = exitPos + Vector3.up * 5;
		
		transform.position = startPos;
		transform.localRotation = Quaternion.Euler(0, spawnRot.y, 0);
		
		// Waits while the game runs slowed or paused, so the fly-in starts only at normal speed.
		yield return new WaitWhile(()=> Time.timeScale < 1);
		
		var tweener = transform.DOMove(spawnPos, AnimDurationIn).SetEase(Ease.OutSine);

		tweener.OnComplete(()=>
		{
			carryCargo = false;
			ChaseCamEnable = true;	
			Cargo.isKinematic = false;


			DOTween.To(()=> chaseCam.TimeScale, x=> chaseCam.TimeScale = x, 1, 1).SetEase(Ease.InCubic);

			MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PlayerDelivered));
			var exitTween = transform.DOMove(exitPos, AnimDurationOut).SetEase(Ease.InSine);
			
			exitTween.OnComplete(()=>
			{
				gameObject.SetActive(false);
			});
		});
	}

	public override Promises.Promise PickupPlayer()
	{
		Deferred def = new Deferred();

		ChaseCamEnable = false;

		gameObject.SetActive(true);

		Vector3 cargoPos = Cargo.transform.position;
		Vector3 cargoRot = Cargo.transform.eulerAngles;
		Vector3 cargoDir = Cargo.transform.forward;

		// Scaling to length 70 places the arm 70 units behind the cargo horizontally and 20 up
		// before it flies in.
		cargoDir = cargoDir.normalized * 70;


		var outPos = cargoPos + new Vector3(-cargoDir.x, 20, -cargoDir.z);

		Vector3 exitPos = cargoPos + new Vector3(-cargoDir.x, 20, -cargoDir.z);

		transform.position = outPos;		
		transform.rotation = Quaternion.Euler(20, cargoRot.y - 30, -20);

		var tweener = transform.DOMove(cargoPos, AnimDurationIn);

		tweener.SetEase(Ease.OutSine);

		tweener.OnComplete(()=>
		{
			// From here the cargo is carried and kinematic for the flight out.
			carryCargo = true;
			Cargo.isKinematic = true;

			var tweenOut = transform.DOMove(exitPos, AnimDurationOut);
			tweenOut.SetEase(Ease.InSine);
			tweenOut.OnComplete(()=>
			{
				def.Resolve();
			});
		});

		return def.Promise();

	}
}
