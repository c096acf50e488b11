namespace UiPath.Insights.Setup.Domain.Model
{
    /// <summary>The error body of a failed identity server call; the handler only tells whether there was one.</summary>
    public class HttpErrorMessage
    {
    }
}
