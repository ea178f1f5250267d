using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the graphic on its own object.
/// </summary>
public class TweenAlpha : Tweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Apply(float factor)
    {
        Graphic graphic = GetComponent<Graphic>();
        Color color = graphic.color;
        color.a = from + (to - from) * factor;
        graphic.color = color;
    }
}
