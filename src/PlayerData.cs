using UnityEngine;
using System;

/// <summary>
/// Сохраняемый прогресс игрока (PlayerPrefs).
/// </summary>
public static class PlayerData
{
    public static int levelAccess = 1;
    public static bool adsFree;
    public static string language = "";
    public static int medals;
    public static int scores;
    public static int dailyRewardStage;
    public static DateTime lastDailyReward;
    public static float volumeMusic = 1;
    public static float volumeSound = 1;
    public static bool achivmentVillage;
    public static bool achivmentCave;
    public static bool achivmentForest;
    public static bool achivmentKnight;
    public static bool achivmentLucky;
    public static bool achivmentChampion;

    /// <summary>
    /// Чтение сохранения. При первом запуске: открыт 1 уровень, громкость 1, ничего не заработано.
    /// </summary>
    public static void Read()
    {
        levelAccess = PlayerPrefs.GetInt("levelAccess", 1);
        adsFree = PlayerPrefs.GetInt("adsFree") == 1;
        language = PlayerPrefs.GetString("language");
        medals = PlayerPrefs.GetInt("medals");
        scores = PlayerPrefs.GetInt("scores");
        dailyRewardStage = PlayerPrefs.GetInt("dailyRewardStage");
        lastDailyReward = new DateTime(long.Parse(PlayerPrefs.GetString("lastDailyReward", "0")), DateTimeKind.Utc);
        volumeMusic = PlayerPrefs.GetFloat("volumeMusic", 1);
        volumeSound = PlayerPrefs.GetFloat("volumeSound", 1);
        achivmentVillage = PlayerPrefs.GetInt("achivmentVillage") == 1;
        achivmentCave = PlayerPrefs.GetInt("achivmentCave") == 1;
        achivmentForest = PlayerPrefs.GetInt("achivmentForest") == 1;
        achivmentKnight = PlayerPrefs.GetInt("achivmentKnight") == 1;
        achivmentLucky = PlayerPrefs.GetInt("achivmentLucky") == 1;
        achivmentChampion = PlayerPrefs.GetInt("achivmentChampion") == 1;
    }

    public static void Write()
    {
        PlayerPrefs.SetInt("levelAccess", levelAccess);
        PlayerPrefs.SetInt("adsFree", adsFree ? 1 : 0);
        PlayerPrefs.SetString("language", language);
        PlayerPrefs.SetInt("medals", medals);
        PlayerPrefs.SetInt("scores", scores);
        PlayerPrefs.SetInt("dailyRewardStage", dailyRewardStage);
        PlayerPrefs.SetString("lastDailyReward", lastDailyReward.Ticks.ToString());
        PlayerPrefs.SetFloat("volumeMusic", volumeMusic);
        PlayerPrefs.SetFloat("volumeSound", volumeSound);
        PlayerPrefs.SetInt("achivmentVillage", achivmentVillage ? 1 : 0);
        PlayerPrefs.SetInt("achivmentCave", achivmentCave ? 1 : 0);
        PlayerPrefs.SetInt("achivmentForest", achivmentForest ? 1 : 0);
        PlayerPrefs.SetInt("achivmentKnight", achivmentKnight ? 1 : 0);
        PlayerPrefs.SetInt("achivmentLucky", achivmentLucky ? 1 : 0);
        PlayerPrefs.SetInt("achivmentChampion", achivmentChampion ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Английский, если язык не сохранен или для него нет строк.
    /// </summary>
    public static void CheckLanguage()
    {
        if (language == "" || Array.IndexOf(Localization.instance.languages, language) < 0)
        {
            language = "English";
        }
    }

    public static bool GetAccessKnight(string name)
    {
        return PlayerPrefs.GetInt("accessKnight" + name) == 1;
    }

    public static void SetAccessKnight(string name)
    {
        PlayerPrefs.SetInt("accessKnight" + name, 1);
    }
}
