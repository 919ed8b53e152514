/*
 * Fills the disaster detail popup each time it opens: the title key, effect percentage and
 * remaining turns come from GameManager, plus the affected stat rows named in the disasterText
 * JSON asset.
 */
using System;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class DisasterModal : MonoBehaviour
{

    [SerializeField] GameManager gameManager;

    [SerializeField] Text Title;
    [SerializeField] Text effectScale;
    [SerializeField] Text Turn;
    [SerializeField] GameObject[] statList;
    JSONNode disasterText;

    void Awake() 
    {
        TextAsset text = (TextAsset)Resources.Load("disasterText");
        disasterText =  JSON.Parse(text.text);
    }

    void OnEnable()
    {
        // Rows from a previous disaster are hidden before the current list turns its own rows on.
        disableList();
        showDisaster();
    }

    void disableList()
    {
        for(int i=0;i<statList.Length;i++)
        {
            statList[i].SetActive(false);
        }
    }

    void showDisaster()
    {
        int disasterNum = gameManager.checkDisaster()-1;
        Title.text = I2.Loc.ScriptLocalization.Get(disasterText["title"][disasterNum]);
        // effectScale is a fraction, so 0.35 shows as "< 35% >".
        effectScale.text = "< " + (gameManager.effectScale * 100f).ToString("#0") + "% >";
        Turn.text = gameManager.disasterTurn + " " + I2.Loc.ScriptLocalization.Get("Disaster/Turn");
        for(int i=0;i< disasterText["list"][disasterNum].Count;i++)
        {
            // Each list name must exist in minus, whose order indexes statList.
            int listNum = (int)Enum.Parse(typeof(minus), disasterText["list"][disasterNum][i]);
            statList[listNum].SetActive(true);
        }
    }

    enum minus//disasterText.json 기반
    {
        POPULATION, //인구
        MONEY, //자금
        FOOD, //식량
        FARMING, //농업
        INDUSTRY, //공업
        ENVIRONMENT, //환경
        ARMY, //모병
        SAFETY, //안전
        ALL, //모든 자원
        POLLUTION//오염
    };
}
