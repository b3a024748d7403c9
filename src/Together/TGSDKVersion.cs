/*
 * Keeps the SDK version as a single public static string.
 */
namespace Together
{
    /////////////////////////////////////////////////
    /// SDK 版本
    /// 命名格式 "VersionExp", 例如: 1.7.2p3 : 1.7.2 patch 3
    /////////////////////////////////////////////////
    public class TGSDKVersion
    {
        public static string TGSDKVERSION = "1.8.3p2";
    }
}
