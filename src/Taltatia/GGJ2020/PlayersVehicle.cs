/*
 * Runs the player vehicle's health and repair loop. Vehicle-hit events lower its Hitpoints, the
 * final hit raises GameManager.GameOver, and while health is below maximum a heal interaction
 * stays registered with the ActionsManager. Completing that interaction heals one step, registers
 * a new one if still damaged, and clears the label once full. Init must run before Unity calls
 * Start, because Start's CheckInteraction reads the Hitpoints and label that Init assigns.
 */
using UnityEngine;

namespace Taltatia.GGJ2020
{
    /// <summary>
    /// Player vehicle
    /// </summary>
    public class PlayersVehicle : Interactable
    {
        /// <summary>
        /// Difficulty is fixed at 2 for the vehicle's repair sequence. The hit handler is a static
        /// subscription, removed in OnDestroy.
        /// </summary>
        public void Init(ActionsManager actionsManager, int hp, SequenceLabel uilabel)
        {
            difficulty = 2;
            label = uilabel;
            this.actionsManager = actionsManager;
            hitpoints = GetComponent<Hitpoints>();
            if (hitpoints == null)
            {
                hitpoints = gameObject.AddComponent<Hitpoints>();
            }
            vehicleAnimationManager = GetComponentInChildren<VehicleAnimationManager>();
            hitpoints.Init(hp, label, true);
            GameManager.OnVehicleReceiveHit += OnHit;
        }

        private void Start()
        {
            CheckInteraction();
        }

        private void OnDestroy()
        {
            GameManager.OnVehicleReceiveHit -= OnHit;
        }

        /// <summary>
        /// Hits are applied one at a time, and the loop stops once the vehicle is dead, so extra
        /// hits do nothing. A heal interaction is added only when a hit leaves health exactly one
        /// below maximum, for example 5 dropping to 4; further hits keep the one already
        /// registered.
        /// </summary>
        public override void OnHit(int hits)
        {
            for (int i = 0; i < hits; i++)
            {
                if (!hitpoints.isAlive)
                {
                    return;
                }

                if (hitpoints.Hit())//On player death
                {
                    GameManager.GameOver?.Invoke();
                    if (vehicleAnimationManager != null)
                        vehicleAnimationManager.PlayDieAnim();
                }
                else
                {
                    if (hitpoints.hitpoints == (hitpoints.maxhitpoints-1))
                    {
                        CheckInteraction();
                    }
                    
                    if (vehicleAnimationManager != null)
                        vehicleAnimationManager.PlayHitAnim();
                }
            }
        }

        /// <summary>
        /// The completed interaction is removed before CheckInteraction adds a new one while health
        /// is still below maximum.
        /// </summary>
        public override void OnHeal(int playerid)
        {
            hitpoints.Heal();
            actionsManager.RemoveInteraction(this);
            CheckInteraction();
        }

        private void CheckInteraction()
        {
            if (!hitpoints.isMax())
            {
                GetInteraction();
            }
            else
            {
                label.Clear();
            }
        }

        private void GetInteraction()
        {
            actionsManager.AddInteraction(difficulty, this, (Interactable playervehic, int playerid) =>
            {
                playervehic.OnHeal(playerid);
                AudioController.Play("Heal");
            });
        }
    }
}
