/*
 * Displays a button sequence as icon Images, a row of hitpoint icons, and per-player highlight
 * markers. Sequence icons go under the first child if there is one, otherwise under this object.
 * Hitpoint icons go under hpContainer and are recoloured by SetHPValue. InitResources runs in
 * Awake and sets up the sprite array and root that SetValue and Clear rely on.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


namespace Taltatia.GGJ2020
{
    public class SequenceLabel : MonoBehaviour
    {
        [SerializeField]
        private Image sequenceSlot;
        [SerializeField]
        private GameObject[] highlightSlots = new GameObject[4];
        [SerializeField]
        private Slider hpSlider;
        [SerializeField]
        private GameObject hpContainer;
        [SerializeField]
        private Sprite hpGreen;
        [SerializeField]
        private Sprite hpRed;

        private int maxHitpoints;

        private List<Image> hitpointList = new List<Image>();

        private Sprite[] ButtonTextureAtlas;
        private Transform root;

        private void Awake()
        {
            InitResources();
        }

        public void InitResources()
        {
            ButtonTextureAtlas = Resources.LoadAll<Sprite>("SequenceLabel/ControllerButtons");
            if (ButtonTextureAtlas == null)
            {
                Debug.Log("texture atlas is null");
            }
            // The root is fixed at this moment, so a child added later does not change where icons
            // are placed or what Clear empties.
            if (gameObject.transform.childCount!=0)
            {
                root = gameObject.transform.GetChild(0);

            }
            else
            {
                root = gameObject.transform;
            }
           
        }
        /// <summary>
        /// Creates one icon per hitpoint. Calling it again appends more icons instead of replacing
        /// the existing ones.
        /// </summary>
        public void InitHitpoints(int maxHitpoints, bool ui)
        {

            this.maxHitpoints = maxHitpoints;

            for (int i = 0; i < maxHitpoints; i++)
            {
                CreateHitpointObject(ui);
            }
        }
        
        public void CreateHitpointObject(bool ui)
        {
            var hitpointObject = new GameObject();
            hitpointObject.transform.SetParent(hpContainer.transform);
            var comp = hitpointObject.AddComponent<Image>();

            comp.sprite = hpGreen;


            hitpointList.Add(comp);
            var rectTransform = hitpointObject.GetComponent<RectTransform>();
            // UI icons are 16 by 16 and world icons 64 by 64. Scale, rotation and position are
            // reset after SetParent, which keeps world placement, so each icon sits at the
            // container's origin at unit scale.
            rectTransform.sizeDelta = new Vector2(ui ? 16 : 64, ui ? 16 : 64);

            rectTransform.localScale = Vector3.one;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.localPosition = Vector3.zero;


        }
        

        public void SetValue(string sequence)
        {
            // Clear's Destroy calls take effect at the end of the frame, so old and new icons
            // briefly coexist under root.
            Clear();
            char[] charseq = sequence.ToCharArray();


            for (int i = 0; i < charseq.Length; i++)
            {
                Instantiate(sequenceSlot, root).sprite = TextureFromChar(charseq[i]);
               
            }
        }

        public void Clear()
        {
            foreach (Transform child in root.transform)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// With hp 3 and 5 icons, icons 0 to 2 turn green and 3 and 4 turn red. At zero or below,
        /// the Image components are destroyed while the list keeps its entries.
        /// </summary>
        public void SetHPValue(int hp)
        {
            if (hp>0)
            {
                for (int i = 0; i < hitpointList.Count; i++)
                {
                    if (i < hp)
                    {
                        hitpointList[i].sprite = hpGreen;
                    }
                    else
                    {
                        hitpointList[i].sprite = hpRed;
                    }
                }

            } else
            {
                for (int i = 0; i < hitpointList.Count; i++)
                {
                    Destroy(hitpointList[i]);
                }
            }
        }

        /// <summary>
        /// Uses the same letter-to-index mapping as MainHud; any other character returns null.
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

        /// <summary>
        /// playerId indexes highlightSlots directly, and highlightSlots holds four entries by
        /// default.
        /// </summary>
        public void Highlight(int playerId, bool active)
        {
            highlightSlots[playerId].SetActive(active);
        }

    }

}
