/*
 * Callbacks for the positive and negative alert buttons, each taking a string.
 */
using UnityEngine;
 
public interface IAlertViewListener
{
    void onAlertButtonClicked(string s);
 
    void onAlertNegativeButtonClicked(string s);
}
