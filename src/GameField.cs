/*
 * Drives a match-3 board view in a Unity scene. It turns the selected level's text data into cell
 * states on a Field and spawns jewel, tile and background objects for each cell. Three per-cell
 * stores (jewels, _fieldBgObjects and the per-flag _tiles) are indexed by the same itr as the
 * Field. LoadLevel is the central path: it sizes the Field, calls InitArrays, parses cells and
 * builds the background, then in play mode fills gaps, recenters and rescales the board and
 * attaches helper components. Match3Logic reports matches through OnMatchJewel, which peels tile
 * layers and briefly locks cells through a coroutine before releasing them to match checking.
 * Mouse handlers map screen points to cells through fieldOffset and fieldScale, and EditorSetData
 * paints cells when an EditorField component is present.
 */
using Fx;
using Match3;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GameField : MonoBehaviour {

	/// <summary>
	/// Starts with an empty handler so it can be invoked without a null check; AddTile and
	/// RemoveTile raise it with the flag whose tile object was created or destroyed.
	/// </summary>
	public event Action<CellFlag> OnChangeFieldByTileEvent = a => { };

	/// <summary>
	/// Side of one cell in local units; IndexToWorldPoint, WorldPointToIndex and the drag threshold
	/// all use it.
	/// </summary>
	public const float quadSize = 0.65f;

	#region Fields 

	public Field field;
	public Transform jewelSelect;

	/// <summary>
	/// Half a cell, with y negative because j grows downward on screen; IndexToWorldPoint adds it
	/// to move from a cell's corner to its centre.
	/// </summary>
	private Vector2 quadOffset = new Vector2(0.325f, -0.325f);
	/// <summary>
	/// Maps jewel type to a weight for GetRandomTypeJewel; _chanceJewelAll must equal the sum of
	/// these weights, which Awake and RefreshChanceByLevel keep by rebuilding both together.
	/// </summary>
	private Dictionary<int, int> _chanceTypesJewel = new Dictionary<int, int>();
	private int _chanceJewelAll;

	public Transform fieldBG;

	[Header("Prefabs")]
	public Jewel[] JewelPrefabs;

	/// <summary>
	/// One array per flag in _flagsTypes, each numCells long and indexed by itr, holding the
	/// spawned tile object or null; InitArrays rebuilds it, and flags outside _flagsTypes have no
	/// entry.
	/// </summary>
	private Dictionary<CellFlag, GameObject[]>	_tiles				= new Dictionary<CellFlag, GameObject[]>();
	private GameObject[] _fieldBgObjects;
	private List<CellFlag> _flagsTypes = new List<CellFlag>();

	/// <summary>
	/// Half the board size, set in InitArrays; subtracting it in IndexToWorldPoint centres the grid
	/// on the transform's origin.
	/// </summary>
	private Vector2 offset;
	/// <summary>
	/// fieldOffset and fieldScale undo the board's position and scale in GetMousePosition; both
	/// start from the transform in Awake and are rewritten by Shrink.
	/// </summary>
	private Vector2 fieldOffset;
	private Vector3 startPosition;
	private float fieldScale = 1f;
	private Vector2 mouseDownPoint;

	#endregion Fields

	#region Visual stuff

	/// <summary>
	/// Reuses the caller's list when given one, clearing it first, so repeated calls need no new
	/// allocation. The result holds the keys of the weight table in dictionary enumeration order,
	/// not the types present on the board.
	/// </summary>
	public List<int> GetTypesJewelAll(List<int> list) {
		if (list == null) {
			list = new List<int>();
		} else {
			list.Clear();
		}

		foreach (KeyValuePair<int, int> pair in _chanceTypesJewel) {
			list.Add(pair.Key);
		}

		return list;
	}

	#endregion

    #region Properties

	public Jewel[] jewels { get; private set; }
	public Match3Logic m3Logic;

	/// <summary>
	/// Edit mode depends only on whether an EditorField component sits on this object; the lookup
	/// runs on every read, so LoadLevel copies it into a local once.
	/// </summary>
	public bool isEdit {
		get {
			return GetComponent<EditorField>() != null;
		}
	}
	/// <summary>
	/// When non-empty, OnMouseDown and OnMouseDrag accept only cells whose itr is listed here;
	/// empty means no restriction.
	/// </summary>
	[HideInInspector] public List<int> canUseIters = new List<int>();

	#endregion Properties

	#region Unity

	/// <summary>
	/// Multi-touch is off only while the board is enabled and is switched back on when it is
	/// disabled.
	/// </summary>
	void OnEnable() {
		Input.multiTouchEnabled = false;
	}

	void OnDisable() {
		Input.multiTouchEnabled = true;
	}

	/// <summary>
	/// _flagsTypes gets every CellFlag except None, Bee and Hidden; only these get tile arrays,
	/// tile lookups and cleanup. The default weights give types 0 to 4 a weight of 100 each, total
	/// 500, until a level's typesChance replaces them.
	/// </summary>
	void Awake() {
		foreach (CellFlag flag in Enum.GetValues(typeof(CellFlag))) {
			if (IsValidFlag(flag)) {
				_flagsTypes.Add(flag);
			}
		}

		thisTransform = this.transform;
		startPosition = thisTransform.position;
		fieldOffset = startPosition;

		m3Logic = GetComponent<Match3Logic>();

		jewelSelect.gameObject.SetActive(false);

		for (int i = 0; i < 5; i++) {
			_chanceTypesJewel.Add(i, 100);
			_chanceJewelAll += 100;
		}
	}

	/// <summary>
	/// Unity calls Reset in the editor; here it empties all cells and rebuilds them from the
	/// selected level.
	/// </summary>
	void Reset() {
		ClearField();
		LoadLevel();
	}

	/// <summary>
	/// Init runs through Invoke with zero delay, so it runs after this Start call returns instead
	/// of inside it.
	/// </summary>
	void Start() {
		Invoke("Init", 0f);
	}

	void Init() {
		LoadLevel();
		ShowStartFx();

		if (TutorialMan.inst) {
			TutorialMan.inst.Notify(TutorialEvent.StartLevel);
		}
	}

	private bool IsValidFlag(CellFlag flag) {
		switch(flag) {
			case CellFlag.None:
			case CellFlag.Bee:
			case CellFlag.Hidden:
				return false;
		}
		return true;
	}

	#endregion

	#region Level

	private Transform thisTransform;

	/// <summary>
	/// Uniform scale built from the x scale only, divided by 1.41.
	/// </summary>
	public Vector3 fieldRealScale {
		get {
			return Vector3.one * transform.localScale.x / 1.41f;
		}
	}

	/// <summary>
	/// Only landscape screens are adjusted. Lerp clamps its factor to 0..1: a height/width of 0.8
	/// gives factor 0 and scale 1.345, 0.625 gives factor 1 and scale 1.58, and 0.7125 lands
	/// halfway at about 1.46.
	/// </summary>
	private void ResizeFieldByScreen() {
		if (Screen.width > Screen.height) {
			float defScaleBig	= 1.345f;
			float defScaleSmall	= 1.58f;
			float scale = defScaleBig;
			float proportion = (float)Screen.height / (float)Screen.width;
			scale = Mathf.Lerp(defScaleBig, defScaleSmall, 1f - ((proportion - 0.625f) / 0.175f));
			transform.localScale = Vector3.one * scale;
		}
	}

	/// <summary>
	/// Fallback with no level data: a 9 by 9 Field with fresh arrays and no jewels spawned.
	/// </summary>
	private void SetDefaultField() {
		field.Init(9, 9);
		InitArrays();
	}

	/// <summary>
	/// Counts cells per jewel type, skipping -1, which marks an empty cell; three cells of type 2
	/// and one of type 0 give {2:3, 0:1}.
	/// </summary>
	public Dictionary<int, int> GetTypesInField() {
		Dictionary<int, int> types = new Dictionary<int, int>();
		for (int itr = 0; itr < field.numCells; itr++) {
			int jType = field.GetType(itr);
			if (jType == -1) {
				continue;
			}
			if (types.ContainsKey(jType)) {
				types[jType] += 1;
			} else {
				types.Add(field.GetType(itr), 1);
			}
		}
		return types;
	}

	/// <summary>
	/// typesChance is read as "type:weight" pairs joined by ';', so "0:50;3:150" gives two keys
	/// with a total of 200. Null data or an empty string leaves the current weights untouched. A
	/// piece without a colon or with a non-number makes the index or int.Parse throw after the old
	/// table is already cleared.
	/// </summary>
	public void RefreshChanceByLevel() {
		LevelManager.LevelData levelData = LevelManager.inst.selectLevelData;
		if (levelData == null || levelData.typesChance == string.Empty) {
			return;
		}

		_chanceJewelAll = 0;
		_chanceTypesJewel.Clear();
		string[] pairs = levelData.typesChance.Split(';');
		for (int i = 0, cnt = pairs.Length; i < cnt; i++) {
			string[] pair = pairs[i].Split(':');
			int chance = int.Parse(pair[1]);
			_chanceTypesJewel.Add(int.Parse(pair[0]), chance);
			_chanceJewelAll += chance;
		}
	}

	/// <summary>
	/// Order matters: weights are set before FillEmptyCells draws types, and InitArrays follows
	/// field.Init so the arrays match numCells. GenerateBG runs before Shrink, so cells that steps
	/// reveal later already count as non-blank when the board is measured.
	/// </summary>
	public void LoadLevel() {
		LevelManager.LevelData levelData = LevelManager.inst.selectLevelData;
		if (levelData == null) {
			SetDefaultField();
			return;
		}

		bool isEdit = this.isEdit;

		RefreshChanceByLevel();

		field.Init(levelData.field.rows, levelData.field.cols);

		InitArrays();
		// The three strings hold one space-separated entry per cell in itr order. Cells are parsed
		// only when types and flags both have exactly numCells entries; otherwise no cell is
		// parsed.
		string[] aTypes = levelData.field.types.Split(' ');
		string[] aFlags = levelData.field.flags.Split(' ');
		string[] aBonuses = levelData.field.bonuses.Split(' ');
		if (aTypes.Length == field.numCells && aFlags.Length == field.numCells)
		{
			for (int itr = 0; itr < field.numCells; itr++)
			{
				Cell cell = field.GetCell(itr);
				cell.flag = (CellFlag)int.Parse(aFlags[itr]);
				// Stored types are one-based, so an entry of 0 becomes -1, the empty-cell value,
				// and 3 becomes type 2.
				cell.type = int.Parse(aTypes[itr]) - 1;

				Vector2 quadPoint = IndexToWorldPoint(field.ItrToIndex(itr));

				if (cell.flag != CellFlag.None) {
					// A tile is spawned for each listed flag the cell holds, by prefab name equal
					// to the flag's name. In play mode Blank, Empty, NotDown and NotFill stay as
					// state only, with no object; the editor shows them.
					foreach (var flag in _flagsTypes) {
						if (!isEdit) {
							switch(flag) {
								case CellFlag.Blank:
								case CellFlag.Empty:
								case CellFlag.NotDown:
								case CellFlag.NotFill:
									continue;
							}
						}
						if (field.IsState(itr, flag)) {
							GameObject tile = Spawner.Instantiate(flag.ToString(), thisTransform);
							tile.transform.localPosition = quadPoint;
							_tiles[flag][itr] = tile;

							// In the editor, gift and syrup tiles are drawn at 35% opacity through
							// EditSetGift.
							if (isEdit) {
								switch(flag) {
									case CellFlag.Gift2: 
									case CellFlag.Gift: 
									case CellFlag.Syrup:
										EditSetGift(tile);
										break;
								}
							}
						}
					}
				}
				
				// A bonus is attached only to a cell that got a jewel. The length check lets the
				// bonuses string be shorter than the grid, and entries "0" or "" mean no bonus.
				if (cell.type >= 0)
				{
					AddJewel(field.ItrToIndex(itr), cell.type);
					
					// ДОБАВИТЬ БОНУСЫ В КЛЕТКИ
					if(aBonuses.Length > itr && aBonuses[itr] != "0" && aBonuses[itr] != "")
					{
						m3Logic.AddBonus(itr, Jewel.StrToBonusType(aBonuses[itr]));
					}
				}
			}
		}
		GenerateBG();
		// In play mode the board fills empty cells, lets jewels fall, then recenters and rescales.
		// BeeController and SwapCellLogic are added and initialised only when missing, so a
		// repeated LoadLevel does not call their Init again, while SpecialController is
		// re-initialised each time it is needed.
		if (!isEdit) {
			FillEmptyCells();
			m3Logic.CheckFallAll();
			Shrink();

			if (levelData.bee.IsValid()
			&& GetComponent<BeeController>() == null) {
				gameObject.AddComponent<BeeController>().Init(levelData.bee);
			}
			if (levelData.steps.Count > 0
			&& GetComponent<SwapCellLogic>() == null) {
				gameObject.AddComponent<SwapCellLogic>().Init(levelData.steps);
			}
			ItemManager.inst.UseStartBonuses();

			// A SpecialController is needed when the level has a t_special requirement or lists
			// special indexes; an existing one is reused.
			if (levelData.GetRequirementNeed("t_special") != 0 ||
				levelData.special.indexes != string.Empty) {
				SpecialController controller = gameObject.GetComponent<SpecialController>();
				if (controller == null) {
					gameObject.AddComponent<SpecialController>().Init(this, levelData);
				}
				else {
					controller.Init(this, levelData);
				}
			}

			m3Logic.jdLogic.Init(levelData, this);

			if (field.GetIndexesByFlag(CellFlag.Syrup).Count > 0 && gameObject.GetComponent<ChocolateSyrupController>() == null) {
				gameObject.AddComponent<ChocolateSyrupController>();
			}

			// The initial match check runs only when Match3Logic has no pending actions.
			if (!m3Logic.haveActions) {
				m3Logic.CheckMatchAll();
			}
		} else {
			// The editor always gets a SpecialController, whatever the level data holds.
			SpecialController controller = gameObject.GetComponent<SpecialController>();
			if (controller == null) {
				controller = gameObject.AddComponent<SpecialController>();
			}
			controller.Init(this, levelData);
		}

		// Runs after Shrink, so cells hidden here were still counted as part of the board when its
		// size and position were computed.
		if (!isEdit) {
			HiddenObjects();
		}
	}

	/// <summary>
	/// Every cell a step lists as itrNew starts hidden: it gets the Hidden state, which IsCellBlank
	/// treats as blank, and all its objects are deactivated.
	/// </summary>
	void HiddenObjects() {
		List<LevelManager.StepData> steps = LevelManager.inst.selectLevelData.steps;
		foreach (LevelManager.StepData step in steps) {
			if (step.itrNew >= 0) {
				HideCellObjects(step.itrNew);
			}
		}
	}

	public void HideCellObjects(int itr) {
		field.AddState(itr, CellFlag.Hidden);

		List<GameObject> cellObjects = GetCellObjects(itr);
		foreach (GameObject item in cellObjects) {
			item.SetActive(false);
		}
	}

	/// <summary>
	/// Reverses HideCellObjects: clears Hidden and reactivates the jewel, background and tiles with
	/// a 0.2 second fade-in.
	/// </summary>
	public void ShowCellObjects(int itr) {
		field.RemoveState(itr, CellFlag.Hidden);

		List<GameObject> cellObjects = GetCellObjects(itr);
		foreach (GameObject item in cellObjects) {
			item.SetActive(true);
			FxManager.Fade(item, true, 0.2f);
		}
	}

	/// <summary>
	/// Peels whole blank lines off each edge of the grid. Each blank line of constant i on the left
	/// moves the board half a cell in -x, and each on the right half a cell in +x; blank lines of
	/// constant j at the top and bottom move it in +y and -y. blankCountIdx ends as the count of
	/// remaining lines, so a 9 by 9 grid with one blank line on the left keeps 8 by 9 and shifts
	/// 0.325 left.
	/// </summary>
	private void Shrink() {
		Index topIdx = new Index();
		Vector3 posOffset = Vector3.zero;
		Index blankCountIdx = new Index { i = field.rows, j = field.cols };

		//in cols 
		topIdx.i = 0;
		topIdx.j = 0;
		// Each scan stops at the first non-blank cell. Past the last line IsCellBlank gets an
		// invalid index and returns false, which also ends the scan on an all-blank grid.
		while (topIdx.j < field.cols) {
			if (!IsCellBlank(topIdx)) {
				break;
			}
			if (topIdx.j == field.cols - 1) {
				topIdx.i++;
				topIdx.j = 0;
				posOffset.x -= quadOffset.x;
				blankCountIdx.i--;
				continue;
			}
			topIdx.j++;
		}

		topIdx.i = field.rows - 1;
		topIdx.j = 0;
		while (topIdx.j < field.cols) {
			if (!IsCellBlank(topIdx)) {
				break;
			}
			if (topIdx.j == field.cols - 1) {
				topIdx.i--;
				topIdx.j = 0;
				posOffset.x += quadOffset.x;
				blankCountIdx.i--;
				continue;
			}
			topIdx.j++;
		}

		//in rows 
		topIdx.i = 0;
		topIdx.j = 0;
		while (topIdx.i < field.rows) {
			if (!IsCellBlank(topIdx)) {
				break;
			}
			if (topIdx.i == field.rows - 1) {
				topIdx.j++;
				topIdx.i = 0;
				posOffset.y -= quadOffset.y;
				blankCountIdx.j--;
				continue;
			}
			topIdx.i++;
		}

		topIdx.i = 0;
		topIdx.j = field.cols - 1;
		while (topIdx.i < field.rows) {
			if (!IsCellBlank(topIdx)) {
				break;
			}
			if (topIdx.i == field.rows - 1) {
				topIdx.j--;
				topIdx.i = 0;
				posOffset.y += quadOffset.y;
				blankCountIdx.j--;
				continue;
			}
			topIdx.i++;
		}

		// CalcFieldScale never returns more than 1. The result multiplies the scale the transform
		// already has, while the position is rebuilt from startPosition with the offset scaled to
		// match.
		fieldScale = CalcFieldScale(blankCountIdx.i, blankCountIdx.j);
		thisTransform.localScale = Vector3.one * thisTransform.localScale.x * fieldScale;
		fieldScale = thisTransform.localScale.x;
		thisTransform.position = startPosition + posOffset * fieldScale;
		fieldOffset = thisTransform.position;
	}

	/// <summary>
	/// Boards up to 9 cells on their longer side keep scale 1; longer ones shrink to fit 9 cells,
	/// so 12 remaining lines give 9/12 = 0.75.
	/// </summary>
	public float CalcFieldScale(int rows, int cols) {
		float largestSide = Mathf.Max(new int[] { rows, cols, 9 });
		return 9 / largestSide;
	}

    public void FillEmptyCells() {
		// With exactly two weighted types the board is filled by FillEmptyCellChess instead of
		// random draws.
		if (_chanceTypesJewel.Count == 2) {
			FillEmptyCellChess();
			return;
		}
        Index index = new Index();
		// Walks from the last itr down to 0, filling each empty cell not marked NotFill with a
		// type chosen to avoid an immediate match. If SearchMatch then returns null,
		// GenerateRandomCombo is called, and a warning is logged when it returns false.
		for (int itr = field.numCells - 1; itr >= 0; itr--) {
			index = field.ItrToIndex(itr, index);
			if (field.IsEmpty(itr) && !field.IsState(itr, CellFlag.NotFill)) {
				SetSafeRandomType(itr, false);
				AddJewel(index, field.GetType(itr));
			}
		}
		if (m3Logic.SearchMatch() == null) {
			if (!m3Logic.GenerateRandomCombo()) {
				Debug.LogWarning("GameField - not find combo!!!");
			}
		}
	}

	/// <summary>
	/// Types alternate by itr parity in the key order of the weight table: with keys 2 and 4, even
	/// itr cells get 2 and odd ones get 4.
	/// </summary>
	private void FillEmptyCellChess() {
		List<int> jewelTypes = new List<int>();
		foreach (int key in _chanceTypesJewel.Keys) {
			jewelTypes.Add(key);
		}

        Index index = new Index();
		for (int itr = field.numCells - 1; itr >= 0; itr--) {
			index = field.ItrToIndex(itr, index);
			if (field.IsEmpty(itr) && !field.IsState(itr, CellFlag.NotFill)) {
				field.SetType(itr, jewelTypes[itr % 2]);
				AddJewel(index, field.GetType(itr));
			}
		}
	}

	#endregion Level

	#region Jewel

	/// <summary>
	/// Draws a weighted type first. When canCheckFall is true and the cell can fall obliquely, that
	/// draw is kept without a match test. Otherwise, if it makes a match, the other types are tried
	/// in random order until one does not; if every type matches, the last one tried stays. With
	/// types 0 to 4 and a matching draw of 2, types 0, 1, 3 and 4 are tried in random order.
	/// </summary>
	public void SetSafeRandomType(int itr, bool canCheckFall = true) {
		int jType = GetRandomTypeJewel();
		field.SetType(itr, jType);

		if (canCheckFall && m3Logic.CanFallObliquely(itr)) {
			return;
		}
		if (m3Logic.IsMatch(itr)) {
			List<int> types = GetTypesJewelAll(null);
			types.Remove(jType);

			while (types.Count > 0) {
				int itrType = UnityEngine.Random.Range(0, types.Count);
				jType = types[itrType];
				types.RemoveAt(itrType);

				field.SetType(itr, jType);

				if (!m3Logic.IsMatch(itr)) {
					break;
				}
			}
		}
	}

	/// <summary>
	/// An out-of-range itr returns null instead of throwing; SetJewel likewise ignores it.
	/// </summary>
	public Jewel GetJewel(int itr)
	{
		if (itr >= 0 && itr < jewels.Length) {
			return jewels[itr];
		}
		return null;
	}

	public void SetJewel(int itr, Jewel jewel) {
		if (itr >= 0 && itr < jewels.Length) {
			jewels[itr] = jewel;
		}
	}

	/// <summary>
	/// jewelType indexes JewelPrefabs directly, so it must be a valid prefab index. OnNewJewel is
	/// sent to this object's components only while this component is enabled.
	/// </summary>
	public Jewel GetNewJewel(int jewelType) {
		GameObject go = Spawner.Instantiate(JewelPrefabs[jewelType].gameObject, thisTransform);
		Jewel jewel = go.GetComponent<Jewel>();

		if (this.enabled) {
			SendMessage("OnNewJewel", jewel, SendMessageOptions.DontRequireReceiver);
		}

		return jewel;
	}

	#endregion

	#region Jewel + Field

	public int GetRandomTypeJewel() {
		int jType = 0;

		// Weighted pick: rndVal is in [0, total) and each key's chance is subtracted in turn. With
		// five types at 100 each, rndVal 250 skips types 0 and 1 (250 to 150 to 50) and picks type
		// 2. A roll equal to a chance moves on, so a key of chance zero is never picked. If every
		// chance is zero, or the dictionary is empty, type 0 is returned.
		int rndVal = UnityEngine.Random.Range(0, _chanceJewelAll);
		foreach (int key in _chanceTypesJewel.Keys) {
			int chance = _chanceTypesJewel[key];
			if (chance > rndVal) {
				jType = key;
				break;
			}
			rndVal -= chance;
		}

		return jType;
	}

	public Jewel GetRandomNewJewel() {
		return GetNewJewel(GetRandomTypeJewel());
	}

	/// <summary>
	/// Match3Logic's arrays, jewels, background objects and one tile array per flag are all sized
	/// to the current numCells, so field.Init must run first. offset for a 9 by 9 grid is (2.925,
	/// -2.925), which puts cell (0,0) at (-2.6, 2.6) and cell (8,8) at (2.6, -2.6).
	/// </summary>
	private void InitArrays() {
		m3Logic.InitArrays();

		jewels = new Jewel[field.numCells];
		_fieldBgObjects = new GameObject[field.numCells];

		_tiles.Clear();
		foreach (var flag in _flagsTypes) {
			_tiles.Add(flag, new GameObject[field.numCells]);
		}

		offset = new Vector2(field.rows, -field.cols) * quadSize * 0.5f;
	}

	/// <summary>
	/// Destroys every tile and jewel object and clears every Field cell, using the arrays from the
	/// last InitArrays.
	/// </summary>
	public void ClearField() {
		for (int i = 0, cnt = field.numCells; i < cnt; i++) {
			this.ClearFieldCell(i);
		}
	}

	/// <summary>
	/// Walks down the line of index.i from j = 0 while cells are blank and returns the local y of
	/// the top edge of the first visible cell. With 9 cols and two blank cells on top, the result
	/// is 2.925 - 1.3 = 1.625.
	/// </summary>
	public float GetVisiblePos(Index index) {
		float visibleY = 0;
		Index i = index.Clone();
		i.j = 0;
		while (true) {
			if (!IsCellBlank(i)) {
				break;
			}
			i.j++;
			visibleY += quadSize;
		}
		return offset.y * -1f - visibleY;
	}

	/// <summary>
	/// Every tile object of the cell is destroyed before the jewel is removed and the Field cell is
	/// cleared.
	/// </summary>
	private void ClearFieldCell(int itr) {
		foreach (var flag in _flagsTypes) {
			if (_tiles[flag][itr] != null) {
				Spawner.Destroy(_tiles[flag][itr]);
				_tiles[flag][itr] = null;
			}
		}

		RemoveJewel(itr);
		field.ClearCell(itr);
	}

	/// <summary>
	/// If the tile object already exists, only the missing state is added and the event is not
	/// raised. Otherwise the tile is spawned by flag name, and the state is set and the event
	/// raised even when spawning returned null. The flag must be one of _flagsTypes, since _tiles
	/// has no array for the others.
	/// </summary>
	public GameObject AddTile(Index index, CellFlag flag) {
		int itr = field.IndexToItr(index);
		GameObject tile = _tiles[flag][itr];

		if (tile != null) {
			if (!field.IsState(itr, flag)) {
				field.AddState(itr, flag);
			}
			return tile;
		}
		tile = Spawner.Instantiate(flag.ToString(), thisTransform);

		if (tile != null) {
			tile.transform.localPosition = IndexToWorldPoint(index);
			_tiles[flag][itr] = tile;
		}

		field.AddState(itr, flag);
		OnChangeFieldByTileEvent(flag);

		return tile;
	}

	public GameObject AddTile(int itr, CellFlag flag) {
		return AddTile(field.ItrToIndex(itr), flag);
	}

	/// <summary>
	/// The state is cleared in every case, but the object is destroyed and the event raised only
	/// when one exists. Bee has no tile array, so its missing list is not logged.
	/// </summary>
	private void RemoveTile(int itr, CellFlag flag) {
		field.RemoveState(itr, flag);

		GameObject[] arrTile;
		if (_tiles.TryGetValue(flag, out arrTile)) {
			if (arrTile[itr] != null) {
				Spawner.Destroy(arrTile[itr]);
				arrTile[itr] = null;
				OnChangeFieldByTileEvent(flag);
			}
		} else {
			if (flag != CellFlag.Bee) {
				Debug.LogWarning("GameField.RemoveTile() " + flag + " - not find list");
			}
		}
	}

	/// <summary>
	/// Counts cells whose Field state has the flag, not tile objects.
	/// </summary>
	public int GetTileCount(CellFlag flag) {
		return field.GetIndexesByFlag(flag).Count;
	}

	public GameObject GetTile(int itr, CellFlag flag) {
		GameObject[] arrTile;
		if (_tiles.TryGetValue(flag, out arrTile)) {
			return arrTile[itr];
		}
		return null;
	}
	private void SetTile(int itr, CellFlag flag, GameObject go) {
		GameObject[] arrTile;
		if (_tiles.TryGetValue(flag, out arrTile)) {
			arrTile[itr] = go;
		}
	}

	/// <summary> Получить все объекты в клетке(на поле) </summary>
	public List<GameObject> GetCellObjects(int itr) {
		// Returns the jewel, the background object and every tile object of the cell, skipping
		// nulls; HideCellObjects and ShowCellObjects act on this list.
		List<GameObject> objs = new List<GameObject>();

		Jewel jewel = jewels[itr];
		if (jewel) {
			objs.Add(jewel.gameObject);
		}

		GameObject go = _fieldBgObjects[itr];
		if (go) {
			objs.Add(go);
		}

		foreach (var flag in _flagsTypes) {
			go = GetTile(itr, flag);
			if (go) {
				objs.Add(go);
			}
		}

		return objs;
	}

	#endregion

	#region Jewel events

	/// <summary>
	/// On the matched cell, Bee and Syrup are each handled on their own. After that, at most one
	/// layered tile is hit, in the order of the chain: Gift2 before Gift, Lock2 before Lock, Brick3
	/// before Brick2 before Brick, and Backing3 before Backing2 before Backing. The editor stores
	/// Brick3 together with Brick and Brick2, so each hit removes only the top layer.
	/// </summary>
	public void OnMatchJewel(int itr, MatchType matchType, bool useItem, bool canCheckNext) {
		if (field.IsHaveState(itr)) {
			if (field.IsState(itr, CellFlag.Bee)) {
				OnDestroyTile(itr, CellFlag.Bee);
			}
			if (field.IsState(itr, CellFlag.Syrup)) {
				OnDestroyTile(itr, CellFlag.Syrup);
			}
			if (field.IsState(itr, CellFlag.Gift2)) {
				OnDestroyTile(itr, CellFlag.Gift2);
			} else if (field.IsState(itr, CellFlag.Gift)) {
				OnDestroyTile(itr, CellFlag.Gift);
			} else if (field.IsState(itr, CellFlag.Lock2)) {
				OnDestroyTile(itr, CellFlag.Lock2, useItem);
			} else if (field.IsState(itr, CellFlag.Lock)) {
				OnDestroyTile(itr, CellFlag.Lock, useItem);
			} else if (field.IsState(itr, CellFlag.Freeze)) {
				OnDestroyTile(itr, CellFlag.Freeze);
			} else if (field.IsState(itr, CellFlag.Brick3)) {
				OnDestroyTile(itr, CellFlag.Brick3);
			} else if (field.IsState(itr, CellFlag.Brick2)) {
				OnDestroyTile(itr, CellFlag.Brick2);
			} else if (field.IsState(itr, CellFlag.Brick)) {
				OnDestroyTile(itr, CellFlag.Brick);
			} else if (field.IsState(itr, CellFlag.Pizza)) {
				DamageTile(itr, CellFlag.Pizza);
			} else if (field.IsState(itr, CellFlag.MoreStep)) {
				DamageTile(itr, CellFlag.MoreStep);
			} else if (field.IsState(itr, CellFlag.Backing3)) {
				OnDestroyTile(itr, CellFlag.Backing3);
			} else if (field.IsState(itr, CellFlag.Backing2)) {
				OnDestroyTile(itr, CellFlag.Backing2);
			} else if (field.IsState(itr, CellFlag.Backing)) {
				OnDestroyTile(itr, CellFlag.Backing);
			}
		}

		// Neighbours from field.GetNext are damaged too, but only some tiles are hit. Hidden cells
		// are skipped, gifts are opened and end that neighbour's handling, and syrup is removed
		// without stopping. Then ice, bricks, pizza or extra-step tiles take one hit; locks,
		// freeze and backing are never hit from a neighbour.
		if (canCheckNext) {
			List<int> arrNext = field.GetNext(itr);
			foreach (var nextItr in arrNext) {
				if (field.IsState(nextItr, CellFlag.Hidden)) {
					continue;
				}

				// A neighbour counts as ice when its jewel type is 15 and the cell is not locked.
				// The lock set right after keeps a second neighbouring match from destroying it
				// again.
				bool isIce = field.GetType(nextItr) == 15 && !field.IsLock(nextItr);
				if (!field.IsHaveState(nextItr) && !isIce) {
					continue;
				}

				if (field.IsState(nextItr, CellFlag.Gift2)) {
					OnDestroyTile(nextItr, CellFlag.Gift2);
					continue;
				} else if (field.IsState(nextItr, CellFlag.Gift)) {
					OnDestroyTile(nextItr, CellFlag.Gift);
					continue;
				} else if (field.IsState(nextItr, CellFlag.Syrup)) {
					OnDestroyTile(nextItr, CellFlag.Syrup);
				}

				if (isIce) {
					Jewel jewel = GetJewel(nextItr);
					FxManager.OnJewelDestroy(jewel);
					m3Logic.AddAction(new DestroyJewelAction(jewel.transform, 0.2f) { itr = nextItr });
					field.SetLock(nextItr, true);
				} else if (field.IsState(nextItr, CellFlag.Brick3)) {
					OnDestroyTile(nextItr, CellFlag.Brick3);
				} else if (field.IsState(nextItr, CellFlag.Brick2)) {
					OnDestroyTile(nextItr, CellFlag.Brick2);
				} else if (field.IsState(nextItr, CellFlag.Brick)) {
					OnDestroyTile(nextItr, CellFlag.Brick);
				} else if (field.IsState(nextItr, CellFlag.Pizza)) {
					DamageTile(nextItr, CellFlag.Pizza);
				} else if (field.IsState(nextItr, CellFlag.MoreStep)) {
					DamageTile(nextItr, CellFlag.MoreStep);
				}
			}
		}
	}

	/// <summary>
	/// For tiles with hit points, the tile is removed only when Tile reports isDeath. A destroyed
	/// MoreStep tile adds 5 steps and sends ResumeGame; a destroyed Pizza tile queues a PizzaBomb
	/// bonus on the same cell.
	/// </summary>
	void DamageTile(int itr, CellFlag flag) {
		GameObject go = GetTile(itr, flag);
		if (go) {
			Tile tile = go.GetComponent<Tile>();
			if (tile) {
				tile.Damage();
				if (tile.isDeath) {
					OnDestroyTile(itr, flag);
					switch (flag) {
						case CellFlag.MoreStep:
							Level.current.AddSteps(5);
							SendMessage("ResumeGame", SendMessageOptions.DontRequireReceiver);
							break;
						case CellFlag.Pizza: {
							m3Logic.AddApplyBonus(itr, Jewel.BonusType.PizzaBomb);
						} break;
					}
				}
			}
		}
	}

	/// <param name="useItem">Boom-bomb used</param>
	void OnDestroyTile(int itr, CellFlag flag, bool useItem = false) {
		// A locked cell ignores further hits, so after one layer is removed nothing else on the
		// cell breaks until _UnlockCell releases it 0 or 0.1 seconds later. Each removal plays a
		// sound, counts in statistics and scores 60. Syrup, Gift and Lock re-check the cell for
		// matches after unlocking, while Lock2, Gift2 and bricks do not. A Lock or Lock2 removed
		// with useItem set leaves the cell unlocked. For other flags, a Nut left as the cell's
		// only state is removed as well.
		if (field.IsLock(itr)) {
			return;
		}
		GameSounds.DestroyTile(flag);
		GameStatistic.DestroyTile(flag);
		m3Logic.SendScore(60, itr);
		GameObject go = GetTile(itr, flag);
		if (go) {
			FxManager.DestroyTile(go.transform, flag);
		}
		this.RemoveTile(itr, flag);

		switch (flag) {
			case CellFlag.Syrup: {
				field.SetLock(itr, true);
				StartCoroutine(this._UnlockCell(itr, 0f, true));
			} break;
			case CellFlag.Lock: {
				if (!useItem) {
					field.SetLock(itr, true);
					StartCoroutine(this._UnlockCell(itr, 0f, true));
				}
			} break;
			case CellFlag.Lock2: {
				if (!useItem) {
					field.SetLock(itr, true);
					StartCoroutine(this._UnlockCell(itr, 0f, false));
				}
			} break;
			case CellFlag.Brick:
			case CellFlag.Brick2:
			case CellFlag.Brick3: {
				field.SetLock(itr, true);
				StartCoroutine(this._UnlockCell(itr, 0.1f, false));
			} break;
			case CellFlag.Gift2: {
				field.SetLock(itr, true);
				StartCoroutine(this._UnlockCell(itr, 0.1f));
			} break;
			case CellFlag.Gift: {
				field.SetLock(itr, true);
				StartCoroutine(this._UnlockCell(itr, 0.1f, true));
			} break;
			default: {
				if (flag != CellFlag.Nut && field.IsStateOnly(itr, CellFlag.Nut)) {
					OnDestroyTile(itr, CellFlag.Nut);
				}
			} break;
		}
	}

	/// <summary>
	/// After the wait, a zero-length TimeJewelAction is added when Match3Logic had none pending.
	/// The cell is then unlocked and, when check is set, queued for a match check; a Nut left as
	/// the only state is then destroyed.
	/// </summary>
	private IEnumerator _UnlockCell(int itr, float time, bool check = false) {
		yield return new WaitForSeconds(time);

		if (!m3Logic.haveActions) {
			m3Logic.AddAction(new TimeJewelAction(null, 0)); //add waiter
		}

		field.SetLock(itr, false);

		if (check) {
			m3Logic.checkMatchList.Add(itr);
		}

		if (field.IsStateOnly(itr, CellFlag.Nut)) {
			OnDestroyTile(itr, CellFlag.Nut);
		}
	}

	/// <summary>
	/// Only bonus bombs react to a tap: the first tap arms the bomb and shows a hint, a tap on an
	/// armed bomb fires it through CheckBonus, and a successful fire counts as a player step.
	/// </summary>
	public void OnTapJewel(Index index) {
		if (!field.CanUseCell(index)) {
			return;
		}
		int itr = field.IndexToItr(index);
		Jewel tapJewel = jewels[itr];
		if (tapJewel != null && tapJewel.isBonusBomb) {
			if (tapJewel.isActiveBomb) {
				if (m3Logic.CheckBonus(index)) {
					m3Logic.PlayerStep();
				}
			} else {
				tapJewel.ActiveBomb();
				FxManager.ShowHint(tapJewel.gameObject);
			}
		}
	}

	/// <summary>
	/// Needs a selected cell. Once the pointer has moved more than half a cell from the press
	/// point, the target is the point one full cell from the press point in the drag direction.
	/// Pressing at a cell centre and dragging 0.4 to the right passes 0.325 and targets the right
	/// neighbour. The target must be valid, adjacent to the selection and allowed by canUseIters.
	/// </summary>
	public void OnMouseDrag() {
		if (m3Logic == null || !m3Logic.indexSelect.IsValid()) {
			return;
		}
		Vector2 dist = GetMousePosition();
		dist -= mouseDownPoint;
		if (dist.magnitude > quadSize * 0.5f) {
			Index dragIndex = WorldPointToIndex(mouseDownPoint + dist.normalized * GameField.quadSize);
			if (field.IsValidIndex(dragIndex)
			&& field.IsNext(dragIndex, m3Logic.indexSelect)) {
				if (canUseIters.Count > 0 && canUseIters.IndexOf(field.IndexToItr(dragIndex)) == -1) {
					return;
				}
				// _lastTrySelectIndex holds the last drag target, so the same neighbour is
				// selected once per drag; OnMouseUp resets it to (-1, -1).
				if (_lastTrySelectIndex.Equals(dragIndex)) {
					return;
				}
				_lastTrySelectIndex.CopyFrom(dragIndex);
				this.m3Logic.SelectJewel(dragIndex);
			}
		}
	}

	Index _lastTrySelectIndex = new Index(-1, -1);
	public void OnMouseUp() {
		_lastTrySelectIndex.Set(-1, -1);
	}

	/// <summary>
	/// The press point is stored in field-local coordinates for OnMouseDrag. Taps are forwarded to
	/// OnTapJewel only when canUseIters lists no more than one cell.
	/// </summary>
	public void OnMouseDown() {
		if (!this.enabled || m3Logic == null) {
			return;
		}
		mouseDownPoint = GetMousePosition();
		Index index = WorldPointToIndex(mouseDownPoint);
		if (!field.IsValidIndex(index)) {
			return;
		}

		if (canUseIters.Count > 0 && canUseIters.IndexOf(field.IndexToItr(index)) == -1) {
			return;
		}

		this.m3Logic.SelectJewel(index);
		if (canUseIters.Count == 0 || canUseIters.Count == 1) {
			OnTapJewel(index);
		}
	}

	/// <summary>
	/// The Field type becomes -1 even when no jewel object exists.
	/// </summary>
	public void RemoveJewel(int itr) {
		field.SetType(itr, -1);

		if (jewels[itr] != null) {
			Spawner.Destroy(jewels[itr].gameObject);
			jewels[itr] = null;
		}
	}

	/// <summary>
	/// An occupied cell is left alone: a warning is logged and null is returned. Otherwise the new
	/// jewel is stored, its type is written to the Field and it is placed at the cell centre.
	/// </summary>
	public Jewel AddJewel(Index index, int jewelType) {
		int itr = field.IndexToItr(index);
		if (jewels[itr] != null) {
			Debug.LogWarning("GameField.AddJewel - " + itr + " is busy");
			return null;
		}
		Jewel jewel = GetNewJewel(jewelType);

		field.SetType(itr, jewelType);
		jewels[itr] = jewel;

		jewel.transform.localPosition = IndexToWorldPoint(index);

		return jewel;
	}

	/// <summary>
	/// Edits the cell under the pointer. A jewel type equal to the cell's current one removes the
	/// jewel. A different type first clears a brick, blank or stone cell entirely, or otherwise
	/// just removes the old jewel, then adds the new jewel.
	/// </summary>
	public void EditorSetData(int jewelType, CellFlag flag) {
		mouseDownPoint = GetMousePosition();
		Index index = WorldPointToIndex(mouseDownPoint);
		int itr = field.IndexToItr(index);

		if (jewelType >= 0) {
			if (field.GetType(itr) == jewelType) {
				RemoveJewel(itr);
			} else {
				if (field.IsBrickTileEditor(itr) || this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
					this.ClearFieldCell(itr);
				} else {
					this.RemoveJewel(itr);
				}
				AddJewel(index, jewelType);
			}
		} else {
			// Adding a flag first clears cells that cannot hold it, depending on the flag. Nut is
			// refused unless the cell has a brick tile, Backing or NotFill, and NotFill removes an
			// existing Nut.
			if (flag != CellFlag.None) {
				if (!field.IsState(itr, flag)) {
					switch (flag) {
						case CellFlag.Lock:
						case CellFlag.Lock2:
						case CellFlag.Backing2:
						case CellFlag.Backing3:
						case CellFlag.Freeze: {
							if (field.IsBrickTileEditor(itr) || this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
								this.ClearFieldCell(itr);
							}
						} break;
						case CellFlag.Backing: {
							if (field.IsBrickTileEditor(itr) || this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
								this.ClearFieldCell(itr);
							}
						} break;
						case CellFlag.Blank: {
							this.ClearFieldCell(itr);
						} break;
						case CellFlag.Empty: {
							this.ClearFieldCell(itr);
						} break;
						case CellFlag.Stone: {
							this.ClearFieldCell(itr);
						} break;
						case CellFlag.Brick: {
							if (this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
								this.ClearFieldCell(itr);
							} else {
								this.RemoveJewel(itr);
							}
						} break;
						case CellFlag.Brick2: {
							if (this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
								this.ClearFieldCell(itr);
							} else {
								this.RemoveJewel(itr);
							}
						} break;
						case CellFlag.MoreStep: {
							if (this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
								this.ClearFieldCell(itr);
							} else {
								this.RemoveJewel(itr);
							}
						} break;
						case CellFlag.Pizza: {
							if (this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
								this.ClearFieldCell(itr);
							} else {
								this.RemoveJewel(itr);
							}
						} break;
						case CellFlag.Gift: {
							if (this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
								this.ClearFieldCell(itr);
							}
						} break;
						case CellFlag.Gift2:
						case CellFlag.Syrup: {
							if (this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
								this.ClearFieldCell(itr);
							}
						} break;
						case CellFlag.Brick3: {
							if (this.IsCellBlank(itr) || field.IsState(itr, CellFlag.Stone)) {
								this.ClearFieldCell(itr);
							} else {
								this.RemoveJewel(itr);
							}
						} break;
						case CellFlag.Nut: {
							if (!field.IsBrickTile(itr)
							&& !field.IsState(itr, CellFlag.Backing)
							&& !field.IsState(itr, CellFlag.NotFill)) {
								return;
							}
						} break;
						case CellFlag.NotFill: {
							if (field.IsState(itr, CellFlag.Nut)) {
								this.RemoveTile(itr, CellFlag.Nut);
							}
						} break;
					}

					// Layered flags are stored with every lower layer: Lock2 adds Lock, Brick3
					// adds Brick and Brick2, Backing3 adds Backing and Backing2, and Gift2 adds a
					// translucent Gift. The flag itself is added after these.
					if (flag == CellFlag.Lock2) {
						AddTile(index, CellFlag.Lock);
					} else
					if (flag == CellFlag.Brick2) {
						AddTile(index, CellFlag.Brick);
					} else
					if (flag == CellFlag.Brick3) {
						AddTile(index, CellFlag.Brick);
						AddTile(index, CellFlag.Brick2);
					} else
					if (flag == CellFlag.Backing3) {
						AddTile(index, CellFlag.Backing);
						AddTile(index, CellFlag.Backing2);
					} else
					if (flag == CellFlag.Backing2) {
						AddTile(index, CellFlag.Backing);
					} else
					if (flag == CellFlag.Gift2) {
						EditSetGift(AddTile(index, CellFlag.Gift));
					}
					GameObject tile = AddTile(index, flag);
					if (flag == CellFlag.Gift2
					|| flag == CellFlag.Gift
					|| flag == CellFlag.Syrup) {
						EditSetGift(tile);
					}
				} else {
					// Removing a flag also removes the layers above it, so clearing Brick drops
					// Brick2 and Brick3; a Nut left as the only state goes too.
					switch (flag) {
						case CellFlag.Backing: {
							this.RemoveTile(itr, CellFlag.Backing2);
							this.RemoveTile(itr, CellFlag.Backing3);
						} break;
						case CellFlag.Backing2: {
							this.RemoveTile(itr, CellFlag.Backing3);
						} break;
						case CellFlag.Lock: {
							this.RemoveTile(itr, CellFlag.Lock2);
						} break;
						case CellFlag.Brick: {
							this.RemoveTile(itr, CellFlag.Brick2);
							this.RemoveTile(itr, CellFlag.Brick3);
						} break;
						case CellFlag.Brick2: {
							this.RemoveTile(itr, CellFlag.Brick3);
						} break;
						case CellFlag.Gift: {
							this.RemoveTile(itr, CellFlag.Gift2);
						} break;
					}
					this.RemoveTile(itr, flag);

					if (field.IsStateOnly(itr, CellFlag.Nut)) {
						this.RemoveTile(itr, CellFlag.Nut);
					}
				}
			} else {
				// With neither a jewel type nor a flag, the whole cell is cleared.
				this.ClearFieldCell(itr);
			}
		}
	}

	/// <summary>
	/// Sets the alpha of the first child SpriteRenderer to 0.35 and keeps its colour.
	/// </summary>
	private static void EditSetGift(GameObject tile) {
		SpriteRenderer sr = tile.GetComponentInChildren<SpriteRenderer>();
		if (sr != null) {
			Color color = sr.color;
			color.a = 0.35f;
			sr.color = color;
		}
	}

	#endregion

	#region Jewel Visual

	public void OnUnselectJewel() {
		jewelSelect.gameObject.SetActive(false);
	}

	public void OnSelectJewel(Index index) {
		jewelSelect.gameObject.SetActive(true);
		jewelSelect.localPosition = IndexToWorldPoint(index);
	}

	#endregion

	/// <summary>
	/// Swaps the Field's cell data and the jewel references only; tiles and background stay, and no
	/// object is moved here.
	/// </summary>
	public void SwapJewels(int itr1, int itr2)
	{
		field.Swap(itr1, itr2);
        Jewel jewel1 = this.GetJewel(itr1);
        Jewel jewel2 = this.GetJewel(itr2);
        this.SetJewel(itr1, jewel2);
        this.SetJewel(itr2, jewel1);
    }

	/// <summary>
	/// Swaps everything stored for the two cells: all Field state, jewels, background objects and
	/// every tile. Object positions are left as they were.
	/// </summary>
	public void SwapAllObjects(int itr1, int itr2) {
		field.SwapAll(itr1, itr2);

		Jewel jewelTmp = jewels[itr1];
		jewels[itr1] = jewels[itr2];
		jewels[itr2] = jewelTmp;

		GameObject goTmp = _fieldBgObjects[itr1];
		_fieldBgObjects[itr1] = _fieldBgObjects[itr2];
		_fieldBgObjects[itr2] = goTmp;

		foreach (var flag in _flagsTypes) {
			GameObject go = GetTile(itr1, flag);
            SetTile(itr1, flag, GetTile(itr2, flag));
			SetTile(itr2, flag, go);
		}
	}

	/// <summary>
	/// Converts the pointer to the board's local coordinates by removing the stored position and
	/// scale, so WorldPointToIndex can read it; rotation is not taken into account.
	/// </summary>
	public Vector2 GetMousePosition() {
		Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		point -= fieldOffset;

		return point / fieldScale;
	}

	/// <summary>
	/// Local centre of a cell: x grows with i, and y falls as j grows.
	/// </summary>
	public Vector2 IndexToWorldPoint(Index index) {
		return new Vector2(index.i * quadSize, -index.j * quadSize) + this.quadOffset - offset;
	}

	/// <summary>
	/// The same point in world space, using the x scale as a uniform scale plus the transform
	/// position.
	/// </summary>
	public Vector3 IndexToGlobalPoint(Index index) {
		Vector3 point = IndexToWorldPoint(index) * this.transform.localScale.x;
		return point + this.transform.position;
	}

	/// <summary>
	/// Inverse of IndexToWorldPoint: on a 9 by 9 grid the centre of cell (0,0), (-2.6, 2.6),
	/// becomes (0.325, -0.325) after adding offset and maps to index (0, 0).
	/// </summary>
	public Index WorldPointToIndex(Vector2 point) {
		point += offset;
		return new Index(
			(int)(point.x / quadSize),
			-(int)(point.y / quadSize)
		);
	}

	/// <summary>
	/// Steps from the left edge toward cur along its line and returns the first non-blank cell, or
	/// cur when every cell before it is blank. The three methods below do the same from the right,
	/// top and bottom edges.
	/// </summary>
	public Index GetExtLeftIndex(Index cur) {
		Index i = cur.Clone();
		i.i = 0;
		while (i.i != cur.i) {
			if (!IsCellBlank(i)) {
				break;
			}
			i.i++;
		}
		return i;
	}

	public Index GetExtRightIndex(Index cur) {
		Index i = cur.Clone();
		i.i = field.rows - 1;
		while (i.i != cur.i) {
			if (!IsCellBlank(i)) {
				break;
			}
			i.i--;
		}
		return i;
	}

	public Index GetExtUpIndex(Index cur) {
		Index i = cur.Clone();
		i.j = 0;
		while (i.j != cur.j) {
			if (!IsCellBlank(i)) {
				break;
			}
			i.j++;
		}
		return i;
	}

	public Index GetExtDownIndex(Index cur) {
		Index i = cur.Clone();
		i.j = field.cols - 1;
		while (i.j != cur.j) {
			if (!IsCellBlank(i)) {
				break;
			}
			i.j--;
		}
		return i;
	}

	/// <summary>
	/// Checks for jewel type 7 only.
	/// </summary>
	public bool IsJewelDown(int itr) {
		return field.GetType(itr) == 7;
	}
	public bool IsJewelDown(Index index) {
		return IsJewelDown(field.IndexToItr(index));
	}

	/// <summary>
	/// True on the last j line or when every cell below is blank; IsTopCell mirrors this upward.
	/// </summary>
	public bool IsBottomCell(Index index) {
		if (index.j >= field.cols - 1) {
			return true;
		}
		Index i = index.Clone();
		while ((i.j += 1) < field.cols) {
			if (!IsCellBlank(i)) {
				return false;
			}
		}
		return true;
	}

	public bool IsTopCell(Index index) {
		if (index.j == 0) {
			return true;
		}
		Index i = index.Clone();
		while ((i.j -= 1) >= 0) {
			if (!IsCellBlank(i)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Hidden cells count as blank alongside Blank and Empty. An invalid index or itr gives false,
	/// which is what stops the edge-scanning loops in this class.
	/// </summary>
	public bool IsCellBlank(Index index) {
		if (field.IsValidIndex(index)) {
			return IsCellBlank(field.IndexToItr(index));
		}
		return false;
	}
	public bool IsCellBlank(int itr) {
		if (field.IsValidItr(itr)) {
			return field.IsState(itr, CellFlag.Blank) || field.IsState(itr, CellFlag.Empty) || field.IsState(itr, CellFlag.Hidden);
		}
		return false;
	}

	private bool IsTempCell(Index index) {
		return IsCellBlank(index);
	}

	#region Effects

	/// <summary>
	/// Scales the board to zero over 0.3 seconds on unscaled time; ShowStartFx grows it from zero
	/// to its current scale over 1 second with easeOutBack. Both tick the effect once with zero
	/// time right after adding it.
	/// </summary>
	public void HideFx() {
		EffectProc ep = FxManager.GetEffectProc(gameObject);
		ep.unscaled = true;
		ep.AddEffect(new FxScale(gameObject, 0.3f) {
			from = transform.localScale,
			to = Vector3.zero,
			isLocal = true,
			isNext = true,
			});
		ep.UpdateEffects(0);
	}

	public void ShowStartFx() {
		EffectProc ep = FxManager.GetEffectProc(gameObject);
		ep.unscaled = true;
		ep.AddEffect(new FxScale(gameObject, 1f) {
			from = Vector3.zero,
			to = transform.localScale,
			isLocal = true,
			transitionFunction = Fx.Transitions.easeOutBack
			});
		ep.UpdateEffects(0);
	}

	#endregion

	/// <summary>
	/// Old background children are destroyed first. Cells named by steps get the move background,
	/// and in play mode a step's itrNew loses Empty and Blank so it gets a background and counts
	/// for Shrink. In the editor every cell gets fieldCell1 and none are kept in _fieldBgObjects.
	/// In play mode blank and stone cells get no background, and the others alternate fieldCell1
	/// and fieldCell2 by itr parity.
	/// </summary>
	public void GenerateBG() {
		foreach (Transform t in fieldBG) {
			Destroy(t.gameObject);
		}

		HashSet<int> listMoveField = new HashSet<int>();
		foreach (LevelManager.StepData step in LevelManager.inst.selectLevelData.steps) {
			if (step.itrStart >= 0) listMoveField.Add(step.itrStart);
			if (step.itrEnd >= 0) listMoveField.Add(step.itrEnd);
			if (step.itrNew >= 0) {
				listMoveField.Add(step.itrNew);
				if (!isEdit) {
					field.RemoveState(step.itrNew, CellFlag.Empty);
					field.RemoveState(step.itrNew, CellFlag.Blank);
				}
			}
		}

		GameObject fieldCellMove = Spawner.inst.assets.GetPrefab("fieldCellMove");

		GameObject fieldCell1 = Spawner.inst.assets.GetPrefab("fieldCell1");
		GameObject fieldCell2 = Spawner.inst.assets.GetPrefab("fieldCell2");

		Index index = new Index();
		for (int itr = 0; itr < field.numCells; itr++) {
			Vector3 localPoint = IndexToWorldPoint(field.ItrToIndex(itr, index));
			
			if (isEdit) {
				GameObject clone = Instantiate(fieldCell1, fieldBG, false);
				clone.transform.localPosition = localPoint;
			} else {
				if (IsCellBlank(itr)) {
					continue;
				}
				if (!field.IsState(itr, CellFlag.Stone)) {
					GameObject bgTile;
					if (listMoveField.Contains(itr)) {
						bgTile = Instantiate(fieldCellMove, fieldBG, false);
					}
					else
					if (itr % 2 == 0) {
						bgTile = Instantiate(fieldCell1, fieldBG, false);
					} else {
						bgTile = Instantiate(fieldCell2, fieldBG, false);
					}

					bgTile.transform.localPosition = localPoint;
					_fieldBgObjects[itr] = bgTile;
				}
			}
		}
	}
}
