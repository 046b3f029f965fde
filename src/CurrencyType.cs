/// <summary>
/// Four currencies; IAPManager grants COIN and CARTRIDGE from its pack amounts.
/// </summary>
public enum CurrencyType
{
    COIN,
    CARTRIDGE,
    SODA,
    FAME
}
