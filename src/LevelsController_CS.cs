/*
 * Places a chest marker beside each level button and wires controller navigation between levels
 * and chests. Init must run first: it gathers the buttons, creates one marker per child from
 * alternating left and right prefabs, and binds each marker to its level's chest data.
 * SetNavigation then links the buttons and chests. AssignChest updates the markers that Init
 * created.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelsController_CS : MonoBehaviour
{
	[SerializeField] private ChestMap_CS _leftChestMapPrefab;
	[SerializeField] private ChestMap_CS _rightChestMapPrefab;
	[SerializeField] private TreasureVideoController_CS _treasurePanel;
	public GlowMaterialScriplatble_CS buttonsGlowAsset;
	
	public LevelButton_CS[] buttons;
	
	private ChestMap_CS[] _chestMapList;
	private ChestManager_CS ChestManager { get { return GameController_CS.Instance.chestManager; } }

	public void Init()
	{
		buttons = GetComponentsInChildren<LevelButton_CS>();
		// One marker per child of this object, so buttons[i] must exist for every child index.
		_chestMapList = new ChestMap_CS[transform.childCount];

		for (int i = 0; i < _chestMapList.Length; i++)
		{
			if(i%2==0)
				_chestMapList[i] = Instantiate(_leftChestMapPrefab);
			else
				_chestMapList[i] = Instantiate(_rightChestMapPrefab);
			
			_chestMapList[i].transform.SetParent(buttons[i].transform.parent, false);
			_chestMapList[i].transform.localPosition = buttons[i].transform.localPosition;
			// As the first sibling, the marker draws behind the level button that shares its
			// parent.
			_chestMapList[i].transform.SetAsFirstSibling();

			// Levels is read from 1: marker 0 gets Levels[1].
			_chestMapList[i].Init(this, ChestManager.Levels[i + 1]);
		}
		
		SetNavigation();
	}

	/// <summary>
	/// ix is a level number; for example, ix 3 refreshes marker 2 with Levels[3].
	/// </summary>
	public void AssignChest(int ix)
	{
		ChestManager.AssignLevelChest(ix);
		_chestMapList[ix - 1].Init(this, ChestManager.Levels[ix]);
	}

	public void CloseTrasurePanel()
	{
		_treasurePanel.ClosePanel();
	}

	public void OpenPopupOldSystemChest(ChestMap_CS chestMap)
	{
		_treasurePanel.ShowPanelOldSystem(chestMap);
	}

	/// <summary>
	/// Levels run upward: up leads to buttons[i+1] and down to buttons[i-1]. Each chest shares its
	/// button's up and down targets. It sits left of even-indexed buttons and right of odd ones,
	/// matching the prefabs chosen in Init.
	/// </summary>
	private void SetNavigation()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			var ib = buttons[i].GetComponent<Button>();
			// Navigation is a struct, so the copy is edited and then assigned back at the end.
			var nav = ib.navigation;
			nav.mode = Navigation.Mode.Explicit;
			
			if(i + 1 < buttons.Length)
				nav.selectOnUp = buttons[i + 1].GetComponent<Button>();

			if (i > 0)
				nav.selectOnDown = buttons[i - 1].GetComponent<Button>();

			var cm = ib.transform.parent.GetComponentInChildren<ChestMap_CS>();
			
			if (cm != null)
			{
				var cb = cm.GetComponentInChildren<Button>();
				var nav_c = cb.navigation;
				nav_c.mode = Navigation.Mode.Explicit;
				
				if (i + 1 < buttons.Length)
					nav_c.selectOnUp = nav.selectOnUp;
				nav_c.selectOnDown = nav.selectOnDown;

				if (i%2 == 0)
				{
					nav_c.selectOnRight = ib;
					nav.selectOnLeft = cb;
				}
				else
				{
					nav_c.selectOnLeft = ib;
					nav.selectOnRight = cb;
				}

				cb.navigation = nav_c;
			}
			
			ib.navigation = nav;
		}
	}
}
