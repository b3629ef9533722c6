/*
 * Keeps the player's lasting progress and settings in one object that survives scene loads:
 * achievement progress, state and score for each wave of each world, and option flags. It also
 * reports achievement progress and endless scores to Google Play Games when the local user is
 * signed in. On Awake the first instance reads the level layouts through LevelReader, then either
 * loads the encrypted save file (GetData parses it into a key/value dictionary and LoadData copies
 * that into fields) or, on a first run, builds defaults with InitData and writes them with
 * SaveData. The static achievements array is shared by the static notify methods, which unlock an
 * entry once its progress reaches its goal and save at once. SaveData writes the whole state as
 * XML, encrypts it and stores it as Base64 text inside the root element, and GetData reverses
 * those steps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using System.Security.Cryptography;
using System.Text;

public enum nextScreen { MainScreen, PackSelect, LevelSelect }

/// <summary>
/// SaveData writes these names as text and LoadData turns them back with Enum.Parse, so renaming a
/// member makes saved levels with the old name fail to load.
/// </summary>
public enum levelState { Locked, Unblocked, OneStar, TwoStars, ThreeStars }

/// <summary>
/// A struct, so changing an entry in levelsInfo means building a new value and assigning it back to
/// the list slot, as InitData and LoadData do.
/// </summary>
public struct LevelInfo {
	public float score;
	public levelState state;
}

/// <summary>
/// Each member's numeric value is its index into the 39-entry achievements arrays, and its name is
/// the key used in the save file. Reordering members remaps saved progress, and renaming one drops
/// its saved progress.
/// </summary>
public enum achievementType {
	UnlockedExplosionPowerUp, UnlockedMultiballPowerUp, UnlockedGoThroughPowerUp, UnlockedFingerPowerUp,
	UnlockedSpeedPowerUp, UnlockedShootPowerUp, ScoreOver50000InAWave,
	BeatFirstWave, UseExplosionFirstTime, UseMultiballFirstTime, UseGoThroughFirstTime, UseFingerFirstTime,
	UseSpeedFirstTime, UseShootFirstTime, Hit10EnemiesInARow, Hit20EnemiesInARow, Hit40EnemiesInARow,
	FinishLessThan1SecondRemaining, FinishInLessThanHalfTheTotalTime, Destroy99Enemies, Destroy300Enemies,
	Destroy1000Enemies, Destroy5000Enemies, Kill100EnemiesWithExplosion, BeatLevelWithoutPowerUps,
	CompleteWorld1, CompleteWorld2, CompleteWorld3, CompleteWorld4, CompletePuzzle, Collect20PowerUps,
	Collect100PowerUps, ExplosionAndSpeed, ExplosionAndFinger, FingerAndRazor, RazorAndSpeed, AllStarsAcquired,
	ReachEndlessWave5, ReachEndlessWave15
}

/// <summary>
/// name, description, goalValue and sprite are set in the inspector through nonStaticAchievements,
/// while currentValue, unlocked and shown come from the save file or from InitData.
/// </summary>
[Serializable]
public class achivementData {
	public string name;
	public string description;
	public float goalValue;
	public Sprite sprite;
	public float currentValue;
	public bool unlocked;
	public bool shown;
}

public class DataManager : MonoBehaviour {
	public const int _StarsToUnlockPuzzle = 60;
	/// <summary>
	/// Set by the first Awake. The static achievement methods call _Reference.SaveData, so they
	/// need that instance to exist.
	/// </summary>
	public static DataManager _Reference;

	public static int _StartingWorld = 0;
	public static int _StartingWave = 0;
	public nextScreen _NextScreen;
	public static bool _AddedTime = false;
	/// <summary>
	/// Set to true only when Awake finds no save file.
	/// </summary>
	public bool _FirstGameExecution;



	//Achievements static para no reiniciarlos
	public static achivementData[] achievements = new achivementData[39];
	//Lista de acheivements no leídos
	public static List<achievementType> UnnotifiedAchivements = new List<achievementType>();
	//Diccionario que pasa de acheviement a string
	private static Dictionary<achievementType, string> achievementTranslate;


	//Options
	public bool music;
	public bool sfx;
	public bool controlModeTouch;
	public float sensitivity;
	public bool tutorialShown;
	public bool noAdsBought;
	public bool fb_liked;
	public bool tw_follow;




	//xmlManagement
	public XmlDocument xmlDoc;
	/// <summary>
	/// After GetData this holds one dictionary, built from the last save_data element, with keys
	/// such as "music", "achievement_BeatFirstWave_shown" or "level_1_3_score". SaveData replaces
	/// it with an empty list.
	/// </summary>
	public static List<Dictionary<string,string>> data = new List<Dictionary<string,string>>();
	/// <summary>
	/// Awake reads every one of the 39 entries, so the inspector array must be fully filled.
	/// </summary>
	public achivementData[] nonStaticAchievements = new achivementData[39];
	private Dictionary<string,string> saveValues;

	/// <summary>
	/// Outer index is the world and inner index is the wave, matching LevelReader's _Worlds and
	/// waves. SaveData expects an entry for every wave of every world.
	/// </summary>
	public List<List<LevelInfo>> levelsInfo = new List<List<LevelInfo>>();

	void Awake(){
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		//Create instance
		if(_Reference == null)
			_Reference = this;
		else{
			// A copy created by a later scene load is removed here. The return keeps it from
			// rebuilding the static achievement data and reloading the save over the running
			// state.
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	
		//Init achivements
		achievementTranslate = new Dictionary<achievementType, string>();
		// Maps achievements to Play Games IDs. Only these 33 types are listed, and the six
		// Unlocked*PowerUp types have no entry.
		achievementTranslate.Add(achievementType.BeatFirstWave,"ACHIEVEMENT_ID_01");
		achievementTranslate.Add(achievementType.UseExplosionFirstTime,"ACHIEVEMENT_ID_02");
		achievementTranslate.Add(achievementType.UseMultiballFirstTime,"ACHIEVEMENT_ID_03");
		achievementTranslate.Add(achievementType.UseGoThroughFirstTime,"ACHIEVEMENT_ID_04");
		achievementTranslate.Add(achievementType.UseFingerFirstTime,"ACHIEVEMENT_ID_05");
		achievementTranslate.Add(achievementType.UseSpeedFirstTime,"ACHIEVEMENT_ID_06");
		achievementTranslate.Add(achievementType.UseShootFirstTime,"ACHIEVEMENT_ID_07");
		achievementTranslate.Add(achievementType.Hit10EnemiesInARow,"ACHIEVEMENT_ID_08");
		achievementTranslate.Add(achievementType.Hit20EnemiesInARow,"ACHIEVEMENT_ID_09");
		achievementTranslate.Add(achievementType.Hit40EnemiesInARow,"ACHIEVEMENT_ID_10");
		achievementTranslate.Add(achievementType.FinishLessThan1SecondRemaining,"ACHIEVEMENT_ID_11");
		achievementTranslate.Add(achievementType.FinishInLessThanHalfTheTotalTime,"ACHIEVEMENT_ID_12");
		achievementTranslate.Add(achievementType.Destroy99Enemies,"ACHIEVEMENT_ID_13");
		achievementTranslate.Add(achievementType.Destroy300Enemies,"ACHIEVEMENT_ID_14");
		achievementTranslate.Add(achievementType.Destroy1000Enemies,"ACHIEVEMENT_ID_15");
		achievementTranslate.Add(achievementType.Destroy5000Enemies,"ACHIEVEMENT_ID_16");
		achievementTranslate.Add(achievementType.Kill100EnemiesWithExplosion,"ACHIEVEMENT_ID_17");
		achievementTranslate.Add(achievementType.BeatLevelWithoutPowerUps,"ACHIEVEMENT_ID_18");
		achievementTranslate.Add(achievementType.CompleteWorld1,"ACHIEVEMENT_ID_19");
		achievementTranslate.Add(achievementType.CompleteWorld2,"ACHIEVEMENT_ID_20");
		achievementTranslate.Add(achievementType.CompleteWorld3,"ACHIEVEMENT_ID_21");
		achievementTranslate.Add(achievementType.CompleteWorld4,"ACHIEVEMENT_ID_22");
		achievementTranslate.Add(achievementType.CompletePuzzle,"ACHIEVEMENT_ID_23");
		achievementTranslate.Add(achievementType.ScoreOver50000InAWave,"ACHIEVEMENT_ID_24");
		achievementTranslate.Add(achievementType.Collect20PowerUps,"ACHIEVEMENT_ID_25");
		achievementTranslate.Add(achievementType.Collect100PowerUps,"ACHIEVEMENT_ID_26");
		achievementTranslate.Add(achievementType.ExplosionAndSpeed,"ACHIEVEMENT_ID_27");
		achievementTranslate.Add(achievementType.ExplosionAndFinger,"ACHIEVEMENT_ID_28");
		achievementTranslate.Add(achievementType.FingerAndRazor,"ACHIEVEMENT_ID_29");
		achievementTranslate.Add(achievementType.RazorAndSpeed,"ACHIEVEMENT_ID_30");
		achievementTranslate.Add(achievementType.AllStarsAcquired,"ACHIEVEMENT_ID_31");
		achievementTranslate.Add(achievementType.ReachEndlessWave5,"ACHIEVEMENT_ID_32");
		achievementTranslate.Add(achievementType.ReachEndlessWave15,"ACHIEVEMENT_ID_33");

		// Copies only the fixed metadata into the static array. Progress fields are filled next by
		// either LoadData or InitData.
		for(int i = 0 ; i < 39 ; i++){
			achievements[i] = new achivementData();
			achievements[i].description = nonStaticAchievements[i].description;
			achievements[i].goalValue= nonStaticAchievements[i].goalValue;
			achievements[i].name= nonStaticAchievements[i].name;
			achievements[i].sprite= nonStaticAchievements[i].sprite;
		}
		// Must run before the save branch, because InitData, LoadData and SaveData all size their
		// loops from LevelReader's worlds and waves.
		LevelReader.GetReference().ReadXmls();

		if(System.IO.File.Exists(Application.persistentDataPath + "/data.xml")){
			print(Application.persistentDataPath);
			print("save exist");
			// GetData fills data[0] and LoadData reads from it, so this order is required.
			GetData();
			LoadData();
		}
		else{
			print("save do not exist");
			_FirstGameExecution =true;		
			InitData();
			// Writes the defaults at once, so the next launch takes the load branch.
			SaveData();
		}
		// Runs once, after progress is known, so achievements that were already unlocked get
		// reported again.
		CheckAchievements();
	}
	


	/// <summary>
	/// Resets achievement progress, then builds a list of Locked levels with score 0 for each
	/// world. The first wave of world 0 is then made Unblocked, which requires at least one world
	/// with at least one wave.
	/// </summary>
	public void InitData(){
		for(int i =0 ; i < 39 ; i++){
			achievements[i].currentValue = 0;
			achievements[i].unlocked = false;
			achievements[i].shown = false;
		}
		for(int world = 0 ; world < LevelReader._Reference._Worlds.Count ; world++){
			if(levelsInfo.Count <= world){
				List<LevelInfo> wave = new List<LevelInfo>();
				levelsInfo.Add(wave);

			}

			for(int wave = 0 ; wave < LevelReader._Reference._Worlds[world].waves.Count ; wave++){
				LevelInfo lvlInfo;
				lvlInfo.score = 0;
				lvlInfo.state = levelState.Locked;
				levelsInfo[world].Add(lvlInfo);
			}
		}

		LevelInfo first = new LevelInfo();
		first.state = levelState.Unblocked;
		// new LevelInfo() leaves score at 0, so only the state differs from the entries built
		// above.
		levelsInfo[0][0] = first;
		music = true;
		sfx = true;
		controlModeTouch = true;
		sensitivity = 1;
		tutorialShown=false;
		noAdsBought = false;
		fb_liked =false;
		tw_follow = false;

	}

	public void GetData(){
		XmlDocument xmlDoc = new XmlDocument();
		string path = Application.persistentDataPath + "/data.xml";

		xmlDoc.Load(path);
		XmlElement xmlElement = xmlDoc.DocumentElement;
		// The file's root holds only Base64 ciphertext. Decrypting it and assigning the result as
		// InnerXml turns it back into child elements that the search below can find.
		string xmlInfo = Decrypt(xmlElement.InnerText);
		xmlElement.InnerXml = xmlInfo;
		data = new List<Dictionary<string, string>>();
		XmlNodeList nodes = xmlDoc.GetElementsByTagName("save_data");
		foreach (XmlNode node in nodes)
		{
			XmlNodeList lvlNode = node.ChildNodes;
			saveValues = new Dictionary<string, string>();


			// Any element name that is not listed is ignored. A name that appears twice makes
			// Dictionary.Add throw.
			foreach (XmlNode atrib in lvlNode){
				if(atrib.Name == "current_wave")
					saveValues.Add("current_wave",atrib.InnerText);
				if(atrib.Name == "current_score")
					saveValues.Add("current_score",atrib.InnerText);
				if(atrib.Name == "current_multiplier")
					saveValues.Add("current_multiplier",atrib.InnerText);
				if(atrib.Name == "high_score")
					saveValues.Add("high_score",atrib.InnerText);
				if(atrib.Name == "high_wave")
					saveValues.Add("high_wave",atrib.InnerText);

				if(atrib.Name == "achievement"){
					// An achievement element yields three keys: its progress text, plus
					// "_unblocked" and "_shown" flags taken from its attributes.
					saveValues.Add("achievement_" + atrib.Attributes["name"].Value,atrib.InnerText);
					saveValues.Add("achievement_" + atrib.Attributes["name"].Value + "_unblocked",atrib.Attributes["unblocked"].Value);
					saveValues.Add("achievement_" + atrib.Attributes["name"].Value + "_shown",atrib.Attributes["shown"].Value);
				}
					

				if(atrib.Name == "level"){
					// For example, world="1" number="3" state="TwoStars" score="1200" gives
					// "level_1_3" with the value "TwoStars" and "level_1_3_score" with the value
					// "1200".
					saveValues.Add("level_" + atrib.Attributes["world"].Value + "_" + atrib.Attributes["number"].Value,atrib.Attributes["state"].Value);
					saveValues.Add("level_" + atrib.Attributes["world"].Value + "_" + atrib.Attributes["number"].Value + "_score",atrib.Attributes["score"].Value);
				}

				if(atrib.Name == "music")
					saveValues.Add("music",atrib.InnerText);
				if(atrib.Name == "sfx")
					saveValues.Add("sfx",atrib.InnerText);
				if(atrib.Name == "control_mode_touch" ){
					saveValues.Add("control_mode_touch",atrib.InnerText);
				}
				if(atrib.Name == "sensitivity" ){
					saveValues.Add("sensitivity",atrib.InnerText);
				}
				if(atrib.Name == "tutorial_shown" ){
					saveValues.Add("tutorial_shown",atrib.InnerText);
				}
				if(atrib.Name == "no_ads" ){
					saveValues.Add("no_ads",atrib.InnerText);
				}
				if(atrib.Name == "fb_liked" ){
					saveValues.Add("fb_liked",atrib.InnerText);
				}
				if(atrib.Name == "tw_follow" ){
					saveValues.Add("tw_follow",atrib.InnerText);
				}
			}
		}
		// Only the dictionary from the final save_data element is kept.
		data.Add(saveValues);
	}

	public void LoadData(){
		string s;
		for(int i = 0 ; i < 39 ; i++){
			// Looks up each achievement by its enum name. A missing progress entry resets that
			// achievement, while a present one also expects its two flag keys.
			data[0].TryGetValue("achievement_"+((achievementType)i).ToString(),out s);
			if(s == null){
				achievements[i].currentValue = 0;
				achievements[i].unlocked = false;
				achievements[i].shown = false;
			}else{
				achievements[i].currentValue = float.Parse(s);
				data[0].TryGetValue("achievement_"+((achievementType)i).ToString()+"_unblocked",out s);
				achievements[i].unlocked = bool.Parse(s);
				data[0].TryGetValue("achievement_"+((achievementType)i).ToString()+"_shown",out s);
				achievements[i].shown = bool.Parse(s);
			}
		}




		// Levels missing from the save (for example, waves added later to the level files) default
		// to Locked with score 0.
		for(int world = 0 ; world < LevelReader._Reference._Worlds.Count ; world++){
				List<LevelInfo> worldLevels = new List<LevelInfo>();
				levelsInfo.Add(worldLevels);

			for(int wave = 0 ; wave < LevelReader._Reference._Worlds[world].waves.Count ; wave++){
				if(!data[0].TryGetValue("level_"+ world +"_"+ wave ,out s))
					s = levelState.Locked.ToString();

				LevelInfo lvlInfo;
				// "TwoStars" parses to levelState.TwoStars. A name that is not in the enum makes
				// Enum.Parse throw.
				lvlInfo.state = (levelState)(Enum.Parse(typeof(levelState), s));

				if(!data[0].TryGetValue("level_"+ world +"_"+ wave + "_score",out s))
					s = 0.ToString();

				lvlInfo.score = float.Parse(s);

				// Appends when the list is shorter than the wave index, and otherwise overwrites
				// the existing entry.
				if(levelsInfo[world].Count <= wave){
					levelsInfo[world].Add(lvlInfo);
				}else{
					levelsInfo[world][wave] = lvlInfo;
				}
			}
		}
		// Settings missing from the save fall back to the same defaults InitData uses: music, sfx
		// and touch control on, sensitivity 1, and the other flags off.
		if(!data[0].TryGetValue("music",out s))
			s = true.ToString();
		music = bool.Parse(s);
		if(!data[0].TryGetValue("sfx",out s))
			s = true.ToString();
		sfx = bool.Parse(s);
		if(!data[0].TryGetValue("control_mode_touch",out s))
			s = true.ToString();
		controlModeTouch = bool.Parse(s);
		if(!data[0].TryGetValue("sensitivity",out s))
			s = 1.ToString();
		sensitivity = float.Parse(s);
		if(!data[0].TryGetValue("tutorial_shown",out s))
			s = false.ToString();
		tutorialShown = bool.Parse(s);
		data[0].TryGetValue("no_ads",out s);
		noAdsBought = bool.Parse(s);
		if(!data[0].TryGetValue("fb_liked",out s))
			s = false.ToString();
		fb_liked = bool.Parse(s);
		if(!data[0].TryGetValue("tw_follow",out s))
			s = false.ToString();
		tw_follow = bool.Parse(s);
	
	}

	/// <summary>
	/// Rebuilds the entire save from the in-memory state on every call, so the file always holds
	/// one complete snapshot.
	/// </summary>
	public void SaveData(){
		XmlDocument xmlDoc = new XmlDocument();
		string path = Application.persistentDataPath + "/data.xml";

		XmlElement rootNode = xmlDoc.CreateElement("data"); 
		xmlDoc.AppendChild (rootNode);

		// Clearing this means LoadData cannot run after SaveData until GetData reads the file
		// again.
		data = new List<Dictionary<string, string>>();

		XmlElement dataNode = xmlDoc.CreateElement("save_data");


		for(int i = 0 ; i < 39 ; i++){
			XmlElement achievement = xmlDoc.CreateElement("achievement");
			achievement.SetAttribute("name",((achievementType)i).ToString());
			achievement.SetAttribute("unblocked",achievements[i].unlocked.ToString());
			achievement.SetAttribute("shown",achievements[i].shown.ToString());
			achievement.InnerText = achievements[i].currentValue.ToString();
			dataNode.AppendChild(achievement);
		}

		// Iterates LevelReader's layout, not levelsInfo, so levelsInfo must have an entry for
		// every world and wave.
		for(int world = 0 ; world < LevelReader._Reference._Worlds.Count ; world++){
			for(int wave = 0 ; wave < LevelReader._Reference._Worlds[world].waves.Count ; wave++){

				XmlElement level = xmlDoc.CreateElement("level");
				level.SetAttribute("world",world.ToString());
				level.SetAttribute("number",wave.ToString());
				level.SetAttribute("score",levelsInfo[world][wave].score.ToString());
				level.SetAttribute("state",levelsInfo[world][wave].state.ToString());

				dataNode.AppendChild(level);
			}
		}


		XmlElement musicNode = xmlDoc.CreateElement("music");
		musicNode.InnerText = music.ToString() ;
		dataNode.AppendChild(musicNode);

		XmlElement sfxNode = xmlDoc.CreateElement("sfx");
		sfxNode.InnerText = sfx.ToString() ;
		dataNode.AppendChild(sfxNode);

		XmlElement controlModeTouchNode = xmlDoc.CreateElement("control_mode_touch");
		controlModeTouchNode.InnerText = controlModeTouch.ToString() ;
		dataNode.AppendChild(controlModeTouchNode);

		XmlElement sensitivityNode = xmlDoc.CreateElement("sensitivity");
		sensitivityNode.InnerText = sensitivity.ToString() ;
		dataNode.AppendChild(sensitivityNode);

		XmlElement tutorialNode = xmlDoc.CreateElement("tutorial_shown");
		tutorialNode.InnerText = tutorialShown.ToString() ;
		dataNode.AppendChild(tutorialNode);

		XmlElement noAdsNode = xmlDoc.CreateElement("no_ads");
		noAdsNode.InnerText = noAdsBought.ToString() ;
		dataNode.AppendChild(noAdsNode);

		XmlElement fb_likeNode = xmlDoc.CreateElement("fb_liked");
		fb_likeNode.InnerText = fb_liked.ToString() ;
		dataNode.AppendChild(fb_likeNode);

		XmlElement tw_followNode = xmlDoc.CreateElement("tw_follow");
		tw_followNode.InnerText = tw_follow.ToString() ;
		dataNode.AppendChild(tw_followNode);
		
		rootNode.AppendChild(dataNode);		// add the node under the root node
	


		// Encrypts only the inner markup, so the file on disk is a data element whose sole content
		// is Base64 text.
		string encryptedData = Encrypt(rootNode.InnerXml);

		rootNode.RemoveAll();
		rootNode.InnerText = encryptedData;

		// File.CreateText overwrites any earlier save.
		StreamWriter sw = File.CreateText(path);

		xmlDoc.Save(sw);

		sw.Close();
	}

	public static string Encrypt(string toEncrypt)
	{
		// The UTF-8 bytes of this literal form the AES key, so its byte length must be a size
		// Rijndael accepts. Decrypt must use the same literal, or old saves will no longer
		// decrypt.
		byte[] keyArray = Encoding.UTF8.GetBytes("YOUR_32_BYTE_SAVE_ENCRYPTION_KEY");
		byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		// With ECB mode and no IV, identical plaintext blocks encrypt to identical ciphertext.
		// Decrypt must use the same mode and padding.
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform cTransform = rDel.CreateEncryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);		
		
		return Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}
	
	
	public static string Decrypt(string toDecrypt)
	{		
		byte[] keyArray = Encoding.UTF8.GetBytes("YOUR_32_BYTE_SAVE_ENCRYPTION_KEY");
		// Throws FormatException if the file text is not valid Base64, and decryption fails if the
		// data was written with another key.
		byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
		
		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform cTransform = rDel.CreateDecryptor();
		byte[] resultArray =cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
		
		return Encoding.UTF8.GetString(resultArray);
	}


	/// <summary>
	/// Stored in static fields, so the values survive the scene change to gameplay.
	/// </summary>
	public void SetStartingLevel(int world, int level){
		_StartingWave = level;
		_StartingWorld = world;
	}

	/// <summary>
	/// Adds progress only while the achievement is locked. The progress reported is a percentage:
	/// goal 300 with current 150 sends 50. Progress is written to disk only when some later call
	/// runs SaveData.
	/// </summary>
	public static void NotifyAchievement(achievementType type, float additionalvalue){
		if(!achievements[(int) type].unlocked){
			achievements[(int) type].currentValue += additionalvalue;

			if( Social.localUser.authenticated) {

				float currentvalue = achievements[(int) type].currentValue*100/achievements[(int) type].goalValue;
				PlayGamesPlatform.Instance.ReportProgress(
					achievementTranslate[type], 
					currentvalue, 
					null);
			}
		
			GetachievementCompletion(type);

		}
	}

	/// <summary>
	/// Unlocks once progress reaches the goal, for example 299 plus 1 against a goal of 300, and
	/// saves immediately so the unlock persists.
	/// </summary>
	public static void GetachievementCompletion(achievementType type){
		if(achievements[(int) type].goalValue <= achievements[(int) type].currentValue && !achievements[(int) type].unlocked){
			achievements[(int) type].unlocked = true;
			_Reference.SaveData();
		}
	}
	/// <summary>
	/// Rebuilds the notification queue. Unlocked achievements that are not yet shown are marked
	/// shown and queued, and the save is written after each one.
	/// </summary>
	public static void FillUnnotifiedAchievements(){
		UnnotifiedAchivements.Clear();
		for(int i = 0 ; i < 39 ; i++){
			if(achievements[i].unlocked && !achievements[i].shown){
				Debug.Log((achievementType)i);
				achievements[i].shown = true;
				UnnotifiedAchivements.Add((achievementType)i);
				_Reference.SaveData();
			}
		}
		// Index i is cast to PowerUpType, so _PowerUps must follow that enum's order. A power-up
		// with waveUnblocked 3 is queued when _CurrentWave is 2.
		for(int i = 0 ; i < PowerUpManager._PowerUps.Length ; i++){
			if(PowerUpManager._PowerUps[i].waveUnblocked -1 == GameManager._CurrentWave)
				if(!PowerUpManager._PowerUps[i].unblocked){
					switch((PowerUpType)i){
						case PowerUpType.EXPLOSIVE:
						{
							Debug.Log(PowerUpType.EXPLOSIVE);
							UnnotifiedAchivements.Add(achievementType.UnlockedExplosionPowerUp);
							PowerUpManager._Reference.unlockedPowerUps.Add(PowerUpType.EXPLOSIVE);
							
							break;
						}
						case PowerUpType.MULTIPLE:
						{
							UnnotifiedAchivements.Add(achievementType.UnlockedMultiballPowerUp);
							PowerUpManager._Reference.unlockedPowerUps.Add(PowerUpType.MULTIPLE);
							break;
						}
						case PowerUpType.GOTHROUGH:
						{
							UnnotifiedAchivements.Add(achievementType.UnlockedGoThroughPowerUp);
							PowerUpManager._Reference.unlockedPowerUps.Add(PowerUpType.GOTHROUGH);
							break;
						}
						case PowerUpType.FINGER:
						{
							UnnotifiedAchivements.Add(achievementType.UnlockedFingerPowerUp);
							PowerUpManager._Reference.unlockedPowerUps.Add(PowerUpType.FINGER);
							break;
						}
						case PowerUpType.SPEED:
						{
							UnnotifiedAchivements.Add(achievementType.UnlockedSpeedPowerUp);
							PowerUpManager._Reference.unlockedPowerUps.Add(PowerUpType.SPEED);
							break;
						}
						case PowerUpType.SHOOT:
						{
							UnnotifiedAchivements.Add(achievementType.UnlockedShootPowerUp);
							PowerUpManager._Reference.unlockedPowerUps.Add(PowerUpType.SHOOT);
							break;
						}


					}
				// Set even for types without a case above, so a power-up is processed only once
				// per session.
				PowerUpManager._PowerUps[i].unblocked = true;
			} // if notificacion
		}// for Power ups
	}

	/// <summary>
	/// Sends nothing when the user is not yet signed in at Awake time.
	/// </summary>
	void CheckAchievements(){
		for(int i = 0 ; i < 39; i++ ){
			if(achievements[i].unlocked){
				achievementType type = (achievementType)i;

				// NotifyAchievement skips unlocked ones, so they are reported here.
				if(Social.localUser.authenticated)
					PlayGamesPlatform.Instance.ReportProgress(achievementTranslate[type], 100, null);
			}
		}
	
	}

	public void LeaderBoardEndlessSend(float score){
		if( Social.localUser.authenticated) {
			
			// The float score is truncated to a whole number, so 1234.9 is sent as 1234.
			PlayGamesPlatform.Instance.ReportScore((long) score, "LEADERBOARD_ID_ENDLESS", null);
			
		}
	}
}
