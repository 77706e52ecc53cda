// Stand-in for the LanvaZa web-view plugin's factory component, which is not rebuilt: it hands out
// WebViewObject stand-ins that record and log what they are asked.
using UnityEngine;

namespace LanvaZa
{
    public class WebViewFactory : MonoBehaviour
    {
        public WebViewObject CreateWebViewObject()
        {
            return new WebViewObject();
        }
    }
}
