/*
 * Defines the two token expiration modes, with explicit numeric values.
 */
namespace UiPath.Insights.Setup.ServiceAccess.Dto
{
    public enum TokenExpiration
    {
        /// <summary>
        /// Zero, so a default or unset TokenExpiration value reads as Sliding.
        /// </summary>
        Sliding = 0,

        Absolute = 1
    }
}
