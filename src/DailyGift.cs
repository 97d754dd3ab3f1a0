/*
 * Loads the gift table, restores each entry's claimed flag from "DailyGift" + index, then runs
 * CheckNewDay once on Awake. Only the current "GiftDay" advances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyGift : MonoBehaviour
{
    public static DailyGift Ins;

    public List<DailyGiftData> LstDailyGift;

    private void Awake()
    {
        Ins = this;
        LstDailyGift = DataController.LoadTable<DailyGiftData>("DailyGift");
        for (int i = 0; i < LstDailyGift.Count; i++)
        {
            LstDailyGift[i].IsClaimed = PlayerPrefs.GetInt("DailyGift" + i, 0) == 1;
        }
        CheckNewDay();
    }

    /// <summary>
    /// On a new calendar day, once the current day's gift is claimed, GiftDay moves on; after day
    /// 7 it goes back to 1 with the claims cleared.
    /// </summary>
    void CheckNewDay()
    {
        // Dates are compared as "yyyy-MM-dd" strings, so only a change of calendar day counts.
        string today = DateTime.Now.Date.ToString("yyyy-MM-dd");
        if (PlayerPrefs.GetString("GiftDate", "") == today)
        {
            return;
        }
        // The date is stored before the claim check. An unclaimed gift therefore stays the current
        // day, and the check repeats on a later date.
        PlayerPrefs.SetString("GiftDate", today);

        int day = PlayerPrefs.GetInt("GiftDay", 1);
        if (!LstDailyGift[day - 1].IsClaimed)
        {
            return;
        }
        day++;
        // With 7 entries, a claimed day 7 moves to 8, which wraps to 1; all claims are then
        // cleared and saved.
        if (day > LstDailyGift.Count)
        {
            day = 1;
            for (int i = 0; i < LstDailyGift.Count; i++)
            {
                LstDailyGift[i].IsClaimed = false;
            }
            SaveDailyGift();
        }
        PlayerPrefs.SetInt("GiftDay", day);
    }

    public void SaveDailyGift()
    {
        for (int i = 0; i < LstDailyGift.Count; i++)
        {
            PlayerPrefs.SetInt("DailyGift" + i, LstDailyGift[i].IsClaimed ? 1 : 0);
        }
    }
}

[Serializable]
public class DailyGiftData
{
    public int TypeGift;
    public int IdGift;
    public int NumGift;
    public bool IsClaimed;
}
