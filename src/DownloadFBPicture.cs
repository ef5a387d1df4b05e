using UnityEngine;
using System;
using SelneRa;


/// <summary>
/// Similar to the generic DownloadTexture class, but this one expands the URL name into the facebook picture link.
/// </summary>
[RequireComponent( typeof( UITexture ) )]
public class DownloadFBPicture : MonoBehaviour
{
	public enum FBPictureSize
	{
		small,
		album, 
		square,
		normal,
		large	
	}
	
	public FBPictureSize _FBPictureSize = FBPictureSize.square;
	
	private String url = "https://graph.facebook.com/{0}/picture?type=";
	
	public string UserID
	{
		get
		{
			return mUserID;
		}
		
		set 
		{
			mUserID = value;
			
			if ( ConnectivityMonitor.pIsInternetAvailable )
			{
				// Start a download of the given image
				ResourceManager.LoadRaw( url.Replace( "{0}" , UserID ), OnImageLoaded );
			}
		}
	}
	
	public string PictureURL
	{
		get
		{
			return mPictureURL;
		}
		
		set 
		{
			mPictureURL = value ;
			if ( ConnectivityMonitor.pIsInternetAvailable )
			{
				if ( mPictureURL.StartsWith( "https://" ) )
				{		
					ResourceManager.LoadRaw( mPictureURL , OnImageLoaded );
				}
				else
				{
					ResourceManager.Load( mPictureURL , OnImageLoaded , null , true );
				}
			}
		}
	}
	
	void Awake () {
		// Runs once in Awake, so the size is fixed from the inspector value then; changing
		// _FBPictureSize later has no effect on the address.
		url += _FBPictureSize.ToString();		
	}

	// Use this for initialization
	void Start ()
	{
		if ( !String.IsNullOrEmpty( UserID) && ConnectivityMonitor.pIsInternetAvailable )
		{
			// Start a download of the given image
			ResourceManager.LoadRaw( url.Replace( "{0}" , UserID) , OnImageLoaded );
		}
	}
	
	/// <summary>
	/// Destroys the texture for users.
	/// </summary>
	void OnDestroy()
	{
		// The texture is destroyed only when a user id was set; a picture loaded through
		// PictureURL alone is left in place.
		if( mTex != null && !String.IsNullOrEmpty( UserID ) )
		{
			Destroy( mTex );
		}
	}
	
	void OnImageLoaded( ResourceEvent inEvent , string inURL , System.Object inObject , System.Object inUserData )
	{
		// Unity overloads == so a destroyed component compares equal to null; a download that
		// finishes after this object is gone must not touch it.
		if ( this == null )
		{
			return;
		}
		
		if ( inEvent == ResourceEvent.COMPLETE )
		{
			UITexture avatarImage = GetComponent<UITexture>();
			// The picture this one replaces is shown nowhere else.
			if ( mTex != null )
			{
				Destroy( mTex );
			}
			mTex = inObject as Texture2D;
			mTex.name = "DownloadedFBPicture";
			avatarImage.mainTexture = mTex;
			
			// Make it pixel-perfect if it's not
			if (_MakePixelPerfect)
				avatarImage.MakePixelPerfect();		
		}
	}
	
	#region Private Variables
	
	[Tooltip("If set to true, Adjusts the scale of the widget to make it pixel-perfect.")]
	public bool _MakePixelPerfect;
	
	private string mUserID;
	private string mPictureURL;
	
	private Texture2D	mTex;
	
	#endregion
}
