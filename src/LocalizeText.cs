/*
 * On Russian systems, replaces the attached Text with text_ru, turning NEWLINE into line breaks;
 * otherwise the text set in the inspector stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
    public string text_ru;
    
    void Awake() {
        if (Application.systemLanguage.ToString() == "Russian")
        {
            GetComponent<Text>().text = text_ru.Replace("NEWLINE", "\n");
        }
    }
}
