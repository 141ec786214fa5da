/// <summary>
/// BirdsType values come from GameManager.IntToBirdsType: index -1 gives BirdsIce, and 0 through 6
/// give Birds1 through Birds7.
/// </summary>
public enum BirdsMaker
{
    Normal = 1,
    Bomb = 2,
    Timer = 3,
    Light = 4,
    Fire = 5,
    Lightning = 6,
    Whirlwind = 7,
}
public enum BirdsType
{
    BirdsIce = 1,
    Birds1 = 2,
    Birds2 = 3,
    Birds3 = 4,
    Birds4 = 5,
    Birds5 = 6,
    Birds6 = 7,
    Birds7 = 8,
}
