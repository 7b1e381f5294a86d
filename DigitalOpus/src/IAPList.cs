using System.Collections.Generic;

/// <summary>
/// The battles sold in the store, by battle ExcelId, with the store's id of their product.
/// </summary>
public static class IAPList
{
    public static readonly Dictionary<string, string> BattleIdProductIdMap = new Dictionary<string, string>()
    {
        { "WB002", "com.valrilia.warsandbattles.WB002" },
        { "WB007", "com.valrilia.warsandbattles.WB007" },
    };
}
