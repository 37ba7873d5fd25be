/*
 * Keeps one persistent game-wide controller that holds the saved player state in ObscuredPrefs and
 * refills energy over real time. Awake enforces a single instance: a duplicate destroys itself and
 * sets a flag so that its Start does nothing. On first launch, Start writes default settings and
 * inventory; on later launches it restores the level progress. Update checks energy once a minute
 * against a saved timestamp. Scene loads and game start and exit send analytics events that share
 * a common set of fields. On exit, a local notification is scheduled from the remaining energy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using MobileLocalNotifications;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake on a duplicate that is being destroyed, so that its Start returns early.
	/// </summary>
	bool removed;

	[NonSerialized]
	public int currentQuestIndex;

	public static string TAG_UNTAGGED = "Untagged";
	public static string TAG_MOB = "Mob";
	public static string TAG_IRON = "M_Iron";
	public static string TAG_WOOD = "M_Wood";
	public static string TAG_CLOTH = "M_Cloth";
	public static string TAG_ROCK = "M_Rock";
	public static string TAG_Box = "Box";
	public static string TAG_Barrel = "Barrel";
	public static string TAG_UIInUse = "UIInUse";
	
	public static string TAG_AmbientSound = "AmbientSound";
	public static string TAG_AmbientMusic = "AmbientMusic";
	public static int LAYER_IGNORE_RAYCAST = 2;
	public static int LAYER_NPC_SEARCH_ENEMY = 10;

	
	/// <summary>
	/// Time.time at which Update next calls RecoveryEnergy; it starts at zero, so the first frame
	/// always checks.
	/// </summary>
	float energyRecoveryTime;

	public enum Direction {None, Forward, Backward, Left, Right };
	public enum UISoundType { Notification_Quest = 8 }

	public ObscuredInt levelNumber = 1;
	public bool resetPrefs = true;

	//Debug
	public ObscuredInt levelsEnd = 0;

	public string editorLanguage = "English";

	//Energy
	private ObscuredDouble recoveryRateInSeconds = 5 * 60;
	public static ObscuredInt MAXIMUM_ENERGY = 100;

	public string loadedSceneName;

	[HideInInspector]
	public QuestData questData;
	[NonSerialized]
	public MyIAPManager myIAP;

	public float upMobs = 1.1f;

	private static GameManager instance = null;
	/// <summary>
	/// Looks the object up lazily with FindObjectOfType when it is asked for before Awake has run
	/// or after the stored object is gone.
	/// </summary>
	public static GameManager Instance
	{ 
		get
		{
			if (instance == null) {
				instance = (GameManager)FindObjectOfType(typeof(GameManager));
			} 
			return instance;
		} 
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			removed = true;
		}
		else
		{
			instance = this;
			Localization.language = Application.systemLanguage.ToString();
		}

		// Runs on duplicates too, before their destruction takes effect.
		questData = GetComponent<QuestData>();
	}
	
	// Use this for initialization
	void Start()
	{
		if (removed) return;

		DontDestroyOnLoad(gameObject);

		LocalNotificationsManager.ClearLocalNotificationsInPanel();

		myIAP = new MyIAPManager();
		try
		{
			bool debugMode = false;
			Advertisement.Initialize("YOUR_ADS_GAME_ID", debugMode);
		}
		catch(Exception)
		{

		}
		InitDefault();
		RecoveryEnergy();

		Dictionary<string, object> analyticsData = new Dictionary<string, object>();
		AddDefaultAnalytics(analyticsData);
		Instance.SendCustomAnalyticsEvent("GAME_START", analyticsData);
	}

	//MISC---------------
	void InitDefault()
	{
		// The InitDefault flag marks a first run that has already happened; after that, only the
		// saved progress is loaded into levelNumber.
		if(ObscuredPrefs.GetBool("InitDefault"))
		{
			levelNumber = ObscuredPrefs.GetInt("Progress");
			return;
		}
		ObscuredPrefs.SetBool("InitDefault", true);
		ObscuredPrefs.SetFloat("SoundVolume", 0.8f);
		ObscuredPrefs.SetFloat("MusicVolume", 0.6f);
		ObscuredPrefs.SetBool("ShootingMode", false);
		ObscuredPrefs.Save();
		// Runs only on first launch, after the settings are saved.
		InitDefaultInventory();
	}

	public void InitDefaultInventory()
	{
		// Clears the slots item0 through item9.
		for(int i = 0; i < 10; i++)
		{
			ObscuredPrefs.DeleteKey("item" + i);
		}

		//-----------
		ObscuredPrefs.DeleteKey("Head");
		ObscuredPrefs.DeleteKey("Body");
		ObscuredPrefs.DeleteKey("Weapon");
		ObscuredPrefs.DeleteKey("Legs");
		ObscuredPrefs.DeleteKey("Foot");

		//------
		ObscuredPrefs.SetInt("Money", 0);
		ObscuredPrefs.SetInt("Gem", 5);
		ObscuredPrefs.SetInt("Progress", 0);
		ObscuredPrefs.SetInt("Bullet", 0);
		ObscuredPrefs.SetInt("Defibrillator", 1);
		ObscuredPrefs.SetInt("Drink", 1);
		ObscuredPrefs.SetInt("Energy", MAXIMUM_ENERGY);

		ObscuredPrefs.DeleteKey("Nickname");
		ObscuredPrefs.SetULong("Experience", 0);			
		// Head was deleted above and is then given a starting value.
		ObscuredPrefs.SetString("Head", "SantaHat_1");
		ObscuredPrefs.SetInt("LevelsEnd", 0);
		ObscuredPrefs.SetBool("isRateUs", false);

		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Returns the angle with the sign of the up component of the cross product. From (0,0,1) to
	/// (1,0,0), the cross product is (0,1,0), so the result is +90. Mathf.Sign returns 1 for zero,
	/// so parallel vectors give a positive result.
	/// </summary>
	public float SignedAngle(Vector3 from, Vector3 to)
	{
		float unsignedAngle = Vector3.Angle(from, to);
		
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(from, to)));
		
		return unsignedAngle * sign;
	}

	public void PlaySound(AudioSource audioSource, AudioClip clip, bool backGround = false)
	{
		if(ObscuredPrefs.GetFloat("SoundVolume") <= 0)
		{
			return;
		}
		if(audioSource == null)
		{
			return;
		}
		if(clip == null)
		{
			return;
		}
		// The saved volume is passed as the volume scale of the one-shot sound.
		audioSource.PlayOneShot(clip, ObscuredPrefs.GetFloat("SoundVolume"));
	}

	public void PlayMusic(AudioSource audioSource, AudioClip clip)
	{
		if(ObscuredPrefs.GetFloat("MusicVolume") <= 0)
			return;
		
		audioSource.volume = ObscuredPrefs.GetFloat("MusicVolume");
		audioSource.clip = clip;
		audioSource.Play();
	}
	
	public void MuteSound()
	{
		// A volume above zero becomes 0, and zero becomes 1; MuteMusic toggles between 0 and 0.7
		// the same way.
		bool mute = ObscuredPrefs.GetFloat("SoundVolume") > 0;
		ObscuredPrefs.SetFloat("SoundVolume", mute ? 0 : 1);
		ObscuredPrefs.Save();

		// Ambient audio is refreshed only when a level controller exists in the scene.
		if(LevelController.Instance != null)
		{
			LevelController.Instance.UpdateAmbientSounds();
		}
	}

	public void MuteMusic()
	{
		bool mute = ObscuredPrefs.GetFloat("MusicVolume") > 0;
		ObscuredPrefs.SetFloat("MusicVolume", mute ? 0 : 0.7f);
		ObscuredPrefs.Save();
		
		if(LevelController.Instance != null)
		{
			LevelController.Instance.UpdateAmbientMusic();
		}
	}

	//ENERGY------
	void Update()
	{
		if(energyRecoveryTime < Time.time) {
			RecoveryEnergy();
		}
	}

	void RecoveryEnergy()
	{
		// Schedules the next check 60 seconds ahead.
		energyRecoveryTime = Time.time + 60;
		DateTime epochStart = new DateTime(1970, 1, 1);
		// Wall-clock seconds since 1970 in local time, so the check keeps working across app
		// restarts.
		TimeSpan timeSpan = DateTime.Now - epochStart;
		
		ObscuredDouble nowInSeconds = timeSpan.TotalSeconds;
		ObscuredDouble loadedValue = ObscuredPrefs.GetDouble("EnergyRecoveryTime");
		
		// A zero timestamp means no recovery time has been saved yet, so counting starts from now.
		if(loadedValue == 0)
		{
			loadedValue = nowInSeconds;
			ObscuredPrefs.SetDouble("EnergyRecoveryTime", nowInSeconds);
			ObscuredPrefs.Save();
		}
		
		ObscuredInt energyValue = ObscuredPrefs.GetInt("Energy");
		ObscuredDouble elapsedSeconds = nowInSeconds - loadedValue;
		
		if(elapsedSeconds >= recoveryRateInSeconds)
		{
			if(energyValue < MAXIMUM_ENERGY)
			{
				// Whole intervals elapsed: with 1000 seconds elapsed and a rate of 300, three
				// points are added, and AddEnergy caps the total at MAXIMUM_ENERGY.
				ObscuredInt count = (int)(elapsedSeconds / recoveryRateInSeconds);
				AddEnergy(count);
			}
			// The timestamp moves to now even when energy is already full, so time spent at full
			// energy is not banked. Seconds below one interval do not carry over.
			ObscuredPrefs.SetDouble("EnergyRecoveryTime", nowInSeconds);
			ObscuredPrefs.Save();
		}
	}

	public void DisableAudioListener()
	{
		AudioListener[] audioListeners = FindObjectsOfType<AudioListener>();
		for(int i=0; i < audioListeners.Length; i++)
		{
			audioListeners[i].enabled = false;
		}
	}
	
	public void AddEnergy(ObscuredInt value)
	{
		ObscuredInt loadedValue = ObscuredPrefs.GetInt("Energy");

		ObscuredInt newEnergy = loadedValue + value;
		// Only the upper bound is clamped; a negative value passes through unchanged.
		if(newEnergy > MAXIMUM_ENERGY)
		{
			newEnergy = MAXIMUM_ENERGY;
		}
		ObscuredPrefs.SetInt("Energy", newEnergy);
		ObscuredPrefs.Save();

	}

	public void LoadSceneManager(string _sceneName)
	{
		Dictionary<string, object> analyticsData = new Dictionary<string, object>();
		analyticsData.Add("NextLevelName", _sceneName);
		AddDefaultAnalytics(analyticsData);
		Instance.SendCustomAnalyticsEvent("LOAD_LEVEL", analyticsData);

		// The target name is kept on this persistent object, and the intermediate scene named
		// LoadedScene is loaded instead.
		loadedSceneName = _sceneName;
		SceneManager.LoadScene("LoadedScene");
	}

	public string GetLocalizedPrice(string productId)
	{
		// A non-empty price saved under the product id wins; otherwise the localized text for that
		// id is used.
		string val = ObscuredPrefs.GetString(productId);
		if(!string.IsNullOrEmpty(val))
		{
			return val;
		}

		return Localization.Get(productId);
	}

	public void AddDefaultAnalytics(Dictionary<string, object> analyticsData)
	{
		// Dictionary.Add throws on a duplicate key, so callers must not put Progress, LevelName or
		// Platform in the dictionary beforehand.
		analyticsData.Add("Progress", ObscuredPrefs.GetInt("Progress"));
		analyticsData.Add("LevelName", SceneManager.GetActiveScene().name);
		analyticsData.Add("Platform", "ANDROID");
	}

	public void SendCustomAnalyticsEvent(string eventName, Dictionary<string, object> analyticsData)
	{
		AnalyticsResult result = Analytics.CustomEvent(eventName, analyticsData);
		if (result != AnalyticsResult.Ok)
		{
			Debug.LogError("Can't send event "+eventName+"! Error: "+result);
		}
	}

	void OnDestroy()
	{
		// Only the live singleton reports the exit, so a destroyed duplicate sends nothing.
		if (instance == this)
		{
			Dictionary<string, object> analyticsData = new Dictionary<string, object>();
			if(LevelController.Instance != null)
			{
				analyticsData.Add("ElapsedTime", Time.time - LevelController.Instance.GetLevelStartTime());
			}
			AddDefaultAnalytics(analyticsData);

			Instance.SendCustomAnalyticsEvent("GAME_EXIT", analyticsData);
			Analytics.FlushEvents();

			//Notif
			ObscuredInt energyValue = ObscuredPrefs.GetInt("Energy");
			// With the rate at 300, an energy of 10 gives (20-10)*300+60 = 3060 seconds. At 30 the
			// middle branch gives (90-30)*300+60 = 18060 seconds. Every branch uses notification
			// id 1000.
			if(energyValue < 20)
			{
				long seconds = (20 - energyValue) * (long)recoveryRateInSeconds;
				LocalNotificationsManager.SendNotification(1000, seconds+60, Localization.Get("energy_up_local_notif1_title"), Localization.Get("energy_up_local_notif1"), Localization.Get("energy_up_local_notif1"));
			}
			else if(energyValue < 50)
			{
				long seconds = (90 - energyValue) * (long)recoveryRateInSeconds;
				LocalNotificationsManager.SendNotification(1000, seconds+60, Localization.Get("energy_up_local_notif2_title"), Localization.Get("energy_up_local_notif2"), Localization.Get("energy_up_local_notif2"));
			}
			else
			{
				long seconds = 60 * 60 * 24; //24 hours
				LocalNotificationsManager.SendNotification(1000, seconds, Localization.Get("energy_up_local_notif3_title"), Localization.Get("energy_up_local_notif3"), Localization.Get("energy_up_local_notif3"));
			}
		}
	}
	
	public void SetPlayerProgress(int progress)
	{
		// Writes through Instance and saves at once, so the stored Progress matches levelNumber.
		Instance.levelNumber = progress;
		ObscuredPrefs.SetInt("Progress", Instance.levelNumber);
		ObscuredPrefs.Save();
	}

	public void UpdatePlayerProgress()//increment and save player progress
	{
		Instance.levelNumber++;
		ObscuredPrefs.SetInt("Progress", Instance.levelNumber);
		ObscuredPrefs.Save();
	}
}
