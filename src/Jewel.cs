/*
 * A board piece component that stores its numeric type, bonus kind and state flags. Reset clears
 * the flags and restores the graphics, keeping the first child as the graphics and destroying
 * every other child.
 */
using UnityEngine;

public class Jewel : MonoBehaviour
{
	public enum BonusType
	{
		None = 0,
		HLine,
		VLine,
		Cross,
		Bomb,
		Bomb2,
		Bomb3,
		Bomb4,
		Super,
		PizzaBomb,
		DoubleBomb,
		TwistBomb,
		DoubleBomb2
	}
	/// <summary>
	/// ActiveBomb raises this flag, and an Invoke clears it 1.6 seconds later. Reset cancels that
	/// Invoke and clears the flag at once.
	/// </summary>
	public bool isActiveBomb { get; private set; }
	
	public int type;
	public BonusType bonusType;
	public bool isSpecial;
	public bool isDestroy;
	public bool isBonus { get { return bonusType != BonusType.None; } }
	public bool isBonusBomb
	{
		get
		{
			switch (bonusType)
			{
				case BonusType.Bomb:
				case BonusType.Bomb2:
				case BonusType.Bomb3:
				case BonusType.Bomb4:
					return true;
			}
			return false;
		}
	}
	public Color color = Color.white;

	void Reset()
	{
		CancelInvoke();
		isActiveBomb = false;
		isDestroy = false;
		// Pieces whose type is 7 or higher keep their bonus kind through Reset.
		if (type < 7)
			bonusType = BonusType.None;
		isSpecial = false;
		Release();
	}

	public void ActiveBomb()
	{
		isActiveBomb = true;
		Invoke("ResetActiveBomb", 1.6f);
	}
	void ResetActiveBomb() { isActiveBomb = false; }

	public GameObject GetGraphics()
	{
		return transform.GetChild(0).gameObject;
	}
	public void Release()
	{
		Transform graphics = transform.GetChild(0);
		graphics.gameObject.SetActive(true);
		Destroy(graphics.GetComponent<Fx.EffectProc>());
		graphics.localRotation = Quaternion.identity;
		graphics.localPosition = Vector3.zero;
		for (int i = 1; i < transform.childCount; i++)
			Destroy(transform.GetChild(i).gameObject);
	}


	void OnDisable()
	{
		Fx.FxManager.ClearFx(gameObject);
	}

	/// <summary>
	/// Stores the enum as its number, so Cross becomes "3". StrToBonusType reverses this with
	/// int.Parse.
	/// </summary>
	public static string BonusTypeToStr(BonusType bonusType)
	{
		return ((int)bonusType).ToString();
	}

	public static BonusType StrToBonusType(string str)
	{
		return (Jewel.BonusType) System.Enum.ToObject(typeof(Jewel.BonusType), int.Parse(str));
	}
}
