/*
 * When the renderer stops being visible, destroys the parent if _destroyParent is set, else
 * _objectToDestroy if assigned, else its own object.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class DestroyOnBecameInvisible_CS : MonoBehaviour
{
    [SerializeField] private bool _destroyParent;
    [SerializeField] private GameObject _objectToDestroy;

    private void OnBecameInvisible()
    {
        if(_destroyParent)
            Destroy(transform.parent.gameObject);
        else if(_objectToDestroy != null)
            Destroy(_objectToDestroy);
        else Destroy(gameObject);
    }
}
