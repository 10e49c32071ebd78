// Stand-in for the Facebook SDK's delegate types (SDK is not rebuilt).
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }
}
