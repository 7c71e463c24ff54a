/*
 * Base for panels with an open flag, raising OnShow or OnHide only on a real state change, so
 * repeated Show or Hide calls do nothing.
 */
using System;
using UnityEngine;

public class BasePanel_CS : MonoBehaviour {

    public Action OnShow;
    public Action OnHide;

    protected bool _isOpen;

    public virtual bool IsOpen
    {
        get { return _isOpen; }
    }

    public virtual void Show ()
    {
        if (_isOpen)
            return;

        // Set before the callback so a handler that reads IsOpen sees the new state.
        _isOpen = true;

        if (OnShow != null)
            OnShow();
	}

    public virtual void Hide()
    {
        if (!_isOpen)
            return;

        _isOpen = false;

        if (OnHide != null)
            OnHide();
    }
}
