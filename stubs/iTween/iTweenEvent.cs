// Stand-in for the iTween plug-in's iTweenEvent: a named tween set up on an object (scene data: its name,
// its type and its arguments), that GetEvent finds and Play starts.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public enum TweenType { MoveTo, RotateTo, ScaleTo, PunchScale }

    public string tweenName = "";
    public TweenType type = TweenType.PunchScale;
    public Hashtable Values = new Hashtable();

    public static iTweenEvent GetEvent(GameObject obj, string name)
    {
        iTweenEvent e = obj.GetComponents<iTweenEvent>().FirstOrDefault(x => x.tweenName == name);
        if (e == null) throw new System.ArgumentException("No iTweenEvent named " + name + " on " + obj.name);
        return e;
    }

    public void Play()
    {
        switch (type)
        {
            case TweenType.MoveTo: iTween.MoveTo(gameObject, Values); break;
            case TweenType.RotateTo: iTween.RotateTo(gameObject, Values); break;
            case TweenType.ScaleTo: iTween.ScaleTo(gameObject, Values); break;
            case TweenType.PunchScale: iTween.PunchScale(gameObject, Values); break;
        }
    }

    public void Stop() { iTween.Stop(gameObject); }
}
