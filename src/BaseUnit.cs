using System;
using UnityEngine;

/// <summary>
/// A unit's model: one child per skin, and its combo animations.
/// </summary>
public class BaseUnit : MonoBehaviour
{
    public GameObject[] skinParents;
    public Combos combos = new Combos();

    [Serializable]
    public class Combos
    {
        public AnimationClip[] comboClips;
    }
}
