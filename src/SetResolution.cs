/*
 * Remembers the last windowed size. Whenever the fullscreen state flips, it applies that size
 * again with the new mode, so the resolution stays the same across the switch.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour
{
  [SerializeField]
  private bool isFullScreen;
  private int preWidth = 800;
  private int preHeight = 450;

  void Start () {
    //保存しておく
    isFullScreen = Screen.fullScreen;

    if (!isFullScreen) {
      preHeight = Screen.height;
      preWidth = Screen.width;
    }
  }

  //最大化されたかどうかの検知
  void Update () {
    //フルスクリーンかどうかの検知
    if (Screen.fullScreen != isFullScreen) {
      isFullScreen = Screen.fullScreen;

      //最大化されたらfalseのときと同じになるようにする
      Screen.SetResolution(preWidth, preHeight, isFullScreen);
    }
    // The windowed size is refreshed every frame so that a later switch uses the latest one.
    if (!Screen.fullScreen) {
      preHeight = Screen.height;
      preWidth = Screen.width;
    }
  }
}
