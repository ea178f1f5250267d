/// <summary>
/// Kept in SaveData; a new save starts at NotDone, the zero value.
/// </summary>
public enum TutorialState
{
    NotDone,
    Done
}
