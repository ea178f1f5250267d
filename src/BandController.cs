/*
 * Restarts its animator by firing the Restart trigger.
 */
using UnityEngine;

public class BandController : Singleton<BandController>
{
    [SerializeField]
    private Animator animator;
	

    public void RestartAnimation()
    {
        animator.SetTrigger("Restart");
    }
}
