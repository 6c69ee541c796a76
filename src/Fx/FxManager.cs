/*
 * Plays the visual effects of a match-three board: bonus markers, jewel removal, hints, bomb and
 * line ripples, flying rewards and score popups. Every public method is static and reaches the
 * enabled instance through current, which OnEnable sets and OnDisable clears. Prefabs are fetched
 * from assets by name, and motion is queued on an EffectProc component that GetEffectProc finds or
 * adds on the target. Many methods call DoneEffects before queuing, so an earlier sequence ends
 * and the object starts from its resting state. DestroyJewelDown records lastDestroyPos, which
 * Damage, ShowStar and ReqFlyTo use as their start point.
 */
using UnityEngine;
using System;

using ProEffectManager;

namespace Fx
{
	public class FxManager : MonoBehaviour
	{
		/// <summary>
		/// The enabled instance. Each method that loads prefabs dereferences it with no null check,
		/// so those calls need an enabled FxManager with assets set; only ShowScoreFx tests for it.
		/// </summary>
		static FxManager current;

		public Assets assets;
	
		/// <summary>
		/// Static, so it stays at the origin until DestroyJewelDown has run once.
		/// </summary>
		public static Vector3 lastDestroyPos;

		void OnEnable()
		{
			current = this;
		}
		
		void OnDisable()
		{
			current = null;
		}

		/// <summary>
		/// Finds a prefab named after the bonus enum value and attaches it at the jewel's centre.
		/// For the line and double-bomb bonuses it also hides the jewel's own graphics, so only the
		/// prefab shows. A missing prefab logs a warning and leaves the jewel unchanged.
		/// </summary>
		public static void OnAddBonus(Jewel jewel)
		{
			var bonusType = jewel.bonusType;
		
			GameObject prefab = current.assets.GetPrefab(bonusType.ToString());
			if (prefab == null)
			{
				Debug.LogWarning("Bonus not found: " + bonusType.ToString());
				return;
			}
			
			GameObject go = Instantiate(prefab);
			go.transform.SetParent(jewel.transform, false);
			go.transform.localPosition = Vector3.zero;
			
			switch (jewel.bonusType)
			{
				case Jewel.BonusType.HLine:
				case Jewel.BonusType.VLine:
				case Jewel.BonusType.DoubleBomb:
					jewel.GetGraphics().SetActive(false);
					break;
			}	
		}
		
		/// <summary>
		/// Jewels of type 15 are collapsed at once and get a GarbageFx burst. Any other type
		/// shrinks to zero over 0.2 s and gets two explosion prefabs at its world position. Either
		/// way the jewel is flagged and released right after the effects start.
		/// </summary>
		public static void OnJewelDestroy(Jewel jewel)
		{
			if (jewel.type == 15)
			{
				jewel.transform.localScale = Vector3.zero;
				GameObject prefab = current.assets.GetPrefab("GarbageFx");
				// Keeps the prefab's local transform under the manager, then overwrites the world
				// position.
				GameObject go = Instantiate(prefab, current.transform, false);
				go.transform.position = jewel.transform.position;
			}
			else
			{
				EffectProc ep = GetEffectProc(jewel.gameObject);
		
				// Ends any running hint or move first, so the shrink starts from the jewel's final
				// state.
				ep.DoneEffects();
				
				ep.AddEffect(new FxScaleTo(jewel.gameObject, .2f)
			            {to = Vector3.zero});
				
				GameObject prefab = current.assets.GetPrefab("JewelExplos");
				GameObject go = Instantiate(prefab);
				go.transform.SetParent(current.transform);
				go.transform.position = jewel.transform.position;
				
				prefab = current.assets.GetPrefab("JewelExplosPS");
				go = Instantiate(prefab);
				go.transform.SetParent(current.transform);
				go.transform.position = jewel.transform.position;
			}
			
			jewel.isDestroy = true;
			jewel.Release();
		}
		
