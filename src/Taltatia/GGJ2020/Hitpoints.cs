/*
 * Tracks an integer hit point count and mirrors each change to a SequenceLabel. Init must run
 * first because it sets the label and the maximum. Hit lowers the count with no floor and reports
 * death, while Heal raises it but never past the maximum.
 */
using UnityEngine;

namespace Taltatia.GGJ2020
{
	[RequireComponent (typeof(Interactable))]
	public class Hitpoints : MonoBehaviour
	{
        private SequenceLabel label;
        public int hitpoints { get; private set; }
        public bool isAlive { get { return hitpoints > 0; } }

        public int maxhitpoints { get; private set; }

        public void Init(int hitpoints, SequenceLabel label, bool ui = false)
		{
            this.label = label;
            this.hitpoints = hitpoints;
            maxhitpoints = hitpoints;
            label.InitHitpoints(maxhitpoints, ui);
        }

        public bool Hit()
        {
            hitpoints--;
            label.SetHPValue(hitpoints);

            // True once the count reaches zero or below; for example, 1 hp hit once returns true.
            if (hitpoints <= 0) return true;
            else return false;
        }

        public void Heal()
        {
            if(hitpoints < maxhitpoints)
            {
                hitpoints++;
            }
            else
            {
                Debug.LogWarning("We tried to overheal");
            }
            
            label.SetHPValue(hitpoints);
        }

        public bool isMax()
        {
            return (hitpoints == maxhitpoints);
        }
    }
}
