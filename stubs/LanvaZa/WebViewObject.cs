// Stand-in for the LanvaZa web-view plugin's native web view, which is not rebuilt: nothing is
// shown; each call is recorded in Recorded (e.g. "load:file:///...") and logged, the address loaded
// as "WebView: <url>" (an android_asset address from the game's StreamingAssets) and the close as
// "WebView: closed".
using System.Collections.Generic;
using UnityEngine;

namespace LanvaZa
{
    public class WebViewObject
    {
        public static readonly List<string> Recorded = new List<string>();

        private bool mDestroyed;

        public void SetMargins(int left, int top, int right, int bottom)
        {
            Record("margins:" + left + "," + top + "," + right + "," + bottom, "WebView: margins " + left + ", " + top + ", " + right + ", " + bottom);
        }

        public void SetVisibility(bool visible)
        {
            Record("visible:" + visible, "WebView: " + (visible ? "shown" : "hidden"));
        }

        public void LoadURL(string url)
        {
            // On the device, android_asset holds the game's StreamingAssets.
            const string assets = "file:///android_asset/";
            if (url.StartsWith(assets))
            {
                url = "file://" + System.IO.Path.Combine(Application.streamingAssetsPath, url.Substring(assets.Length));
            }
            Record("load:" + url, "WebView: " + url);
        }

        /// <summary>Closes the view; a view already closed is left alone, as a destroyed one would be.</summary>
        public void Destroy()
        {
            if (mDestroyed)
            {
                return;
            }
            mDestroyed = true;
            Record("close", "WebView: closed");
        }

        private static void Record(string call, string line)
        {
            Recorded.Add(call);
            Debug.Log(line);
        }
    }
}
