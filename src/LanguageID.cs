/// <summary>
/// Ids of localized strings. Button ids start at 100 and text ids at 200, each following member one
/// higher, so BtnNumCoin is 102, the template whose [num] Window_Store fills.
/// </summary>
public enum LanguageID
{
    /// <summary>按鈕：語系選擇</summary>
    BtnLanguage = 100,

    /// <summary>按鈕：免費金幣</summary>
    BtnFreeCoin,

    /// <summary>按鈕：金幣數字</summary>
    BtnNumCoin,

    /// <summary>文本：花費金幣</summary>
    TxtUseCoin = 200,

    /// <summary>文本：金幣不足</summary>
    TxtLackCoin,

    /// <summary>文本：存檔已刪除</summary>
    TxtDeleteArchive,

    /// <summary>文本：獲取金幣</summary>
    TxtGetCoin,

    /// <summary>文本：可看廣告</summary>
    TxtWatchAD,

    /// <summary>文本：無看廣告</summary>
    TxtLackAD,

    /// <summary>文本：購買失敗</summary>
    TxtPurchaseFailed,

    /// <summary>文本：掛點時</summary>
    TxtDie,

    /// <summary>文本：給予評價</summary>
    TxtAppraise,

    /// <summary>文本：無網路</summary>
    TxtRemindNet
}