		/// <summary>
		/// The zero local position is set before parenting with worldPositionStays false, so it
		/// becomes the offset under the jewel.
		/// </summary>
		public static void AddSpecial(Jewel jewel)
		{
			GameObject prefab = current.assets.GetPrefab("special");
		
			GameObject go = Instantiate(prefab);
			go.transform.localPosition = Vector3.zero;
			go.transform.SetParent(jewel.transform, false);
		}
		
		
		/// <summary>
		/// Spawns at lastDestroyPos and flies along a spline to the fixed world point (1.45, 2.33)
		/// over 1 s, then runs a 0.7 s particle step and destroys itself.
		/// </summary>
		public static void Damage()
		{
			GameObject prefab = current.assets.GetPrefab("damage");

			GameObject go = Instantiate(prefab);
			go.transform.SetParent(current.transform);

			go.transform.position = lastDestroyPos;
			
			EffectProc ep = GetEffectProc(go);
			
			ep.AddEffect(new FxMoveSpline(go, 1.0f) {to = new Vector2(1.45f, 2.33f), transitionFunction = Transitions.easeInOut});
			ep.AddEffect(new FxPartSysTurn(go, .7f));
			ep.AddEffect(new FxDestroy(go, 0f));
		}
		
		/// <summary>
		/// Records the position before anything else. Unlike OnJewelDestroy, it only shrinks the
		/// jewel: it does not release it or spawn explosions.
		/// </summary>
		public static void DestroyJewelDown(Jewel jewel)
		{
			lastDestroyPos = jewel.transform.position;
			
			jewel.isDestroy = true;
		
			EffectProc ep = GetEffectProc(jewel.gameObject);
		
			ep.DoneEffects();
			
			ep.AddEffect(new FxScaleTo(jewel.gameObject, .2f)
			            {to = Vector3.zero});
			
		}

		/// <summary>
		/// Two local-scale pulses, each up to 1.3 ease-out and back to 1 ease-in in 0.4 s steps,
		/// for 1.6 s in all.
		/// </summary>
		public static void ShowHint(GameObject go)
		{
			EffectProc ep = GetEffectProc(go);

			ep.DoneEffects();
			ep.AddEffect(new FxScaleTo(go, .4f) 
			             {to = Vector2.one * 1.3f, transitionFunction = Transitions.easeOut, isLocal = true});

			ep.AddEffect(new FxScaleTo(go, .4f) 
			             {to = Vector2.one, transitionFunction = Transitions.easeIn, isLocal = true});
			ep.AddEffect(new FxScaleTo(go, .4f) 
			             {to = Vector2.one * 1.3f, transitionFunction = Transitions.easeOut, isLocal = true});

			ep.AddEffect(new FxScaleTo(go, .4f) 
			             {to = Vector2.one, transitionFunction = Transitions.easeIn, isLocal = true});
		}
		
		/// <summary>
		/// Each object leans 15% of the way toward the other; objects 1 unit apart get a 0.15
		/// offset. The offset comes from world positions but is applied as a local offset.
		/// </summary>
		public static void ShowHint2(GameObject go1, GameObject go2)
		{
			_HintMove(go1,  (Vector2)(go2.transform.position - go1.transform.position) * .15f);
			_HintMove(go2,  (Vector2)(go1.transform.position - go2.transform.position) * .15f);
		}
		
		/// <summary>
		/// Wobbles +5°, 0, −5° about Z, then turns to 360, with each step 0.2 s. A 0.7 s Effect
		/// follows, then the same run repeats, for about 2.3 s in all.
		/// </summary>
		public static void ShowHint3(GameObject go)
		{
			EffectProc ep = GetEffectProc(go);

			ep.DoneEffects();

			ep.AddEffect(new FxRotateTo(go, .2f) 
			             {to = Vector3.forward * 5, isLocal = true});
			ep.AddEffect(new FxRotateTo(go, .2f) 
			             {to = Vector2.zero, isLocal = true});
			ep.AddEffect(new FxRotateTo(go, .2f) 
			             {to = Vector3.forward * -5, isLocal = true});
			ep.AddEffect(new FxRotateTo(go, .2f) 
			             {to = Vector3.forward * 360, isLocal = true});

			ep.AddEffect(new Effect(go, .7f));

			ep.AddEffect(new FxRotateTo(go, .2f) 
			             {to = Vector3.forward * 5, isLocal = true});
			ep.AddEffect(new FxRotateTo(go, .2f) 
			             {to = Vector2.zero, isLocal = true});
			ep.AddEffect(new FxRotateTo(go, .2f) 
			             {to = Vector3.forward * -5, isLocal = true});
			ep.AddEffect(new FxRotateTo(go, .2f) 
			             {to = Vector3.forward * 360, isLocal = true});
		}

