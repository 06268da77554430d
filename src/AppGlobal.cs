using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ChartboostSDK;

public class AppGlobal : MonoBehaviour
{
	public static bool debug = false;
	string _currentlyPlayingMusicFilename;
	const string ADS_UNAVAILABLE_MESSAGE = "Videos are not available at this time. Please try again later.";

#region Public properties and inspector fields

	[Header("Singleton")]
	public static AppGlobal instance;

	[Tooltip("Instance of the IAP manager")]
	public IAPManager iap;
	
	[Header("References")]
	public MuteController muteController;
	public AudioSource music;
	public AudioSource audioSourceForMusicCrossfading;
	public AudioSource sfx;


#endregion Public properties and inspector fields
  

#region Initialization


	/// <summary>
	/// Only the first instance registers itself, survives scene loads and loads settings and saves,
	/// and adds the mute controller, IAP manager and ad component. Any later copy is destroyed.
	/// </summary>
	void Awake()
	{
		if( ! instance)
		{
			instance = this;			
			DontDestroyOnLoad(gameObject);
			
			InitApplication();
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		
		InitSoundSystems();
		InitIAP();
		InitAds();
	}


	void InitApplication()
	{
		DebugUtils.LogYellow("Initializing application", true);
		DebugUtils.LogYellow("Now: " + System.DateTime.Now, true);
		DebugUtils.LogYellow("User data path: " + FileUtils.GetApplicationDataPath(), true);

		DebugSettings.VerboseDebugging = false;		
		AppSettings.LoadOrReset();
		SaveFile.LoadAutoOrUserSave();
#if DEMO
		DemoTimer.StartDemoTimer(Configuration.MINUTES_PER_DEMO_PLAY);
#endif

		DebugUtils.LogYellow("currentSaveSlot: " + AppSettings.SaveSlot, true);
	}


	void InitSoundSystems()
	{
		muteController = gameObject.AddComponent<MuteController>();
		muteController.AddSoundSource(music);
		muteController.AddSoundSource(sfx);
		muteController.AddSoundSource(audioSourceForMusicCrossfading);
	}


	void InitIAP()
	{
		iap = new IAPManager();
	}
	
	void InitAds()
	{
		Debug.Log("InitAds()");
		gameObject.AddComponent<Chartboost>();

	}


	void OnDestroy()
	{
		// A copy destroyed in Awake registered no sound sources.
		if(instance != this)
		{
			return;
		}
		muteController.RemoveSoundSource(music);
		muteController.RemoveSoundSource(sfx);
		muteController.RemoveSoundSource(audioSourceForMusicCrossfading);
	}


#endregion Initialization


	public void PlayLastGameAudio()
	{
		PlayAudio(SaveFile.CurrentMusic);
	}
	
	
	/// <summary>
	/// Names are lowercased before any comparison, so "Theme" and "theme" count as the same track.
	/// An SFX name plays at once on the sfx source, while a music name crossfades only when it
	/// differs from the current track. "none" means silence.
	/// </summary>
	public void PlayAudio(string in_name)
	{
		if(string.IsNullOrEmpty(in_name))
		{
			// Empty names are treated as fatal and never reach Resources.Load.
			SharedUI.DisplayFatalError("Tried to play empty music title.");
			return;
		}
		
		in_name = in_name.ToLower();

		UpdateCurrentMusicInGameMode(in_name);

		if(Configuration.IsSoundFileSFX(in_name))
		{
			sfx.clip = Resources.Load<AudioClip>("audio/" + in_name);
			sfx.Play();
		}
		else if(_currentlyPlayingMusicFilename != in_name)
		{
			// A non-empty current track means music is audible, so it must fade out or crossfade,
			// not start cold.
			if( ! string.IsNullOrEmpty(_currentlyPlayingMusicFilename))
			{				
				if(in_name == "none")
				{
					FadeMusicOutToSilence();
				}
				else
				{
					FadeOldMusicToNewMusic(in_name);
				}
			}
			else if(in_name != "none")
			{
				FadeMusicInFromSilence(in_name);
			}
		}
	}


	/// <summary>
	/// Only the Game scene records music, so menu tracks never overwrite the track restored by
	/// PlayLastGameAudio. A sound effect name is never recorded.
	/// </summary>
	void UpdateCurrentMusicInGameMode(string in_name)
	{
		if(SceneManager.GetActiveScene().name == "Game" && ! Configuration.IsSoundFileSFX(in_name))
		{
			SaveFile.CurrentMusic = in_name;
		}
	}


	/// <summary>
	/// Volume starts at 0 before Play so the fader ramps it up over 1 second without a pop.
	/// </summary>
	void FadeMusicInFromSilence(string in_name)
	{
		music.clip = Resources.Load<AudioClip>("audio/" + in_name);
		music.volume = 0.0f;
		music.Play();
		AudioSourceFader fader = this.gameObject.AddComponent<AudioSourceFader>();
		fader.SetSource(music);
		fader.Fade(AppSettings.Mute, 0.0f, 1.0f, 1f);
		_currentlyPlayingMusicFilename = in_name;	
	}
	
	
	void FadeMusicOutToSilence()
	{
		AudioSourceFader fader = this.gameObject.AddComponent<AudioSourceFader>();
		fader.SetSource(music);
		fader.Fade(AppSettings.Mute, 1.0f, 0.0f, 1f);
		// Cleared so the next named track fades in from silence instead of crossfading.
		_currentlyPlayingMusicFilename = string.Empty;	
	}
	
	
	/// <summary>
	/// The two sources swap roles on every crossfade. After it, music holds the new track and the
	/// spare source fades the old one out.
	/// </summary>
	void FadeOldMusicToNewMusic(string in_name)
	{
		AudioSource oldMusic = music;
		AudioSource newMusic = audioSourceForMusicCrossfading;
		
		// The clip is reloaded only when the spare source does not already hold this track.
		if(newMusic.clip == null || newMusic.clip.name != in_name)
		{
			newMusic.clip = Resources.Load<AudioClip>("audio/" + in_name);
		}
		
		newMusic.volume = 0.0f;
		newMusic.Play();
		// Each fade adds a new AudioSourceFader component to this object.
		AudioSourceFader fader = this.gameObject.AddComponent<AudioSourceFader>();
		fader.SetSource(newMusic);
		fader.Fade(AppSettings.Mute, 0.0f, 1.0f, 1f);
		
		AudioSourceFader oldFader = this.gameObject.AddComponent<AudioSourceFader>();
		oldFader.SetSource(oldMusic);
		oldFader.Fade(AppSettings.Mute, 1.0f, 0.0f, 1f);
		
		// Without the swap, the next crossfade would fade the wrong source.
		music = newMusic;
		audioSourceForMusicCrossfading = oldMusic;
		_currentlyPlayingMusicFilename = in_name;
	}


	/// <summary>
	/// Without the SDK initialized, an alert shows and no ad or scene change happens.
	/// </summary>
	public void ShowAd()
	{		
		if(Chartboost.isInitialized())
		{
			// From the main menu the Episodes scene is loaded first, so an Episodes menu can exist
			// to receive the completion reward.
			if(SceneManager.GetActiveScene().name == "MainMenu")
			{
				SceneManager.LoadScene("Episodes");
			}

			// Music is silenced so it does not play under the video.
			FadeMusicOutToSilence();
			Debug.Log("triggering ad display");
			Chartboost.showRewardedVideo(CBLocation.Default);
		}
		else
		{
			AlertBox.Show(ADS_UNAVAILABLE_MESSAGE, null, "OK");
		}
	}	
	
	
	/// <summary>
	/// Handlers are added here and removed in OnDisable so each enable adds them exactly once.
	/// </summary>
	public void OnEnable()
	{
		Debug.Log("Enabling ad support");
		Chartboost.didFailToLoadRewardedVideo += DidFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += DidDismissRewardedVideo;
		Chartboost.didCompleteRewardedVideo += DidCompleteRewardedVideo;
		Chartboost.didCacheRewardedVideo += DidCacheRewardedVideo;
	}
	
	
	///This will be called when this component is disabled.
	public void OnDisable()
	{
		Chartboost.didFailToLoadRewardedVideo -= DidFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo -= DidDismissRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= DidCompleteRewardedVideo;
		Chartboost.didCacheRewardedVideo -= DidCacheRewardedVideo;
	}
	
	
	///This gets called when a rewarded video does not get loaded.
	void DidFailToLoadRewardedVideo(CBLocation in_location, CBImpressionError in_error)
	{
		if(debug)
		{
			Debug.Log(string.Format("DidFailToLoadRewardedVideo: {0} at location {1}", in_error, in_location));
		}
		
		AlertBox.Show(ADS_UNAVAILABLE_MESSAGE, null, "OK");
	}
	
	
	///This gets called when a rewarded video is closed.
	void DidDismissRewardedVideo(CBLocation in_location)
	{
		Debug.Log("DidDismissRewardedVideo: " + in_location);
	}
	
	
	///This gets called when a rewarded video is completed.
	void DidCompleteRewardedVideo(CBLocation in_location, int in_reward)
	{
		Debug.Log("DidCompleteRewardedVideo: " + in_location);

		// The reward goes to the first menu found, EpisodesMenu before EndEpisodeMenu. If neither
		// exists, the completed video grants nothing.
		IPurchaseMenu purchaseMenu = FindObjectOfType<EpisodesMenu>() as IPurchaseMenu;
		if(purchaseMenu == null)
		{
			purchaseMenu = FindObjectOfType<EndEpisodeMenu>() as IPurchaseMenu;
		}
		
		if(purchaseMenu != null)
		{
			Debug.Log("Triggering discount purchase");
			purchaseMenu.BuyDiscountedChapterAfterCompletedVideo();
		}
	}
	
	
	/// This gets called when a rewarded video has been cached.
	void DidCacheRewardedVideo(CBLocation in_location)
	{
		if(debug)
		{
			Debug.Log("DidCacheRewardedVideo: " + in_location);
		}
	}
}
