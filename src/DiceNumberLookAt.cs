using UnityEngine;

/// <summary>
/// Keeps the dice number facing the same way as the main camera while it is shown.
/// </summary>
public class DiceNumberLookAt : MonoBehaviour {
    private Transform myTransform;
    private MeshRenderer myRenderer;
	private Transform cameraTransform;
	// Use this for initialization, ponemos la rotacion del numero igual que la camara
	void Start () {
        myTransform = GetComponent< Transform>();
        myRenderer = GetComponent<MeshRenderer>();
		cameraTransform = Camera.main.GetComponent<Transform>();
	}
	
	// Later Update, para que ocurra luego de moverse la cámara
	void LateUpdate () 
	{
		if (myRenderer.enabled) {
			myTransform.eulerAngles = cameraTransform.eulerAngles;
		}
	}
}
