/*
 * Animates a character's face by swapping the texture on its material, setting the emission map as
 * well so the glow matches. An idle loop alternates between two textures using delayed
 * self-invocations. Each expression method cancels that loop and shows another texture; most
 * restart idle after a fixed delay. The faces array needs at least seven entries, because indices
 * up to 6 are used.
 */
using UnityEngine;

public class FaceAnimator : MonoBehaviour {

	public float speedAnimation = 1.5f;
	public Texture[] faces;

	/// <summary>
	/// Idle phase: 0 shows the open face next, 1 shows the brief blink.
	/// </summary>
	int i = 0;
	Material faceMat;

	void Start () {
		// Renderer.material gives this renderer its own material instance, so texture swaps do not
		// affect other objects sharing the material.
		faceMat = this.GetComponent<Renderer> ().material;
		Idle ();
	}


	public void Idle(){
		faceMat.mainTexture = faces [i];
		faceMat.SetTexture ("_EmissionMap", faces [i]);

		// The open face holds for a random speedAnimation ± 1 seconds (0.5–2.5 s with the default
		// 1.5), then the second texture shows for 0.05 s before the loop repeats.
		if (i == 0) {
			i++;
			Invoke ("Idle", Random.Range(speedAnimation-1, speedAnimation+1));			
		} else if (i == 1) {
			i = 0;
			Invoke ("Idle", 0.05f);
		}
			
	}

	public void Baile(){
	}

	public void Jump(){
		// Cancelling first stops a pending Idle from overwriting the expression early; resetting i
		// makes idle resume on the open face.
		CancelInvoke ();
		faceMat.mainTexture = faces [2];
		faceMat.SetTexture ("_EmissionMap", faces [2]);
		print ("face jump");
		i = 0;
		Invoke ("Idle", 1f);
	}

	public void Think(){
		// No Idle is scheduled, so this face stays until another expression method runs.
		CancelInvoke ();
		faceMat.mainTexture = faces [2];
		faceMat.SetTexture ("_EmissionMap", faces [2]);
	}

	public void Right_answer(){
		CancelInvoke ();
		faceMat.mainTexture = faces [3];
		faceMat.SetTexture ("_EmissionMap", faces [3]);
		i = 0;
		Invoke ("Idle", 2f);
	}

	

	public void Right_cheese_answer(){
		CancelInvoke ();
		faceMat.mainTexture = faces [4];
		faceMat.SetTexture ("_EmissionMap", faces [4]);
		i = 0;
		Invoke ("Idle", 1.5f);
	}

	public void Wrong_answer(){
		CancelInvoke ();
		faceMat.mainTexture = faces [5];
		faceMat.SetTexture ("_EmissionMap", faces [5]);
		i = 0;
		Invoke ("Idle", 2f);
	}

	public void Wrong_cheese_answer(){
		CancelInvoke ();
		faceMat.mainTexture = faces [6];
		faceMat.SetTexture ("_EmissionMap", faces [6]);
		i = 0;
		Invoke ("Idle", 1.5f);
	}

	public void Victoria(){
		// Like Think, this holds the face indefinitely.
		CancelInvoke ();
		faceMat.mainTexture = faces [4];
		faceMat.SetTexture ("_EmissionMap", faces [4]);
	}

}
