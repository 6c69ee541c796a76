/*
 * Keeps a tile's hit points and shows the matching child of gr for each HP level. Damage lowers
 * the HP by one and refreshes the visuals; Reset restores maxHP.
 */
using UnityEngine;
using Match3;

namespace Match3
{
    public class Tile : MonoBehaviour
    {
        public Transform gr;
        public int maxHP = 1;
        /// <summary>
        /// Starts at 1, not maxHP, until Reset runs.
        /// </summary>
        int _curHP = 1;
        public bool swapGr = true;
        public bool isDeath
        {
            get { return _curHP <= 0; }
        }

        public void Damage()
        {
            _curHP--;
            RefreshGr();
        }

        void Reset()
        {
            _curHP = maxHP;
            RefreshGr();
        }

        void RefreshGr()
        {
            // With 3 children and 2 HP, swapGr shows only child 1, and the stacked mode shows
            // children 0 and 1. At 0 HP no child is shown.
            for (int i = 0; i < gr.childCount; i++)
            {
                Transform t = gr.GetChild(i);
                if (swapGr)
                    t.gameObject.SetActive(_curHP == i+1);
                else
                    t.gameObject.SetActive(_curHP >= i + 1);
            }
        }
    }
}
