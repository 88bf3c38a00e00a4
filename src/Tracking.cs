/*
 * Sends analytics events through the FlurryAndroid bindings from static helpers. Each helper packs
 * its arguments into a dictionary of named fields and passes it to LogEvent, which turns every
 * value into a string before logging. Initialize starts the session once per run, guarded by the
 * static Initialized flag. Every entry point calls it first, so callers need no setup order.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tracking : MonoBehaviour {
    private const string unityAnalyticsProjectID = "YOUR_UNITY_ANALYTICS_PROJECT_ID";
    private const string flurryIOS = "YOUR_FLURRY_IOS_API_KEY";
    private const string flurryAndroid = "YOUR_FLURRY_ANDROID_API_KEY";

    /// <summary>
    /// Set only after the session start call returns, so a start that throws is tried again on the
    /// next event.
    /// </summary>
    public static bool Initialized = false;

    public struct PerformanceData {
        public float high;
        public float average;
        public float low;
        public int startQuality;
        public int endQuality;
    }
    public struct LevelData
    {
        public int LevelNum;
        public int AvailableTime;
        public int TimeLimit;
        public int TimeNeeded;
        public int DamageLimit;
        public int DamageTaken;
        public int Stars;
        public int Dollars;
        public int Bus;
        public int BusColor;
    }
    #region LogEvents

    /// <summary>
    /// End of whole App
    /// </summary>
    public static void EndApplication(PerformanceData PerformanceData) {
        Initialize();
        Dictionary<string, object> ToLog = new Dictionary<string, object> {
            {"performance.average", PerformanceData.average},
            {"performance.quality", PerformanceData.endQuality},
            {"currentLevel", Application.loadedLevelName},
            {"bus.inputConcept", PlayerData.GetInputConcept()}

        };
        LogEvent("ApplicationEnd", ToLog);
    }

    public static void BusBought(int busNumber, int busColor, int price)
    {
        Initialize();
        Dictionary<string, object> ToLog = new Dictionary<string, object> {
            {"busNumber", busNumber},
            {"busColor", busColor},
            {"price", price}
        };
        LogEvent("BusBought", ToLog);
    }

    public static void Achievement(string name, int level)
    {
        Initialize();
        Dictionary<string, object> ToLog = new Dictionary<string, object> {
            {"name", name},
            {"level", level}
        };
        LogEvent("Achievement", ToLog);
    }

    public static void EndLevel(PerformanceData performanceData, LevelData levelData, string reason)
    {
        Initialize();
        Dictionary<string, object> ToLog = new Dictionary<string, object> {
            {"quality.fps", performanceData.average+","+performanceData.low+","+performanceData.high},
            {"quality.quality", performanceData.startQuality+","+performanceData.endQuality},
            {"result.damage", levelData.DamageTaken+"/"+(100-levelData.DamageLimit)},
            {"result.time", levelData.TimeNeeded+"/"+levelData.TimeLimit+"/"+levelData.AvailableTime},
            {"result.dollars", levelData.Dollars},
            {"result.stars", levelData.Stars},
            {"bus", levelData.Bus+" ("+levelData.BusColor+")"},
            {"bus.inputConcept", PlayerData.GetInputConcept()},
            {"level.num", levelData.LevelNum},
            {"reason", reason}
        };
        LogEvent("EndLevel", ToLog);
    }

    public static void Initialize()
    {
        if (!Initialized)
        {
            FlurryAndroid.onStartSession(flurryAndroid, false, false);
            Initialized = true;
        }
    }

    public static void LogEvent(string name, Dictionary<string, object> data, bool isTimed = false) {
        Initialize();
        Dictionary<string, string> formattedData =new Dictionary<string,string>();
        foreach (KeyValuePair<string, object> item in data) {
            // Values must not be null, because each is converted with ToString. Keys are already
            // unique, so Add cannot hit a duplicate.
            formattedData.Add(item.Key, item.Value.ToString());
        }
        FlurryAndroid.logEvent(name, formattedData, isTimed);
    }

    #endregion

	// Update is called once per frame
	void Update () {
	
	}
}
