/*
 * Spreads chocolate syrup by one cell after every second player step. OnStep counts steps, and
 * when the match logic reports all actions complete with at least two counted, the counter resets
 * and one usable neighbour of a random syrup cell gets a Syrup tile. Nothing spreads when no syrup
 * exists or when no syrup cell has a usable neighbour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class ChocolateSyrupController : MonoBehaviour
    {
        private GameField gf;
        private int _stepCount;

        void Awake()
        {
            gf = GetComponent<GameField>();
            gf.m3Logic.OnCompleteAllActionEvent += OnCompleteAllAction;
            gf.m3Logic.OnStepEvent += OnStep;
        }

        void Reset()
        {
            _stepCount = 0;
        }

        void OnStep()
        {
            _stepCount++;
        }

        void OnCompleteAllAction()
        {
            // Several steps before one completion, e.g. a count of 3, still give only one spread,
            // and the counter restarts at zero even when no cell is found.
            if (_stepCount >= 2)
            {
                _stepCount = 0;
                var itr = GetRandomItr();
                if (itr >= 0)
                    gf.AddTile(itr, CellFlag.Syrup);
            }
        }

        /// <summary>
        /// Tries syrup cells in random order without repeats and, for each, its neighbours in
        /// random order, returning the first neighbour that passes CanUseCell, or -1 once every
        /// source has failed.
        /// </summary>
        int GetRandomItr()
        {
            var list = gf.field.GetIndexesByFlag(CellFlag.Syrup, null);
            if (list.Count == 0)
                return -1;

            var iptr = new Index();
            var visited = new HashSet<int>();

            do
            {
                var listIndex = UnityEngine.Random.Range(0, list.Count);
                var itr = list[listIndex];

                list.RemoveAt(listIndex);

                // The set holds both visited source cells and checked neighbours, so no cell is
                // tested twice; a source already checked as a neighbour still spreads.
                visited.Add(itr);

                var neighbours = gf.field.GetNextCross(gf.field.ItrToIndex(itr, iptr), 3);
                bool trySet = false;

                while (neighbours.Count > 0)
                {
                    listIndex = UnityEngine.Random.Range(0, neighbours.Count);
                    itr = neighbours[listIndex];
                    neighbours.RemoveAt(listIndex);

                    if (!visited.Add(itr))
                        continue;

                    if (CanUseCell(itr))
                    {
                        trySet = true;
                        break;
                    }
                }

                if (trySet)
                    return itr;

            } while (list.Count > 0);

            return -1;
        }

        bool CanUseCell(int itr)
        {
            if (gf.field.IsState(itr, CellFlag.Syrup))
                return false;

            // Cells holding a brick, gift, pizza or extra-step item are accepted here before the
            // field's general CanUseCell check.
            if (gf.field.IsState(itr, CellFlag.Brick)
                   || gf.field.IsState(itr, CellFlag.Gift)
                   || gf.field.IsState(itr, CellFlag.Pizza)
                   || gf.field.IsState(itr, CellFlag.MoreStep))
                return true;

            if (gf.field.CanUseCell(itr))
                return true;

            return false;
        }
    }
}
