// Stand-in for TextMesh Pro (TMPro): text components that keep their text (a prefab's too) and colour and draw nothing.
using UnityEngine.UI;

namespace TMPro
{
	public abstract partial class TMP_Text : Graphic
	{
		[field: UnityEngine.SerializeField] public virtual string text { get; set; } = "";

		public void SetText(string sourceText)
		{
			text = sourceText;
		}
	}

	public partial class TextMeshProUGUI : TMP_Text
	{
	}

	public partial class TextMeshPro : TMP_Text
	{
	}
}
