using UnityEngine;

/// <summary>
/// Turns its card from face down to face up over duration seconds from its first frame.
/// </summary>
public class RotateScript : MonoBehaviour
{
    public float duration = 1f;
    private float elapsed;

    public bool AnimationEnded
    {
        get { return elapsed >= duration; }
    }

    void Update()
    {
        elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
        transform.localEulerAngles = new Vector3(0f, 180f * (1f - elapsed / duration), 0f);
    }

    /// <summary>
    /// Ends the turn at once, face up.
    /// </summary>
    public void Skip()
    {
        elapsed = duration;
        transform.localEulerAngles = Vector3.zero;
    }
}
