// Stand-in for TextMesh Pro: TMP_Text / TextMeshProUGUI text holders, TMP_InputField
// (text with onValueChanged on a real change, onEndEdit, characterLimit).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string textValue = "";
        float size = 36f;
        public string text { get => textValue; set => textValue = value ?? ""; }
        public float fontSize { get => size; set => size = value; }
        public void SetText(string text) => this.text = text;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        /// <summary>
        /// Nothing here ever invokes onEndEdit; in TextMesh Pro it fires when the user finishes
        /// editing.
        /// </summary>
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        string textValue = "";
        public string text
        {
            get => textValue;
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == textValue) return;
                textValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
