/*
 * Polls every Rewired player each step. Each press adds a letter to that player's rolling buffer,
 * which keeps the last maxSequenceLength inputs. The buffer is then passed to
 * ActionsManager.CheckBuffer. When that returns false, the pad vibrates, OnSuccess fires and the
 * buffer is emptied. Otherwise, OnFailed fires with a stronger rumble, but only on the press that
 * first fills the buffer. Listeners subscribe to the public actions to show buffers and results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace Taltatia.GGJ2020
{
    public class InputManager : Steppable
    {
        public Action<int, char[]> OnBufferUpdate;
        public Action<int> OnBufferCleared;
        public Action<int> OnSuccess;
        public Action<int> OnFailed;

        private ActionsManager actionsManager;
        private int maxSequenceLength;

        /// <summary>
        /// One Rewired player and one queue per index, added together so the indices line up.
        /// </summary>
        private List<Rewired.Player> players = new List<Rewired.Player>();
        private List<Queue<char>> buffer = new List<Queue<char>>();
        private bool fourthInput;

        public InputManager(ActionsManager actionsManager, int maxSequenceLength)
        {
            this.actionsManager = actionsManager;
            this.maxSequenceLength = maxSequenceLength;
            InitPlayers();
        }

        public override void Step()
        {
            CheckInput();
        }

        private void InitPlayers()
        {
            Debug.Log(string.Format("There are {0} players connected", Rewired.ReInput.players.playerCount));
            // The player count is taken once, at construction.
            for (int i = 0; i < Rewired.ReInput.players.playerCount; i++)
            {
                players.Add(Rewired.ReInput.players.GetPlayer(i));
                buffer.Add(new Queue<char>());
            }
        }

        private void CheckInput()
        {
            for (int i = 0; i < players.Count; i++)
            {
                // Reset for each player, so only this player's press can mark the buffer as just
                // filled.
                fourthInput = false;

                // Short-circuit ||: at most one button per player is recorded each frame; if X and
                // A are pressed in the same frame, only X is queued.
                if (
                    HandleKey(i, "ButtonX", 'X') ||
                    HandleKey(i, "ButtonY", 'Y') ||
                    HandleKey(i, "ButtonA", 'A') ||
                    HandleKey(i, "ButtonB", 'B') ||
                    HandleKey(i, "ArrowUp", 'U') ||
                    HandleKey(i, "ArrowDown", 'D') ||
                    HandleKey(i, "ArrowLeft", 'L') ||
                    HandleKey(i, "ArrowRight", 'R')
                    )
                {
                    if (OnBufferUpdate != null) OnBufferUpdate.Invoke(i, buffer[i].ToArray());
                    string s = string.Empty;
                    for (int j = 0; j < buffer[i].Count; j++)
                    {
                        s += buffer[i].ToArray()[j].ToString();
                    }
                    Debug.Log(string.Format("Player {0}: {1}", i, s));

                    // A false result from CheckBuffer is treated as a completed sequence.
                    if (!actionsManager.CheckBuffer(buffer[i].ToArray(), i))
                    {
                        players[i].SetVibration(1, 0.6f, 0.5f);

                        if (OnSuccess != null) OnSuccess.Invoke(i);

                        Debug.Log("Cleaning the buffer");
                        buffer[i].Clear();
                        if (OnBufferCleared != null) OnBufferCleared.Invoke(i);
                    }
                    else
                    {
                        // With a max of 4, presses 1–3 never fail; the 4th fails if unmatched;
                        // from the 5th on, the window shifts silently, because the count passes
                        // max before the oldest entry is dropped.
                        if (fourthInput && OnFailed != null)
                        {
                            players[i].SetVibration(0, 1f, 0.3f);
                            players[i].SetVibration(1, 0.4f, 0.3f);
                            OnFailed.Invoke(i);
                        }
                    }

                }
            }
        }

        private bool HandleKey(int playerId, string actionName, char sequenceChar)
        {
            if (players[playerId].GetButtonDown(actionName))
            {
                buffer[playerId].Enqueue(sequenceChar);

                if(buffer[playerId].Count == maxSequenceLength)
                {
                    fourthInput = true;
                }

                // Drops the oldest input so the queue holds only the latest maxSequenceLength
                // presses.
                if (buffer[playerId].Count > maxSequenceLength) buffer[playerId].Dequeue();

                return true;
            }

            return false;
        }

    }
}
