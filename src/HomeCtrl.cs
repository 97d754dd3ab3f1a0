/*
 * Drives the home screen: it shows the selected hero's name, level, experience, coins and gems,
 * and sets badges on the weapon, processing, hero, achievement and daily-gift buttons. It also
 * runs the star chest, the daily gift and the material box. On enable it starts coroutines that
 * wait for other singletons (DataController, AchievementCtrl, DailyGift, SoundController) before
 * reading their data, so nothing is refreshed until those lists are filled. Balances live in
 * PlayerPrefs keys such as "Coin", "Gem", "Grenade", "IdPlayer" and "ChestCollected". Material
 * counts and hero or gun progress live in DataController lists. Each reward path writes these
 * stores, then calls SetInfo and the Check methods to redraw.
 */
using DG.Tweening;
using Firebase.Analytics;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeCtrl : MonoBehaviour
{
	// Param
	//==========================================================================
	public static HomeCtrl Ins;

	public Text TxtNameHero;
	public Text TxtLevelHero;
	public Text TxtExp;
	public Text TxtGem;
	public Text TxtCoin;

	public GameObject GroupMid;
	public GameObject GroupBot;

	/// <summary>
	/// Indexed by the "IdPlayer" value in SetInfo.
	/// </summary>
	public List<Sprite> LstAvaPlayer;
	public Image ImgAvaPlayer;

	public SkeletonGraphic Ske;

	public Transform LightBtnShop;

	public List<Image> LstOuter;

	public Text TxtTest;

	public GameObject GroupChest;
	public SkeletonGraphic AnimChest;

	/// <summary>
	/// OpenChest uses index 0 for coin, 1 for gem, 2 for grenade and 3 for experience.
	/// </summary>
	public List<Sprite> LstImgGiftChest;
	/// <summary>
	/// Indexed by material id, the same id used for DataController.Ins.LstNumMat.
	/// </summary>
	public List<Sprite> LstImgMaterial;
	public Image ImgGiftChest;
	public Text TxtCountGift;

	public SkeletonDataAsset SkeStarChest;

	public ParticleSystem Eff;
	public ParticleSystem EffDown;

	/// <summary>
	/// Badge images that CheckWeapon, CheckProcessing and CheckHero turn on or off.
	/// </summary>
	public Image WarningWeapon;
	public Image WarningProcessing;
	public Image WarningHero;

	public SkeletonAnimation Intro;
	public GameObject PanelIntro;

	public GameObject WarningAcm;

	public Image ImgBtnDailyGift;
	public GameObject WarningGift;
	public GameObject GroupRewardDaily;
	public GameObject RewardGift;
	public Image ImgGiftDaily;
	public Text TxtCountGiftDaily;
	/// <summary>
	/// Indexed by daily gift type minus one, so type 1 uses element 0.
	/// </summary>
	public List<Sprite> LstImgDailyGift;

	public SkeletonGraphic BoxMaterial;
	public GameObject GroupBoxMaterial;
	public Image ImgBoxMat1;
	public Image ImgBoxMat2;
	public Image ImgBoxMat3;
	public Text NumBoxMat1;
	public Text NumBoxMat2;
	public Text NumBoxMat3;
	public GameObject GroupBoxMatReward;

	public GameObject BtnSkip;

	public Text TxtStarChest;
	public Image BtnChest;
	public Sprite ChestOn;
	public Sprite ChestOff;

	private void Awake()
	{
		Ins = this;
	}

	private void OnEnable()
	{
		// Runs one second later so AchievementCtrl.Ins has time to be assigned before it is used.
		Invoke("CheckAchievement", 1f);

		// On the first launch the player gets a starting balance of 5000 coins, and the "First"
		// flag stops this from running again.
		if (PlayerPrefs.GetInt("First", 0) == 0)
		{
			PlayerPrefs.SetInt("Coin", 5000);
			PlayerPrefs.SetInt("First", 1);
		}

		StartCoroutine(WaitData());
		StartCoroutine(WaitSke());
		// Random.Range on ints excludes the upper bound, so the first light sweep starts after 3
		// or 4 seconds.
		Invoke("MoveLightBtnShop", Random.Range(3, 5));
		StartCoroutine(OuterRoutine());

		GroupChest.gameObject.SetActive(false);
		AnimChest.gameObject.SetActive(false);
		ImgGiftChest.gameObject.SetActive(false);

		Intro.gameObject.SetActive(false);
		PanelIntro.SetActive(false);
		// The intro plays only until "Intro" is stored as 1, which happens at its "end" event or
		// when Skip is pressed. Later visits go straight to the background music.
		if (PlayerPrefs.GetInt("Intro", 0) == 0)
		{
			Intro.gameObject.SetActive(true);
			PanelIntro.SetActive(true);
			BtnSkip.SetActive(true);
			StartCoroutine(WaitAnimIntro());
		}
		else
		{
			StartCoroutine(WaitSound());
			StartCoroutine(WaitLeaderBoard());
		}

		StartCoroutine(WaitAcm());

		StartCoroutine(WaitDailyGift());
	}

	IEnumerator WaitDailyGift()
	{
		// Waits until the daily gift list is loaded with all seven days, because CheckDailyGift
		// indexes into it by day.
		yield return new WaitUntil(() => DailyGift.Ins && DailyGift.Ins.LstDailyGift.Count == 7);
		CheckDailyGift();
	}

	/// <summary>
	/// Greys out and disables the daily gift button when today's entry is already claimed, and
	/// shows the badge otherwise.
	/// </summary>
	public void CheckDailyGift()
	{
		// "GiftDay" is 1-based, defaulting to day 1, so day 3 reads list element 2.
		int day = PlayerPrefs.GetInt("GiftDay", 1);

		if (DailyGift.Ins.LstDailyGift[day - 1].IsClaimed)
		{
			// Half-brightness tint marks the button as used.
			ImgBtnDailyGift.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			ImgBtnDailyGift.GetComponent<Button>().enabled = false;
			WarningGift.SetActive(false);
		}
		else
		{
			ImgBtnDailyGift.color = Color.white;
			ImgBtnDailyGift.GetComponent<Button>().enabled = true;
			WarningGift.SetActive(true);
		}
	}

	/// <summary>
	/// Pays out today's gift by type. Types 1–3 add to the coin, gem or grenade balance, type 4
	/// starts the material box animation, and type 5 adds to one material count. All types except 4
	/// show the popup right away.
	/// </summary>
	public void BtnDailyGiftClick()
	{
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		FirebaseAnalytics.LogEvent("BtnDailyGiftOnClick", "BtnDailyGiftOnClick", 0.1f);

		int day = PlayerPrefs.GetInt("GiftDay", 1);

		int type = DailyGift.Ins.LstDailyGift[day - 1].TypeGift;
		int id = DailyGift.Ins.LstDailyGift[day - 1].IdGift;
		int num = DailyGift.Ins.LstDailyGift[day - 1].NumGift;
		switch (type)
		{
			case 1:
				int coin = PlayerPrefs.GetInt("Coin", 0);
				coin += num;
				PlayerPrefs.SetInt("Coin", coin);
				ImgGiftDaily.sprite = LstImgDailyGift[type - 1];
				TxtCountGiftDaily.text = num.ToString();
				OpenGiftDaily();
				break;

			case 2:
				int gem = PlayerPrefs.GetInt("Gem", 0);
				gem += num;
				PlayerPrefs.SetInt("Gem", gem);
				ImgGiftDaily.sprite = LstImgDailyGift[type - 1];
				TxtCountGiftDaily.text = num.ToString();
				OpenGiftDaily();
				break;

			case 3:
				// The grenade balance defaults to 5 when the key has never been written, matching
				// the default used in OpenChest.
				int grenade = PlayerPrefs.GetInt("Grenade", 5);
				grenade += num;
				PlayerPrefs.SetInt("Grenade", grenade);
				ImgGiftDaily.sprite = LstImgDailyGift[type - 1];
				TxtCountGiftDaily.text = num.ToString();
				OpenGiftDaily();
				break;

			case 4:
				// The box pays out later, when its animation fires "uisucess", but the day is
				// still marked claimed below, straight after this call.
				StartOpenBoxMaterial();
				break;

			case 5:
				DataController.Ins.LstNumMat[id] += num;
				DataController.Ins.SaveNumMaterial();
				ImgGiftDaily.sprite = LstImgDailyGift[type - 1];
				TxtCountGiftDaily.text = num.ToString();
				OpenGiftDaily();
				break;
		}

		// Marking the day claimed and saving before re-checking makes the button grey out at once.
		DailyGift.Ins.LstDailyGift[day - 1].IsClaimed = true;
		DailyGift.Ins.SaveDailyGift();

		CheckDailyGift();
	}

	/// <summary>
	/// Pops the reward panel in by scaling from 0 to full size over 0.5 s, hides it 3 s later, and
	/// refreshes the top bar so new coins or gems show.
	/// </summary>
	public void OpenGiftDaily()
	{
		GroupRewardDaily.SetActive(true);
		RewardGift.SetActive(true);
		RewardGift.transform.localScale = Vector3.zero;
		RewardGift.transform.DOScale(new Vector3(1f, 1f), 0.5f).SetEase(Ease.Linear);
		Invoke("ClaimGiftDaily", 3f);
		SetInfo();
	}

	public void ClaimGiftDaily()
	{
		GroupRewardDaily.SetActive(false);
		RewardGift.gameObject.SetActive(false);
	}

	/// <summary>
	/// Initialize(true) resets the skeleton graphic so the box animation starts fresh each time it
	/// opens.
	/// </summary>
	public void StartOpenBoxMaterial()
	{
		BoxMaterial.Initialize(true);
		GroupBoxMaterial.SetActive(true);
		BoxMaterial.gameObject.SetActive(true);
		StartCoroutine(WaitBoxMaterial());
	}

	IEnumerator WaitBoxMaterial()
	{
		// Unity's object-to-bool conversion makes this wait until the component reference is
		// valid.
		yield return new WaitUntil(() => BoxMaterial);

		// Resetting the pose and clearing track 0 before playing "Box" once stops any earlier
		// frame from showing.
		BoxMaterial.Skeleton.SetToSetupPose();
		BoxMaterial.AnimationState.ClearTrack(0);
		BoxMaterial.AnimationState.Event += EventBoxMaterial;
		BoxMaterial.AnimationState.SetAnimation(0, "Box", false);
	}

	/// <summary>
	/// Maps box animation events to sounds. The "uisucess" event is the moment the rewards are
	/// rolled and shown.
	/// </summary>
	void EventBoxMaterial(TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name == "drop")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.drop);
		}
		else if (e.Data.Name == "drum")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.drum);
		}
		else if (e.Data.Name == "uisucess")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.uisucess);
			OpenBoxMaterial();
		}
	}

	/// <summary>
	/// Grants three different materials out of six. lstMat holds material ids and lstNum holds the
	/// amount for each, in parallel lists.
	/// </summary>
	public void OpenBoxMaterial()
	{
		List<int> lstMat = new List<int>();
		lstMat.Add(3);
		lstMat.Add(4);
		lstMat.Add(5);
		lstMat.Add(6);
		lstMat.Add(7);
		lstMat.Add(8);
		List<int> lstNum = new List<int>();
		lstNum.Add(20);
		lstNum.Add(20);
		lstNum.Add(10);
		lstNum.Add(10);
		lstNum.Add(10);
		lstNum.Add(10);

		// Each pick draws a random index and then removes it from both lists, so the two stay
		// aligned and no material repeats. For example, if the first draw is index 2, material 5
		// gets 10. Five entries remain, so the next draw is from 0–4.
		for (int i = 0; i < 3; i++)
		{
			int rd = Random.Range(0, lstMat.Count);
			if (i == 0)
			{
				ImgBoxMat1.sprite = LstImgMaterial[lstMat[rd]];
				NumBoxMat1.text = lstNum[rd].ToString();
			}
			else if (i == 1)
			{
				ImgBoxMat2.sprite = LstImgMaterial[lstMat[rd]];
				NumBoxMat2.text = lstNum[rd].ToString();
			}
			else if (i == 2)
			{
				ImgBoxMat3.sprite = LstImgMaterial[lstMat[rd]];
				NumBoxMat3.text = lstNum[rd].ToString();
			}

			// Saving after each pick writes the new count on every pass, not only at the end.
			DataController.Ins.LstNumMat[lstMat[rd]] += lstNum[rd];
			DataController.Ins.SaveNumMaterial();

			lstMat.RemoveAt(rd);
			lstNum.RemoveAt(rd);
		}

		GroupBoxMatReward.SetActive(true);
		GroupBoxMatReward.transform.localScale = Vector3.zero;
		// The reward group grows from 0 to three times size over 0.5 s, and ClaimBoxMaterial hides
		// everything after 3 s.
		GroupBoxMatReward.transform.DOScale(new Vector3(3f, 3f), 0.5f).SetEase(Ease.Linear);
		Invoke("ClaimBoxMaterial", 3f);
	}

	public void ClaimBoxMaterial()
	{
		GroupBoxMaterial.SetActive(false);
		BoxMaterial.gameObject.SetActive(false);
		GroupBoxMatReward.SetActive(false);
	}

	IEnumerator WaitAcm()
	{
		// The achievement badge needs AchievementCtrl to finish its own check first, shown by
		// IsDone.
		yield return new WaitUntil(() => AchievementCtrl.Ins && AchievementCtrl.Ins.IsDone);

		CheckAcm();
	}

	IEnumerator WaitLeaderBoard()
	{
		yield return new WaitUntil(() => Intro && LeaderBoard.Ins);
	}

	IEnumerator WaitAnimIntro()
	{
		// The intro fires sound events, so it waits for both the animation and the sound
		// controller to exist before playing "Animate" once.
		yield return new WaitUntil(() => Intro && SoundController.Ins);
		Intro.Skeleton.SetToSetupPose();
		Intro.AnimationState.ClearTrack(0);
		Intro.AnimationState.Event += EventIntro;
		Intro.Skeleton.SetToSetupPose();
		Intro.AnimationState.SetAnimation(0, "Animate", false);
	}

	/// <summary>
	/// Maps each named event in the intro timeline to a sound. "end" finishes the intro the same
	/// way the Skip button does.
	/// </summary>
	void EventIntro(TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name == "Intro-Bg")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.IntroBg);
		}
		else if (e.Data.Name == "uitransition1")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.uitransition1);
		}
		else if (e.Data.Name == "uitransition2")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.uitransition2);
		}
		else if (e.Data.Name == "Explosionn")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.Explosion);
		}
		else if (e.Data.Name == "E-drop")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.Edrop);
		}
		else if (e.Data.Name == "E2-drop")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.E2dro);
		}
		else if (e.Data.Name == "Pl-drop")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.Pldrop);
		}
		else if (e.Data.Name == "bossapear")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.Bossapear);
		}
		else if (e.Data.Name == "end")
		{
			SoundController.Ins.PlayMusic(SoundController.Ins.Bg[0],1, true);
			// Storing 1 here makes OnEnable skip the intro on every later visit.
			PlayerPrefs.SetInt("Intro", 1);
			Intro.gameObject.SetActive(false);
			BtnSkip.SetActive(false);
			PanelIntro.SetActive(false);
		}
	}

	public void BtnSkipOnClick()
	{
		SoundController.Ins.PlayMusic(SoundController.Ins.Bg[0],1, true);
		PlayerPrefs.SetInt("Intro", 1);
		BtnSkip.SetActive(false);
		Intro.gameObject.SetActive(false);
		PanelIntro.SetActive(false);
	}

	/// <summary>
	/// Refreshes all four button badges. The achievement badge goes through WaitAcm, which waits
	/// for AchievementCtrl to finish.
	/// </summary>
	public void CheckAll()
	{
		CheckWeapon();
		CheckProcessing();
		CheckHero();

		StartCoroutine(WaitAcm());
	}

	public void CheckAcm()
	{
		if (AchievementCtrl.Ins)
		{
			if (AchievementCtrl.Ins.CanClaim)
			{
				WarningAcm.SetActive(true);
			}
			else
			{
				WarningAcm.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows the weapon badge if any unlocked gun below level 10 has an affordable upgrade. A
	/// nonzero CoinUp on the row at the gun's current level means it is paid in coins; otherwise
	/// GemBuy is compared with the gem balance.
	/// </summary>
	public void CheckWeapon()
	{
		bool canLevelUp = false;

		int coin = PlayerPrefs.GetInt("Coin", 0);
		int gem = PlayerPrefs.GetInt("Gem", 0);

		for (int i = 0; i < DataController.Ins.LstGunsPP.Count; i++)
		{
			if (DataController.Ins.LstGunsPP[i].Unlock && DataController.Ins.LstGunsPP[i].Level < 10)
			{
				if (GetInfoGun(i)[DataController.Ins.LstGunsPP[i].Level].CoinUp != 0)
				{
					if (GetInfoGun(i)[DataController.Ins.LstGunsPP[i].Level].CoinUp <= coin)
					{
						canLevelUp = true;
					}
				}
				else
				{
					if (GetInfoGun(i)[DataController.Ins.LstGunsPP[i].Level].GemBuy <= gem)
					{
						canLevelUp = true;
					}
				}
			}
		}

		if (canLevelUp)
		{
			WarningWeapon.gameObject.SetActive(true);
		}
		else
		{
			WarningWeapon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Looks only at material entries of type 3. The badge turns on once the player holds enough of
	/// both ingredient materials for one of them, and the break stops the search there.
	/// </summary>
	public void CheckProcessing()
	{
		bool canCraft = false;
		for (int i = 0; i < DataController.Ins.LstMaterialData.Count; i++)
		{
			int type = 3;

			if (DataController.Ins.LstMaterialData[i].TypeMaterial == type)
			{
				// ID
				int id1 = DataController.Ins.LstMaterialData[i].IdMat1;
				int id2 = DataController.Ins.LstMaterialData[i].IdMat2;

				// Num
				int needMat1 = DataController.Ins.LstMaterialData[i].NumMat1;
				int needMat2 = DataController.Ins.LstMaterialData[i].NumMat2;

				// Num current
				int haveMat1 = DataController.Ins.LstNumMat[id1];
				int haveMat2 = DataController.Ins.LstNumMat[id2];

				if (DataController.Ins.LstNumMat[i] > 0)
				{
					if (needMat1 <= haveMat1 && needMat2 <= haveMat2)
					{
						canCraft = true;
						break;
					}
					else
					{
						canCraft = false;
					}
				}
			}
		}
		if (canCraft)
		{
			WarningProcessing.gameObject.SetActive(true);
		}
		else
		{
			WarningProcessing.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the hero badge when an unlocked hero below level 50 has reached the experience for its
	/// current level row and can pay the cost. A nonzero GemBuy means a gem price; otherwise
	/// CoinUpgrade is checked against coins.
	/// </summary>
	public void CheckHero()
	{
		bool canLevelUp = false;

		int coin = PlayerPrefs.GetInt("Coin", 0);
		int gem = PlayerPrefs.GetInt("Gem", 0);

		for (int i = 0; i < DataController.Ins.LstPlayersPP.Count; i++)
		{
			if (DataController.Ins.LstPlayersPP[i].Unlock && DataController.Ins.LstPlayersPP[i].Level < 50)
			{
				// Only hero ids 0 and 1 are mapped to data tables here.
				List<PlayerData> lstData = new List<PlayerData>();
				switch (i)
				{
					case 0:
						lstData = DataController.Ins.LstHero1Data;
						break;
					case 1:
						lstData = DataController.Ins.LstHero2Data;
						break;
				}

				if (DataController.Ins.LstPlayersPP[i].Exp >= lstData[DataController.Ins.LstPlayersPP[i].Level].Exp)
				{
					if (GetInfoHero(i)[DataController.Ins.LstPlayersPP[i].Level].GemBuy != 0)
					{
						if (GetInfoHero(i)[DataController.Ins.LstPlayersPP[i].Level].GemBuy <= gem)
						{
							canLevelUp = true;
						}
					}
					else
					{
						if (GetInfoHero(i)[DataController.Ins.LstPlayersPP[i].Level].CoinUpgrade <= coin)
						{
							canLevelUp = true;
						}
					}
				}
			}
		}

		if (canLevelUp)
		{
			WarningHero.gameObject.SetActive(true);
		}
		else
		{
			WarningHero.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// "IdGun1" defaults to -1, meaning no second gun, and then dmg1 stays 0.
	/// </summary>
	public void CheckPowerPlayer()
	{
		int idP = PlayerPrefs.GetInt("IdPlayer", 0);
		int idG0 = PlayerPrefs.GetInt("IdGun0", 0);
		int idG1 = PlayerPrefs.GetInt("IdGun1", -1);

		List<PlayerData> lstData = new List<PlayerData>();
		switch (idP)
		{
			case 0:
				lstData = DataController.Ins.LstHero1Data;
				break;
			case 1:
				lstData = DataController.Ins.LstHero2Data;
				break;
		}

		float hp = lstData[DataController.Ins.LstPlayersPP[idP].Level - 1].Hp;
		float speed = lstData[DataController.Ins.LstPlayersPP[idP].Level - 1].Speed;
		float def = lstData[DataController.Ins.LstPlayersPP[idP].Level - 1].Def;

		List<WeaponInfo> tmp0 = GetInfoGun(idG0);
		List<WeaponInfo> tmp1 = GetInfoGun(idG1);

		float dmg0 = tmp0[DataController.Ins.LstGunsPP[idG0].Level - 1].Damage;
		float dmg1 = 0f;
		if (idG1 != -1)
		{
			dmg1 = tmp1[DataController.Ins.LstGunsPP[idG1].Level - 1].Damage;
		}
	}

	/// <summary>
	/// Maps gun ids 0–5 to their per-level info tables. For any other id, a new empty list is
	/// returned.
	/// </summary>
	public List<WeaponInfo> GetInfoGun(int id)
	{
		List<WeaponInfo> tmp = new List<WeaponInfo>();

		switch (id)
		{
			case 0:
				tmp = DataController.Ins.LstWeapon1Info;
				break;

			case 1:
				tmp = DataController.Ins.LstWeapon2Info;
				break;

			case 2:
				tmp = DataController.Ins.LstWeapon3Info;
				break;

			case 3:
				tmp = DataController.Ins.LstWeapon4Info;
				break;

			case 4:
				tmp = DataController.Ins.LstWeapon5Info;
				break;

			case 5:
				tmp = DataController.Ins.LstWeapon6Info;
				break;
		}
		return tmp;
	}

	/// <summary>
	/// Maps hero ids 0 and 1 to their per-level tables. Any other id returns an empty list.
	/// </summary>
	public List<PlayerData> GetInfoHero(int id)
	{
		List<PlayerData> tmp = new List<PlayerData>();

		switch (id)
		{
			case 0:
				tmp = DataController.Ins.LstHero1Data;
				break;

			case 1:
				tmp = DataController.Ins.LstHero2Data;
				break;
		}
		return tmp;
	}

	public void CheckAchievement()
	{
		AchievementCtrl.Ins.CheckAchievement();
	}

	IEnumerator WaitSound()
	{
		yield return new WaitUntil(() => SoundController.Ins);
		SoundController.Ins.PlayMusic(SoundController.Ins.Bg[0],1, true);
	}

	/// <summary>
	/// Updates the star chest button. It hides the button after all six chests are collected;
	/// otherwise it compares the total stars earned with the next chest's requirement.
	/// </summary>
	public void CheckStarChest()
	{
		// Cancelling first keeps repeated calls from stacking several rotation loops.
		CancelInvoke("RotateChest");

		BtnChest.gameObject.SetActive(false);

		int idChest = PlayerPrefs.GetInt("ChestCollected", 0);

		if (idChest >= 6)
		{
			return;
		}

		BtnChest.gameObject.SetActive(true);

		int needStar = DataController.Ins.LstStarChest[idChest].Star;

		int starCurrent = 0;

		// Stars from the normal, hard and crazy modes of every level are summed. For example, 12
		// stars against a requirement of 15 shows "12/15" and keeps the chest closed.
		for (int i = 0; i < DataController.Ins.LstLvPP.Count; i++)
		{
			starCurrent += DataController.Ins.LstLvPP[i].NumStarNormal;
			starCurrent += DataController.Ins.LstLvPP[i].NumStarHard;
			starCurrent += DataController.Ins.LstLvPP[i].NumStarCrazy;
		}

		TxtStarChest.text = starCurrent + "/" + needStar;

		if (starCurrent >= needStar)
		{
			BtnChest.sprite = ChestOn;
			BtnChest.GetComponent<Button>().enabled = true;
			// A ready chest shakes every 4 seconds, starting 2 seconds from now.
			InvokeRepeating("RotateChest", 2f, 4f);
		}
		else
		{
			BtnChest.sprite = ChestOff;
			BtnChest.GetComponent<Button>().enabled = false;
			BtnChest.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Sets the chest to +10°, then swings it to −10° in 0.1 s with six yoyo loops. It then eases
	/// back to 0° in 0.05 s.
	/// </summary>
	public void RotateChest()
	{
		BtnChest.transform.rotation = Quaternion.Euler(0f, 0f, 10f);
		BtnChest.transform.DORotate(new Vector3(0f, 0f, -10f), 0.1f).SetEase(Ease.Linear).SetLoops(6, LoopType.Yoyo).OnComplete(
			() =>
			{
				BtnChest.transform.DORotate(Vector3.zero, 0.05f).SetEase(Ease.Linear);
			});
	}

	public void BtnChestOnClick()
	{
		AnimChest.Initialize(true);
		GroupChest.gameObject.SetActive(true);
		AnimChest.gameObject.SetActive(true);
		StartCoroutine(WaitStarBox());

		FirebaseAnalytics.LogEvent("BtnChestOnClick", "BtnChestOnClick", 0.1f);
	}

	/// <summary>
	/// Waits for a valid reference, resets the pose and clears track 0, then plays "Box" once. Its
	/// "uisucess" event calls OpenChest.
	/// </summary>
	IEnumerator WaitStarBox()
	{
		yield return new WaitUntil(() => AnimChest);

		AnimChest.Skeleton.SetToSetupPose();
		AnimChest.AnimationState.ClearTrack(0);
		AnimChest.AnimationState.Event += EventStarBox;
		AnimChest.AnimationState.SetAnimation(0, "Box", false);
	}

	void EventStarBox(TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name == "drop")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.drop);
		}
		else if (e.Data.Name == "drum")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.drum);
		}
		else if (e.Data.Name == "uisucess")
		{
			SoundController.Ins.PlaySound(SoundController.Ins.uisucess);
			OpenChest();
		}
	}

	/// <summary>
	/// Grants the reward of the current chest by type: 1 coin, 2 gem, 3 a material, 4 grenades, 5
	/// experience for the selected hero. It then moves to the next chest.
	/// </summary>
	public void OpenChest()
	{
		int idChest = PlayerPrefs.GetInt("ChestCollected", 0);

		int type = DataController.Ins.LstStarChest[idChest].Type;
		int id = DataController.Ins.LstStarChest[idChest].IdGift;
		int num = DataController.Ins.LstStarChest[idChest].CountGift;

		ImgGiftChest.gameObject.SetActive(true);

		switch (type)
		{
			case 1:
				int coin = PlayerPrefs.GetInt("Coin", 0);
				coin += num;
				PlayerPrefs.SetInt("Coin", coin);
				SetInfo();
				ImgGiftChest.sprite = LstImgGiftChest[0];
				TxtCountGift.text = num + " Coin";
				break;

			case 2:
				int gem = PlayerPrefs.GetInt("Gem", 0);
				gem += num;
				PlayerPrefs.SetInt("Gem", gem);
				SetInfo();
				ImgGiftChest.sprite = LstImgGiftChest[1];
				TxtCountGift.text = num + " Gem";
				break;

			case 3:
				DataController.Ins.LstNumMat[id] += num;
				DataController.Ins.SaveNumMaterial();
				ImgGiftChest.sprite = LstImgMaterial[id];
				TxtCountGift.text = num + " " + DataController.Ins.LstMaterialData[id].Name;
				break;

			case 4:
				int grenade = PlayerPrefs.GetInt("Grenade", 5);
				grenade += num;
				PlayerPrefs.SetInt("Grenade", grenade);
				ImgGiftChest.sprite = LstImgGiftChest[2];
				SetInfo();
				TxtCountGift.text = num + " Grenade";
				break;

			case 5:
				int ep = PlayerPrefs.GetInt("IdPlayer", 0);
				DataController.Ins.LstPlayersPP[ep].Exp += num;
				DataController.Ins.SaveDataPlayers();
				SetInfo();
				ImgGiftChest.sprite = LstImgGiftChest[3];
				TxtCountGift.text = num + " EXP";
				break;
		}

		// The collected counter is increased before CheckStarChest runs, so the button now shows
		// the next chest's requirement, or hides after the sixth.
		idChest += 1;
		PlayerPrefs.SetInt("ChestCollected", idChest);
		CheckStarChest();
		// SetNativeSize runs after the sprite is chosen so each reward icon keeps its own size
		// before the 3× pop-in.
		ImgGiftChest.SetNativeSize();

		ImgGiftChest.transform.localScale = Vector3.zero;
		ImgGiftChest.transform.DOScale(new Vector3(3f, 3f), 0.5f).SetEase(Ease.Linear);
		Invoke("Claim", 3f);
	}

	public void Claim()
	{
		GroupChest.gameObject.SetActive(false);
		AnimChest.gameObject.SetActive(false);
		ImgGiftChest.gameObject.SetActive(false);
	}

	/// <summary>
	/// Places the shop-button light at x = −150 and slides it 300 units to x = 150 over one second.
	/// It then schedules itself again after 3 to 6 whole seconds, so the sweep repeats for as long
	/// as the object stays enabled.
	/// </summary>
	public void MoveLightBtnShop()
	{
		LightBtnShop.localPosition = new Vector3(-150f, 0f);
		LightBtnShop.DOLocalMove(LightBtnShop.localPosition + new Vector3(300f, 0f), 1f).SetEase(Ease.Linear);
		Invoke("MoveLightBtnShop", Random.Range(3, 7));
	}

	public void ShowOuter()
	{

	}

	/// <summary>
	/// Starts a looping fade on each outer image 0.5 s apart, so the glows pulse out of step. Each
	/// loop runs forever, with a yoyo between its current alpha and full.
	/// </summary>
	IEnumerator OuterRoutine()
	{
		for (int i = 0; i < LstOuter.Count; i++)
		{
			LstOuter[i].DOFade(1f, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Dresses the home hero: skin "PL" plus the 1-based hero id, and a gun attachment with "-up"
	/// added once that gun reaches level 6. For example, hero 0 with gun 2 at level 7 gets "PL1"
	/// and "G3-up". Then it starts the idle cycle.
	/// </summary>
	IEnumerator WaitSke()
	{
		yield return new WaitUntil(() => Ske != null);
		int idP = PlayerPrefs.GetInt("IdPlayer", 0) + 1;
		int idG = PlayerPrefs.GetInt("IdGun0", 0);
		Ske.Skeleton.SetSkin("PL" + idP);
		Ske.Skeleton.SetToSetupPose();
		if (DataController.Ins.LstGunsPP[idG].Level < 6)
		{
			Ske.Skeleton.SetAttachment("Gun", "G" + (idG + 1));
		}
		else
		{
			Ske.Skeleton.SetAttachment("Gun", "G" + (idG + 1) + "-up");
		}
		Ske.AnimationState.SetAnimation(0, PlayerConstant.AnimIdle, true);
		// MixAnim and AnimIdle call each other through Invoke, switching between "mix-idle" and
		// "idle" every 3 seconds.
		Invoke("MixAnim", 3f);
	}

	/// <summary>
	/// Applies the same skin and gun rules as WaitSke but leaves the current animation running.
	/// </summary>
	public void SetAnim()
	{
		int idP = PlayerPrefs.GetInt("IdPlayer", 0) + 1;
		int idG = PlayerPrefs.GetInt("IdGun0", 0);
		Ske.Skeleton.SetSkin("PL" + idP);
		Ske.Skeleton.SetToSetupPose();
		if (DataController.Ins.LstGunsPP[idG].Level < 6)
		{
			Ske.Skeleton.SetAttachment("Gun", "G" + (idG + 1));
		}
		else
		{
			Ske.Skeleton.SetAttachment("Gun", "G" + (idG + 1) + "-up");
		}
	}

	public void MixAnim()
	{
		Ske.AnimationState.SetAnimation(0, "mix-idle", true);
		Invoke("AnimIdle", 3f);
	}

	public void AnimIdle()
	{
		Ske.AnimationState.SetAnimation(0, "idle", true);
		Invoke("MixAnim", 3f);
	}

	IEnumerator WaitData()
	{
		// Waits until every list read by SetInfo, CheckStarChest and CheckAll is filled, since
		// those methods index into the lists directly.
		yield return new WaitUntil(() => AchievementCtrl.Ins && DataController.Ins && DataController.Ins.LstPlayersPP.Count > 0
									&& DataController.Ins.LstGunsPP.Count > 0 && DataController.Ins.LstMaterialData.Count > 0
									&& DataController.Ins.LstNumMat.Count > 0);
		SetInfo();
		CheckStarChest();
		CheckAll();
	}

	/// <summary>
	/// Redraws the top bar from PlayerPrefs and the selected hero's data: avatar, name from the
	/// first table row, level, experience over the next threshold, gems and coins.
	/// </summary>
	public void SetInfo()
	{
		int id = PlayerPrefs.GetInt("IdPlayer", 0);
		int coin = PlayerPrefs.GetInt("Coin", 0);
		int gem = PlayerPrefs.GetInt("Gem", 0);

		List<PlayerData> lstData = new List<PlayerData>();

		switch (id)
		{
			case 0:
				lstData = DataController.Ins.LstHero1Data;
				break;

			case 1:
				lstData = DataController.Ins.LstHero2Data;
				break;
		}

		ImgAvaPlayer.sprite = LstAvaPlayer[id];

		TxtNameHero.text = lstData[0].Name;

		float exp = DataController.Ins.LstPlayersPP[id].Exp;

		int lvReal = 0;

		// With positive experience, every row whose Exp threshold is met updates the level text,
		// so the last met row wins. lvReal takes that row's Level, capped at 49. With zero
		// experience the level reads "1" and lvReal stays 0.
		for (int i = 0; i < lstData.Count; i++)
		{		
			if (exp > 0)
			{
				if (exp >= lstData[i].Exp)
				{
					lvReal = lstData[i].Level;
					if (lvReal >= 49)
					{
						lvReal = 49;
					}
					TxtLevelHero.text = lstData[i].Level.ToString();
				}
			}
			else
			{
				TxtLevelHero.text = "1";
			}
		}

		// The target shown is the Exp of the row at index lvReal. For example, if the last met row
		// has Level 3, the text is current experience over lstData[3].Exp, both shortened by
		// ConvertNumber.
		TxtExp.text = ConvertNumber.GetAbreviation(exp) + "/" + ConvertNumber.GetAbreviation(lstData[lvReal].Exp);

		TxtGem.text = gem.ToString();
		TxtCoin.text = coin.ToString();
	}

	IEnumerator RunAnimHome()
	{
		yield return new WaitForSeconds(1f);
	}

	//Button Name_Object//

	/// <summary>
	/// Chiến dịch
	/// </summary>
	public void BtnCampaignOnClick()
	{
		// Each menu button spawns its screen from a prefab under Resources/Prefabs, plays a click
		// sound and logs a Firebase event named after the button.
		Instantiate(Resources.Load("Prefabs/" + "CanvasSelectLv") as GameObject);
		SoundController.Ins.PlaySound(SoundController.Ins.uiclicksence);
		FirebaseAnalytics.LogEvent("BtnCampaignOnClick", "BtnCampaignOnClick", 0.1f);
	}

	public void BtnBossOnClick()
	{
		SoundController.Ins.PlaySound(SoundController.Ins.uiclicksence);
		FirebaseAnalytics.LogEvent("BtnBossOnClick", "BtnBossOnClick", 0.1f);
	}

	public void BtnTournamentOnClick()
	{
		SoundController.Ins.PlaySound(SoundController.Ins.uiclicksence);
		FirebaseAnalytics.LogEvent("BtnTournamentOnClick", "BtnTournamentOnClick", 0.1f);
	}

	public void BtnHeroOnClick()
	{
		// The hero and weapon screens also hide the middle and bottom home groups while they are
		// open.
		Instantiate(Resources.Load("Prefabs/" + "CanvasHero") as GameObject);
		GroupMid.SetActive(false);
		GroupBot.SetActive(false);
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		FirebaseAnalytics.LogEvent("BtnHeroOnClick", "BtnHeroOnClick", 0.1f);
	}

	public void BtnProcessingOnClick()
	{
		Instantiate(Resources.Load("Prefabs/" + "CanvasProcessing") as GameObject);
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		FirebaseAnalytics.LogEvent("BtnProcessingOnClick", "BtnProcessingOnClick", 0.1f);
	}

	public void BtnWeaponOnClick()
	{
		Instantiate(Resources.Load("Prefabs/" + "CanvasWeapon") as GameObject);
		GroupMid.SetActive(false);
		GroupBot.SetActive(false);
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		FirebaseAnalytics.LogEvent("BtnWeaponOnClick", "BtnWeaponOnClick", 0.1f);
	}

	public void BtnShopOnClick()
	{
		Instantiate(Resources.Load("Prefabs/" + "CanvasShop") as GameObject);
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		FirebaseAnalytics.LogEvent("BtnShopOnClick", "BtnShopOnClick", 0.1f);
	}

	public void BtnInappOnClick()
	{
		Instantiate(Resources.Load("Prefabs/" + "CanvasIAP")as GameObject);
	}

	public void BtnSettingOnClick()
	{
		Instantiate(Resources.Load("Prefabs/" + "CanvasSetting") as GameObject);
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		FirebaseAnalytics.LogEvent("BtnSettingOnClick", "BtnSettingOnClick", 0.1f);
	}

	public void BtnAcmOnClick()
	{
		Instantiate(Resources.Load("Prefabs/" + "CanvasAchievement") as GameObject);
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		FirebaseAnalytics.LogEvent("BtnAchievementOnClick", "BtnAchievementOnClick", 0.1f);
	}

	public void BtnDailyQuestOnClick()
	{
		Instantiate(Resources.Load("Prefabs/" + "CanvasDailyQuest") as GameObject);
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		FirebaseAnalytics.LogEvent("BtnDailyQuestOnClick", "BtnDailyQuestOnClick", 0.1f);
	}

	public void BtnLeaderBoardOnClick()
	{
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		LeaderBoard.Ins.OnShowLeaderBoard();
		FirebaseAnalytics.LogEvent("BtnLeaderBoardOnClick", "BtnLeaderBoardOnClick", 0.1f);
	}

	public void BtnAddCoinGemOnClick()
	{
		// Opens the same shop as the shop button and logs the same event name, so both show up as
		// one count in analytics.
		Instantiate(Resources.Load("Prefabs/" + "CanvasShop") as GameObject);
		SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
		FirebaseAnalytics.LogEvent("BtnShopOnClick", "BtnShopOnClick", 0.1f);
	}

	public void BtnRateClick()
	{
		// Opens the store listing for this app, built from Application.identifier.
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
		FirebaseAnalytics.LogEvent("BtnRateClick", "BtnRateClick", 0.1f);
	}
}
