/*
 * Keeps the player's progress and settings as PlayerPrefs entries, using static getters and
 * setters that share one key built from a fixed prefix plus an ID or name. Getters return a
 * default when the key is absent, so a fresh install needs no setup.
 */
using UnityEngine;

public class PlayerData
{

    public static void BusBought(int busID)
    {
        PlayerPrefs.SetInt("Bus" + busID, 1);
    }

    public static void BusColorBought(int busID, int colorID)
    {
        // The key joins both IDs with an underscore, so bus 3 with colour 2 gives "Bus3_2". This
        // stays apart from the plain "Bus3" ownership key.
        PlayerPrefs.SetInt("Bus" + busID + "_" + colorID, 1);
    }

    public static void SetSoundVolume(float volume)
    {
        PlayerPrefs.SetFloat("SoundVolume", volume);
    }

    public static void SetMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }

    public static void SetInputConcept(int num)
    {
        PlayerPrefs.SetInt("InputConcept", num);
    }

    public static void SetMedal(string Name, int Level)
    {
        PlayerPrefs.SetInt("Achievement_" + Name, Level);
    }

    public static int GetMedal(string Name)
    {
        return PlayerPrefs.GetInt("Achievement_" + Name, 0);
    }

    public static void AddMoney(int money)
    {
        // Reads the stored total, adds to it and writes it back. A negative amount subtracts, and
        // the result is stored as is.
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money", 0) + money);
    }

    public static void SetLevelStars(int levelID, int stars)
    {
        // Only ever raises the best result. With 2 stored, a call with 1 leaves 2, while a call
        // with 3 stores 3.
        if (PlayerPrefs.GetInt("Stars" + levelID, 0) < stars)
        {
            PlayerPrefs.SetInt("Stars" + levelID, stars);
        }
    }

    public static float GetInputTilt()
    {
        return PlayerPrefs.GetFloat("InputTilt", 20.0f);
    }

    public static void SetInputTilt(float val)
    {
        PlayerPrefs.SetFloat("InputTilt", val);
    }

    public static void SetSelectedBus(int ID, int color)
    {
        // Stored as one string "ID_color", so 4 and 1 give "4_1". Readers have to split it on the
        // underscore.
        PlayerPrefs.SetString("SelectedBus", ID + "_" + color);
    }

    public static string GetSelectedBus()
    {
        // The default "0_0" is the one bus and colour that IsBusColorBought treats as owned
        // without a purchase.
        return PlayerPrefs.GetString("SelectedBus", "0_0");
    }

    public static int GetMoney()
    {
        return PlayerPrefs.GetInt("Money", 0);
    }

    public static void AddTrophy(int level)
    {
        PlayerPrefs.SetInt("Trophy" + level, 1);
    }

    public static bool GetTrophy(int level)
    {
        return PlayerPrefs.GetInt("Trophy" + level, 0) == 1;
    }

    public static int GetStars()
    {
        int stars = 0;
        // Sums level IDs 0 to 98. Stars stored under higher IDs are not counted, and levels with
        // no entry add 0.
        for (int i = 0; i < 99; i++)
        {
            stars += GetLevelStars(i);
        }

        return stars;
    }

    public static void SetAchievementData(string AchievementName, float data)
    {
        PlayerPrefs.SetFloat("Progress_" + AchievementName, data);
    }

    public static float GetAchievementData(string AchievementName)
    {
        return PlayerPrefs.GetFloat("Progress_" + AchievementName, 0.0f);
    }

    public static void SetLevelTime(int levelID, int time)
    {
        PlayerPrefs.SetInt("Time" + levelID, time);
    }

    public static int GetLevelTime(int levelID)
    {
        return PlayerPrefs.GetInt("Time" + levelID, 0);
    }

    public static int GetLevelStars(int levelID)
    {
        return PlayerPrefs.GetInt("Stars" + levelID, 0);
    }

    public static int GetInputConcept()
    {
        return PlayerPrefs.GetInt("InputConcept", 1);
    }

    public static float GetSoundVolume()
    {
        return PlayerPrefs.GetFloat("SoundVolume", 1.0f);
    }

    public static float GetMusicVolume()
    {
        return PlayerPrefs.GetFloat("MusicVolume", 1.0f);
    }

    public static bool IsBusBought(int busID)
    {
        // Bus 0 counts as owned from the start, so no key is read for it.
        if (busID == 0)
        {
            return true;
        }
        return PlayerPrefs.GetInt("Bus" + busID, 0) == 1;
    }

    public static bool IsBusColorBought(int busID, int colorID)
    {
        // Only colour 0 of bus 0 is free. Other colours of bus 0 still need their key.
        if (busID == 0 && colorID == 0)
        {
            return true;
        }
        return PlayerPrefs.GetInt("Bus" + busID + "_" + colorID, 0) == 1;
    }

    public static void Save()
    {
        // Forces pending PlayerPrefs changes to disk. QualityManager calls this on quit.
        PlayerPrefs.Save();
    }
}
