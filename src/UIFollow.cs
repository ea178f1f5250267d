using UnityEngine;

/// <summary>
/// Keeps a UI element at the position of another object.
/// </summary>
public class UIFollow : MonoBehaviour
{
    public Transform objectToFollow;

    public void ForceUpdate()
    {
        transform.position = objectToFollow.position;
    }
}
