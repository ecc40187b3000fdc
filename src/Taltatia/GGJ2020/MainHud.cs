/*
 * Drives each player's sequence HUD from InputManager events. A buffer update rebuilds that
 * player's row of button icons, and a cleared buffer pulses the row and then empties it. A success
 * adds score and a combo, and a failure shakes the row and resets the combo. The player id indexes
 * the panels, playerStats and playerStatsLabels alike, and Init must run before any of these
 * events fire.
 */
using DG.Tweening;

using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace Taltatia.GGJ2020
{
    public class MainHud : MonoBehaviour
    {
        [SerializeField]
        private PlayerStatsLabel[] playerStatsLabels = new PlayerStatsLabel[4];

        [SerializeField]
        private Image sequenceSlot;
        [SerializeField]
        private SequenceLabel vehicleSequenceLabel;
        public SequenceLabel VehicleSequenceLabel { get { return vehicleSequenceLabel; } }


        private Transform[] playerPanels = new Transform[4];

        #region Textures

        private Sprite[] ButtonTextureAtlas;


        private Sprite AButtonTexture;
        private Sprite BButtonTexture;
        private Sprite XButtonTexture;
        private Sprite YButtonTexture;
        private Sprite UpButtonTexture;
        private Sprite DownButtonTexture;
        private Sprite LeftButtonTexture;
        private Sprite RightButtonTexture;

        #endregion

        private PlayerStats[] playerStats;
        
        public void Init(int playerNumber, InputManager inputManager, PlayerStats[] playerStats)
        {
            // Only children 0 to 3 are taken. With playerNumber 2, panels 0 and 1 are shown and
            // panels 2 and 3 are hidden.
            for (int i = 0; i < gameObject.transform.childCount && i<4; i++)
            {
                playerPanels[i] = gameObject.transform.GetChild(i).transform;

                playerPanels[i].gameObject.SetActive((i < playerNumber));

            }
            this.playerStats = playerStats;

            ButtonTextureAtlas = Resources.LoadAll<Sprite>("SequenceLabel/ControllerButtons");

            for (int i = 0; i < playerStatsLabels.Length; i++)
            {
                playerStatsLabels[i].RemoveCombos();
            }
            

            // These handlers are never removed in this class, so each Init call adds another set.
            inputManager.OnBufferUpdate += RefreshUI;
            inputManager.OnBufferCleared += ClearUI;
            inputManager.OnSuccess += ShowSuccess;
            inputManager.OnFailed += ShowFailed;

            
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the old icons go and one new icon per
        /// buffered character arrives in the same frame. A character with no mapping yields an
        /// Image without a sprite.
        /// </summary>
        private void RefreshUI(int playerId, char[] currentSequence)
        {
            //Destroying children first
            for (int i = playerPanels[playerId].transform.childCount - 1; i >= 0; i--)
            {
                Destroy(playerPanels[playerId].transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < currentSequence.Length; i++)
            {
                Instantiate(sequenceSlot, playerPanels[playerId].transform).sprite = TextureFromChar(currentSequence[i]);
            }
        }

        private void ClearUI(int playerId)
        {
            // The row grows to 1.2 over 0.25 seconds and returns to 1 over 0.125 seconds. Only
            // then, about 0.375 seconds in, does it lose its icons, including any that RefreshUI
            // added during the pulse.
            Sequence seq = DOTween.Sequence();
            seq.Append(playerPanels[playerId].transform.DOScale(1.2f, 0.25f));
            seq.Append(playerPanels[playerId].transform.DOScale(1f, 0.125f));
            seq.AppendCallback(() =>
            {
                //Destroying children first
                for (int i = playerPanels[playerId].transform.childCount - 1; i >= 0; i--)
                {
                    Destroy(playerPanels[playerId].transform.GetChild(i).gameObject);
                }
            });
        }

        private void ShowSuccess(int playerId)
        {
            // Points are added before the combo rises, so the multiplier uses the count from
            // before this success: at 2 combos, 100 becomes 300, then combos become 3.
            playerStats[playerId].AddPoints(100);
            playerStats[playerId].IncreaseCombos();
            playerStatsLabels[playerId].UpdateScore(playerStats[playerId].Points);
            playerStatsLabels[playerId].UpdateCombos(playerStats[playerId].Combos);
        }

        private void ShowFailed(int playerId)
        {
            Sequence seq = DOTween.Sequence();

            // Shakes the panel for 0.4 seconds with strength 20 and vibrato 30, fading out. The
            // combo reset below happens at once, not after the shake.
            seq.Append(playerPanels[playerId].transform.DOShakePosition(0.40f, 20, 30, 90, false, true));
            playerStats[playerId].ResetCombos();
            playerStatsLabels[playerId].RemoveCombos();
        }

        /// <summary>
        /// Maps a button letter to an index in the sprite array that Init loads; any other
        /// character returns null.
        /// </summary>
        public Sprite TextureFromChar(char c)
        {
            switch (c)
            {
                case 'A':
                    return ButtonTextureAtlas[0];
                
                case 'B':
                    return ButtonTextureAtlas[1];
                
                case 'X':
                    return ButtonTextureAtlas[2];
                
                case 'Y':
                    return ButtonTextureAtlas[3];
                
                case 'U':
                    return ButtonTextureAtlas[5];
                
                case 'D':
                    return ButtonTextureAtlas[7];
                
                case 'L':
                    return ButtonTextureAtlas[4];
                
                case 'R':
                    return ButtonTextureAtlas[6];

                default: return null;
            }
           

        }
    }
}
