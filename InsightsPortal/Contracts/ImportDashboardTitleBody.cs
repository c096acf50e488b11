using Newtonsoft.Json;

namespace InsightsPortal.Contracts
{
    /// <summary>
    /// Body of the Looker call that imports a LookML dashboard: the title of the new dashboard.
    /// </summary>
    public class ImportDashboardTitleBody
    {
        public ImportDashboardTitleBody(string title)
        {
            Title = title;
        }

        /// <summary>
        /// Serialized as lowercase "title" whatever naming settings the serializer has.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; }
    }
}