		/// <summary>
		/// dir is the local offset; sPos is taken after DoneEffects, so a move still running ends
		/// first and gives back the rest position.
		/// </summary>
		static void _HintMove(GameObject go, Vector2 dir)
		{
			EffectProc ep = GetEffectProc(go);
			
			ep.DoneEffects();
			
			Vector2 sPos = go.transform.localPosition;
			
			// Goes out to dir, back to 15% of dir, out again and home. For dir (0.15, 0), x
			// relative to sPos goes 0.15, 0.0225, 0.15, 0.
			ep.AddEffect(new FxMoveTo(go, .2f) 
			             {to = sPos + dir, transitionFunction = Transitions.easeIn, isLocal = true});
			ep.AddEffect(new FxMoveTo(go, .2f) 
			             {to = sPos + dir * .15f, transitionFunction = Transitions.easeOut, isLocal = true});
			ep.AddEffect(new FxMoveTo(go, .2f) 
			             {to = sPos + dir, transitionFunction = Transitions.easeIn, isLocal = true});

			ep.AddEffect(new FxMoveTo(go, .2f) 
			             {to = sPos, transitionFunction = Transitions.easeOut, isLocal = true});

			ep.AddEffect(new Effect(go, .7f));

			ep.AddEffect(new FxMoveTo(go, .2f) 
			             {to = sPos + dir, transitionFunction = Transitions.easeIn, isLocal = true});
			ep.AddEffect(new FxMoveTo(go, .2f) 
			             {to = sPos + dir * .15f, transitionFunction = Transitions.easeOut, isLocal = true});
			ep.AddEffect(new FxMoveTo(go, .2f) 
			             {to = sPos + dir, transitionFunction = Transitions.easeIn, isLocal = true});
			
			ep.AddEffect(new FxMoveTo(go, .2f) 
			             {to = sPos, transitionFunction = Transitions.easeOut, isLocal = true});
		}

		/// <summary>
		/// Both targets are read when queued, after DoneEffects. The object hops 0.1 up in 0.03 s
		/// and bounces back over 0.3 s to where it rested at the call.
		/// </summary>
		public static void Jump(GameObject go)
		{
			EffectProc ep = GetEffectProc(go);

			ep.DoneEffects();

			ep.AddEffect(new FxMoveTo(go, .03f) 
			             {to = go.transform.localPosition + Vector3.up * .1f, transitionFunction = Transitions.easeOut, isLocal = true});
			ep.AddEffect(new FxMoveTo(go, .3f) 
			             {to = go.transform.localPosition, transitionFunction = Transitions.easeOutBounce, isLocal = true});
		}

		/// <summary>
		/// Expects a RectTransform. Otherwise rt is null and reading anchoredPosition throws. The
		/// object bumps 5 units up and back in 0.05 s steps.
		/// </summary>
		public static void OnChangeReq(GameObject go)
		{
			EffectProc ep = GetEffectProc(go);

			RectTransform rt = go.transform as RectTransform;
			
			ep.DoneEffects();
			
			ep.AddEffect(new UIMoveToFx(go, .05f) 
			             {to = rt.anchoredPosition + Vector2.up * 5});
			
			ep.AddEffect(new UIMoveToFx(go, .05f) 
			             {to = rt.anchoredPosition});
		}
		
		/// <summary>
		/// Reuses an existing component, so repeated calls on one object add to the same effect
		/// queue.
		/// </summary>
		public static EffectProc GetEffectProc(GameObject go) 
		{
			EffectProc ep = go.GetComponent<EffectProc>();
			if (ep == null)
			{
				ep = go.AddComponent<EffectProc>();
			}
			
			return ep;
		}
		
		/// <summary>
		/// Unlike GetEffectProc, adds nothing when the object has no EffectProc.
		/// </summary>
		public static void ClearFx(GameObject go) 
		{
			EffectProc ep = go.GetComponent<EffectProc>();
			if (ep != null)
			{
				ep.ClearEffects();
			}
		}
		
		public static void DoneFx(GameObject go) 
		{
			EffectProc ep = go.GetComponent<EffectProc>();
			if (ep != null)
			{
				ep.DoneEffects();
			}
		}

		/// <summary>
		/// Queues one FxFade per SpriteRenderer found under the object. The zero-length update
		/// right away lets the fades start in this call instead of on a later update.
		/// </summary>
		public static void Fade(GameObject go, bool isIn, float timeFx)
		{
			EffectProc ep = GetEffectProc(go);

			SpriteRenderer[] renders = go.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer render in renders)
			{
				ep.AddEffect(new FxFade(render, timeFx, isIn));
			}
			
