/*
 * Holds one player's combo count and score. Each award is multiplied by one plus the current
 * combo.
 */
using System;

namespace Taltatia.GGJ2020
{
    public class PlayerStats
    {
        public int Id { get; private set; }
        public int Combos { get; private set; }
        public int Points { get; private set; }

        public Action<int> OnCombosLevel;

        public PlayerStats(int id)
        {
            Id = id;
        }

        public void IncreaseCombos()
        {
            Combos++;

            // Fires at 10, 20, 30 and so on; ResetCombos raises no event.
            if (Combos % 10 == 0)
            {
                OnCombosLevel?.Invoke(Combos);
            }
        }

        public void ResetCombos()
        {
            Combos = 0;
        }

        public void AddPoints(int points)
        {
            Points += (1 + Combos) * points;
        }
    }
}
