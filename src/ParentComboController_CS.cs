/*
 * Waits until this object has no children left, then reports a combo to the
 * InGameLevelController_CS above it and destroys itself.
 */
using UnityEngine;

public class ParentComboController_CS : MonoBehaviour
{
    InGameLevelController_CS _enemyController;

    void Start()
    {
        _enemyController = GetComponentInParent<InGameLevelController_CS>();
    }

    void Update()
    {
        if (transform.childCount == 0)
        {
            _enemyController.Combo();
            enabled = false;
            Destroy(gameObject);
        }
    }
}
