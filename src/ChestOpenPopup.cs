using System;
using UnityEngine;

public class ChestOpenPopup : MonoBehaviour
{
    /// <summary>
    /// One card of a chest: its type, the unit it is for (unit cards only) and how many.
    /// </summary>
    [Serializable]
    public class CardData
    {
        public CardType cardType;
        public int unitID;
        public int count;
    }
}
