/// <summary>
/// Declares three named constants whose implicit int values are 0, 1 and 2, in declaration order.
/// </summary>
public enum PackgaeType
{
    PingCe,
    Baibao,
    ADS
}
