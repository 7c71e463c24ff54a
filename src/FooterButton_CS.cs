/*
 * Footer navigation button that switches between a normal and a glowing icon when selected and
 * greys out when disabled. On selection it either clicks itself or asks the start menu to swap
 * panels towards it. Every public method runs the one-time Init first, so they can be called
 * before Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FooterButton_CS : MonoBehaviour 
{
	#region Variables
	[SerializeField]
	private Image _normalImage;
	[SerializeField]
	private Image _glowImage;
	[SerializeField]
	private Color _enabledColor;
	[SerializeField]
	private Color _disabledColor;

	private int _index;

	private bool _initialized = false;
	private Button _button;
	private bool _selected;
	private Sprite _glowSprite;

	public GlowMaterialScriplatble_CS _materialAsset;
	private SpriteGlow.SpriteImageGlow _glow;

	#endregion

	#region PROPERTIES

	public bool Selected
	{
		// Reports whether the glow effect is on, as set by OnSelect and OnDeselect, and not the
		// _selected flag used by BigIcon and NormalIcon.
		get{ return _glow.enabled; }
	}
	#endregion

	#region Built-in Methods
	private void Awake()
	{
		Init ();
	}
	private void Init()
	{
		if (!_initialized) 
		{
			_initialized = true;
			_button = GetComponent<Button> ();
			_normalImage.enabled = true;
			_glowImage.enabled = false;
			_normalImage.transform.localScale = Vector3.one;
			AddGlow ();
		}
	}
	#endregion
	#region Intreface Methods
	/// <summary>
	/// Links left and right keyboard or gamepad navigation to the neighbouring buttons and moves
	/// this button to the end of its parent's children. OnSelect compares index with the start
	/// menu's current panel.
	/// </summary>
	public void SetButton (int index, Button prev, Button next)
	{
		if(!_initialized)
			Init ();
		
		_index = index;
		var btn = _button.GetComponent<Button> ();
		var nav = btn.navigation;
        nav.selectOnLeft = prev;
        nav.selectOnRight = next;
        btn.navigation = nav;

        transform.SetAsLastSibling ();
	}

	/// <summary>
	/// Grows the normal image to 1.4× over 0.2 s while hiding it and showing the glow image;
	/// NormalIcon reverses this, shrinking from 1.4× back to 1×. The _selected flag makes repeated
	/// calls do nothing.
	/// </summary>
	public void BigIcon()
	{
		if(!_initialized)
			Init ();
		
		if (!_selected) 
		{
			_selected = true;
			_normalImage.transform.DOScale (Vector3.one * 1.4f, 0.2f);
			_normalImage.enabled = false;
			_glowImage.enabled = true;
		}
	}

	public void NormalIcon()
	{
		if(!_initialized)
			Init ();
		if (_selected) 
		{
			_selected = false;
			_normalImage.transform.localScale = Vector3.one * 1.4f;
			_normalImage.enabled = true;
			_glowImage.enabled = false;
			_normalImage.transform.DOScale (Vector3.one, 0.2f);
		}
	}

	public void EnableButton()
	{
		if(!_initialized)
			Init ();
		
		_normalImage.color = _enabledColor;
		_button.interactable = true;
	}

	public void DisableButton()
	{
		if(!_initialized)
			Init ();
		
		_normalImage.color = _disabledColor;
		_button.interactable = false;
	}

	private void AddGlow()
	{
		_glow = _glowImage.AddGlow (_materialAsset);
		_glow.enabled = false;
	}


	/// <summary>
	/// The glow image's sprite is replaced with the normal sprite here and restored in OnDeselect.
	/// A disabled button still moves the start menu: to the right if the current panel index is
	/// below this button's index, otherwise to the left.
	/// </summary>
	public void OnSelect()
	{
        SFXManagerVeltenor_CS.Instance.ButtonSelectionImmediate();
		_glowSprite = _glowImage.sprite;
		_glowImage.sprite = _normalImage.sprite;
		if (_button.IsInteractable ()) 
		{
			_button.onClick.Invoke ();
            _glow.enabled = true;
        }
        else
        {
            if(StartMenuManager_CS.Instance.CurrentPanel < _index)
                StartMenuManager_CS.Instance.SwapOnRight(false);
            else
                StartMenuManager_CS.Instance.SwapOnLeft(false);
        }
	}

	public void OnDeselect()
	{
		_glowImage.sprite = _glowSprite;
        
        _glow.enabled = false;
    }
	#endregion
}
