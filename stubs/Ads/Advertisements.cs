// Stand-in for Unity Ads: a rewarded video is always ready and reports Finished on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static readonly List<(int frame, ShowOptions options)> _showing = new List<(int, ShowOptions)>();

        static Advertisement()
        {
            Engine.LateTick += (d, u) =>
            {
                foreach (var s in _showing.ToArray())
                    if (s.frame < Time.frameCount) { _showing.Remove(s); s.options?.resultCallback?.Invoke(ShowResult.Finished); }
            };
            Engine.OnReset += () => _showing.Clear();
        }

        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;
        /// <summary>
        /// The placement id is ignored and no video plays, unlike Unity Ads; the callback comes on
        /// the first LateTick of a later frame.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions) => _showing.Add((Time.frameCount, showOptions));
    }
}
