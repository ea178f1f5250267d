using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message on one panel, shown by its owner rather than a scene-wide manager.
/// </summary>
public class TextMessageNotSingleton : MonoBehaviour
{
    public Text messageText;

    public void ShowMessage(string message)
    {
        messageText.text = message;
        gameObject.SetActive(true);
    }
}