			ep.UpdateEffects(0f);
		}

		
		/// <summary>
		/// Starts at lastDestroyPos and spins the child named shine over 2 s. Scale grows from 0 to
		/// 3 in 0.3 s, holds 0.3 s, then eases to 1 in 0.5 s. The star then moves to toPos in 0.75
		/// s, hides shine, and pops to 1.2 and back.
		/// </summary>
		public static void ShowStar(Transform star, Vector3 toPos)
		{
			EffectProc ep = GetEffectProc(star.gameObject);

			star.position = lastDestroyPos;
				
			GameObject go = star.gameObject;
				
			ep.AddEffect(new FxRotateTo(go, 2f) 
			             {isNext = true, targetName = "shine", to = Vector3.forward * 360});
				
			ep.AddEffect(new FxScale(go, .3f) 
			             {from = Vector2.zero, to = Vector2.one * 3, transitionFunction = Transitions.easeOut});
			ep.AddEffect(new Effect(go, .3f));
			ep.AddEffect(new FxScaleTo(go, .5f) 
			             {to = Vector2.one * 1f, isNext = true});
				
			ep.AddEffect(new FxMoveTo(go, .75f) 
			             {to = toPos, transitionFunction = Transitions.easeIn});
				
			ep.AddEffect(new FxTurnActive(go, 0f)
			             {targetName = "shine", active = false, isNext = true});

			ep.AddEffect(new FxScaleTo(go, .1f) 
			             {to = Vector2.one * 1.2f});
			ep.AddEffect(new FxScaleTo(go, .1f) 
			             {to = Vector2.one * 1f});
		}
		
		/// <summary>
		/// Starts at the fixed world point (−2.38, 3.62), unparented, and moves to the jewel in 0.7
		/// s. It then runs a 0.5 s particle step and destroys itself.
		/// </summary>
		public static void StepToBonus(Jewel jewel)
		{
			GameObject prefab = current.assets.GetPrefab("stepToBonus");
			
			GameObject go = Instantiate(prefab);
			EffectProc ep = GetEffectProc(go);
			
			go.transform.position = new Vector2(-2.38f, 3.62f);
			
			ep.AddEffect(new FxMoveTo(go, .7f) {to = jewel.transform.position, transitionFunction = Transitions.easeInOut});
			ep.AddEffect(new FxPartSysTurn(go, .5f));
			ep.AddEffect(new FxDestroy(go, 0f));
		}
		
		/// <summary>
		/// Bomb types hand off to AddBombFx and return before linePS is needed. Line types send two
		/// particles from the cell to both far ends, then ripple the nearby lines. Types that match
		/// no case load the prefab and return without spawning anything.
		/// </summary>
		public static void ShowBonusFx(GameField gf, Jewel.BonusType bonusType, Match3.Index index)
		{
			switch (bonusType)
			{
				case Jewel.BonusType.Bomb: 
				case Jewel.BonusType.Bomb2: 
				case Jewel.BonusType.Bomb3: 
				case Jewel.BonusType.Bomb4: 
				case Jewel.BonusType.PizzaBomb:
				case Jewel.BonusType.DoubleBomb:
					AddBombFx(gf, index, "bombPS");
				
					return;
				
				case Jewel.BonusType.DoubleBomb2: 
					AddBombFx(gf, index, "DoubleBombFx");
					
					return;
			}

			GameObject prefab = current.assets.GetPrefab("linePS");
			
			if (prefab == null)
			{
				Debug.LogWarning("Bonus not found: " + bonusType.ToString());
				return;
			}

			Vector2 point = gf.IndexToWorldPoint(index);
			
			switch (bonusType)
			{
				case Jewel.BonusType.HLine:
					CreatePartBonus(prefab, gf.transform, point, gf.IndexToWorldPoint(gf.GetExtLeftIndex(index)));
							
					CreatePartBonus(prefab, gf.transform, point, gf.IndexToWorldPoint(gf.GetExtRightIndex(index)));

					AddLineFx(gf, index, bonusType);
				
					break;
					
				case Jewel.BonusType.VLine:
					CreatePartBonus(prefab, gf.transform, point, gf.IndexToWorldPoint(gf.GetExtDownIndex(index)));
							
					CreatePartBonus(prefab, gf.transform, point, gf.IndexToWorldPoint(gf.GetExtUpIndex(index)));

					AddLineFx(gf, index, bonusType);
							
					break;
					
				// The left/right particles are paired with the VLine ripple and the down/up
				// particles with the HLine ripple.
				case Jewel.BonusType.Cross:
					CreatePartBonus(prefab, gf.transform, point, gf.IndexToWorldPoint(gf.GetExtLeftIndex(index)));
							
					CreatePartBonus(prefab, gf.transform, point, gf.IndexToWorldPoint(gf.GetExtRightIndex(index)));

					AddLineFx(gf, index, Jewel.BonusType.VLine);
					
					CreatePartBonus(prefab, gf.transform, point, gf.IndexToWorldPoint(gf.GetExtDownIndex(index)));
							
					CreatePartBonus(prefab, gf.transform, point, gf.IndexToWorldPoint(gf.GetExtUpIndex(index)));

					AddLineFx(gf, index, Jewel.BonusType.HLine);
							
					break;
			}
		}
		
