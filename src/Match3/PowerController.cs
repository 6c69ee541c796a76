/*
 * Fills a slider with matched elements and turns each full bar of 100 into a Super bonus on the
 * board. RefreshLabel is subscribed to the "t_matchElems" statistic while the component is
 * enabled. It stores the remainder for LateUpdate to animate and sets canCreateBonus when a new
 * hundred is crossed. When the board reports that all actions are complete, a pending bonus starts
 * CreateBonus. That coroutine flies the animator object to a random jewel and places the bonus
 * there. EndGame and ResumeGame switch the component, and so the subscription, off and on.
 */
using UnityEngine;
using System.Collections;
using Match3;
using System.Collections.Generic;

namespace Match3
{

    public class PowerController : MonoBehaviour
    {
        /// <summary>
        /// Elements needed per bonus; also the slider's maximum.
        /// </summary>
        int countMax = 100;

        [SerializeField]
        private UnityEngine.UI.Slider slider;
        /// <summary>
        /// Number of whole hundreds already rewarded.
        /// </summary>
        int last;

        /// <summary>
        /// Pending slider target; 0 means nothing to animate.
        /// </summary>
        float curValue;

        Fx.EffectProc effectProc;
        Match3Logic logic;
        bool canCreateBonus;

        public Animator animator;

        void Reset()
        {
            last = 0;
            enabled = true;
            // Resets the hundreds count, then reloads the slider from the current stat value.
            Start();
        }
        
        void EndGame()
        {
            enabled = false;
        }
        
        void ResumeGame()
        {
            enabled = true;
            
        }

        void OnEnable()
        {
            // Subscribing in OnEnable and removing in OnDisable keeps disabled controllers from
            // reacting to stat changes.
            GameStatistic.inst.RegisterCallback("t_matchElems", RefreshLabel);
        }

        void OnDisable()
        {
            GameStatistic.inst.UnregisterCallback("t_matchElems", RefreshLabel);
        }

        void Awake()
        {
            logic = GetComponent<Match3Logic>();
            logic.OnCompleteAllActionEvent += OnCompleteAllAction;
        }

        void Start()
        {
            RefreshLabel(GameStatistic.inst.GetStatValue("t_matchElems"));
            
             effectProc = Fx.FxManager.GetEffectProc(slider.gameObject);

            slider.value = 0;
            slider.maxValue = countMax;
        }

        void LateUpdate()
        {
            // A total that lands exactly on a multiple of 100 gives a remainder of 0, so no fill
            // animation runs for it.
            if (curValue != 0)
            {
                effectProc.ClearEffects();
                effectProc.AddEffect(new Fx.UISliderFx(slider, 0.2f, curValue));
                curValue = 0;
                if (animator != null)
                {
                    // While a bonus is pending, the animation clip is not played.
                    if (!canCreateBonus)
                    {
                        animator.Play("MultiBimb");
                    }
                }
            }
        }

        void OnCompleteAllAction()
        {
            // Bonuses are granted only once the board has settled. The flag is cleared before the
            // coroutine starts, so later completion events do not start it twice.
            if (canCreateBonus && enabled)
            {
                canCreateBonus = false;
                StartCoroutine(CreateBonus());
                              
            }
        }

        IEnumerator CreateBonus()
        {
            GameSounds.AddSuper();
            if (AnimationController.inst != null)
            {
                AnimationController.inst.PlayApplauseInGame();
            }

            int itr = logic.GetRandomValidJewelItr();

            // The chosen jewel is locked and a one-second wait action is queued, which keeps the
            // board busy while the object flies in.
            logic.gf.field.SetLock(itr, true);

            logic.AddAction(new TimeJewelAction(null, 1.0f));


            Transform target = logic.gf.jewels[itr].transform;

            GameObject go = animator.gameObject;

            Vector3 pos = go.transform.position;

            var ep = Fx.FxManager.GetEffectProc(go);
            ep.AddEffect(new Fx.FxMoveSpline(go, 1.0f)
            {
                perpTwo = 0.3f,
                to = target.position,
                from = pos,
                transitionFunction = Fx.Transitions.easeOut,

            });

            // Matches the one-second flight, so the bonus appears as the object arrives.
            yield return new WaitForSeconds(1.0f);

            logic.AddBonus(itr, Jewel.BonusType.Super);


            // The object jumps back to its start at once, then scales up from zero to full size.
            ep.AddEffect(new Fx.FxMoveTo(go, 0) { to = pos });
			ep.AddEffect(new Fx.FxScale(go, 0.5f)
				{
					from = Vector3.zero,
					to = Vector3.one,
                    transitionFunction = Fx.Transitions.easeInBounce
				});

            if (TutorialMan.inst)
                TutorialMan.inst.Notify(TutorialEvent.ShowSuperBonus);
        }

        /// <summary>
        /// For a value of 250, the remainder 50 becomes the slider target and 250/100 = 2 is above
        /// last 0, so a bonus is flagged and last becomes 2. Crossing several hundreds between
        /// settles still flags a single bonus.
        /// </summary>
        void RefreshLabel(float value)
        {
            int val = (int)value;
            int offset = val % countMax;
            
            curValue = offset;
            
            offset = val / countMax;
            if (offset > last)
            {
                canCreateBonus = true;
                last = offset;
            }

        }

        
    }
}
