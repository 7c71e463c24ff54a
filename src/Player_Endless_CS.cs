/*
 * Player_CS subclass that adds no members, so it behaves as its base.
 */
using DG.Tweening;
using UnityEngine;

public class Player_Endless_CS : Player_CS
{
}
