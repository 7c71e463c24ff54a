// Stand-in for the Facebook SDK (a sign-in service that can't be had): initialised, never logged in; log-ins and requests answer cancelled.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IAppRequestResult : IResult { }

    sealed class CancelledResult : ILoginResult, IAppRequestResult
    {
        public string Error => null;
        public bool Cancelled => true;
    }

    public static class FB
    {
        static readonly CancelledResult _cancelled = new CancelledResult();
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => false;
        /// <summary>
        /// The callback runs before Init returns, with IsInitialized already true, whereas the
        /// Facebook SDK finishes initialising asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null) { IsInitialized = true; onInitComplete?.Invoke(); }
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => callback?.Invoke(_cancelled);
        public static void LogOut() { }
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) => callback?.Invoke(_cancelled);
    }
}
