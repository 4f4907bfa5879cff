/*
 * Plays a staggered fade over the animators under this object, counts the completion reports, and
 * then notifies whoever asked for the fade. Fade resets the count and starts one randomly delayed
 * coroutine per animator. EndAnimation increments the count; once it equals the direct child count
 * read in Start, it clears inTransition and sends the stored method name to the stored sender.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Transition : MonoBehaviour {

    public static Transition instance;
    int numHexagons;
    int animatedHexagons;
    GameObject sender;
    string method = "";
    public bool inTransition;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        numHexagons = transform.childCount;
        animatedHexagons = 0;
    }

    public void Fade(string fadeDir, GameObject origen = null, string methodName = "")
    {
        inTransition = true;
        if (origen != null)
        {
            sender = origen;
            method = methodName;
        }
        animatedHexagons = 0;
        foreach (Animator a in GetComponentsInChildren(typeof(Animator))) {
            StartCoroutine(FadeHexagon(fadeDir, a));
        }
    }

    System.Collections.IEnumerator FadeHexagon(string fadeDir, Animator a)
    {
        yield return new WaitForSeconds(Random.Range(0f, 0.25f));
        a.Play("Hexagon_" + fadeDir);
    }

    public void EndAnimation()
    {
        animatedHexagons++;
        // The equality test means reports that arrive after the target is reached do nothing until
        // Fade resets the count.
        if (animatedHexagons == numHexagons)
        {
            Debug.Log("FADE COMPLETO");
            inTransition = false;
            if (sender != null)
            {
                sender.SendMessage(method);
                sender = null;
                method = "";
            }
        }
    }
}
