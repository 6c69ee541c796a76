/*
 * Plays out the end of a level. The component starts disabled. EndGame enables it and turns off
 * touch input, and LateUpdate then waits until the logic is idle with nothing invoked. If every
 * requirement is complete and steps remain, those steps are turned into score first. ShowResult
 * either records the bot's result and resets the level, or pauses play and hands control to the
 * game UI.
 */
using UnityEngine;

namespace Match3
{
    public class Match3EndGame : MonoBehaviour
    {
        private int numCreateBonus;

        private Match3Logic m3Logic;

        private int steps;

        void Start()
        {
            enabled = false;
            m3Logic = GetComponent<Match3Logic>();
        }

        void Reset()
        {
            CancelInvoke();
            enabled = false;
        }

        void ResumeGame()
        {
            Reset();
        }

        void EndGame()
        {
            // Repeated EndGame calls are ignored while the sequence is running.
            if (enabled) { return; }
            enabled = true;
            TouchPanel.inst.enabled = false;

            steps = 4;
            if (Level.current.leftSteps > steps)
            {
                // Caps steps at half the remaining steps rounded up, with at most 4. For example,
                // 5 left gives min(3, 4) = 3, and 10 left gives 4.
                steps = Mathf.Min(Level.current.leftSteps / 2 + (Level.current.leftSteps % 2), steps);
            }
        }

        void LateUpdate()
        {
            // The IsInvoking check stops ShowResult from being scheduled again on every idle
            // frame.
            if (!m3Logic.haveActions && !IsInvoking())
            {
                if (Level.current.isCompleteAllReq && Level.current.leftSteps > 0)
                {
                    AddScoreByStep(); return;
                }
                else
                    Invoke("ShowResult", 0.5f);
            }
        }

        void AddBonus()
        {
            m3Logic.AddRandomBonus(Jewel.BonusType.None);
            GameStatistic.SendVar(StatID.Steps, 1);
            // Once numCreateBonus counts down to zero, the repeating AddBonus invoke is cancelled.
            if ((--numCreateBonus) == 0)
            {
                CancelInvoke("AddBonus");
                Invoke("Wait", 1f);
            }
        }

        void AddScoreByStep()
        {
            // Awards 500 per remaining step: 3 steps give 1500.
            var score = 500 * Level.current.leftSteps;
            GameStatistic.SendScore(score);
            Fx.FxManager.ShowScoreFx(score, UIStepPosition.position, Color.blue);
            Invoke("ShowResult", 1.0f);
        }

        void Wait()
        {

        }

        void ShowResult()
        {
            if (GetComponent<Match3Bot>().enabled)
            {
                GetComponent<Match3Bot>().CalcStats();
                Level.current.Reset();
            }
            else
            {
                m3Logic.Pause(true);
                enabled = false;
                GameUI.current.OnEndGame();
            }
        }
    }
}
