/*
 * ChangeBg shows only the background whose index is the saved "Stage" minus one.
 */
using System.Collections.Generic;
using UnityEngine;

public class BGController : MonoBehaviour
{
    public static BGController Instance;
    /// <summary>
    /// One background per stage, stage 1 first.
    /// </summary>
    public List<GameObject> LstBg;
    public List<GameObject> Check;
    public GameObject CheckBoss;

    private void Awake()
    {
        Instance = this;
    }

    public void ChangeBg()
    {
        int stage = PlayerPrefs.GetInt("Stage", 1);
        for (int i = 0; i < LstBg.Count; i++)
        {
            // With Stage 1 only LstBg[0] is shown; a stage larger than the list's count hides
            // every background.
            LstBg[i].SetActive(i == stage - 1);
        }
    }
}
