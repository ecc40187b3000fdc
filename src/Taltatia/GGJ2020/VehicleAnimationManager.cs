/*
 * Drives a vehicle's visual feedback through an Animator on its model and several particle
 * systems, covering hit, death and a four-stage weapon charge. Awake runs Initialize, which takes
 * the Animator from the serialized model, clears the dead flag and turns the idle effects on.
 * AttackAnim stops all four shoot particle systems, then plays a cumulative set for the given
 * phase. The warming stages light one, two or three systems, and Shooting plays the fourth along
 * with the shoot animation. A Button-marked method runs every effect in turn for checking in the
 * inspector.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Taltatia.GGJ2020
{
    public class VehicleAnimationManager : MonoBehaviour
    {
        public enum WeaponPhases
        {
            /// <summary>
            /// Phases read by AttackAnim; Idle leaves every shoot particle system stopped.
            /// </summary>
            WarmingA, WarmingB, WarmingC, Shooting, Idle
        }

        private Animator animator;
        [SerializeField] private Transform vehicleModel;
        public Transform VehicleModel
        {
            get => vehicleModel;
            set => vehicleModel = value;
        }

        [ShowInInspector, SerializeField] private ParticleSystem HitParticles;
        [ShowInInspector, SerializeField] private ParticleSystem DieParticles;
        [ShowInInspector, SerializeField] private ParticleSystem[] ShootParticles;
        [ShowInInspector, SerializeField] private GameObject[] IdleVFX;

        public void Awake()
        {
            Initialize();
        }

        [Button]
        private void TestUnitLol()
        {
            Initialize();
            PlayHitAnim();
            PlayDieAnim();
            AttackAnim(WeaponPhases.Idle);
            AttackAnim(WeaponPhases.Shooting);
            AttackAnim(WeaponPhases.WarmingA);
            AttackAnim(WeaponPhases.WarmingB);
            AttackAnim(WeaponPhases.WarmingC);
            SetIdleVFX(false);
            SetIdleVFX(true);
        }
        public void Initialize()
        {
            if (vehicleModel)
            {
                animator = vehicleModel.GetComponent<Animator>();
            }
            animator.SetBool("isDead", false);
            SetIdleVFX(true);
            // After the Animator is read, vehicleModel is replaced by the parent's child named
            // VehicleMesh; a later Initialize call takes the Animator from that object.
            vehicleModel = this.transform.parent.Find("VehicleMesh");
        }
        public void PlayHitAnim()
        {
            // Animator.Play jumps straight to the named state without a transition.
            animator.Play("HitSemaphore");
            if (HitParticles)
            {
                HitParticles.Play();
            }
        }

        [Button]
        public void PlayDieAnim()
        {
            animator.Play("DieSemaphore");
            // isDead stays true until Initialize sets it back to false.
            animator.SetBool("isDead", true);
            SetIdleVFX(false);
            if (DieParticles)
            {
                DieParticles.Play();
            }
        }

        public void AttackAnim(WeaponPhases phases)
        {
            // A non-null array must hold at least four systems, since indexes 0–3 are used
            // unconditionally.
            if (ShootParticles != null)
            {
                ShootParticles[0].Stop();
                ShootParticles[1].Stop();
                ShootParticles[2].Stop();
                ShootParticles[3].Stop();
            }
            // Example: WarmingB stops all four systems, then plays systems 0 and 1.
            if (phases == WeaponPhases.WarmingA && (ShootParticles != null))
            {
                ShootParticles[0].Play();
            }
            if (phases == WeaponPhases.WarmingB)
            {
                if (ShootParticles != null)
                {
                    ShootParticles[0].Play();
                }
                if (ShootParticles != null)
                {
                    ShootParticles[1].Play();
                }
            }
            if (phases == WeaponPhases.WarmingC)
            {
                if (ShootParticles != null)
                {
                    ShootParticles[0].Play();
                }
                if (ShootParticles != null)
                {
                    ShootParticles[1].Play();
                }
                if (ShootParticles != null)
                {
                    ShootParticles[2].Play();
                }
            }
            if (phases == WeaponPhases.Shooting)
            {
                animator.Play("ShootSemaphore");
                if (ShootParticles != null)
                {
                    ShootParticles[3].Play();
                }
            }
        }

        private void SetIdleVFX(bool active)
        {
            // Only the array is checked for null, not its entries.
            if (IdleVFX != null)
            {
                foreach (var vfx in IdleVFX)
                {
                    vfx.SetActive(active);
                }
            }
        }




    }
}
