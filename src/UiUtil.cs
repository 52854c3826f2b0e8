/*
 * Extension methods that fill UI text from the database's ui entries, keyed by the label's
 * GameObject name, turning the two-character sequence backslash-n into real line breaks.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class UiUtil
{
    /// <summary>
    /// Leaves the label unchanged when the collection is null or no entry has the label's name.
    /// </summary>
    public static void SetupLabel(this TextMeshProUGUI label1)
    {
        bool found = false;
        var collections = X_Client.Instance.DatabaseManager.uis.Collections;
        if (collections != null)
        {
            foreach (var ui in collections)
            {
                found = ui.Name.Equals(label1.name) ? true : false;

                if (found) break;
            }
        }

        if (found)
        {
            var uiContent = X_Client.Instance.DatabaseManager.uis.GetContentByName(label1.name);
            uiContent = uiContent.Replace(@"\n", Environment.NewLine);
            label1.text = uiContent;
        }
    }

    /// <summary>
    /// Looks up the content directly, with no existence check of the kind SetupLabel makes.
    /// </summary>
    public static void USetupLabel(this Text label2)
    {
        var uiContent = X_Client.Instance.DatabaseManager.uis.GetContentByName(label2.name);
        uiContent = uiContent.Replace(@"\n", Environment.NewLine);
        label2.text = uiContent;
    }
}
