/*
 * Shrinks the upgrade screen's title, content and optional grid, and sets the scroll height to
 * 145, when the GUI manager reports the tall-screen flag.
 */
using UnityEngine;

public class Upgrade_Resize_18_9_CS : MonoBehaviour
{
    [SerializeField]
    RectTransform _title;
    [SerializeField]
    RectTransform _bluPanel;
    [SerializeField]
    RectTransform _adaptableContent;
    [SerializeField]
    RectTransform _scroll;
    [SerializeField]
    RectTransform _grid;

    private void Awake()
    {
        if (GUI_Manager_CS.Instance.Is_18_19)
        {
            _title.localScale *= 0.75f;
            _adaptableContent.localScale *= 0.8f;
            if (_grid != null)
            {
                _grid.offsetMax = new Vector2(0, -5);
                _grid.localScale *= 0.8f;
            }
            _scroll.sizeDelta = new Vector2(_scroll.sizeDelta.x, 145f);
        }
    }
    private void IphoneX()
    {
        // Lowers the blue panel's top edge by the head-height constant.
        _bluPanel.offsetMax -= Vector2.up * GUI_Manager_CS.IPHONEX_HEAD;
    }
}
