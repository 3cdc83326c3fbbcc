using UnityEngine;
using GoogleMobileAds.Api;
using GooglePlayGames;

public class StateManager : MonoBehaviour {

    public static int ADS_AFTER_N_GAMES = 3;
    public static StateManager instanceRef;
    private IStateBase activeState;

    public AudioClip pioSound;
    public AudioClip hojasSound;
    public AudioClip pigHerido;
    public AudioClip maderaSound;
    public AudioClip levelUp;
    public AudioClip appleLost;
    public AudioClip shotSound;
    public AudioClip gameOverSound;
    public AudioClip music;
    public AudioClip slowMusic;

    public GameObject pantallaInicio;
    public GameObject pantallaJuego;
    public GameObject pantallaComoJugar;

    [HideInInspector]
    public GameData gameDataRef;

    public int adsCountDown = 1;
    public InterstitialAd interstitial;

    void Awake() {
        if (instanceRef == null) {
            instanceRef = GetComponent<StateManager>();
            DontDestroyOnLoad(gameObject);
        } else {
            DestroyImmediate(gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        gameDataRef = GetComponent<GameData>();
        activeState = new BeginState(instanceRef);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) => {
        });

        RequestInterstitial();
    }
	
    // Update is called once per frame
    void Update () {
        if (activeState != null) {
            activeState.StateUpdate();
        }
    }

    public void SwitchState(IStateBase newState) {
        activeState = newState;
    }

    public IStateBase getActiveState() {
        return activeState;
    }

    private void RequestInterstitial() {
        #if UNITY_ANDROID
            string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        #else
            string adUnitId = "unexpected_platform";
        #endif

        // Clean up interstitial ad before creating a new one.
        if (this.interstitial != null) {
            this.interstitial.Destroy();
        }

        // Create an interstitial.
        this.interstitial = new InterstitialAd(adUnitId);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }
    public void ShowInterstitial() {
        adsCountDown--;
        if (adsCountDown <= 0) {
            if (interstitial.IsLoaded()) {
                interstitial.Show();
                adsCountDown = ADS_AFTER_N_GAMES;
                RequestInterstitial();
            } else {
                RequestInterstitial();
            }
        }
    }
}
