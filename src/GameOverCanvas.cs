using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// HPが0になったときに出すゲームオーバー画面
/// </summary>
public class GameOverCanvas : MonoBehaviour
{
    [SerializeField]
    private Image image = null;
    [SerializeField]
    private float fadeTime = 1.0f;

    /// <summary>
    /// 子を表示して画像をフェードインさせる
    /// </summary>
    public void FadeStart()
    {
        // The alpha is cleared before the children are shown, so the image does not flash at full
        // colour on the first frame.
        SetAlpha(0f);
        gameObject.SetActive(true);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        StartCoroutine(FadeIn());
    }

    private IEnumerator FadeIn()
    {
        float timer = 0f;
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            SetAlpha(Mathf.Clamp01(timer / fadeTime));
            yield return null;
        }
        SetAlpha(1f);
    }

    private void SetAlpha(float a)
    {
        Color c = image.color;
        c.a = a;
        image.color = c;
    }
}
