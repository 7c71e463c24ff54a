/*
 * Shows one skill as a bar and a text line. Init sets the bar's width and the number of upgrade
 * steps. Set then fills the bar for a level and, when asked, previews the next level with a
 * tweened second bar and an old-to-new text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillBar_CS : MonoBehaviour {
	
	[SerializeField] private Image _bg_bar;
	[SerializeField] private Image _upgrade_bar;
	[SerializeField] private Image _skill_bar;
	
	[SerializeField] private Text _skillText;
	[SerializeField] private string _skillName;

	private bool _showingUpdateValue;
	private int _upgradeLevels;
	private bool _toInt;
	
	public void Init(float thisHero_SkillMaxValue, float skillMaxValue, int upgradeLevels, bool toInt)
	{
		_toInt = toInt;
		_upgradeLevels = upgradeLevels;
		
		var rect = (RectTransform)_bg_bar.transform;
		// Width scales with this hero's cap relative to the overall cap. A 300-wide bar with
		// skillMaxValue 100 and thisHero_SkillMaxValue 50 becomes 150 wide.
		var proporcion = rect.sizeDelta.x / skillMaxValue;
		rect.sizeDelta = new Vector2(proporcion * thisHero_SkillMaxValue, rect.sizeDelta.y);
	}

	public void Set(int level, float minValue, float maxValue, bool showUpdateValue)
	{
		// Each upgrade step adds an equal share of the range. With min 10, max 50 and 4 steps, a
		// step is 10, so level 2 fills 30/50 = 0.6. With the preview on, the upgrade bar tweens to
		// 40/50 = 0.8 over 0.5 s and the text shows 30 -> 40. Init must run first with a nonzero
		// step count.
		var levelValue = (maxValue - minValue) / _upgradeLevels;
		_skill_bar.fillAmount = (minValue + (levelValue * level)) / maxValue;
		// The upgrade bar starts at the current fill, so the preview tween grows from the current
		// value.
		_upgrade_bar.fillAmount = _skill_bar.fillAmount;
		
		if (showUpdateValue)
		{
			_showingUpdateValue = true;
			_upgrade_bar.DOFillAmount((minValue + (levelValue * (level + 1))) / maxValue, 0.5f);
			if (_toInt)
			{
				_skillText.text = _skillName + " " + 
				                  (minValue + (levelValue * (level))).ToIntFloor() + " -> " + 
				                  (minValue + (levelValue * (level)) + levelValue).ToIntFloor();
			}
			else
			{
				_skillText.text = _skillName + " " + 
				                  (minValue + (levelValue * (level))) + " -> " + 
				                  (minValue + (levelValue * (level)) + levelValue);
			}
		}
		else if (_toInt)
		{
			_skillText.text = _skillName + " " + 
			                  (minValue + (levelValue * (level))).ToIntFloor();
			
		}
		else
		{
			_skillText.text = _skillName + " " + 
			                  (minValue + (levelValue * (level)));
		}
	}

	public void SetColored(bool colored, Material greyMat)
	{
		// A null material makes the Image fall back to its default UI material. Otherwise the grey
		// material is applied.
		if (colored)
			_skill_bar.material = null;
		else
			_skill_bar.material = greyMat;
	}
	
}
