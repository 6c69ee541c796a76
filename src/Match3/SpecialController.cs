/*
 * Marks jewels as "special" for levels with a special requirement. Init places the specials listed
 * in the level data and works out how many more must appear. OnNewJewel then turns every chance-th
 * newly created ordinary jewel into a special until that quota is used up.
 */
using UnityEngine;
using System;
using Match3;

namespace Match3
{
    public class SpecialController : MonoBehaviour
    {
        GameField gf;
        /// <summary>
        /// Specials still to be spawned on new jewels.
        /// </summary>
        int numSpawnSpecial;
        /// <summary>
        /// Counts new ordinary jewels since the last special was spawned.
        /// </summary>
        int nextNewSpecial;
        int chance=5;

        void Reset()
        {       
            nextNewSpecial = 0;
        }

        public void Init(GameField gf ,LevelManager.LevelData level)
        {
            this.gf = gf;
            
            int placedCount = 0;

            // Indexes are split on spaces; empty tokens from extra spaces are dropped.
            if (level.special.indexes != string.Empty)
            {
                string[] indexes = level.special.indexes.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var sz in indexes)
                {
                    int itr = int.Parse(sz);
                    SetSpecial(itr);
                }
                // Every token counts as placed, even one whose jewel was null or already special.
                placedCount = indexes.Length;
            }

            var need = level.GetRequirementNeed("t_special");
            // For example, a need of 6 with 2 listed indexes leaves 4 to spawn.
            numSpawnSpecial = need - placedCount;
            chance = level.special.chance;


        }

        public void SetSpecial(int itr)
        {
            Jewel j = gf.jewels[itr];
            // Null cells and jewels that are already special are left as they are.
            if (j != null && !j.isSpecial)
            {
                j.isSpecial = true;
                Fx.FxManager.AddSpecial(j);
            }
        }


        void OnNewJewel(Jewel jewel)
        {
            // Jewel types 7 and above never become special and do not advance the counter.
            if (jewel.type >= 7)
                return;

            if (numSpawnSpecial > 0)
            {
                nextNewSpecial++;
                // With chance 5, the 5th, 10th, and so on qualifying new jewels become special; a
                // chance of 1 or less makes every one special.
                if (nextNewSpecial >= chance)
                {
                    nextNewSpecial = 0;
                    numSpawnSpecial--;
                    jewel.isSpecial = true;
                    Fx.FxManager.AddSpecial(jewel);
                }
            }
        }

    }
}
