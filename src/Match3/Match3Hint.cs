/*
 * Highlights an available move once the player has been idle for Params.inst.hintTime. LateUpdate
 * accumulates time only while the logic is enabled and has no actions, then calls ShowHint.
 * ShowHint reuses the cached iterators in _hintIters, or searches for a new match when the cache
 * is empty. Any new jewel action, reset, end of game or resume clears both the cache and the
 * timer. Selecting a jewel only removes the effects, so the same move can be shown again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class Match3Hint : MonoBehaviour
    {
        private GameField gf;

        private Match3Logic logic;

        float _timer = 0;

        /// <summary>
        /// Cells of the hinted move. The first is pairItr and the rest are the match cells, or
        /// whatever list was passed to ShowHint.
        /// </summary>
        private List<int> _hintIters = new List<int>();

        void Start()
        {
            logic = GetComponent<Match3Logic>();
            gf = GetComponent<GameField>();
            logic.OnSelectJewelEvent += OnSelectJewel;
            logic.OnAddJewelActionEvent += OnAddJewelAction;
        }

        void OnAddJewelAction(JewelAction action)
        {
            StopHint();
        }

        void LateUpdate()
        {
            if (!enabled || logic.haveActions || !logic.enabled)
                return;
            _timer += Time.deltaTime;
            if (_timer >= Params.inst.hintTime)
            {
                // Subtracting instead of zeroing keeps the remainder, so the hint repeats every
                // hintTime seconds while the player stays idle.
                _timer -= Params.inst.hintTime;
                ShowHint();
            }
        }

        void OnSelectJewel(int itr)
        {
            // Only the effects are cleared here. The cached move survives, so the next hint skips
            // the search.
            if (_hintIters.Count > 0)
            {
                ResetFx();
            }
        }

        void Reset()
        {
            StopHint();
            enabled = true;
        }

        void EndGame()
        {
            enabled = false;
            StopHint();
        }

        void Pause(bool pause)
        {
            enabled = !pause;
        }

        void ResumeGame()
        {
            StopHint();
        }

        public void StopHint()
        {
            _timer = 0;
            _hintIters.Clear();
        }

        void ResetFx()
        {
            foreach (var i in _hintIters)
            {
                var jewel = gf.GetJewel(i);
                if (jewel != null)
                {
                    Fx.FxManager.DoneFx(jewel.gameObject);
                }
            }
        }

        /// <summary>
        /// Searches for a match only when nothing is cached. The cached move is pairItr first,
        /// then the match cells (checkItr leads them).
        /// </summary>
        bool CheckHint()
        {
            if (_hintIters.Count == 0)
            {
                var matchResult = logic.SearchMatch();
                if (matchResult != null)
                {
                    _hintIters.Add(matchResult.pairItr);
                    _hintIters.AddRange(matchResult.indexes);
                }
            }
            return _hintIters.Count > 0;
        }

        void ShowHint()
        {
            if (CheckHint())
            {
                // A single cached cell can come only from ShowHint(list). Otherwise the first two
                // cells are shown as a pair and every other cell on its own.
                if (_hintIters.Count == 1)
                {
                    var jewel = gf.GetJewel(_hintIters[0]);
                    if (jewel)
                    {
                        Fx.FxManager.ShowHint(jewel.gameObject);
                    }
                }
                else
                {
                    var one = gf.GetJewel(_hintIters[0]);
                    var two = gf.GetJewel(_hintIters[1]);

                    if (one && two)
                    {
                        Fx.FxManager.ShowHint2(one.gameObject, two.gameObject);
                    }

                    for (int i = 2; i < _hintIters.Count; ++i)
                    {
                        var jewel = gf.GetJewel(_hintIters[i]);
                        if (jewel)
                        {
                            Fx.FxManager.ShowHint3(jewel.gameObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the cache with the given cells and shows them at once, without waiting for the
        /// timer. An empty list falls back to a fresh search.
        /// </summary>
        public void ShowHint(List<int> iters)
        {
            StopHint();
            _hintIters.AddRange(iters);
            ShowHint();
        }
    }
}
