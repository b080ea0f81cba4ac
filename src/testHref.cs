/*
 * Logs the link name whenever a TextPic href is clicked. The listener is added in OnEnable and
 * removed in OnDisable, so it runs only while enabled. Awake runs first to set textPic.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class testHref : MonoBehaviour {
  public TextPic textPic;

  private void Awake () {
    textPic = GetComponent<TextPic>();
  }

  private void OnEnable () {
    textPic.onHrefClick.AddListener(OnHrefClick);
  }

  private void OnDisable () {
    textPic.onHrefClick.RemoveListener(OnHrefClick);
  }

  private void OnHrefClick (string hrefName) {
    Debug.Log("Click on the " + hrefName);
  }
}
