/*
 * Moves the camera each frame toward a point offset above and behind (or in front of) a target,
 * smoothing position with Lerp and rotation with Slerp. FollowTarget sets a close follow;
 * AerialCam pauses following for 0.1 s, then starts one CheckVisible coroutine per
 * "Proposal"-tagged object. Each coroutine raises distance and height every 0.1 s until its object
 * is visible or canflyAerial is cleared. Once every object is visible, CheckAllVisible adds a
 * final margin and clears canflyAerial, which ends the remaining loops.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour {

	public Transform target;
	public float distance = 3f;
	public float height = 3f;
	public float damping = 5.0f;
	public bool smoothRotation = true;
	public bool followBehind = true;
	public float rotationDamping = 10.0f;

	/// <summary>
	/// Caps that Update applies only while following. Because the clamp writes back into the
	/// fields, the aerial loops keep climbing from the cap.
	/// </summary>
	float maxHeight = 130;
	float maxDistance = 55;

	public float incrementDistance = 0.1f;
	public float incrementHeight = 0.2f;

	private bool followingTarget;
	private bool canflyAerial;
	private bool allowCheckVisible;

	/// <summary>
	/// Clearing canflyAerial also stops any running CheckVisible loop at its next check.
	/// </summary>
	public void FollowTarget(Transform t){
		target = t;
		distance = 9;
		height = 6.5f;
		damping = 9;
		rotationDamping = 30;
		followingTarget = true;
		canflyAerial=false;
	}

	public void AerialCam(Transform t){
		StartCoroutine ("ZoomOutCam",t);
	}

	public void DisableFollow(){
		followingTarget = false;
	}

	void Update () {
		if (followingTarget) {
			if (height > maxHeight)
				height = maxHeight;
			if (distance > maxDistance)
				distance = maxDistance;
			
			Vector3 targetPosition;
			if (followBehind)
				targetPosition = target.TransformPoint (0, height, -distance);
			else
				targetPosition = target.TransformPoint (0, height, distance);

			// The fraction of the gap closed scales with frame time. For example, damping 9 at 60
			// fps gives 9/60 = 0.15, so 15% of the remaining gap is closed each frame.
			transform.position = Vector3.Lerp (transform.position, targetPosition, Time.deltaTime * damping);

			if (smoothRotation) {
				// Using target.up as the up vector makes the camera roll with the target.
				Quaternion rotation = Quaternion.LookRotation (target.position - transform.position, target.up);
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * rotationDamping);
			} else
				transform.LookAt (target, target.up);
		}
	}

	IEnumerator ZoomOutCam(Transform t){
		target = t;
		followingTarget = false;
		canflyAerial=true;
		allowCheckVisible = false;
		yield return new WaitForSeconds (0.1f);
		followingTarget = true;
		Debug.Log ("ZOOM OUT");
		// Every coroutine adds its own increments to the shared fields. With 3 proposals and
		// incrementHeight 0.2, height rises by 0.6 per 0.1 s tick.
		foreach(GameObject g in GameObject.FindGameObjectsWithTag("Proposal"))
			StartCoroutine ("CheckVisible",g);
	}

	bool CheckObjectIsVisible(GameObject c){
		// Below height 60 no object counts as visible, so the climb always continues at least to
		// that height.
		if (height < 60)
			return false;

		Camera cam = GetComponent<Camera>();
		if (cam != null) {
			return cam.IsObjectVisible(c.GetComponent<Renderer>());
		} else
			Debug.LogError ("Camara no encontrada");
		
		return false;
	}

	IEnumerator CheckVisible(GameObject c){
		Debug.Log ("height "+height.ToString());
		distance += incrementDistance;
		height += incrementHeight;
		yield return new WaitForSeconds (0.1f);
		while(!CheckObjectIsVisible (c) && canflyAerial) {
			distance += incrementDistance;
			height += incrementHeight;
			yield return new WaitForSeconds (0.1f);
		}
		Debug.Log ("***********CASILLA " + c.name + " VISIBLE distance "+distance.ToString ());

		// Each object that becomes visible triggers a recheck of all of them.
		CheckAllVisible ();
	}

	void CheckAllVisible(){
		print("-CheckAllVisible ");
		if (canflyAerial) {
			bool allVisible = true;
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("Proposal")) {
				if (!CheckObjectIsVisible (g)) 
					allVisible = false;
			}
			if (allVisible) {
				distance+=5;
				height++;
				Debug.Log ("TODAS LAS CASILLAS VISIBLES");
				canflyAerial = false;
			}
		}
	}
}
