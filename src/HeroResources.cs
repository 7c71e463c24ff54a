using System;
using UnityEngine;

// Art and prefab of one hero, matched to its data by id.
[Serializable]
public class HeroResources
{
    public int id;
    public Sprite prewieImage;
    public Sprite lockedImage;
    public Sprite teleport;
    public GameObject playerPrefab;
    public bool female;
}
