/*
 * Holds one shared service name as a static, non-readonly string field.
 */
namespace OmsClient
{
    public static class OmsClientConstants
    {
        public static string InsightsServiceName = "insights";
    }
}
