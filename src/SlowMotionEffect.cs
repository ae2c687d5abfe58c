/*
 * Drives a slow-motion bullet camera. MakeAction spawns the bullet prefab, gives each configured
 * step a follow point from it and splits the flight into steps by distance or by time. FixedUpdate
 * then moves, turns and zooms the camera toward the current step's point and advances the step
 * index. The spawned SlomoBullet is handed this component as CameraEffect. afterCollision stops
 * the following, frees the camera and switches it off later, and from then on FixedUpdate eases
 * the camera toward the impact position plus an offset. Time.timeScale and Time.fixedDeltaTime are
 * shared state that this script changes along the way.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class SlowMotionEffect : MonoBehaviour {

	public GameObject Bullet;
	public Camera myCam;
	RaycastHit Hit;
	public float distance;
	/// <summary>
	/// Chooses which axes the camera eases along after impact: front moves z only, left and right
	/// move x and y, and random moves all three.
	/// </summary>
	public afterHit HitView;

	GameObject bull;
	bool canStart;
	public float coveredDistance;
	public float ind_Distance;
	public float ind_Speed;
	public GameObject target;

	public float ActionTime;
	/// <summary>
	/// Real seconds since MakeAction, refreshed at the end of each following step; in time mode it
	/// is compared with each step's ScaleOfTime to advance the index.
	/// </summary>
	public float totalSlowmMoTime;
	public float TotalTimeScale;

	public float TimeScale;
	public float GameTime;
	public float bulletTime;

	/// <summary>
	/// Seconds the bullet needs to cover distance at its own speed, e.g. 100 units at 50 per second
	/// gives 2; spawned particles live HitTime + 1 seconds.
	/// </summary>
	public float HitTime;

	bool isHited;
	float tempX;
	float tempY;
	float tempZ;

	public Vector3 cameraViewAfterHit;
	public int index;
	/// <summary>
	/// True advances steps by distance covered toward the hit point; false advances them by real
	/// elapsed time and slows Time.timeScale to HitTime / ActionTime.
	/// </summary>
	public bool distanceBaseOrTimeBase;

	public CameraSteps[] StepsOfCamera;
	public GameObject bloodEffect;

	public DepthOfField DepthEffect;
	public MotionBlur MotionBlurEffect;
	public Vector3 hitPOs;
	public Transform tempTarget;

    float speedOfPose = 2f;
    public float _StartUpDelay = 1f;
    public float multiplierTimeScale = 0.2f;

	void Start () {

		// Both image effects must sit on this GameObject; they start off and are switched on by
		// the steps or after the hit.
		DepthEffect = GetComponent<DepthOfField> ();
		DepthEffect.enabled = false;
		MotionBlurEffect = GetComponent<MotionBlur> ();
		MotionBlurEffect.enabled = false;
	}

	/// <summary>
	/// Percentages act as cumulative thresholds, not step lengths: with distance 100 and
	/// percentages 25, 60, 100 the index leaves step 0 once more than 25 units are covered and
	/// leaves step 1 after 60.
	/// </summary>
	void StepsDivisionsDistance(float totalDistance) {

		for (int i=0; i<StepsOfCamera.Length; i++) {
			StepsOfCamera [i].setDistanceOfStep(totalDistance * (StepsOfCamera [i].getPercentage () / 100f));
		}
	}

	void StepsDivisionsTime(float hitTime) {

		// Example: HitTime 2 and ActionTime 10 give a time scale of 0.2, so the 2-second flight
		// lasts about 10 real seconds.
		TotalTimeScale = hitTime / ActionTime;
		Time.timeScale = TotalTimeScale;
		for (int i = 0; i < StepsOfCamera.Length; i++) {
			StepsOfCamera [i].setDistanceOfStep( distance * (StepsOfCamera [i].getPercentage () / 100f));
		}
	}

	void setCameraPositions(SlomoBullet BulletObj) {

		for (int i = 0; i < StepsOfCamera.Length; i++) {
			// Step i takes followPoint[i], so the bullet needs at least as many follow points as
			// there are steps.
			StepsOfCamera [i].setCameraPosition ( BulletObj.followPoint [i] );
		}
	}

	public void MakeAction( GameObject _target, float _distance,  Vector3 hitPoint, Vector3 _position, Vector3 _direction) {

		// Resets any slow motion left from an earlier shot; time mode sets the scale again below.
		Time.timeScale = 1f;

		index = 0;
		for (int i = 0; i < StepsOfCamera.Length; i++) {
			StepsOfCamera [i].particlesEmitted = false;
		}
		distance = _distance;
		myCam.enabled = true;
		target = _target;
		hitPOs = hitPoint;
		bulletTime = Time.realtimeSinceStartup;
		
		bull = Instantiate ( Bullet, _position, Quaternion.LookRotation(_direction) );

		HitTime = distance / bull.GetComponent<SlomoBullet> ().getSpeed ();

		setCameraPositions (bull.GetComponent<SlomoBullet> ());

		if (distanceBaseOrTimeBase) {
			StepsDivisionsDistance(distance);
		} else {
			StepsDivisionsTime (HitTime);
		}

		bull.GetComponent<SlomoBullet> ().Direction = _direction;

		bull.GetComponent<SlomoBullet> ().CameraEffect = GetComponent<SlowMotionEffect> ();
		
		myCam.gameObject.transform.position = bull.GetComponent<SlomoBullet> ().StartSetupPoint.position;

		myCam.gameObject.transform.localRotation = bull.GetComponent<SlomoBullet> ().StartSetupPoint.rotation;

		// The starting value is measured to the target object, while FixedUpdate later measures to
		// hitPOs.
		coveredDistance = distance - Vector3.Distance(bull.gameObject.transform.position, _target.transform.position);

		isHited = false;

		canStart = true;
	}

	void FixedUpdate () {
		
		if (isHited) {
			
			canStart = false;

			float _distance = Vector3.Distance (myCam.transform.position, StepsOfCamera [index].getCameraPosition ());

			if (tempTarget) {
				
				Vector3 dir = tempTarget.position - myCam.transform.position;
				Quaternion lookRot = Quaternion.LookRotation (dir);
				// The turn factor is the time scale divided by the distance to the current step
				// point, and Slerp clamps it at 1, so the turn is quicker near that point.
				myCam.transform.rotation = Quaternion.Slerp (myCam.transform.rotation, lookRot, Time.timeScale / _distance);
				
				DepthEffect.focalTransform = tempTarget.transform;
				DepthEffect.enabled = true;
				MotionBlurEffect.enabled = true;
			}
			

			if (HitView == afterHit.front) {
				
				// Inside FixedUpdate deltaTime is the fixed step, so at time scale 0.2 (fixed step
				// 0.004) each step closes 0.8 percent of the remaining gap.
				float camPositionZ = Mathf.Lerp (myCam.transform.position.z, tempZ + cameraViewAfterHit.z, (Time.deltaTime * speedOfPose));
				myCam.transform.position = new Vector3 (myCam.transform.position.x, myCam.transform.position.y, camPositionZ);
				
			} else if (HitView == afterHit.left || HitView == afterHit.right) {
				
				float camPositionX = Mathf.Lerp (myCam.transform.position.x, tempX + cameraViewAfterHit.x, (Time.deltaTime * speedOfPose));
				float camPositionY = Mathf.Lerp (myCam.transform.position.y, tempY + cameraViewAfterHit.y, (Time.deltaTime * speedOfPose));
				myCam.transform.position = new Vector3 (camPositionX, camPositionY, myCam.transform.position.z);
				
			} else if (HitView == afterHit.random) {
				
				float camPositionX = Mathf.Lerp (myCam.transform.position.x, tempX + cameraViewAfterHit.x, (Time.deltaTime * speedOfPose));
				float camPositionY = Mathf.Lerp (myCam.transform.position.y, tempY + cameraViewAfterHit.y, (Time.deltaTime * speedOfPose));
				float camPositionZ = Mathf.Lerp (myCam.transform.position.z, tempZ + cameraViewAfterHit.z, (Time.deltaTime * speedOfPose));
				myCam.transform.position = new Vector3 (camPositionX, camPositionY, camPositionZ);
			}
		}

		
		if (canStart) {

			//  Camera Distance from target
			ind_Distance = Vector3.Distance (myCam.transform.position, StepsOfCamera [index].getCameraPosition ());

			// Example: 4 units left and a ScaleOfTime of 2 give 2. This value is both the
			// MoveTowards limit per fixed step and the Slerp and Lerp factor; those factors clamp
			// at 1, so the view then snaps to face the bullet and to the step's field of view.
			ind_Speed = ind_Distance / StepsOfCamera [index].getTimeScaleOfStep ();
			if (bull != null) {
				Vector3 dir = bull.transform.position - myCam.transform.position;
				Quaternion lookRot = Quaternion.LookRotation (dir);
				myCam.transform.rotation = Quaternion.Slerp (myCam.transform.rotation, lookRot, ind_Speed);

				if (myCam.fieldOfView != StepsOfCamera [index].getCameraFOV ()) {

					myCam.fieldOfView = Mathf.Lerp (myCam.fieldOfView, StepsOfCamera [index].getCameraFOV (), ind_Speed);
				}
			}

			// With distance 100 and the bullet 30 units from the hit point, 70 units count as
			// covered.
			coveredDistance = distance - Vector3.Distance (hitPOs, bull.transform.position);

			myCam.gameObject.transform.position = Vector3.MoveTowards (myCam.gameObject.transform.position, StepsOfCamera [index].getCameraPosition (), ind_Speed);
			
			// particlesEmitted is set after spawning, so each step emits once a shot.
			if ((StepsOfCamera [index].particles != null) && (StepsOfCamera [index].isParticles) && !StepsOfCamera [index].particlesEmitted) {

				GameObject particle = Instantiate (StepsOfCamera [index].particles.gameObject,
			                                  bull.transform.position,
			                                  Quaternion.identity);

				particle.transform.parent = null;
				Destroy (particle, HitTime + 1);
				StepsOfCamera [index].particlesEmitted = true;
			}
			
			
			// Blur follows every step, but focus is only switched on here, so once a step enables
			// it, later steps keep it.
			MotionBlurEffect.enabled = StepsOfCamera [index].isBlurEffect;
			if (StepsOfCamera [index].isFocusEffect) {	
				
				DepthEffect.enabled = StepsOfCamera [index].isFocusEffect;
				DepthEffect.focalTransform = bull.transform;
			}

			// At most one step is advanced per fixed step, and the last index is never passed.
			if (distanceBaseOrTimeBase) {

				if ((coveredDistance > StepsOfCamera [index].getDistanceOfStep ()) && (index < (StepsOfCamera.Length - 1))) {

					index++;
				}
			} else {
				
				// The elapsed time compared here is from the previous fixed step, because it is
				// refreshed after this check.
				if ((totalSlowmMoTime > StepsOfCamera [index].getTimeScaleOfStep ()) && (index < (StepsOfCamera.Length - 1))) {
					index++;
				}
			}
			
			totalSlowmMoTime = Time.realtimeSinceStartup - bulletTime;
		}

		TimeScale = Time.timeScale;
		GameTime = Time.realtimeSinceStartup;

		// Scaling the physics step keeps fifty physics steps per real second: at time scale 0.2
		// each step is 0.004 game seconds.
		Time.fixedDeltaTime = 0.02F * Time.timeScale;
	}

	public void afterCollision() {

		if (HitView == afterHit.left) {
			// Each component is drawn between 5 and the configured value, and the left view
			// negates x.
			cameraViewAfterHit = new Vector3 (Random.Range (5, cameraViewAfterHit.x) * -1, Random.Range (5, cameraViewAfterHit.y), Random.Range (5, cameraViewAfterHit.z));
		} else if (HitView == afterHit.right) {
			cameraViewAfterHit = new Vector3 (Random.Range (5, cameraViewAfterHit.x), Random.Range (5, cameraViewAfterHit.y), Random.Range (5, cameraViewAfterHit.z));
		} else if (HitView == afterHit.random) {

			// Integer Random.Range returns 0 to 9, so each check against 5 is an even split.
			int randx = Random.Range (0, 10);
			int randy = Random.Range (0, 10);

			if (randx < 5) {
				cameraViewAfterHit = new Vector3 (Random.Range (5, cameraViewAfterHit.x) * -1, Random.Range (5, cameraViewAfterHit.y), Random.Range (5, cameraViewAfterHit.z));
			} else {
				cameraViewAfterHit = new Vector3 (Random.Range (5, cameraViewAfterHit.x), Random.Range (5, cameraViewAfterHit.y), Random.Range (5, cameraViewAfterHit.z));
			}

			// The second draw picks the side of z and keeps x and y from the first.
			if (randy < 5) {
				cameraViewAfterHit = new Vector3 (cameraViewAfterHit.x, cameraViewAfterHit.y, Random.Range (5, cameraViewAfterHit.z) * -1);
			} else {
				cameraViewAfterHit = new Vector3 (cameraViewAfterHit.x, cameraViewAfterHit.y, Random.Range (5, cameraViewAfterHit.z));
			}
		}

		// The position at impact becomes the base that each view eases from.
		tempX = myCam.transform.position.x;
		tempY = myCam.transform.position.y;
		tempZ = myCam.transform.position.z;

		if (myCam.gameObject.transform.parent) {
			// Unparenting keeps the world position, so the camera no longer moves with its former
			// parent while it eases.
			myCam.gameObject.transform.parent = null;
		}

		Destroy (bull, 2f);

		isHited = true;

		// WaitForSeconds counts scaled time, so at time scale 0.2 the camera switches off after
		// about 10 real seconds.
		StartCoroutine (_disableCamera ());
	}

	public void CallDeath(GameObject Object) {

		// Once detached, localPosition is a world position, so tempTarget lands on the stored hit
		// point; tempTarget must already be assigned.
		tempTarget.parent = null;
		tempTarget.localPosition = hitPOs;

	}

	IEnumerator _disableCamera() {

		yield return new WaitForSeconds(2);
		myCam.enabled = false;
	}

	/// <summary>
	/// One editable camera stage; MakeAction overwrites CameraPostion and DistanceOfStep each shot,
	/// while the FOV, ScaleOfTime and effect flags come from the inspector.
	/// </summary>
	[System.Serializable]
	public class CameraSteps {

		public string Name;		
		public float Percentage;
		public float DistanceOfStep;
		/// <summary>
		/// Divisor of the approach speed and, in time mode, the real-time mark in seconds after
		/// which the index moves past this step.
		/// </summary>
		public float ScaleOfTime;
		public float CameraSpeed;
		public float CameraFOV;
		public float CameraFOVSpeed;
		public float CameraLookSpeed;
		
		public Transform CameraPostion;
		public Quaternion CameraRotation;
		public ParticleSystem particles;
		
		public bool isFocusEffect;
		public bool isBlurEffect;
		public bool isParticles;
		[HideInInspector]
		public bool particlesEmitted;

		public float getCameraSpeed() {
			return CameraSpeed;
		}

		public float getCameraLookSpeed() {
			return CameraLookSpeed;
		}

		public float getCameraFOVSpeed() {
			return CameraFOVSpeed;
		}

		public float getCameraFOV() {
			return CameraFOV;
		}

		public float getPercentage() {
			return Percentage;
		}

		public float getDistanceOfStep() {
			return DistanceOfStep;
		}

		public void setDistanceOfStep(float dis) {
			DistanceOfStep = dis;
		}

		public void setTimeScaleOfStep(float value) {
			ScaleOfTime = value;
		}

		public float getTimeScaleOfStep() {
			return ScaleOfTime;
		}

		public void setCameraPosition(Transform Pose) {
			CameraPostion = Pose;
		}

		/// <summary>
		/// Reads the Transform on each call, so a moving follow point is tracked live.
		/// </summary>
		public Vector3 getCameraPosition() {
			return CameraPostion.position;
		}

		public Quaternion getCameraRotation() {
			return CameraPostion.rotation;
		}
	}

	public enum afterHit {
		front,
		left,
		right,
		random,
	};
}
