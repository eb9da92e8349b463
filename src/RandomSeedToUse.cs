using System;

/// <summary>
/// The random seed both sides use for the match.
/// </summary>
[Serializable]
public class RandomSeedToUse : Message
{
    public int seed;

    public RandomSeedToUse(int _seed)
    {
        this.seed = _seed;
    }

    public override string GetMessageType()
    {
        return "Random Seed Message";
    }

    public override MessageClass GetMessageClass()
    {
        return MessageClass.RandomSeedToUse;
    }
}
