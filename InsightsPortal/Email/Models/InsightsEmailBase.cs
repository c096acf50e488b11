namespace InsightsPortal.Email.Models
{
    /// <summary>
    /// The base Insights email including the basic data to build an email.
    /// </summary>
    public class InsightsEmailBase
    {
        /// <summary>
        /// Neither sender value is validated, and the types allow null.
        /// </summary>
        public string FromAddress { get; set; }
        public string FromName { get; set; }
    }
}
