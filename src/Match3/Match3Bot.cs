/*
 * Runs an automatic player that makes one move each time the logic reports that all actions have
 * finished. StepBot rebuilds the candidate list from bonus jewels and from the match search, and
 * it rebuilds the requirement cells. CalcBenefit then scores every candidate with weighted
 * priorities and the level requirements gathered at Start, and the highest scoring step is played.
 * If there are no candidates, the field is mixed instead. canStep stops all moves after EndGame
 * until Reset restores it. CalcStats keeps a win and loss tally across the bot's games and shows
 * it in the edit UI.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class Match3Bot : MonoBehaviour
    {
        private Match3Logic logic;

        private GameField gf;

        /// <summary>
        /// StepBot returns at once while this is false. EndGame clears it and Reset sets it again.
        /// </summary>
        private bool canStep = true;

        /// <summary>
        /// A candidate move. When both iterators are set, the move swaps itrFirst with itrSecond.
        /// When itrSecond is -1, the move taps the bomb at itrFirst. indexes holds the cells the
        /// move is expected to clear. matchResult is set only for match steps, and bonusType only
        /// for bonus steps.
        /// </summary>
        private class Step
        {
            public MatchResult matchResult;
            public Jewel.BonusType bonusType;
            public int benefit;
            public HashSet<int> indexes = new HashSet<int>();
            public int itrFirst = -1;
            public int itrSecond = -1;
        }

        /// <summary>
        /// Grid indexes of the cells that satisfy a requirement, rebuilt by CollectReqIters before
        /// scoring. A cell appears once for each requirement it satisfies.
        /// </summary>
        private List<Index> reqIters = new List<Index>();

        private List<Step> steps = new List<Step>();

        /// <summary>
        /// Weights that CalcBenefit adds on top of the base score, which is the count of cleared
        /// cells. For example, a cleared requirement cell adds 100.
        /// </summary>
        private int priorityCreateBonus = 10;
        private int priorityRequirement = 100;
        private int prioritySyrup = 76;
        private int priorityDown = 5;
        private int priorityBlock = 33;

        #region StatisticField
        private int gameCount, win, lose;

        private void RefreshStats()
        {
            // Guards against dividing by zero before the first game, and truncates to a whole
            // percent: 2 wins in 3 games shows 66.
            var percent = gameCount > 0 ? (int)(100f * win / gameCount) : 0;
            UIEditGame.current.botText.text = string.Format(
                "Game count: {0} \n" +
                "win: {1} \n" +
                "lose: {2} \n" +
                "percent win: {3}% \n"
                , gameCount, win, lose, percent
                );
        }

        /// <summary>
        /// Match3EndGame.ShowResult calls this at the end of each bot game, and then resets the
        /// level.
        /// </summary>
        public void CalcStats()
        {
            gameCount++;
            if (Level.current.isCompleteAllReq)
            {
                win++;
            }
            else lose++;
            RefreshStats();
        }
        #endregion
        /// <summary>
        /// Filled from the current level once, and only while empty, so refills after the first
        /// happen only if the list is cleared.
        /// </summary>
        private List<Requirement> requirements = new List<Requirement>();

        private void Awake()
        {
            logic = GetComponent<Match3Logic>();
            gf = GetComponent<GameField>();
            // Subscribing here is what drives the bot: every completed round of field actions
            // schedules the next move.
            gf.m3Logic.OnCompleteAllActionEvent += OnCompleteAllAction;
        }

        void Start()
        {
            // OnEnable can run before Start and calls Start itself. This emptiness check keeps the
            // requirements from being added twice.
            if (requirements.Count == 0)
            {
                var originRequirements = Level.current.requirements;
                foreach (var req in originRequirements)
                {
                    requirements.Add(req);
                }
            }
        }

        void Reset()
        {
            steps.Clear();
            canStep = true;
            // Clearing the old candidates and restoring canStep lets a reset level start playing
            // again straight away.
            if (enabled) StepBot();
        }

        void OnEnable()
        {
            if (requirements.Count == 0)
            {
                Start();
            }
            StepBot();
            RefreshStats();
        }

        private void StepBot()
        {
            if (!logic.isActiveField || !canStep) { return; }
            steps.Clear();
            // Bonus steps are collected before match steps. The benefit comparison below uses a
            // strict less-than, so on a tie the earlier step, usually a bonus, is kept.
            CollectStepsByBonus();
            CollectStepsByMatchResults();

            // Must run before CalcBenefit, which reads reqIters for its per-cell bonus.
            CollectReqIters();

            Step bestStep = null;
            foreach (var step in steps)
            {
                CalcBenefit(step);
                if (bestStep == null || bestStep.benefit < step.benefit)
                {
                    bestStep = step;
                }
            }

            if (bestStep != null)
            {
                ApplyStep(bestStep);
            }
            else logic.MixField();
        }

        private void ApplyStep(Step step)
        {
            // A swap is made by selecting both jewels in turn. A tap arms the bomb and then taps
            // its cell.
            if (step.itrFirst >= 0 && step.itrSecond >= 0)
            {
                logic.SelectJewel(gf.field.ItrToIndex(step.itrFirst));
                logic.SelectJewel(gf.field.ItrToIndex(step.itrSecond));
            }
            else
            {
                var jewel = gf.jewels[step.itrFirst];
                jewel.ActiveBomb();
                gf.OnTapJewel(gf.field.ItrToIndex(step.itrFirst));
            }
        }

        private void CalcBenefit(Step step)
        {
            // The base score is the number of distinct cells the step clears. Every other term
            // below adds to it.
            step.benefit = step.indexes.Count;

            if (step.matchResult != null && step.matchResult.isBonus)
            {
                // A match that makes a bonus adds 10 per matched cell, so a four-cell bonus match
                // adds 40.
                step.benefit += step.matchResult.indexes.Count * priorityCreateBonus;
            }

            foreach (var cell in step.indexes)
            {
                var index = gf.field.ItrToIndex(cell);
                // Each cell whose j coordinate is above 5 adds priorityDown.
                if (index.j > 5)
                {
                    step.benefit += priorityDown;
                }

                // A cell that is locked or frozen adds 33, the block weight.
                if (gf.field.IsState(cell, CellFlag.Lock) || gf.field.IsState(cell, CellFlag.Freeze))
                {
                    step.benefit += priorityBlock;
                }

                var neighbours = gf.field.GetNext(cell);

                foreach (var nb in neighbours)
                {
                    // Each neighbour that is a brick tile adds 33, so a cell next to two bricks
                    // gains 66.
                    if (gf.field.IsBrickTile(nb)) { step.benefit += priorityBlock; continue; }
                }

                foreach (var nb in neighbours)
                {
                    // Each neighbour with syrup adds 76.
                    if (gf.field.IsState(nb, CellFlag.Syrup))
                    {
                        step.benefit += prioritySyrup;
                    }
                }

                foreach (var reqIdx in reqIters)
                {
                    // Adds 5 for every requirement cell whose i is within one of this cell and
                    // whose j is smaller than this cell's.
                    if (Mathf.Abs(index.i - reqIdx.i) <= 1 && index.j > reqIdx.j)
                    {
                        step.benefit += priorityDown;
                    }
                }

                foreach (var req in requirements)
                {
                    // Completed requirements add nothing.
                    if (req.isComplete) { continue; }
                    if (IsRequirement(cell, req))
                    {
                        step.benefit += priorityRequirement;
                    }
                    else if (req.statName.Contains("t_downElem"))
                    {
                        var downElems = gf.field.GetIndexesByType(7);
                        Index downIdx = new Index();
                        foreach (var down in downElems)
                        {
                            gf.field.ItrToIndex(down, downIdx);
                            if (index.i == downIdx.i && index.j >= downIdx.j)
                            {
                                step.benefit += priorityRequirement / 2;
                            }
                        }
                    }
                    // For flag requirements, each brick-tile neighbour (as the editor defines one)
                    // adds 100 - 33 = 67, once per such requirement.
                    if (IsFlagRequirement(req))
                    {
                        foreach (var nb in neighbours)
                        {
                            if (gf.field.IsBrickTileEditor(nb))
                            {
                                step.benefit += priorityRequirement - priorityBlock;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans every jewel slot from last to first against all requirements, including completed
        /// ones.
        /// </summary>
        private void CollectReqIters()
        {
            reqIters.Clear();
            for (int i = gf.jewels.Length - 1; i >= 0; --i)
            {
                foreach (var req in requirements)
                {
                    if (IsRequirement(i, req))
                    {
                        reqIters.Add(gf.field.ItrToIndex(i));
                    }
                }
            }
        }

        /// <summary>
        /// Bombs yield two kinds of step. The first taps the bomb on its own blast area. The others
        /// swap the bomb with each usable neighbour and blast around that neighbour. Super jewels
        /// swap with each neighbour whose type is below 7 and clear every cell of that type. Line
        /// bonuses swap only with neighbouring line bonuses and clear the cross through the
        /// neighbour.
        /// </summary>
        private void CollectStepsByBonus()
        {
            var bonus = logic.GetAllBonusJewel();

            if (bonus.Count > 0)
            {
                foreach (var b in bonus)
                {
                    if (!gf.field.CanUseCell(b)) { continue; }
                    var index = gf.field.ItrToIndex(b);
                    var jewel = gf.jewels[b];
                    if (jewel.isBonusBomb)
                    {
                        var iters = logic.GetCellsByBomb(index, jewel.bonusType);
                        CollectBonusIters(iters, jewel.bonusType, b);
                        var neighbours = gf.field.GetNext(b);
                        foreach (var nb in neighbours)
                        {
                            if (gf.jewels[nb] == null || !gf.field.CanUseCell(nb)) continue;
                            // Reuses index as the output object, so it now holds the neighbour's
                            // position.
                            index = gf.field.ItrToIndex(nb, index);
                            iters = logic.GetCellsByBomb(index, jewel.bonusType);
                            CollectBonusIters(iters, jewel.bonusType, b, nb);
                        }
                    }
                    else if (jewel.bonusType == Jewel.BonusType.Super)
                    {
                        var neighbours = gf.field.GetNext(b);
                        foreach (var nb in neighbours)
                        {
                            if (gf.jewels[nb] == null || !gf.field.CanUseCell(nb) || gf.field.GetType(nb) >= 7) continue;
                            var iters = gf.field.GetIndexesByType(gf.field.GetType(nb));
                            CollectBonusIters(iters, jewel.bonusType, b, nb);
                        }
                    }
                    else if (jewel.bonusType == Jewel.BonusType.HLine || jewel.bonusType == Jewel.BonusType.VLine)
                    {
                        var neighbours = gf.field.GetNext(b);

                        foreach (var nb in neighbours)
                        {
                            var nbJewel = gf.jewels[nb];
                            if (nbJewel == null || !gf.field.CanUseCell(nb) || !nbJewel.isBonus) { continue; }

                            if (nbJewel.bonusType == Jewel.BonusType.HLine || nbJewel.bonusType == Jewel.BonusType.VLine)
                            {
                                var iters = gf.field.GetCross(gf.field.ItrToIndex(nb));
                                CollectBonusIters(iters, jewel.bonusType, b, nb);
                            }
                        }
                    }
                }
            }
        }

        private void CollectStepsByMatchResults()
        {
            // Every match becomes a swap step from checkItr to pairItr.
            var matchResults = logic.SearchMatchList();

            foreach (var match in matchResults)
            {
                var step = new Step();
                step.matchResult = match;
                step.itrFirst = match.checkItr;
                step.itrSecond = match.pairItr;
                steps.Add(step);
                foreach (var idx in match.indexes)
                {
                    // A bonus cell in the match expands to a full line of occupied cells. HLine
                    // sweeps i from 0 to rows. Every other bonus type sweeps j from 0 to cols. The
                    // HashSet drops repeated cells.
                    if (gf.jewels[idx].isBonus)
                    {
                        if (gf.jewels[idx].bonusType == Jewel.BonusType.HLine)
                        {
                            var index = gf.field.ItrToIndex(idx);
                            index.i = 0;
                            while (index.i < gf.field.rows)
                            {
                                var itr = gf.field.IndexToItr(index);
                                if (gf.jewels[itr] != null)
                                    step.indexes.Add(itr);
                                index.i++;
                            }
                        }
                        else
                        {
                            var index = gf.field.ItrToIndex(idx);
                            index.j = 0;
                            while (index.j < gf.field.cols)
                            {
                                var itr = gf.field.IndexToItr(index);
                                if (gf.jewels[itr] != null)
                                    step.indexes.Add(itr);
                                index.j++;
                            }
                        }
                    }
                    else
                    {
                        step.indexes.Add(idx);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only cells that hold a jewel, and registers the step only if at least one such
        /// cell remains. The default itrSecond of -1 makes it a tap step.
        /// </summary>
        private Step CollectBonusIters(List<int> iters, Jewel.BonusType bonusType, int itrFirst, int itrSecond = -1)
        {
            var step = new Step();

            step.bonusType = bonusType;
            step.itrFirst = itrFirst;
            step.itrSecond = itrSecond;

            foreach (var i in iters)
            {
                if (gf.jewels[i] == null) { continue; }
                step.indexes.Add(i);
            }

            if (step.indexes.Count > 0)
            {
                steps.Add(step);
            }

            return step;
        }

        private bool IsRequirement(int itr, Requirement req)
        {
            // The first branch whose substring matches statName decides the result, so the order
            // of the branches matters.
            if (req.statName.Contains("t_matchElem"))
            {
                // Reads the single character at position 11 of statName as the gem type, for
                // example 3 from "t_matchElem3". int.Parse throws if that character is not a
                // digit.
                var gemNum = int.Parse(string.Empty + req.statName[11]);
                return gf.field.GetType(itr) == gemNum;
            }
            else if (req.statName.Contains("t_special"))
            {
                // An empty slot falls through to the final false.
                if (gf.jewels[itr]) return gf.jewels[itr].isSpecial;
            }
            else if (req.statName.Contains("t_matchUnder"))
            {
                return gf.field.IsState(itr, CellFlag.Backing);
            }
            else if (req.statName.Contains("t_matchBrick"))
            {
                return gf.field.IsState(itr, CellFlag.Brick);
            }
            else if (req.statName.Contains("t_nuts"))
            {
                return gf.field.IsState(itr, CellFlag.Nut);
            }
            else if (req.statName.Contains("t_matchPizza"))
            {
                return gf.field.IsState(itr, CellFlag.Pizza);
            }
            else if (req.statName.Contains("t_matchMoreStep"))
            {
                return gf.field.IsState(itr, CellFlag.MoreStep);
            }
            return false;
        }

        /// <summary>
        /// Requirements that get the brick-neighbour bonus in CalcBenefit.
        /// </summary>
        private bool IsFlagRequirement(Requirement req)
        {
            if (req.statName.Contains("t_matchBrick")) { return true; }
            else if (req.statName.Contains("t_nuts")) { return true; }
            else if (req.statName.Contains("t_matchMoreStep")) { return true; }
            else if (req.statName.Contains("t_matchPizza")) { return true; }
            return false;
        }

        private void OnCompleteAllAction()
        {
            if (!enabled) { return; }
            // A zero-delay Invoke defers the move out of the event callback and onto Unity's
            // invoke scheduling.
            Invoke("StepBot", 0f);
        }

        private void EndGame()
        {
            // Blocks further moves until Reset sets canStep again.
            canStep = false;
        }
    }
}
