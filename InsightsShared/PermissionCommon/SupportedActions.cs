using System.Collections.Generic;

namespace PermissionCommon
{
    /// <summary>
    /// The actions that an Insights role may grant.
    /// </summary>
    public static class SupportedActions
    {
        /// <summary>
        /// AsReadOnly makes Add or Remove throw NotSupportedException, and readonly stops the field
        /// from being replaced. Entries follow "insights:area:verb".
        /// </summary>
        public static readonly IList<string> Actions = new List<string>
        {
            "insights:dashboard:view",
            "insights:dashboard:edit",
            "insights:management:view",
            "insights:management:edit",
            "insights:roi:view",
            "insights:roi:edit",
        }.AsReadOnly();
    }
}
