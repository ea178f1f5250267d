/*
 * Slides the local position linearly from "from" to "to" as the tween runs.
 */
using UnityEngine;

public class TweenPosition : Tweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
