using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using PartaGames.Android;

/// <summary>
/// Android start-up scene. It gets write permission, waits for GooglePlayDownloader to report the
/// main OBB path, loads that file, then opens MainMenu.
/// </summary>
public class AndroidOBBDownloader : MonoBehaviour {
	// PermissionGranterUnity uses this permission value to check if we have write permission on Android
	// In our case, it's OBB download
	private static readonly string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";

	/// <summary>
	/// Set once LoadOBB reaches the load step, so the file is loaded at most once even if the
	/// coroutine were started again.
	/// </summary>
	private bool _downloadStarted;

	/// <summary>
	/// Set by the permission callback, and Update does nothing past the Escape check until it is
	/// true. It is cleared only once a main OBB path exists.
	/// </summary>
	private bool _loadExpansionFileNow = false;
	private bool _loadingExpansionFile = false;
	/// <summary>
	/// Time.time at the moment permission was granted. OnGUI shows the error once 60 seconds have
	/// passed with no path, e.g. granted at 12 s, error after 72 s.
	/// </summary>
	private float _loadStartedAt;

	[Tooltip("How long to wait for the URL to be delivered over the network.  Default is 0.5 seconds.")]
	[Header("Configuration")]
	public float networkDelay;

	[Header("Scene References")]
	public GameObject errorText;
	public GameObject promptButton;
	public GameObject downloadingText;

	void Awake() {
        Debug.Log( "Activating Android OBB downloader for Google Play" );
    }
	/// <summary>
	/// This method is called as a response to attempt on granting WRITE_EXTERNAL_STORAGE permission.
	/// PermissionRequestedCallback will be called either way and second one, with isGranted equals false, means we don't have permission
	/// </summary>
	public void AskForWritePermission() {
		// This method returns immediately, when request has been made to user
		// Listen to permission activity result on PermissionRequestedCallback
		PermissionGranterUnity.GrantPermission (WRITE_EXTERNAL_STORAGE, PermissionRequestedCallback);
	}

	/// <summary>
	/// Permission Granted Callback. Called on app paused, (user confirmed request  and is shown the app install choices)  
	/// </summary>
	public void PermissionRequestedCallback(string in_permission, bool in_isGranted)
	{
		Debug.Log("Permission request successful. User " + (in_isGranted ? "granted" : "did not grant") + in_permission);
        // A refusal changes nothing, so the prompt button stays visible and the user can ask
        // again.
        if (in_isGranted)
		{
			_loadExpansionFileNow = true;
            _loadStartedAt = Time.time;
			Debug.Log( "Starting OBB download." );
		}
	}

	/// <summary>
	/// With permission already held, MainMenu loads at once and no OBB fetch is started from this
	/// scene.
	/// </summary>
	void Start() {
		// Only permission that we should ask on this stage is WRITE_EXTERNAL_STORAGE. 
		// Check if we have it


		if (PermissionGranterUnity.IsPermissionGranted (WRITE_EXTERNAL_STORAGE)) {
			// permission already granted; either version below M; either no permission needed
			SceneManager.LoadScene( "MainMenu" );
		} else {
			// we don't have permission;
			// Don't start OBB; Call  AskForWritePermission and wait for the result
			promptButton.SetActive( true );
			downloadingText.SetActive( false );
			errorText.SetActive( false );
		}

	}

	// Update is called once per frame
	void Update () {
        if ( Input.GetKeyDown( KeyCode.Escape ) ) {
            Application.Quit();
        }

        if ( !_loadExpansionFileNow ) return;

        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
        Debug.Log("Expansion file path: " + expPath);

        // The first pass after permission switches the UI to downloading and requests the OBB only
        // when a path is missing. Later frames just poll until mainPath is set.
        if (!_loadingExpansionFile) {
            promptButton.SetActive(false);
            downloadingText.SetActive(true);
            _loadingExpansionFile = true;
            // A null expansion path shows the error, but both flags stay set, so later frames keep
            // polling.
            if (expPath == null) {
                errorText.SetActive(true);
            } else if (mainPath == null || patchPath == null) {
                GooglePlayDownloader.FetchOBB();
            }
        } else if (mainPath != null) {
            // At this point we have acquired an OBB main path.
            _loadExpansionFileNow = false;
            // Clearing both flags keeps Update from reaching this branch again, so LoadOBB is
            // started once.
            _loadingExpansionFile = false;
            StartCoroutine( LoadOBB() );
        }

    }

    /// <summary>
    /// Runs on every GUI event rather than once per frame, and returns at once when not on Android.
    /// </summary>
    void OnGUI() {

        if ( !GooglePlayDownloader.RunningOnAndroid() ) return;

        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if ( expPath == null ) {
            errorText.SetActive(true);
        } else {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
            if ( _loadExpansionFileNow &&                        // Loading started,
                 mainPath == null && patchPath == null &&        // still waiting for OBB info, and...
                 Time.time > _loadStartedAt + 60 ) {             // Downloader does a quick timeout if no OBB info is available,
                                                                 // but give it a whole minute anyway
                Debug.Log( "Error acquiring OBB path.");
                promptButton.SetActive(false);
                downloadingText.SetActive(false);
                errorText.SetActive(true);
            }
        }
    }

    protected IEnumerator LoadOBB() {
        string mainPath;
        while ( true ) {
            yield return new WaitForSeconds(networkDelay);
            string expPath = GooglePlayDownloader.GetExpansionFilePath();
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            Debug.Log( "waiting mainPath " + mainPath );
            if ( mainPath != null ) break;
        }

        if ( !_downloadStarted ) {
            _downloadStarted = true;
            string uri = "file://" + mainPath;
            Debug.Log( "downloading " + uri );
            WWW www = WWW.LoadFromCacheOrDownload( uri, 0 );
            yield return www;
            if ( www.error != null ) {
                Debug.Log( "wwww error " + www.error );
                promptButton.SetActive(false);
                downloadingText.SetActive(false);
                errorText.SetActive(true);
            } else {
                Debug.Log("OBB downloading should be complete");
                SceneManager.LoadScene( "MainMenu" );
            }
        }
    }

}
