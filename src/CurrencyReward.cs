/// <summary>
/// Names the three currencies a reward can grant: coin, gem, energy.
/// </summary>
public enum CurrencyReward
{
    COIN,
    GEM,
    ENERGY
}
