/*
 * Runs scripted cell changes after player moves. OnStep sets a flag on each move. When the board
 * then reports that all actions are complete, the current step count is read from the "t_steps"
 * statistic. Every StepData for that step either reveals a cell's objects or swaps the objects of
 * two cells with a half-second move animation. The affected cells are then queued for match
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;
using Match3;

namespace Match3
{
    public class SwapCellLogic : MonoBehaviour
    {
        GameField gf;
        List<LevelManager.StepData> _listSteps = new List<LevelManager.StepData>();
        bool _isStep;

        void Awake()
        {
            gf = GetComponent<GameField>();
            gf.m3Logic.OnCompleteAllActionEvent += OnCompleteAllAction;
            gf.m3Logic.OnStepEvent += OnStep;
        }

        public void Init(List<LevelManager.StepData> steps)
        {
            // Copies the list, so later changes to the caller's list do not reach this component.
            _listSteps = new List<LevelManager.StepData>(steps);
        }

        void OnCompleteAllAction()
        {
            if (_isStep)
            {
                // The flag is cleared first, so the actions queued below do not trigger a second
                // run when they complete.
                _isStep = false;

                int currentStep = (int)GameStatistic.inst.GetStatValue("t_steps");
                foreach (LevelManager.StepData step in _listSteps)
                {
                    // Several entries can share the same step, and each of them runs.
                    if (step.step == currentStep)
                    {
                        // A non-negative itrNew means reveal that cell; otherwise the entry swaps
                        // itrStart and itrEnd.
                        if (step.itrNew >= 0)
                        {
                            gf.ShowCellObjects(step.itrNew);
                            gf.m3Logic.checkMatchList.Add(step.itrNew);//new
                            // A zero-length action gives the board an action to process after the
                            // reveal.
                            gf.m3Logic.AddAction(new TimeJewelAction(null, 0));
                        }
                        else
                        {
                            float time = 0.5f;
                            // The wait action matches the move time, so the board waits for the
                            // animation.
                            gf.m3Logic.AddAction(new TimeJewelAction(null, time));

                            List<GameObject> listStart = gf.GetCellObjects(step.itrStart);
                            List<GameObject> listEnd = gf.GetCellObjects(step.itrEnd);

                            Vector3 posStart = gf.IndexToWorldPoint(gf.field.ItrToIndex(step.itrStart));
                            Vector3 posEnd = gf.IndexToWorldPoint(gf.field.ItrToIndex(step.itrEnd));

                            MoveToObjects(listStart, posEnd, time);
                            MoveToObjects(listEnd, posStart, time);

                            // The objects are swapped in the field data straight away, while their
                            // visuals travel for the next half second.
                            gf.SwapAllObjects(step.itrStart, step.itrEnd);

                            gf.m3Logic.checkMatchList.Add(step.itrStart);
                            gf.m3Logic.checkMatchList.Add(step.itrEnd);
                        }
                    }
                }

                // The sound plays only when something was queued.
                if (gf.m3Logic.haveActions)
                {
                    GameSounds.SwapCell();
                }
            }
        }

        void MoveToObjects(List<GameObject> list, Vector2 pos, float time)
        {
            foreach (GameObject go in list)
            {
                var ep = Fx.FxManager.GetEffectProc(go);
                // Finishes any running effects first, so the new move starts from a settled
                // position.
                ep.DoneEffects();
                // The target is passed as a Vector2, so its z is dropped, and it is applied as a
                // local position.
                ep.AddEffect(new Fx.FxMoveTo(go, time)
                {
                    to = pos,
                    isLocal = true,
                    transitionFunction = Fx.Transitions.easeInOut
                });
            }
        }

        void OnStep()
        {
            _isStep = true;
        }

    }
}
