/*
 * Moves and spawns bees on a match-3 field. After a player step, once the match logic reports all
 * actions done and is free, bees may hop onto cells of the currently available matches, and new
 * bees fly in from the right up to the level's limits. A bee marks its target cell with
 * CellFlag.Bee and keeps that index in Bee.itr. Swapping the bee's cell makes it hop to another
 * match or fly off to the left, where it is destroyed. Every flight runs as an effect chain on the
 * bee's effect processor.
 */
using Fx;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class BeeController : MonoBehaviour
    {
        private GameField gf;
        /// <summary>
        /// Set by each step and cleared only once OnCompleteAllAction passes its checks, so a step
        /// with too few matches still lets a later completion act.
        /// </summary>
        private bool _isStep;
        private float timeFx = 1.5f;

        private List<Bee> beeList = new List<Bee>();

        int maxCount = 4;
        int minCount = 1;

        private void Reset()
        {
            _isStep = false;

            foreach (var item in beeList)
                Spawner.Destroy(item.gameObject);

            beeList.Clear();
        }

        public void Init(LevelManager.BeeData data)
        {
            maxCount = data.max;
            minCount = data.min;
        }

        void EndGame()
        {
            enabled = false;
            FlyAwayAll();
        }

        void OnStep()
        {
            _isStep = true;
        }

        void Pause(bool pause)
        {
            enabled = !pause;
        }

        void Start()
        {
            gf = GetComponent<GameField>();
            gf.m3Logic.OnCompleteAllActionEvent += OnCompleteAllAction;
            gf.m3Logic.OnStepEvent += OnStep;
            gf.m3Logic.OnAddSwapActionEvent += OnAddSwapAction;
        }

        private void OnAddSwapAction(int itr1, int itr2)
        {
            OnFallJewel(itr1);
            OnFallJewel(itr2);
        }

        private void OnFallJewel(int itr)
        {
            foreach (var item in beeList)
                if (item.itr == itr)
                {
                    var list = gf.m3Logic.SearchMatchAll();
                    if(list.Count <= 1)
                        FlyAway(item);
                    else
                        ReFlyBee(item, list);
                    // The break is required: FlyAway removes the bee from beeList, and continuing
                    // this foreach afterwards would throw.
                    break;
                }
        }

        private void OnMixField()
        {
            FlyAwayAll();
        }

        private void OnReleaseCell(int itr)
        {
            foreach (var bee in beeList)
                if (bee.itr == itr)
                {
                    FlyAway(bee);
                    break;
                }
        }

        void OnCompleteAllAction()
        {
            if (!enabled || !_isStep || !gf.m3Logic.isFreeState)
                return;

            var list = gf.m3Logic.SearchMatchAll();
            // One match or none leaves nothing to claim; returning here keeps _isStep set.
            if (list.Count <= 1)
                return;

            _isStep = false;

            // The first match is dropped before any bee uses the list, so that match never gets a
            // bee.
            list.RemoveAt(0);

            // заставляем перелететь
            if (beeList.Count > 0)
                foreach (var bee in beeList)
                {
                    if (list.Count == 0)
                        break;

                    // Each bee hops with a 30% chance; ReFlyBee consumes the entry it picks, so
                    // bees take different entries.
                    if (Random.value > 0.3f)
                        continue;

                    ReFlyBee(bee, list);
                }

            // появление новой пчелы
            if (beeList.Count < maxCount)
            {
                // если уже есть условия для появления пчелы
                bool needSpawn = beeList.Count < minCount;
                // n is fixed at the free slot count before spawning, e.g. 1 bee with maxCount 4
                // tries three slots; below minCount the first try always spawns, and later tries
                // spawn with a 30% chance.
                for (int i = 0, n = maxCount - beeList.Count; i < n; i++)
                {
                    if(list.Count == 0)
                        break;

                    // если необходимости нет, позволим сработать инерции ))
                    if (!needSpawn && Random.value > 0.3f)
                        continue;

                    var beeGO = Spawner.Instantiate("Bee", transform);

                    var bee = beeGO.GetComponent<Bee>();
                    beeList.Add(bee);

                    // Re-rolls the start point until it lies on the right half of the radius-12
                    // circle.
                    do {
                        bee.transform.position = randomPoint;
                    } while (bee.transform.position.x < 0f);

                    ReFlyBee(bee, list);
                    needSpawn = false;
                }
            }
        }

        public Vector3 randomPoint
        {
            get
            {
                return Random.insideUnitCircle.normalized * 12f;
            }
        }

        private void FreeCell(Bee bee)
        {
            if (bee.itr >= 0)
            {
                gf.field.RemoveState(bee.itr, CellFlag.Bee);
                bee.itr = -1;
            }
        }

        /// <summary>
        /// Removes one random entry from list and sends the bee to that entry's checkItr or pairItr
        /// with equal odds; with an empty list or a -1 cell the bee leaves instead.
        /// </summary>
        private void ReFlyBee(Bee bee, List<MatchResult> list)
        {
            if (list.Count == 0)
            {
                FlyAway(bee);
                return;
            }

            int itr = -1;

            while (list.Count > 0)
            {
                var index = Random.Range(0, list.Count);

                var mr = list[index];
                list.RemoveAt(index);

                itr = Random.value > 0.5f ? mr.checkItr : mr.pairItr;
                break;
            }

            if (itr == -1)
            {
                FlyAway(bee);
                return;
            }

            // The old cell is freed before Fly marks the new one, so a bee flags one cell at a
            // time.
            FreeCell(bee);

            Fly(bee, itr);
            GetComponent<Match3Hint>().StopHint();
            gf.m3Logic.AddAction(new TimeJewelAction(null, 0f));
        }

        private void Fly(Bee bee, int itr)
        {
            bee.itr = itr;
            gf.field.AddState(itr, CellFlag.Bee);

            AddFlyFx(bee.gameObject, gf.jewels[itr].transform.position, false);
        }

        private void FlyAway(Bee bee)
        {
            FreeCell(bee);

            // Exit points are re-rolled until x <= 0, so leaving bees head for the left half.
            Vector2 to;
            do
            {
                to = randomPoint;
            } while (to.x > 0f);

            AddFlyFx(bee.gameObject, to, true);

            beeList.Remove(bee);
        }

        private void FlyAwayAll()
        {
            // Always takes index 0 because FlyAway removes that bee from the list.
            while (beeList.Count > 0)
                FlyAway(beeList[0]);
        }

        private void AddFlyFx(GameObject go, Vector2 to, bool death)
        {
            var ep = FxManager.GetEffectProc(go);

            // Clearing first lets a redirected bee start a fresh chain from where it currently is.
            ep.ClearEffects();

            ep.AddEffect(new FxPlayAnim(go, 0f) {
                anim = "fly",
                targetName = "core"
            });
            ep.AddEffect(new FxMoveSpline(go, timeFx) {
                from = go.transform.position,
                to = to,
                transitionFunction = Fx.Transitions.easeOut,
                perpTwo = Random.value
            });

            if (death)
            {
                ep.AddEffect(new FxDestroySpawner(go, 0f));
            }
            else
            {
                ep.AddEffect(new FxPlayAnim(go, 0f) {
                    anim = "idle",
                    targetName = "core"
                });
            }
        }
    }
}
