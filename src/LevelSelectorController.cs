/*
 * Browses the level table loaded from Resources, showing the id, name and description of the
 * active entry. The on-screen left and right buttons and every Rewired player's ArrowLeft and
 * ArrowRight actions all call moveLeft and moveRight. These step the index with wrap-around and
 * refresh the text. loadActiveLevel publishes the active level's id through LoadedLevel.id.
 */
using Rewired;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectorController : MonoBehaviour
{

    [SerializeField]
    private TMP_Text levelID;
    [SerializeField]
    private TMP_Text levelName;
    [SerializeField]
    private TMP_Text levelDescription;
    [SerializeField]
    private Button left;
    private ButtonController leftController;
    [SerializeField]
    private Button right;
    private ButtonController rightController;
    private List<Player> playersAvailable;
    private List<LevelsData> levels;
    private int active;

    private void Start()
    {
        levels = Resources.Load<Levels>("Levels Table").dataArray.ToList<LevelsData>();

        leftController = left.GetComponent<ButtonController>();
        rightController = right.GetComponent<ButtonController>();
        leftController.SetClickAction(new ButtonController.Callback(moveLeft));
        rightController.SetClickAction(new ButtonController.Callback(moveRight));
        RefreshDisplay();

        // The player list is read once at start; Update polls every player each frame, so two
        // players pressing in the same frame move two steps.
        playersAvailable = ReInput.players.AllPlayers.ToList();
    }

    private void Update()
    {
        playersAvailable.ForEach((Player p) =>
        {
            if (p.GetButtonDown("ArrowLeft"))
            {
                moveLeft();
            }
            if (p.GetButtonDown("ArrowRight"))
            {
                moveRight();
            }
        });
    }

    public void moveLeft()
    {
        if (active - 1 >= 0)
        {
            active--;
        }
        else
        {
            // Wraps from the first level to the last: with three levels, 0 goes to 2.
            active = levels.Count - 1;
        }
        RefreshDisplay();
    }
    public void moveRight()
    {
        if (active + 1 < levels.Count)
        {
            active++;
        }
        else
        {
            // Stepping past the last level wraps back to the first.
            active = 0;
        }
        RefreshDisplay();
    }

    private void RefreshDisplay()
    {
        levelID.text = levels[active].Level;
        levelName.text = levels[active].Name;
        levelDescription.text = string.Join("\n", levels[active].Description);
    }

    public void loadActiveLevel()
    {
        int id;
        // A Level that doesn't parse leaves id at 0.
        int.TryParse(levels[active].Level, out id);
        Debug.Log(id);
        LoadedLevel.id = id;
    }
}
