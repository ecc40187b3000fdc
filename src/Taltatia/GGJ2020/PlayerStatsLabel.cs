using TMPro;
using UnityEngine;

namespace Taltatia.GGJ2020
{
    /// <summary>
    /// One player's score and combo on the HUD.
    /// </summary>
    public class PlayerStatsLabel : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text score;
        [SerializeField]
        private TMP_Text combos;

        public void UpdateScore(int points)
        {
            score.text = points.ToString();
        }

        public void UpdateCombos(int combos)
        {
            this.combos.gameObject.SetActive(true);
            this.combos.text = "x" + combos;
        }

        public void RemoveCombos()
        {
            combos.gameObject.SetActive(false);
        }
    }
}
