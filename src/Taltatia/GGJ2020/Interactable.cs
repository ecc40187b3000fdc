/*
 * Makes an object a target of input sequences. Init registers it with the ActionsManager under a
 * difficulty, and the registered callback calls OnHit and plays the shot sound. Each hit
 * unregisters the current sequence and clears the label. The object then either registers a new
 * sequence or dies once its Hitpoints run out. Killing reports points through
 * GameManager.OnEnemyKilled, removes the object from its spawner, sets EnemyBehaviour to Dead and
 * destroys the object after five seconds.
 */
using UnityEngine;
using Taltatia.GGJ2020.Behaviours;

namespace Taltatia.GGJ2020
{
    public class Interactable : MonoBehaviour
    {
        [SerializeField]
        protected SequenceLabel label;
        public Hitpoints hitpoints;

        protected int difficulty;
        protected ActionsManager actionsManager;
        private InteractableSpawner spawner;

        private EnemyBehaviour enemyBehaviour;
        protected VehicleAnimationManager vehicleAnimationManager;


        /// <summary>
        /// Points sent with every kill, the same at any difficulty.
        /// </summary>
        private int scorePoints = 100;

        public virtual void Init(ActionsManager actionsManager, InteractableSpawner interactableSpawner, int difficulty, int hitpoints)
        {
            this.actionsManager = actionsManager;
            this.hitpoints = GetComponent<Hitpoints>();
            this.spawner = interactableSpawner;

            // Adds Hitpoints at runtime when the object has none, so the Init call below always
            // has a target.
            if (this.hitpoints == null) this.hitpoints = gameObject.AddComponent<Hitpoints>();
            this.hitpoints.Init(hitpoints, label);


            vehicleAnimationManager = GetComponentInChildren<VehicleAnimationManager>();
            enemyBehaviour = GetComponent<EnemyBehaviour>();
            // Expects an EnemyBehaviour on the same object and hands it the child animation
            // manager.
            enemyBehaviour.Init(vehicleAnimationManager);

            this.difficulty = difficulty;
            GetInteraction();
        }

        public void SetValue(string sequence)
        {
            label.SetValue(sequence);
        }

        public void SetHitpoints(Hitpoints hitpoints)
        {
            this.hitpoints = hitpoints;
        }

        public virtual void OnHit(int playerId)
        {
            // The completed sequence is unregistered first; a survivor gets a new one from
            // GetInteraction.
            actionsManager.RemoveInteraction(this);
            label.Clear();

            if (hitpoints != null)
            {
                if (hitpoints.Hit())
                {
                    Kill(playerId);
                }
                else
                {
                    GetInteraction();
                    vehicleAnimationManager.PlayHitAnim();
                }
            }
            else
            {
                // Without Hitpoints, any single hit kills.
                Kill(playerId);
                if (vehicleAnimationManager != null)
                {
                    vehicleAnimationManager.PlayDieAnim();
                }
            }
        }

        private void Kill(int playerId)
        {
            GameManager.OnEnemyKilled?.Invoke(playerId, scorePoints);
            spawner.RemoveEnemy(this);
            enemyBehaviour.SetState(EnemyBehaviour.State.Dead);
            vehicleAnimationManager.PlayDieAnim();
            Destroy(this.gameObject, 5f);

        }

        /// <summary>
        /// Virtual with an empty body, so healing does nothing unless it is overridden.
        /// </summary>
        public virtual void OnHeal(int playerid)
        {

        }

        void GetInteraction()
        {
            // The callback receives the Interactable, so it calls OnHit on inter, not on this.
            actionsManager.AddInteraction(difficulty, this, (Interactable inter, int playerid) =>
            {
                inter.OnHit(playerid);
                AudioController.Play("Shoot");
            });
        }
    }
}