		/// <summary>
		/// HLine pushes columns j−1 and j−2 up and columns j+1 and j+2 down across every row. Any
		/// other type pushes rows i−1 and i−2 left and rows i+1 and i+2 right across every column.
		/// force drops by 1 per line, so the first line moves 0.1 × 2/2 = 0.1 and the second 0.05.
		/// Loops stop at the field edges, and cells where CanMatchCell is false are skipped.
		/// </summary>
		static void AddLineFx(GameField gf, Match3.Index index, Jewel.BonusType bonusType)
		{
			float force = 0f;
			int maxForce = 2;
			float waveForce = .1f;

			// One cursor is reused for every loop. The outer loop sets one coordinate and the
			// inner for sets the other.
			Match3.Index i = new Match3.Index();
			
			if (bonusType == Jewel.BonusType.HLine)
			{
				force = maxForce;
				i.j = index.j - 1;
				while (i.j >= 0 && i.j >= index.j - maxForce)
				{
					for (i.i = 0; i.i < gf.field.rows; ++i.i)
					{
						if (!gf.field.CanMatchCell(i))
						{
							continue;
						}
						int itr = gf.field.IndexToItr(i);
						AddWaveFx(gf.jewels[itr].gameObject, Vector2.up * waveForce * (force / maxForce));
					}
					--i.j;
					--force;
				}
				
				force = maxForce;
				i.j = index.j + 1;
				while (i.j < gf.field.cols && i.j <= index.j + maxForce)
				{
					for (i.i = 0; i.i < gf.field.rows; ++i.i)
					{
						if (!gf.field.CanMatchCell(i))
						{
							continue;
						}
						int itr = gf.field.IndexToItr(i);
						AddWaveFx(gf.jewels[itr].gameObject, Vector2.down * waveForce * (force / maxForce));
					}
					++i.j;
					--force;
				}
			}
			else
			{
				force = maxForce;
				i.i = index.i - 1;
				while (i.i >= 0 && i.i >= index.i - maxForce)
				{
					for (i.j = 0; i.j < gf.field.cols; ++i.j)
					{
						if (!gf.field.CanMatchCell(i))
						{
							continue;
						}
						int itr = gf.field.IndexToItr(i);
						AddWaveFx(gf.jewels[itr].gameObject, Vector2.left * waveForce * (force / maxForce));
					}
					--i.i;
					--force;
				}
				
				force = maxForce;
				i.i = index.i + 1;
				while (i.i < gf.field.rows && i.i <= index.i + maxForce)
				{
					for (i.j = 0; i.j < gf.field.cols; ++i.j)
					{
						if (!gf.field.CanMatchCell(i))
						{
							continue;
						}
						int itr = gf.field.IndexToItr(i);
						AddWaveFx(gf.jewels[itr].gameObject, Vector2.right * waveForce * (force / maxForce));
					}
					++i.i;
					--force;
				}
			}
		}
		
