/*
 * Localises and shows the EULA and "pp" pages in a web view. Start finds the PageUpdater objects
 * set up for "pp.htm" and "eula.htm", rewrites each one's page name and remote location for the
 * device language, and asks each to update. WebContentOpened picks a page by its flag, replaces
 * any open web view with a new one inset from the screen edges, and loads the page file from
 * persistent storage, or a bundled error page when the file is missing. WebContentClosed destroys
 * the view, and WebContentCurrentlyOpen reports whether one exists.
 */
using UnityEngine;
using LanvaZa;
using System.Linq;
using System.IO;


public class WebContainerLoader : MonoBehaviour {

	/// <summary>
	/// Static, so the flag from the most recent WebContentOpened call is visible to other classes.
	/// </summary>
	public static bool sIsEULA =false;
	public WebViewFactory mWebViewFactory;

	private string mFileName;
	private WebViewObject mWebViewObject;
	// Use this for initialization
	void Start () {

		PageUpdater puEula,puPP;



		// The scene objects are found by their default names; for English, Chinese and unlisted
		// languages, the names below are set back to these same values.
		puPP =  (from pu in FindObjectsOfType<PageUpdater>() where pu.pageName == "pp.htm" select pu).FirstOrDefault();
		puEula =  (from pu in FindObjectsOfType<PageUpdater>() where pu.pageName == "eula.htm" select pu).FirstOrDefault();


		puPP.pageName = GetPageName(false);
		puPP.remoteURL = GetRemoteURL();

		puEula.pageName = GetPageName(true);
		puEula.remoteURL = GetRemoteURL();
		
		puPP.UpdatePage();
		puEula.UpdatePage();



	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private string GetRemoteURL()
	{
		// English, Chinese and every unlisted language share the default remote location, while
		// each other listed language has its own.
		switch (Application.systemLanguage) {
		case SystemLanguage.English:
			return "http://files.example";
			
		case SystemLanguage.Portuguese:
			return "http://docs.example/docs/pt_br";
			
		case SystemLanguage.Dutch:
			return "http://docs.example/docs/nl";
			
		case SystemLanguage.German:
			return "http://docs.example/docs/de";
			
		case SystemLanguage.French:
			return "http://docs.example/docs/fr";
			
		case SystemLanguage.Korean:
			return "http://docs.example/docs/ko";
			
		case SystemLanguage.Chinese:
			return "http://files.example";
			
		case SystemLanguage.Russian:
			return "http://docs.example/docs/ru";
			
		case SystemLanguage.Spanish:
			return "http://docs.example/docs/es_ES";
			
		case SystemLanguage.Norwegian:
			return "http://docs.example/docs/no";
			
		case SystemLanguage.Polish:
			return "http://docs.example/docs/pl";
			
		case SystemLanguage.Swedish:
			return "http://docs.example/docs/sv";

		case SystemLanguage.Italian:
			return "http://docs.example/docs/it";

		default: return "http://files.example";
		}
	}

	private string GetPageName(bool isEULA)
	{
		// The same name is used by Start and by WebContentOpened, so both work with one file per
		// language and page.
		switch (Application.systemLanguage) {
		case SystemLanguage.English:
			return (isEULA) ? "eula.htm" : "pp.htm";
			
		case SystemLanguage.Portuguese:
			return (isEULA) ? "pt-BR_EULA_020514.html" : "pt-BR_PP_020514.html";
			
		case SystemLanguage.Dutch:
			return (isEULA) ?"nl_EULA_020614.html":"nl_PP_020514.html";
			
		case SystemLanguage.German:
			return (isEULA) ?"de_EULA_020614.html" :"de_PP_020514.html";
			
		case SystemLanguage.French:
			return (isEULA) ?"fr_Nick_EULA_020514.html":"fr_DordaTix_PP_04142014.html";
			
		case SystemLanguage.Korean:
			return (isEULA) ?"ko_EULA.html":"ko_PP.html";
			
		case SystemLanguage.Chinese:
			return (isEULA) ?"eula.htm":"pp.htm";
			
		case SystemLanguage.Russian:
			return (isEULA) ?"ru_EULA_04142014.html":"ru_PP_04142014.html";
			
		case SystemLanguage.Spanish:
			return (isEULA) ?"es_EULA_10292013.html" : "es_PP_020514.html";
			
		case SystemLanguage.Norwegian:
			return (isEULA) ?"no_Nick_EULA_12102014.html":"no_Nick_PP_14Sept2012.html";
			
		case SystemLanguage.Polish:
			return (isEULA) ?"pl_Nick_EULA_12102014.html" :"pl_Nick_PP_12102014.html";
			
		case SystemLanguage.Swedish:
			return (isEULA) ?"sv_Nick_EULA_12102014.html" :"sv_Nick_PP_14Sept2012.html";

		case SystemLanguage.Italian:
			return (isEULA) ? "it_EULA_04142014.html" : "it_PP_04142014.html";

		default: return (isEULA) ?"eula.htm" :"pp.htm";
		}
	}


	public void WebContentOpened(string isEULA )
	{
		// Any string other than "1" selects the pp page.
		sIsEULA = (isEULA == "1")?true:false;

		mFileName = GetPageName (sIsEULA);

		string filePath = Application.persistentDataPath + "/" + mFileName;
		Debug.Log("Got WebContentOpened Call with isEULA set to: "+ sIsEULA);

		int left,top,bottem;
		 
		
		// For example, on a 1000x2000 screen, left and right are 1000-825=175, top is 500-200=300,
		// and bottom is 500+100=600.
		left =(int)(Screen.width -  (Screen.width*.825f));
		top = (int)(Screen.height - (Screen.height*.75f))  - (int)(Screen.height*.1f);
		bottem = (int)(Screen.height - (Screen.height*.75f))  + (int)(Screen.height*.05f);
		
		if(mWebViewFactory != null)
		{
			// Only one web view is kept: an open one is destroyed before a new one is made.
			if (mWebViewObject != null) {
				mWebViewObject.Destroy ();
			}
			
			mWebViewObject = mWebViewFactory.CreateWebViewObject ();
			mWebViewObject.SetMargins( left,top,left, bottem);

			mWebViewObject.SetVisibility (true);
			if (File.Exists (filePath)) {
				Debug.Log ("Load file");
				mWebViewObject.LoadURL ("file://" + filePath);
			} else {
				//requested file doesnt exist
				Debug.Log ("Load Web File failed in "+Application.systemLanguage+ " with Path of " + filePath);
				// The fallback is a page inside the Android asset folder.
				mWebViewObject.LoadURL("file:///android_asset/error.htm");
			}
		}
	}
	
	public void WebContentClosed()
	{
		// Clearing the field makes WebContentCurrentlyOpen report false.
		if (mWebViewObject != null) {
			mWebViewObject.Destroy ();
			mWebViewObject = null;
		}
	}
	
	public bool WebContentCurrentlyOpen()
	{
		return mWebViewObject != null;
	}
}
