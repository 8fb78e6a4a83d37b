// Stand-in for iTween's iTweenEvent component: a named tween that the scene sets up on an object and
// the game plays on demand through GetEvent(go, name).Play().
using System;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public enum TweenType { MoveTo, ScaleTo, FadeTo }

    public string tweenName = string.Empty;
    public TweenType type;
    /// <summary>Key and value pairs, as given to iTween.Hash.</summary>
    public object[] values = new object[0];

    public static iTweenEvent GetEvent(GameObject obj, string name)
    {
        foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
            if (e.tweenName == name) return e;
        throw new ArgumentException("No iTweenEvent named '" + name + "' on " + obj.name);
    }

    public void Play()
    {
        switch (type)
        {
            case TweenType.MoveTo: iTween.MoveTo(gameObject, iTween.Hash(values)); break;
            case TweenType.ScaleTo: iTween.ScaleTo(gameObject, iTween.Hash(values)); break;
            default: iTween.FadeTo(gameObject, iTween.Hash(values)); break;
        }
    }
}