		/// <summary>
		/// Pushes every matchable cell except the centre straight away from it. The push scales by
		/// 1 − distance/reach, with reach ≈ 4.56. A cell 2 units away gets r ≈ 0.56, a push of
		/// about 0.28, and cells at or beyond reach get none. A missing burst prefab skips the
		/// burst but the pushes still run.
		/// </summary>
		static void AddBombFx(GameField gf, Match3.Index index, string prefabNameFx)
		{
			float waveForce = .5f;
			
			float reach = Mathf.Sqrt(20.8f);

			int itr = gf.field.IndexToItr(index);
			Vector2 point = gf.IndexToWorldPoint(index);

			Jewel jewel = gf.jewels[itr];

			GameObject go = current.assets.GetPrefab(prefabNameFx);
			if (go)
			{
				GameObject effect = Instantiate(go, current.transform, false);
				effect.transform.position = jewel.transform.position;
			}
			
			Match3.Index i = null;

			for (int n = 0; n < gf.field.numCells; ++n)
			{
				if (itr == n || !gf.field.CanMatchCell(n))
				{
					continue;
				}

				jewel = gf.jewels[n];

				Vector2 pos = gf.IndexToWorldPoint(gf.field.ItrToIndex(n, i));
				
				Vector2 dir = pos - point;

				// Snaps each jewel to its cell point before queuing, so AddWaveFx reads the grid
				// position as the return point.
				jewel.transform.localPosition = pos;

				float r = 1f - Mathf.Clamp01(dir.magnitude / reach);
				AddWaveFx(jewel.gameObject, dir.normalized * r * waveForce);
			}
		}
		
		/// <summary>
		/// Skips any object that still has effects. A jewel already moving, or one hit by both
		/// Cross ripples, gets only its first push. It moves out by force in 0.25 s and back to the
		/// position read at the call.
		/// </summary>
		static void AddWaveFx(GameObject go, Vector2 force)
		{
			EffectProc ep = GetEffectProc(go);
			
			if (ep.haveFx)
			{
				return;
			}
			
			Vector2 sPos = go.transform.position;
			
			ep.AddEffect(new FxMoveTo(go, .25f) 
			             {to = sPos + force, transitionFunction = Transitions.easeOut});
			ep.AddEffect(new FxMoveTo(go, .25f) 
			             {to = sPos, transitionFunction = Transitions.easeIn});
		}

		/// <summary>
		/// Both points are used as local positions under parent. Travel time is distance/4 × 0.3,
		/// so 4 units take 0.3 s. A 0.05 s wait, a 0.7 s particle step and a destroy follow.
		/// </summary>
		static GameObject CreatePartBonus(GameObject prefab, Transform parent, Vector2 pos, Vector2 end)
		{
			GameObject particle = Instantiate(prefab);
			particle.transform.SetParent(parent, false);

			particle.transform.localPosition = pos;

			float time = Vector2.Distance(pos, end) / 4 * .3f;
			
			EffectProc ep = GetEffectProc(particle);
			ep.AddEffect(new FxMoveTo(particle, time) {to = end, isLocal = true});
			ep.AddEffect(new Effect(particle, .05f));
			ep.AddEffect(new FxPartSysTurn(particle, .7f));
			ep.AddEffect(new FxDestroy(particle, 0f));

			return particle;
		}
		
		/// <summary>
		/// Loads the effect named after the flag plus "Fx" through Spawner and does nothing if none
		/// comes back. The effect copies the tile's world position and lossy scale, lives 3 s, then
		/// is handed to FxDestroySpawner.
		/// </summary>
		public static void DestroyTile(Transform tile, Match3.CellFlag flag)
		{
			GameObject fx = Spawner.Instantiate(flag.ToString() + "Fx", null);
			if (fx == null)
			{
				return;
			}
			
			fx.transform.position = tile.transform.position;
			fx.transform.localScale = tile.transform.lossyScale;
			
			EffectProc ep = GetEffectProc(fx);			
			ep.AddEffect(new Effect(fx, 3f));
			ep.AddEffect(new FxDestroySpawner(fx, 0f));
		}

