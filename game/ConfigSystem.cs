///
/// 定义与配置相关的常量或方法的类
/// 

/// <summary>
/// 配置系统
/// </summary>
public class ConfigSystem
{
    /// <summary>
    /// Holds the single instance once created; the private constructor on the line below means only
    /// the Instance getter creates it.
    /// </summary>
    static ConfigSystem m_Instance;
    string bundleUrl;

    ConfigSystem() { }

    public static ConfigSystem Instance
    {
        get
        {
            // Created on the first read of Instance, so the object does not exist until some code
            // asks for it.
            if (m_Instance == null)
            {
                m_Instance = new ConfigSystem();
            }
            return m_Instance;
        }
    }

    public string BundleUrl { get => bundleUrl; set => bundleUrl = value; }

    public void Init()
    {
        // BundleUrl stays null until Init runs; assigning the property later replaces this value.
        BundleUrl = "https://bundles.example/StreamingAssets/";
    }

}
