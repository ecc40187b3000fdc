/*
 * Runs a per-frame enemy state machine: the enemy enters, idles, warms up its weapon in three
 * stages, attacks briefly and returns to idle, until it is set to dead. Init stores the animation
 * manager and must run before the warming or attack states are reached, since both call into it.
 * SetState resets the countdown timer for the new state. Each Do method subtracts frame time from
 * that timer and moves to the next state once it goes negative.
 */
using UnityEngine;

namespace Taltatia.GGJ2020.Behaviours
{
    public class EnemyBehaviour : MonoBehaviour
    {
        [SerializeField]
        private State state;


        private float timer;
        private float idleTime = 3;
        private float minAttackTime = 5;
        private float maxAttackTime = 20;
        private float attackTime = .2f;
        private float lastWarmingTimer;
        private float maxEnterTime = 10f;
        private int warminglevel;
        private int damage = 1;


        private VehicleAnimationManager anim;


        public void Init(VehicleAnimationManager animationManager)
        {
            anim = animationManager;
            SetState(State.Enter);
        }

        public void SetState(State newstate)
        {
            if (newstate == State.Dead)
                AudioController.Play("Die");
            // Once dead, later calls return before the state is assigned, so death cannot be left.
            if (state == State.Dead)
                return;
            switch (newstate)
            {
                case State.Enter:
                    timer = maxEnterTime;
                    break;
                case State.Idle:
                    timer = idleTime;
                    break;
                case State.Warming:
                    warminglevel = 0;
                    // Warming lasts a random 5 to 20 seconds, and lastWarmingTimer keeps that
                    // length so DoWarming can split it into thirds.
                    timer = UnityEngine.Random.Range(minAttackTime,maxAttackTime);
                    lastWarmingTimer = timer;
                    break;
                case State.Attack:
                    // The shot fires at once when the state is entered, not in DoAttack; OnAttack
                    // also sets the short timer that DoAttack counts down.
                    OnAttack();
                    break;
                case State.Dead:
                    break;
            }
            state = newstate;
        }


        // Update is called once per frame
        void Update()
        {
            switch (state)
            {
                case State.Idle:
                    DoIdle();
                    break;
                case State.Enter:
                    DoEnter();
                    break;
                case State.Warming:
                    DoWarming();
                    break;
                case State.Attack:
                    DoAttack();
                    break;
                case State.Dead:
                    DoDead();
                    break;
            }
        }

        private void DoIdle()
        {
            // The check comes before the decrement, so the switch happens on the first frame after
            // the timer has already dropped below zero.
            if (timer < 0)
            {
                SetState(State.Warming);
            }
            timer -= Time.deltaTime;
        }

        private void DoEnter()
        {
            if (timer < 0)
            {
                SetState(State.Idle);
            }
            timer -= Time.deltaTime;
        }

        private void DoWarming()
        {
            if (warminglevel == 0)
            {
                warminglevel = 1;
                anim.AttackAnim(VehicleAnimationManager.WeaponPhases.WarmingA);
            }
            // Example: in a 12 second warm-up, stage B starts once the timer falls below 8 and
            // stage C below 4; warminglevel makes sure each animation is sent only once.
            if (timer < (lastWarmingTimer / 3)*2 && warminglevel == 1)
            {
                warminglevel = 2;
                anim.AttackAnim(VehicleAnimationManager.WeaponPhases.WarmingB);
            }
            if (timer < (lastWarmingTimer / 3) && warminglevel == 2)
            {
                warminglevel = 3;
                anim.AttackAnim(VehicleAnimationManager.WeaponPhases.WarmingC);
            }
            if (timer < 0)
            {
                SetState(State.Attack);
            }
            timer -= Time.deltaTime;
        }

        private void OnAttack()
        {
            AudioController.Play("Shoot");
            GameManager.OnVehicleReceiveHit.Invoke(damage);
            // With attackTime at 0.2, the enemy stays in Attack for about a fifth of a second
            // before DoAttack resets the weapon animation.
            timer = attackTime;

            anim.AttackAnim(VehicleAnimationManager.WeaponPhases.Shooting);
        }

        private void DoAttack()
        {
            if (timer < 0)
            {
                anim.AttackAnim(VehicleAnimationManager.WeaponPhases.Idle);
                SetState(State.Idle);
            }
            timer -= Time.deltaTime;
        }

        private void DoDead() { }

        #region VARIABLES && GETTERS
        public enum State
        {
            Enter,
            Idle,
            Warming,
            Attack,
            Dead
        }
        #endregion
    }
}
