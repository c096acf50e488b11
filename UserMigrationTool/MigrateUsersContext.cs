/*
 * Loads the settings a user migration needs from the Insights appsettings.json and copies them
 * into a context object. The file is found through the Windows registry install directory, or
 * otherwise through an environment variable. It is then parsed as dynamic JSON, five required keys
 * are checked and their values are assigned to the properties. FromConfiguration throws if no file
 * path is found or if any checked key is null or empty.
 */
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace UserMigrationTool;

public class MigrateUsersContext {
    public string? S2SClientId { get; set; }
    public string? S2SClientSecret { get; set; }
    public string? IdentityServerUrl { get; set; }
    public string? OrchUrl { get; set; }
    public string? InsightsUrl { get; set; }

    /// <summary>
    /// Checks for null before calling ToString, so both an absent value and an empty string fail
    /// with the readable key path.
    /// </summary>
    static void ValidateKeyNotEmpty(dynamic? value, string readableKeyName) {
        if (value is null || string.IsNullOrEmpty(value.ToString()))
            throw new("Unable to find value in Insights appsettings.json: " + readableKeyName);
    }

    public static MigrateUsersContext FromConfiguration() {
        // The registry is read only on Windows; a missing value or one that isn't a string yields
        // null.
        var installDir = OperatingSystem.IsWindows() ? Registry.GetValue(
            @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\UiPath\UiPath Insights", "InstallDir", defaultValue: null
        ) as string : null;
        // Without an installation, INSIGHTS_APPSETTINGS names the Insights appsettings.json to read.
        var settingsFile = installDir is null ? Environment.GetEnvironmentVariable("INSIGHTS_APPSETTINGS") : Path.Join(installDir, "Insights", "appsettings.json");
        if (settingsFile is null) throw new("Could not find Insights installed on this host; exiting.");
        
        dynamic insightsConfig = JsonConvert.DeserializeObject(File.ReadAllText(settingsFile));
        ValidateKeyNotEmpty(insightsConfig["Provisioning"]["url"], "[\"Provisioning\"][\"url\"]");
        ValidateKeyNotEmpty(insightsConfig["Cis"]["url"], "[\"Cis\"][\"url\"]");
        ValidateKeyNotEmpty(insightsConfig["Cis"]["S2S"]["clientId"], "[\"Cis\"][\"S2S\"][\"clientId\"]");
        ValidateKeyNotEmpty(insightsConfig["Cis"]["S2S"]["clientSecret"], "[\"Cis\"][\"S2S\"][\"clientSecret\"]");
        ValidateKeyNotEmpty(insightsConfig["CloudPlatform"]["base_url"], "[\"CloudPlatform\"][\"base_url\"]");

        // The cast turns the JSON value into a string so it can be sliced below.
        var provisioningUrl = (string) insightsConfig["Provisioning"]["url"];

        // InsightsUrl drops the last 12 characters, the length of "Provisioning", without checking
        // them: "host/insights/Provisioning" becomes "host/insights/".
        return new() {
            IdentityServerUrl = insightsConfig["Cis"]["url"],
            S2SClientId = insightsConfig["Cis"]["S2S"]["clientId"],
            S2SClientSecret = insightsConfig["Cis"]["S2S"]["clientSecret"],
            InsightsUrl = provisioningUrl[..^"Provisioning".Length],
            OrchUrl = $"{insightsConfig["CloudPlatform"]["base_url"]}",
        };
    }
}
