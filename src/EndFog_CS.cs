/*
 * Component with no members or behaviour of its own.
 */
using UnityEngine;

public class EndFog_CS : MonoBehaviour
{
}
