using System;
using System.Collections.Generic;
using System.Linq;

namespace Taltatia.GGJ2020
{
    /// <summary>
    /// Hands out the button sequences of the live interactions and runs the one a player's input
    /// buffer completes.
    /// </summary>
    public class ActionsManager
    {
        /// <summary>
        /// The characters InputManager records. Difficulty 0 draws from A B X Y, 1 adds U D and 2
        /// uses all eight.
        /// </summary>
        private const string Buttons = "ABXYUDLR";

        private int maxSequenceLength;
        private List<Interaction> interactions = new List<Interaction>();

        public ActionsManager(int maxSequenceLength)
        {
            this.maxSequenceLength = maxSequenceLength;
        }

        /// <summary>
        /// Registers a random sequence that no live interaction holds and shows it on the target.
        /// </summary>
        public void AddInteraction(int difficulty, Interactable target, Action<Interactable, int> callback)
        {
            int poolSize = Math.Min(Buttons.Length, 4 + 2 * difficulty);
            string sequence;
            do
            {
                sequence = string.Empty;
                for (int i = 0; i < maxSequenceLength; i++)
                {
                    sequence += Buttons[UnityEngine.Random.Range(0, poolSize)];
                }
            }
            while (interactions.Any(i => i.GetSequence() == sequence));

            interactions.Add(new Interaction(sequence, target, callback));
            target.SetValue(sequence);
        }

        public void RemoveInteraction(Interactable target)
        {
            interactions.RemoveAll(i => i.Target == target);
        }

        /// <summary>
        /// Returns false as soon as one interaction matched and ran, true otherwise. A callback may
        /// remove interactions, so a copy is walked.
        /// </summary>
        public bool CheckBuffer(char[] buffer, int playerId)
        {
            string sequence = new string(buffer);
            foreach (var interaction in interactions.ToList())
            {
                if (interaction.IsMatch(sequence, playerId) == MatchCondition.MatchAndExecuted)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
