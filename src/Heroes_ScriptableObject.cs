/*
 * Asset holding the array of HeroResources entries.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HeroesResources", fileName = "HeroesResources")]
public class Heroes_ScriptableObject : ScriptableObject
{
    public HeroResources[] heroesResources;
}
