/*
 * Inspector data holder tying an item's name to its label, button and extra image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    public string name;
    public Text text;
    public Button itemBtn;
    public Image dopImage;
}
