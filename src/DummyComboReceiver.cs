using UnityEngine;

/// <summary>
/// Takes the events of the combo clips on a unit model shown in the UI, where no fight runs, and
/// does nothing with them.
/// </summary>
public class DummyComboReceiver : MonoBehaviour
{
}
