/*
 * Pairs an input sequence with a target Interactable and an optional callback, and classifies a
 * player's partial input against that sequence, running the callback only on an exact match.
 */
using System;

namespace Taltatia.GGJ2020
{
    public class Interaction
    {
        public Interactable Target { get; private set; }

        private string sequence;
        private Action<Interactable, int> callback;

        public Interaction(string sequence, Interactable target, Action<Interactable, int> callback = null)
        {
            this.sequence = sequence;
            this.callback = callback;
            Target = target;
        }
        /// <summary>
        /// With sequence "ABX": "AB" gives Match, "ABX" runs the callback and gives
        /// MatchAndExecuted, and "ABXY" or "B" give NoMatch. An empty input is a prefix of any
        /// non-empty sequence, so it gives Match.
        /// </summary>
        public MatchCondition IsMatch(string sequenceToCheck, int playerId)
        {
            if (sequenceToCheck.Length > sequence.Length)
            {
                return MatchCondition.NoMatch;
            }

            if (sequenceToCheck == sequence)
            {
                callback?.Invoke(Target, playerId);
                return MatchCondition.MatchAndExecuted;
            }

            if (sequence.Substring(0, sequenceToCheck.Length) == sequenceToCheck)
            {
                return MatchCondition.Match;
            }

            return MatchCondition.NoMatch;

        }

        public string GetSequence()
        {
            return sequence;
        }
    }
}
