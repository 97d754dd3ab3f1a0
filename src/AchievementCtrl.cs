using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementCtrl : MonoBehaviour
{
    public static AchievementCtrl Ins;

    public List<AchievementData> LstAchievement;
    public bool IsDone;
    public bool CanClaim;

    private void Awake()
    {
        Ins = this;
        LstAchievement = DataController.LoadTable<AchievementData>("Achievement");
        IsDone = true;
        CheckAchievement();
    }

    /// <summary>
    /// CanClaim is true when an achievement's counter has reached its Target and "Acm" + index is
    /// not yet 1 (claimed on the achievement screen).
    /// </summary>
    public void CheckAchievement()
    {
        CanClaim = false;
        for (int i = 0; i < LstAchievement.Count; i++)
        {
            if (PlayerPrefs.GetInt(LstAchievement[i].Key, 0) >= LstAchievement[i].Target
                && PlayerPrefs.GetInt("Acm" + i, 0) != 1)
            {
                CanClaim = true;
            }
        }
    }
}

[Serializable]
public class AchievementData
{
    public string Name;
    public string Key;
    public int Target;
}
