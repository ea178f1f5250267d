using UnityEngine;

/// <summary>
/// Moves a value between its from and to ends over duration seconds, forward or in reverse.
/// </summary>
public abstract class Tweener : MonoBehaviour
{
    public float duration = 1f;
    [HideInInspector] public bool isRunning;
    private float factor;
    private float direction = 1f;

    public void PlayForward()
    {
        direction = 1f;
        isRunning = true;
    }

    public void PlayForwardFromStart()
    {
        factor = 0f;
        PlayForward();
    }

    public void PlayReverseFromEnd()
    {
        factor = 1f;
        direction = -1f;
        isRunning = true;
    }

    void Update()
    {
        if (isRunning)
        {
            factor = Mathf.Clamp(factor + direction * Time.deltaTime / duration, 0f, 1f);
            isRunning = factor > 0f && factor < 1f;
            Apply(factor);
        }
    }

    /// <summary>
    /// Sets the value at this point between from (0) and to (1).
    /// </summary>
    protected abstract void Apply(float factor);
}
