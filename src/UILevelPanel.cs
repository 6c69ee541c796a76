/*
 * Lists one button per level of the selected chapter. The plus button is found at child 0 and
 * moved to the end by Refresh. Closing the panel destroys all children except the last, which is
 * the plus button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelPanel : MonoBehaviour
{
	public RectTransform container;
	public GameObject ItemPrefab;

	public static UILevelPanel inst{ get; private set; }
	
	private RectTransform plusBtn;

	void Awake()
	{
		inst = this;
	}

	void OnDestroy()
	{
		inst = null;
	}

	void OnEnable()
	{
		plusBtn = container.GetChild(0) as RectTransform;
		int count = LevelManager.inst.GetLevelsCount(LevelManager.inst.selectChapter);
		for (int i = 0; i < count; i++) {
			AddItem(i);
		}
		Refresh();
	}

	void OnDisable()
	{
		// The bound stops before the last child, the plus button; deferred Destroy keeps the
		// indices stable.
		for (int i = 0; i < container.childCount - 1; i++) {
			Destroy(container.GetChild(i).gameObject);
		}
	}

	public void OnSelectLevel( int index )
	{
		gameObject.SetActive(false);
		LevelManager.inst.selectLevel = index;
		EditorField.inst.ResetField();
	}

	public void OnPlusClick()
	{
		LevelManager.inst.AddLevel(LevelManager.inst.selectChapter);
		// childCount includes the plus button, so it equals the new level's zero-based index. With
		// 3 levels, childCount is 4 and the button reads "4".
		AddItem(container.childCount - 1);
		Refresh();
	}

	void Refresh()
	{
		// Detaching and reattaching moves the plus button to the end of the sibling order.
		plusBtn.SetParent(null);
		plusBtn.SetParent(container);
	}

	void AddItem(int index)
	{
		var item = Instantiate(ItemPrefab, container, false);
		// The name holds the zero-based index that the item parses back when clicked.
		item.name = index.ToString();
		item.GetComponentInChildren<Text>().text = (index + 1).ToString();
		item.transform.localScale = Vector3.one;
	}
}
