/// <summary>
/// Exposes one static, publicly writable URL string; instances carry no state.
/// </summary>
internal class CCD
{
    /// <summary>
    /// Empty, because the class's only field is static.
    /// </summary>
    public CCD()
    {
    }
    // 定义一个字符串类型的变量，用于存储Content Catalog的URL
    public static string cds_url = "https://assetstreaming-content.unity.cn/client_api/v1/buckets/YOUR_BUCKET_ID/release_by_badge/latest/entry_by_path/content";

}
