/*
 * Downloads one sheet of a spreadsheet as CSV text when the object starts, prints the whole text,
 * then logs it row by row without parsing or storing anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetDataGoogleSheet : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(LoadData("YOUR_SPREADSHEET_KEY", "YOUR_SHEET_GID"));
    }

    IEnumerator LoadData(string id, string gridId)
    {
        string url = string.Format("https://docs.google.com/spreadsheet/ccc?key={0}&usp=sharing&output=csv&id=KEY&gid={1}",id, gridId);
        WWW data = new WWW(url);
        yield return data;
        string resultLevel = data.text;
        print(data.text);
        // The string is split on the single newline character, so a trailing newline gives an
        // empty last row.
        string[] rowData = resultLevel.Split("\n"[0]);
        for (int i = 0; i < rowData.Length; i++)
        {
            Debug.Log(rowData[i]);
        }
        data.Dispose();
    }
}
