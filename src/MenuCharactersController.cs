/*
 * Keeps a count that CharacterStandUp raises by one and ResetCounter sets back to zero; the four
 * character objects are assigned in the Inspector.
 */
using UnityEngine;

public class MenuCharactersController : MonoBehaviour
{
  [SerializeField]
  private GameObject character1;
  [SerializeField]
  private GameObject character2;
  [SerializeField]
  private GameObject character3;
  [SerializeField]
  private GameObject character4;

  private Animator character1Animation;
  private Animator character2Animation;
  private Animator character3Animation;
  private Animator character4Animation;

  private int counter = 0;

  void Awake()
  {
  }

  public void CharacterStandUp()
  {
    counter++;
  }

  public void ResetCounter()
  {
    counter = 0;
  }
}
