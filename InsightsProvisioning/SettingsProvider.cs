/*
 * Wraps IConfiguration with lookups by key under the AppSettings and ConnectionStrings sections. A
 * missing key yields null.
 */
namespace InsightsProvisioning;

public class SettingsProvider
{
    private readonly IConfiguration Configuration;

    public SettingsProvider(
        IConfiguration  configuration
    )
    {
        this.Configuration  = configuration;
    }
    public string GetAppSettingsValue(string key)
        => Configuration["AppSettings:" + key];

    public string GetConnectionString(string connectionStringName)
        => Configuration["ConnectionStrings:" + connectionStringName];

    /// <summary>
    /// Reads the same AppSettings section as GetAppSettingsValue, so both return the same value for
    /// a given key.
    /// </summary>
    public string GetSecureAppSettingsValue(string key)
        => Configuration["AppSettings:" + key];
}
