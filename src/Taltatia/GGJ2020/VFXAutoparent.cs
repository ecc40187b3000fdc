using UnityEngine;
using Sirenix.OdinInspector;
//This component should get attached to a VFX, once a VFX is INSTANTIATED.
//The VFX itself should NEVER be a child to the Vehicle, or in general any other GameObject in the hierarchy!!!
//This script will do a bunch of things:
//At Startup, the script will autocache the vehicleModel
//It will search for the main element to parent to e.g. "HandleEngineExhaust" in the following order:

//VehicleModel/THE PREFAB (Sheriff...)/Main Chassis (this is how it is currently Setup) /"HandleEngineExhaust"

//If it finds the element, it will become the parent of the VFX
//This is a bit hardcoded, because all of our vehicles should be hierarchically the same.

//If the element per any reason is not found, it will spit out a warning WARN

namespace Taltatia.GGJ2020
{
    public class VFXAutoparent : MonoBehaviour
    {
        public string ChildName;
        private Transform ParentTo;
        public Transform VehicleModel;
        private void Awake()
        {
            // An explicitly assigned model is used as is; otherwise the first spawned parent must
            // carry a VehicleAnimationManager.
            if (!VehicleModel){
                CacheVehicleModel();
            }
            FindChild(ChildName);
            ParentToChild();
        }

        private void CacheVehicleModel()
        {
            VehicleModel = transform.parent.GetComponent<VehicleAnimationManager>().VehicleModel.transform;
        }

        [Button]
        private void FindChild(string ChildStringName)
        {
            // This expects the named handle exactly three levels below the model, each time under
            // the first child. Any other hierarchy leaves ParentTo unset and logs a warning.
            if (ChildName != null && VehicleModel.transform.GetChild(0).GetChild(0).GetChild(0).Find(ChildStringName))
            {
                ParentTo = VehicleModel.transform.GetChild(0).GetChild(0).GetChild(0).Find(ChildStringName).transform;
            }
            else
            {
                Debug.LogWarning("Something wrong with VFX autoparenting");
            }
            
        }

        private void ParentToChild()
        {
            // When no handle was found, the VFX keeps its current parent.
            if (ParentTo)
            {
                transform.SetParent(ParentTo);
            }
            
        }
    }
}
