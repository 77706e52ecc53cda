/*
 * Keeps a local copy of a page in the persistent data folder and refreshes it from a remote URL.
 * If no local file exists, UpdatePage first copies the page from StreamingAssets, then downloads
 * remoteURL/pageName over it. If the local file already exists, the download starts at once. Each
 * download reports its result to this object and its parents through an OnPageUpdated message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PageUpdater : MonoBehaviour
{
	public string pageName;
	public string remoteURL;
	string localPath;
	
	public string LocalPath
	{
		get
		{
			// The path is built once from pageName and cached, so later changes to pageName do not
			// move it.
			if( string.IsNullOrEmpty( localPath ) )
			{
				localPath = Application.persistentDataPath + "/" + pageName;
			}
			
			return localPath;
		}
	}
	
	
	/// <summary>
	/// Refreshes the page.
	/// </summary>
	IEnumerator RefreshPage()
	{
		WWW request = new WWW( remoteURL + "/" + pageName );
		yield return request;
		
		if( !string.IsNullOrEmpty( request.error ) )
		{
			Debug.Log( "Error loading URL: " + request.error );
			PageUpdated( false );
		}
		else
		{
			// An empty response counts as a failure and leaves the current local file in place.
			if( !string.IsNullOrEmpty( request.text ) )
			{
				try
				{
					File.WriteAllBytes( LocalPath, request.bytes );
					PageUpdated( true );
				}
				catch( System.Exception e )
				{
					Debug.Log( e.ToString() );
					PageUpdated( false );
				}
			}
			else
			{
				PageUpdated( false );
			}
		}
	}
	
	/// <summary>
	/// Copies the default page.
	/// </summary>
	void CopyDefaultPage()
	{
		//If the local file doesn't exist, copy over our initial one from the StreamingAssets folder
		if( !File.Exists( LocalPath ) )
		{
			string streamingAssetLocation = Application.streamingAssetsPath + "/" + pageName;
			StartCoroutine( GetFile( streamingAssetLocation ) );
		}
		else
		{
			StartCoroutine( "RefreshPage" );
		}
	}
	
	/// <summary>
	/// Gets the file.
	/// </summary>
	/// <param name="path">Path.</param>
	IEnumerator GetFile( string path )
	{
		WWW request = new WWW( path );
		yield return request;
		
		if( !string.IsNullOrEmpty( request.error ) )
		{
			Debug.Log( "File " + path + " could not be retreieved!" );
		}
		else
		{
			try
			{
				Debug.Log( "File " + path + " retrieved." );
				File.WriteAllBytes( LocalPath, request.bytes );
				
				if( File.Exists( LocalPath ) )
					Debug.Log( "File written to " + LocalPath );
				else
					Debug.Log( "File could not be written to " + LocalPath + "!" );
			}
			catch( System.Exception e )
			{
				Debug.Log( e.ToString() );
			}
		}
		
		// The refresh runs whether or not the copy succeeded, so OnPageUpdated is still sent.
		StartCoroutine( "RefreshPage" );
	}
	
	public void PageUpdated( bool success )
	{
		SendMessageUpwards( "OnPageUpdated", success, SendMessageOptions.DontRequireReceiver );
	}
	
	public void UpdatePage()
	{
		CopyDefaultPage();
	}
}
