/// <summary>
/// Placeholder result type for requests whose response body is not read.
/// </summary>
public class EmptyResponse
{
}
