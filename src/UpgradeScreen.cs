/*
 * A menu screen that holds only its own blur image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeScreen : MonoBehaviour
{
    public Image blurImage;
}
