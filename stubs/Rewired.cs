// Stand-in for Rewired: four players, as the game's input map has them, whose actions the host
// presses; rumble prints a line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
    }

    public class PlayerHelper
    {
        private List<Player> all = Enumerable.Range(0, 4).Select(i => new Player(i)).ToList();

        public int playerCount => all.Count;
        public Player GetPlayer(int playerId) => all[playerId];
        public IList<Player> AllPlayers => all;
        internal void Clear() => all.ForEach(p => p.pressed.Clear());
    }

    public class Player
    {
        internal Dictionary<string, int> pressed = new Dictionary<string, int>();

        public int id { get; }

        internal Player(int id)
        {
            this.id = id;
        }

        /// <summary>
        /// Presses an action for the next frame, for the host.
        /// </summary>
        public void Press(string actionName) => pressed[actionName] = Time.frameCount + 1;

        public bool GetButtonDown(string actionName) => pressed.TryGetValue(actionName, out int frame) && frame == Time.frameCount;

        public void SetVibration(int motorIndex, float motorLevel, float duration) =>
            Console.WriteLine($"Player {id} rumbles: motor {motorIndex} at {motorLevel} for {duration} s");
    }
}
