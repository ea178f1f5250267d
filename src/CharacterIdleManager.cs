using UnityEngine;

/// <summary>
/// Plays the idle animation of a unit model shown in the UI, on the model's animator.
/// </summary>
public class CharacterIdleManager : MonoBehaviour
{
    public void SetController(RuntimeAnimatorController controller)
    {
        GetComponent<Animator>().runtimeAnimatorController = controller;
    }

    public void SetSkinnyType()
    {
        GetComponent<Animator>().SetBool("Skinny", true);
    }

    public void SetActive(bool active)
    {
        GetComponent<Animator>().enabled = active;
    }
}
