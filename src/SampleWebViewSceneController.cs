/*
 * Shows either the EULA or the privacy policy page in a web view. Start picks the file name from
 * isEULA and asks the PageUpdater with a matching pageName to refresh it. OnPageUpdated then opens
 * the copy in persistentDataPath, whatever the success flag says. The on-screen button closes an
 * open view, or else flips isEULA and runs Start again.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using LanvaZa;

public class SampleWebViewSceneController : MonoBehaviour {
	public static bool isEULA;
	public WebViewFactory webViewFactory;

	string fileName;
	WebViewObject webViewObject;
	
	public SampleWebViewSceneController()
	{
		
	}
	
	public void Start()
	{
		fileName = isEULA ? "eula.htm" : "pp.htm";

		Debug.Log ("Start Updater");
		PageUpdater updater = FindObjectsOfType(typeof(PageUpdater)).Cast<PageUpdater>().Where(pu => pu.pageName == fileName).FirstOrDefault();
		updater.UpdatePage();
	}

	public void initWebView(string pagePath)
	{
		Debug.Log ("Init web view");
		// Creates the view only once, until the button handler clears webViewObject.
		if (webViewFactory != null && webViewObject == null)
		{
			webViewObject = webViewFactory.CreateWebViewObject();
			// Margins are 5% of the screen width on each side, 20% of the height at the top and 5%
			// at the bottom.
			webViewObject.SetMargins((int)(Camera.main.pixelWidth * 0.05f), (int)(Camera.main.pixelHeight * 0.2f), (int)(Camera.main.pixelWidth * 0.05f), (int)(Camera.main.pixelHeight * 0.05f));
			webViewObject.SetVisibility(true);
			if( File.Exists(pagePath))
			{
				Debug.Log ("Load file");
				webViewObject.LoadURL ("file://"+pagePath);
			}
			else
			{
				Debug.Log ("Load failed");
				// If the local copy is missing, a bundled error page is shown instead.
				webViewObject.LoadURL ("file:///android_asset/error.htm");  
			}
		}
	}

	public void closeWebView()
	{
		if (webViewObject != null)
		{
			webViewObject.Destroy();
		}
	}

	public void OnPageUpdated(bool success)
	{
			initWebView(Application.persistentDataPath+"/"+fileName);
	}

	private void OnGUI()
	{
		if (GUI.Button (new Rect (10, 10, 140, 70), "Tap: EULA or PP"))
		{
			if (webViewObject != null)
			{
				closeWebView();
				webViewObject = null;	
			}
			else
			{
				isEULA = !isEULA;
				Start();
			}
		}
	}
}
