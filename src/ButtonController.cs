/*
 * Animates a UI Button with DOTween. Pointer enter grows it to 1.35 scale and exit returns it to 1
 * over 0.65 seconds, only while the Button is interactable. A click plays a shrink-to-0.75 then
 * grow-to-1.35 sequence and runs the callback set by SetClickAction when that sequence completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
  private Callback callback;
  private Button button;

  public void Awake()
  {
    button = gameObject.GetComponent<Button>();
    // Sets DOTween's logging level globally, not just for this button.
    DOTween.logBehaviour = LogBehaviour.Verbose;
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    if (gameObject && button.interactable)
    {
      transform.DOScale(1.35f, 0.65f);
    }
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    if (gameObject && button.interactable)
    {
      transform.DOScale(1f, 0.65f);
    }
  }

  public void OnPointerClick(PointerEventData eventData)
  {
    if (button.interactable)
    { 
      Sequence buttonClickAnimation = DOTween.Sequence();
      buttonClickAnimation.Append(transform.DOScale(0.75f, 0.15f));
      buttonClickAnimation.Append(transform.DOScale(1.35f, 0.15f));
      buttonClickAnimation.OnComplete(ExecuteCallback);
      buttonClickAnimation.Play();
    }

  }

  public void OnDestroy()
  {
    // Only this button's tweens are killed; other tweens keep running.
    transform.DOKill();
  }

  private void ExecuteCallback()
  {
    // With no action set, a click only animates.
    if (callback != null)
    {
      callback();
    }
  }

  public void SetClickAction(Callback newCallback)
  {
    callback = newCallback;
  }

  public delegate void Callback();
}
