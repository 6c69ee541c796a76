/*
 * Holds the shared game-wide events that any script can subscribe to or invoke, and the steps to
 * run after a shop purchase succeeds.
 */
using UnityEngine;
using UnityEngine.Events;

public static class GameEvents
{
	public readonly static UnityEvent OnEndMoveMapObject = new UnityEvent();
    public readonly static UnityEvent OnAnimalEat = new UnityEvent();	
	public readonly static UnityEvent OnOpenMapGift = new UnityEvent();
	public readonly static UnityEvent OnAppearMapGift = new UnityEvent();	
	public readonly static UnityEvent OnGiveFood = new UnityEvent();
	public readonly static UnityEvent OnBuySuccess = new UnityEvent();
	public readonly static UnityEvent OnTapGirl = new UnityEvent();
	public readonly static UnityEvent OnRemoveMapObject = new UnityEvent();
	
	/// <summary>
	/// Records the spent coins, adds the item's beauty value to the beauty total, notifies
	/// OnBuySuccess listeners, and then sends a resource analytics event.
	/// </summary>
	public static void BuySuccess(ShopDataBase.ItemData item)
	{
		GameStatistic.SendVar(StatID.SpendCoins, item.cost);
		BeautyController.inst.beautyPoints += item.beauty;
		OnBuySuccess.Invoke ();
		// Both entries carry the cost: one is keyed by the item type name and one by "coins", so
		// an item costing 30 sends 30 under each key.
		Analitics.SendEvent ("ResourceEventSink",
			new System.Collections.Generic.Dictionary<string, object>
			{
			{
				item.type.ToString (),
				item.cost
			},
			{
				"coins",
				item.cost
			}
		});
	}
}
