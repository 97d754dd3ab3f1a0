/*
 * Draws one hero entry. LoadInfoPlayer sets the id and picture from HeroController's list and
 * tints a locked hero with ColorPlayerLock. A click plays the UI sound and asks HeroController to
 * show that hero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemHeroCs : MonoBehaviour
{
    public Image ImgItem;
    public Image ImgPlayer;
    public int IdHero;

    public void LoadInfoPlayer(int id)
    {
        IdHero = id;
        ImgPlayer.sprite = HeroController.Ins.LstSpritePlayer[id];
        if (DataController.Ins.LstPlayersPP[id].Unlock)
        {
            ImgPlayer.color = Color.white;
        }
        else
        {
            ImgPlayer.color = HeroController.Ins.ColorPlayerLock;
        }
    }

    public void BtnItemClick()
    {
        SoundController.Ins.PlaySound(SoundController.Ins.uiclickui);
        HeroController.Ins.ShowInfoPlayer(IdHero);
    }
}
