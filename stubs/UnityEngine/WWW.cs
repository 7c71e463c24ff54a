// Stands in for the Unity engine: WWW, a real HTTP GET through HttpClient (done from the next frame on: a frame that asks waits for the reply).
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task _task;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url)
        {
            _task = Task.Run(async () =>
            {
                try
                {
                    using var resp = await _client.GetAsync(url);
                    _bytes = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception ex) { _error = ex.InnerException?.Message ?? ex.Message; }
            });
        }

        readonly int _frame = Time.frameCount;
        public bool isDone { get { if (Time.frameCount == _frame) return false; try { _task.Wait(TimeSpan.FromSeconds(10)); } catch { } return _task.IsCompleted; } }
        public string error => isDone ? _error : null;
        public string text => isDone ? System.Text.Encoding.UTF8.GetString(_bytes) : "";
        public override bool keepWaiting => !isDone;
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        // The reply is a managed task: nothing to abort or release.
        public void Dispose() { }
    }
}
