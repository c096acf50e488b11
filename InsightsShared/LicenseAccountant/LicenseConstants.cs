/*
 * Declares three public compile-time string constants, grouped in one class.
 */
namespace LicenseAccountant;

public class LicenseConstants
{
    public const string LicenseUnit = "lu";
    public const string InsightsDesignerUser = "IDU";
    public const string Insights = "INS";
}
