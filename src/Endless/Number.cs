/*
 * Keeps an integer and shows the same value as text in a linked UI Text label each time it is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Endless {
  public class Number : MonoBehaviour
  {
    [SerializeField]
    private Text text;

    public int num { get; private set; }
    public void SetNum(int n) {
      num = n;
      text.text = n.ToString();
    }
  }
}
