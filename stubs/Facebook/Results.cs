// Stand-in for the Facebook SDK's result types: login, app request and graph results.
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// The SDK's IResult also carries ResultDictionary and RawResult; here only graph results have
    /// ResultDictionary.
    /// </summary>
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public interface IGraphResult : IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    internal class Result : ILoginResult, IAppRequestResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public IEnumerable<string> To { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }
}