		/// <summary>
		/// The object's current world position is the destination. It goes into sp before the last
		/// line moves the object to lastDestroyPos, so that order must stay. The path bends through
		/// 1.5 units left and down over 0.6 s. The object then shrinks and vanishes, the icon
		/// pulses to 1.25, and the object is destroyed.
		/// </summary>
		public static void ReqFlyTo(GameObject go, GameObject icon)
		{
			go.SetActive(true);
			
			EffectProc ep = GetEffectProc(go);
			
			go.transform.localScale = Vector3.one * 1.2f;
			
			float waitTime = .6f;

			ep.AddEffect(new FxScaleTo(go, .2f) {to = Vector3.one * 2f});
			
			Vector3[] sp = {lastDestroyPos, lastDestroyPos + new Vector3(-1, -1, 0) * 1.5f, go.transform.position};
			ep.AddEffect(new FxMoveSpline(go, waitTime){transitionFunction = Transitions.easeInOut, points = sp});

			ep.AddEffect(new FxScaleTo(go, .1f) {to = Vector3.one});
			ep.AddEffect(new FxScaleTo(go, 0f) {to = Vector3.zero});
			
			ep.AddEffect(new FxScaleTo(icon, .15f) {to = Vector3.one * 1.25f});
			ep.AddEffect(new FxScaleTo(icon, .15f) {to = Vector3.one});
			
			ep.AddEffect(new FxDestroy(go, 0f));
			
			go.transform.position = lastDestroyPos;
		}
		
		/// <summary>
		/// Same pattern as ReqFlyTo but starting from `from`. The path passes through a point 2
		/// units above it, runs linearly over 1 s, and plays the request sound.
		/// </summary>
		public static void MoneyFlyTo(GameObject go, GameObject icon, Transform from)
		{
			go.SetActive(true);
			
			EffectProc ep = GetEffectProc(go);
			
			go.transform.localScale = Vector3.one * 1.2f;
			
			float waitTime = 1f;

			ep.AddEffect(new FxScaleTo(go, waitTime) {to = Vector3.one, isNext = true});
			
			Vector3[] sp = {from.position, from.position + new Vector3(0, 2, 0), go.transform.position};
			ep.AddEffect(new FxMoveSpline(go, waitTime){transitionFunction = Transitions.linear, points = sp});

			ep.AddEffect(new FxScaleTo(go, 0f) {to = Vector3.zero});
			
			ep.AddEffect(new FxScaleTo(icon, .15f) {to = Vector3.one * 1.25f});
			ep.AddEffect(new FxScaleTo(icon, .15f) {to = Vector3.one});
			
			ep.AddEffect(new FxDestroy(go, 0f));
			
			go.transform.position = from.position;
			
			GameSounds.MoveReqElem();
		}
		
		/// <summary>
		/// The four-point spline rises 1 unit above the start, then 1 unit above the
		/// start-to-destination midpoint, before landing.
		/// </summary>
		public static void FoodFlyTo(GameObject go, GameObject icon, Transform from)
		{
			go.SetActive(true);
			
			EffectProc ep = GetEffectProc(go);
			
			go.transform.localScale = Vector3.one * 1.2f;
			
			float waitTime = 1f;

			ep.AddEffect(new FxScaleTo(go, waitTime) {to = Vector3.one, isNext = true});
			
			Vector3[] sp = {from.position, from.position + new Vector3(0, 1, 0), (from.position + go.transform.position) / 2 + new Vector3(0, 1, 0), go.transform.position};
			ep.AddEffect(new FxMoveSpline(go, waitTime){transitionFunction = Transitions.linear, points = sp});

			ep.AddEffect(new FxScaleTo(go, 0f) {to = Vector3.zero});
			
			ep.AddEffect(new FxScaleTo(icon, .15f) {to = Vector3.one * 1.25f});
			ep.AddEffect(new FxScaleTo(icon, .15f) {to = Vector3.one});
			
			ep.AddEffect(new FxDestroy(go, 0f));
			
			go.transform.position = from.position;

			GameSounds.MoveReqElem();
		}
		
		/// <summary>
		/// Returns quietly without an enabled manager, assets or prefab. Otherwise it shows the
		/// score in the popup's Text under GameUI's fxContainer and destroys the popup after 1 s.
		/// </summary>
		public static void ShowScoreFx(int score, Vector3 pos, Color color)
		{
			if (!current || !current.assets)
			{
				return ;
			}
		
			GameObject prefab = current.assets.GetPrefab("ScoreFlyFx");
			if (prefab == null)
			{
				return ;
			}
			
			GameObject go = Instantiate(prefab, GameUI.current.fxContainer, false);
			go.transform.position = pos;
			
			UnityEngine.UI.Text text = go.GetComponentInChildren<UnityEngine.UI.Text>();
			if (text)
			{
				text.text = score.ToString();
				text.color = color;
			}
			
			Destroy(go, 1f);
		}
	}
}
