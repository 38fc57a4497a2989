/*
 * Writes a string, float or int into a text label, passing it through a composite format string
 * when one is set. With no format string, the value's plain ToString is used.
 */
using UnityEngine;
using TMPro;

namespace NORLAFEN.Venus
{
    public class FormattedTextBinder : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text = null;
        [SerializeField] private string _formatString = null;

        public void SetText(string text)
        {
            if (string.IsNullOrEmpty(_formatString))
            {
                _text.SetText(text);
            }
            else
            {
                _text.SetText(string.Format(_formatString, text));
            }
        }

        public void SetText(float value)
        {
            if (string.IsNullOrEmpty(_formatString))
            {
                _text.SetText(value.ToString());
            }
            else
            {
                // The format uses {0} placeholders, e.g. "Score: {0}" with 12 gives "Score: 12",
                // and "{0:0.0}" with 2.345f gives "2.3".
                _text.SetText(string.Format(_formatString, value));
            }
        }

        public void SetText(int value)
        {
            if (string.IsNullOrEmpty(_formatString))
            {
                _text.SetText(value.ToString());
            }
            else
            {
                _text.SetText(string.Format(_formatString, value));
            }
        }
    }
}
