/*
 * Drives a debug panel for choosing the guns in two slots and for changing gun and player levels
 * directly. OnEnable puts the sprites on the gun buttons and loads the saved gun id for each slot
 * from PlayerPrefs; -1 marks an empty second slot. It then refreshes the slot display and selects
 * slot 0. SelectSlot decides which slot SelectGun writes to. SetInfoSlot reads each slot's level
 * from DataController into LvGun1/LvGun2, and the level buttons change those values, write them
 * back and save.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HackCs : MonoBehaviour
{
    public List<Sprite> LstGun;
    public Image ImgGun1; 
    public Image ImgGun2; 
    public Text TxtLvGun1;
    public Text TxtLvGun2;
    public List<GameObject> LstBtn;
    public Button BtnGun1;
    public Button BtnGun2;
    public int IdGun1;
    public int IdGun2;
    public int LvGun1;
    public int LvGun2;

    public int IdSlot;

    public GameObject Stroke;
    public Text TxtLvPlayer;

    #region Slot

    private void OnEnable()
    {
        for (int i = 0; i < LstBtn.Count; i++)
        {
            // Button i shows LstGun[i], so LstGun needs at least as many sprites as LstBtn has
            // buttons.
            LstBtn[i].transform.GetChild(0).GetComponentInChildren<Image>().sprite = LstGun[i];
            LstBtn[i].transform.GetChild(0).GetComponentInChildren<Image>().SetNativeSize();
        }

        IdGun1 = PlayerPrefs.GetInt("IdGun0", 0);
        IdGun2 = PlayerPrefs.GetInt("IdGun1", -1);
        SetInfoSlot();
        SelectSlot(0);
        

        TxtLvPlayer.text = DataController.Ins.LstPlayersPP[PlayerCrl.Ins.IdPlayer].Level.ToString();
    }
    public void SelectSlot(int id)
    {
        // Any id other than 0 selects the second slot.
        if (id == 0)
        {
            Stroke.transform.position = BtnGun1.transform.position;
            IdSlot = 0;

        }
        else
        {
            Stroke.transform.position = BtnGun2.transform.position;
            IdSlot = 1;

        }
    }
    public void SelectGun(GameObject obj)
    {
        for (int i = 0; i < LstBtn.Count; i++)
        {
            // The clicked button's index in LstBtn becomes the gun id; an object that is not in
            // the list changes nothing.
            if (LstBtn[i] == obj)
            {
                if (IdSlot == 0)
                {
                    IdGun1 = i;
                    SetInfoSlot();
                }
                else
                {
                    IdGun2 = i;
                    SetInfoSlot();
                }
            }
        }
    }

    public void SetInfoSlot()
    {
        // A slot holding -1 is skipped, so its image and label keep whatever they showed before.
        if (IdGun1 != -1)
        {
            ImgGun1.sprite = LstGun[IdGun1];
            ImgGun1.SetNativeSize();
            LvGun1 = DataController.Ins.LstGunsPP[IdGun1].Level;
            TxtLvGun1.text = LvGun1.ToString();
        }

        if (IdGun2 != -1)
        {
            ImgGun2.sprite = LstGun[IdGun2];
            ImgGun2.SetNativeSize();
            LvGun2 = DataController.Ins.LstGunsPP[IdGun2].Level;
            TxtLvGun2.text = LvGun2.ToString();
        }
    }

    public void BtnUpLvSlot1()
    {
        // The level stays between 1 and 10; at the limit, the unchanged value is still written
        // back and saved.
        if (LvGun1 < 10)
        {
            LvGun1 ++;
        }
        // LvGun1 holds the value from the last SetInfoSlot call, so the level shown on screen is
        // the one that gets changed.
        DataController.Ins.LstGunsPP[IdGun1].Level = LvGun1;
        DataController.Ins.SaveDataGuns();
        SetInfoSlot();
    }
    public void BtnBtnDownLvSlot1()
    {
        if (LvGun1 > 1)
        {
            LvGun1--;
        }
        DataController.Ins.LstGunsPP[IdGun1].Level = LvGun1;
        DataController.Ins.SaveDataGuns();
        SetInfoSlot();
    }
    
    public void BtnUpLvSlot2()
    {
        // An empty slot returns early, before -1 could be used as a list index.
        if (IdGun2 == -1)
        {
            return;
        }
        if (LvGun2 < 10)
        {
            LvGun2 ++;
        }
        DataController.Ins.LstGunsPP[IdGun2].Level = LvGun2;
        DataController.Ins.SaveDataGuns();
        SetInfoSlot();
    }
    public void BtnBtnDownLvSlot2()
    {
        if (IdGun2 == -1)
        {
            return;
        }
        if (LvGun2 > 1)
        {
            LvGun2--;
        }
        DataController.Ins.LstGunsPP[IdGun2].Level = LvGun2;
        DataController.Ins.SaveDataGuns();
        SetInfoSlot();
    }
    
    
    
    
    #endregion
    
    
    public void Exit()
    {
        gameObject.SetActive(false);
    }

    public void BtnUpLvPlayer()
    {
        // The player level changes by one with no range check, and the label shows the new value.
        DataController.Ins.LstPlayersPP[PlayerCrl.Ins.IdPlayer].Level ++;
        TxtLvPlayer.text = DataController.Ins.LstPlayersPP[PlayerCrl.Ins.IdPlayer].Level.ToString();
    }
    
    public void BtnBtnDownLvPlayer()
    {
        DataController.Ins.LstPlayersPP[PlayerCrl.Ins.IdPlayer].Level --;
        TxtLvPlayer.text = DataController.Ins.LstPlayersPP[PlayerCrl.Ins.IdPlayer].Level.ToString();
    }
    
}
