// Stand-in for TextMeshPro (TMPro): text components that hold their text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro;

public class TMP_Text : MaskableGraphic
{
	[SerializeField] string m_text = "";
	public virtual string text { get => m_text; set => m_text = value; }
	public void SetText(string sourceText) => text = sourceText;
}

public class TextMeshProUGUI : TMP_Text { }

public class TextMeshPro : TMP_Text { }
