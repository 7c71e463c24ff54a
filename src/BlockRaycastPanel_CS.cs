/*
 * Keeps a UI image blocking raycasts while at least one Block call has no matching Unblock. After
 * Block twice and Unblock once, input stays blocked; extra Unblock calls clamp the count at 0, and
 * ForceUnblock clears it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockRaycastPanel_CS : MonoBehaviour {

    [SerializeField] private Image panel = null;

    private int _calls;

    public void Block() {
        panel.raycastTarget = true;
        _calls++;
    }

    public void Unblock() {
        _calls--;
        if (_calls <= 0) {
            _calls = 0;
            panel.raycastTarget = false;
        }
    }

    public void ForceUnblock() {
        _calls = 0;
        panel.raycastTarget = false;
    }
}
