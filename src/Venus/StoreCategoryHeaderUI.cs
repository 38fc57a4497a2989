/*
 * Sets the text of one section header in the store list.
 */
using UnityEngine;
using TMPro;

namespace NORLAFEN.Venus
{
    public class StoreCategoryHeaderUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _headerLabel;


        public void Build(string text)
        {
            _headerLabel.text = text;
        }
    }
}
