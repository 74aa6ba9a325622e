// Stand-in for the third-party uGUI script HyphenationJpn, which wraps Japanese text by its
// line-breaking rules before setting it on the sibling Text. Nothing is drawn here, so the text
// is set as it is.
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class HyphenationJpn : MonoBehaviour
{
	public void GetText(string text)
	{
		GetComponent<Text>().text = text;
	}
}
