using System;

// The highest max skill of any hero, the full scale of the hero skill bars.
[Serializable]
public class HeroesMaxSkills
{
    public float maxPower;
    public float maxCoin;
    public float maxDragons;
    public float maxGriffin;
}
