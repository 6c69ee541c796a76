/*
 * Describes one match found around a checked cell. The found cells are stored as cell iterators in
 * horizontal and vertical lists, plus an optional quad cell. indexes joins them into one list and
 * caches it, and the numMatch, isBonus and bonusType properties all count that cached list. A
 * shared scratch instance, Helper, is handed out already cleared so that callers can fill it
 * without allocating.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3 {
    public class MatchResult {
        //** public 

        public static MatchResult Empty = new MatchResult();
        /// <summary>
        /// Every read clears the one shared instance, so any earlier reference to Helper is emptied
        /// at the same time.
        /// </summary>
        public static MatchResult Helper
        {
            get
            {
                _Helper.Clear();
                return _Helper;
            }
        }

        public int pairItr = -1;
        public int checkItr = -1;
        public int quadItr = -1;
        public List<int> horizontal = new List<int>();
        public List<int> vertical = new List<int>();

        public List<int> indexes
        {
            get
            {
                // Once filled, the cache is returned as it is; changes to horizontal or vertical
                // show only after Clear. With no match, the list is left empty and is rebuilt on
                // the next read.
                if (_indexes.Count != 0) return _indexes;
                List<int> list = _indexes;
                
                if (isMatch)
                {
                    // With checkItr 5, horizontal [4,6] and vertical [1], only the row counts,
                    // since one vertical neighbour is not a line, and the result is [5,4,6].
                    list.Add(checkItr);
                    if (isHorizontal || isQuad)
                    {
                        for (int i = 0; i < horizontal.Count; i++)
                            list.Add(horizontal[i]);
                    }

                    if (isVertical || isQuad)
                    {
                        for (int i = 0; i < vertical.Count; i++)
                            list.Add(vertical[i]);
                    }

                    if (isQuad)
                    {
                        list.Add(quadItr);
                    }
                }

                return list;
            }
            set { _indexes = value; }
        }

        /// <summary>
        /// -1 marks an unset iterator for all three fields.
        /// </summary>
        public bool isQuad
        {
            get { return quadItr != -1; }
        }

        public void Clear()
        {
            quadItr = -1;
            pairItr = -1;
            checkItr = -1;
            _indexes.Clear();
            horizontal.Clear();
            vertical.Clear();
        }

        public MatchResult Clone()
        {
            MatchResult clone = new MatchResult();

            clone.checkItr = checkItr;
            clone.pairItr = pairItr;
            clone.quadItr = quadItr;

            if (isHorizontal || isQuad)
            {
                for (int i = 0; i < horizontal.Count; i++) clone.horizontal.Add(horizontal[i]);
            }
            if (isVertical || isQuad)
            {
                for (int i = 0; i < vertical.Count; i++) clone.vertical.Add(vertical[i]);
            }

            // Reading indexes here fills this object's cache too, if it was empty.
            for (int i = 0; i < indexes.Count;i++ ) clone._indexes.Add(indexes[i]);

            return clone;
        }

        public int numMatch
        {
            get { return indexes.Count; }
        }

        public bool isMatch
        {
            get { return isQuad || isHorizontal || isVertical; }
        }

        public bool isHorizontal
        {
            // Two neighbours plus the checked cell make a three-in-a-row.
            get { return horizontal.Count >= 2; }
        }

        public bool isVertical
        {
            get { return vertical.Count >= 2; }
        }

        public bool isOnlyVertical
        {
            get { return isVertical && !isHorizontal; }
        }

        public bool isOnlyHorizontal
        {
            get { return isHorizontal && !isVertical; }
        }

        public bool isBonus
        {
            get { return numMatch > 3; }
        }

        /// <summary>
        /// Four cells give a line bonus: a horizontal match gives VLine, otherwise HLine. Five or
        /// more in a single direction give Super. Five or more covering both directions, or a quad,
        /// give DoubleBomb; for example, horizontal [4,6] and vertical [1,9] around 5 make 5 cells
        /// and DoubleBomb.
        /// </summary>
        public Jewel.BonusType bonusType
        {
            get
            {
                if (numMatch <= 3) return Jewel.BonusType.None;
                if (numMatch == 4)
                {
                    if (isHorizontal) return Jewel.BonusType.VLine;
                    return Jewel.BonusType.HLine;
                }

                if (numMatch >= 5)
                {
                    if (isOnlyVertical || isOnlyHorizontal)
                        return Jewel.BonusType.Super;
                }
                return Jewel.BonusType.DoubleBomb;
            }
        }

        //** private

        private List<int> _indexes = new List<int>();
        private static MatchResult _Helper = new MatchResult();
    }
}
