// Stand-in for the Facebook SDK's result types: what a dialog or Graph call answers (its JSON text, the parsed
// dictionary, an error, or a cancel).
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public interface IAppRequestResult : IResult { }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; }
        public string RawResult { get; }
        public bool Cancelled { get; }

        public Result(Dictionary<string, object> answer)
        {
            RawResult = JsonSerializer.Serialize(answer);
            ResultDictionary = MiniJSON.Json.Deserialize(RawResult) as Dictionary<string, object>;
            Cancelled = ResultDictionary.ContainsKey("cancelled");
        }

        public static Result Failed(string error)
        {
            return new Result(new Dictionary<string, object> { ["error"] = error }) { Error = error };
        }
    }
}
