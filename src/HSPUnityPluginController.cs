/*
 * A MonoBehaviour that configures the HSP plugin from inspector fields and keeps its GameObject
 * alive across scene loads. Awake publishes the component as Instance, copies the settings into
 * HSPUnityPlugin statics and adds an HSPCallbackManager to the same GameObject. The static
 * component helpers depend on Awake having run first. On pause, the controller asks the core to
 * refresh the login state if a user is logged in.
 */
using NE.Hsp;
using UnityEngine;

public class HSPUnityPluginController : MonoBehaviour {
	public static HSPUnityPluginController Instance { get; private set; }
	
	/// <summary>
	/// Uses Instance, so it throws NullReferenceException if called before any controller's Awake
	/// has run.
	/// </summary>
	public static void AddComponent<T>() where T : Component  {
		Instance.gameObject.AddComponent<T>();
	}
	
	public static T GetComponent<T>() where T : Component {
		return Instance.gameObject.GetComponent<T>();
	}
	
	public HSPLaunchingZoneType serviceZone;
	public HSPAndroidMarkets androidMarket;
	public HSPIOSMarkets iosMarket;
	public int gameNo = 0;
	public string gameId = "YOUR_GAME_ID";
	public string gameVersion = "1.0.0";

	public string gameVersionIOS = "1.0.0";
	public string gameVersionAOS = "1.0.0.KG";

	public LogLevelType logLevel = LogLevelType.INFO;
	public bool useUiForVersionCheck = true;
	public bool useUiForWelcomeMessage = false;
	public bool useUiForMaintenance = true;


	void Awake()
	{
		// Set first, so later code can reach this component through Instance. If a second
		// controller wakes, it replaces the reference.
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
		
		// HSPUnityPlugin is given this GameObject's current name rather than a fixed string, so
		// renaming the object changes what is recorded.
		HSPUnityPlugin.ObjectName = this.name;
		
		HSPUnityPlugin.GameNo = gameNo;
		HSPUnityPlugin.GameId = gameId;
		HSPUnityPlugin.GameVersion = gameVersionAOS;
		HSPUnityPlugin.ServiceZone = serviceZone;
		HSPUnityPlugin.ServiceZone = HSPLaunchingZoneType.KAKAOGAME;

		HSPUnityPlugin.LogLevel = logLevel;
		
		HSPUnityPlugin.AndroidMarket = androidMarket;
		HSPUnityPlugin.IOSMarket = iosMarket;
		HSPUnityPlugin.UseUiForVersionCheck = useUiForVersionCheck;
		HSPUnityPlugin.UseUiForWelcomeMessage = useUiForWelcomeMessage;
		HSPUnityPlugin.UseUiForMaintenance = useUiForMaintenance;
		
		// Added at the end of Awake onto the persistent GameObject, so the callback manager also
		// survives scene changes.
		gameObject.AddComponent<HSPCallbackManager>();
	}

	public void OnApplicationPause(bool pause) {
		// Only the pausing transition matters. Resuming does nothing here, and the refresh is
		// skipped when no user is logged in.
		if(pause)
		{
			if( HspCoreImpl.Instance.IsLoggedIn ) {
				HspNativeBridge.CoreCall( (int)HspNativeBridge.API_ID.HspCore_UpdateLoginState, null );
			}
		}
	}
	
	/// <summary>
	/// Updates both stored versions, but only the Android one is sent to the plugin, as Awake also
	/// does.
	/// </summary>
	public void SetHSPController(string _iosVer, string _aosVer)
	{
		gameVersionIOS = _iosVer;
		gameVersionAOS = _aosVer;
		gameVersion = gameVersionAOS;

		HSPUnityPlugin.GameVersion = gameVersionAOS;
	}
}
