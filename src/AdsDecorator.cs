/*
 * Scene singleton located lazily with FindObjectOfType: CancelRequest, Show and trace have empty
 * bodies, Init only passes a message to the empty trace, and coinsReward just stores a flag.
 */
using UnityEngine;

public class AdsDecorator : MonoBehaviour {
    private static AdsDecorator _inst;
    public static AdsDecorator inst
    {
        get {
            if (_inst == null)
            {
                _inst = FindObjectOfType<AdsDecorator>();
            }
            return _inst;
        }
    }

    public void CancelRequest()
    {}

	public void Init()
	{
		trace ("Define REWARD_ADS to enable RewardVideo");
	}

    bool _coinsReward;
    public bool coinsReward
    {
        get
        {
            return _coinsReward;
        }
        set
        {
            _coinsReward = value;
        }
    }

	public void Show()
	{
	}

	void trace(string value)
	{
	}
}
