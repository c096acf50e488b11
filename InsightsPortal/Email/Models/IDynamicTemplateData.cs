namespace InsightsPortal.Email.Models
{
    /// <summary>
    /// The data that fills the placeholders of an email template (one class a template type).
    /// </summary>
    public interface IDynamicTemplateData
    {
    }
}
