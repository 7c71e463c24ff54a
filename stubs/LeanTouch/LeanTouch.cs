// Stand-in for the Lean Touch package: the touch component, kept only for its enabled state.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanTouch : MonoBehaviour { }
}
