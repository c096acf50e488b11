public class EmptyResponse
{
}
