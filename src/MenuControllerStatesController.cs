/*
 * Shows up to four controller slots as UI images, filling them one by one as Highlight is called
 * and clearing all of them with ResetCounter. Awake caches each slot's Image, so both methods rely
 * on Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuControllerStatesController : MonoBehaviour
{
  [SerializeField]
  private GameObject controllerState1;
  [SerializeField]
  private GameObject controllerState2;
  [SerializeField]
  private GameObject controllerState3;
  [SerializeField]
  private GameObject controllerState4;
  [SerializeField]
  private Sprite fullController;
  [SerializeField]
  private Sprite emptyController;
  private Image controllerState1Renderer;
  private Image controllerState2Renderer;
  private Image controllerState3Renderer;
  private Image controllerState4Renderer;

  /// <summary>
  /// Number of Highlight calls since the last reset; it keeps rising past 3.
  /// </summary>
  private int counter = 0;

  void Awake()
  {
    controllerState1Renderer = controllerState1.GetComponent<Image>();
    controllerState2Renderer = controllerState2.GetComponent<Image>();
    controllerState3Renderer = controllerState3.GetComponent<Image>();
    controllerState4Renderer = controllerState4.GetComponent<Image>();
  }

  /// <summary>
  /// Fills the slot at the current count: the first call fills slot 1, the third fills slot 3, and
  /// calls after the fourth change nothing.
  /// </summary>
  public void Highlight()
  {
    if (counter == 0)
    {
      controllerState1Renderer.sprite = fullController;
    }
    if (counter == 1)
    {
      controllerState2Renderer.sprite = fullController;
    }
    if (counter == 2)
    {
      controllerState3Renderer.sprite = fullController;
    }
    if (counter == 3)
    {
      controllerState4Renderer.sprite = fullController;
    }
    counter++;
  }

  public void ResetCounter()
  {
    counter = 0;
    controllerState1Renderer.sprite = emptyController;
    controllerState2Renderer.sprite = emptyController;
    controllerState3Renderer.sprite = emptyController;
    controllerState4Renderer.sprite = emptyController;
  }
}
