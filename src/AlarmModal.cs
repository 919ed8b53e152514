/*
 * Runs the warning popup for an incoming disaster. On enable it fills in the disaster's picture,
 * name, turn count and affected stats, reading the stats from the disasterText JSON asset. The
 * player can then spend shields to lower the effect percentage, ignore the hit, or buy full
 * defense with an ad or jewels. effectScaleNum holds the percentage being edited and
 * usingShieldCount the shields committed. Neither value reaches GameManager until useShield or
 * finishAds runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class AlarmModal : MonoBehaviour
{
    [SerializeField] GameManager status;
    [SerializeField] DisasterContrler disContrler;
    [SerializeField] AudioManager audioManager;
    [SerializeField] SaveManager save;

    [SerializeField] GameObject shieldModal;

    [SerializeField] Button useShieldButton;
    [SerializeField] Button okButton;

    [SerializeField] Image disasterImage;

    [SerializeField] Text warningText;
    [SerializeField] Text effectScaleText;
    [SerializeField] Text shieldPointText;
    [SerializeField] Text disasterTurnNum;
    [SerializeField] Text usingShieldCountText;

    int usingShieldCount=0;

    [SerializeField] Sprite[] disasterSprites;

    [SerializeField] Button adsButton;
    [SerializeField] Text adsText;

    [SerializeField] Button IncreaseArrow;
    [SerializeField] Button DecreaseArrow;
    [SerializeField] Button Increase10Arrow;
    [SerializeField] Button Decrease10Arrow;

    [SerializeField] GameObject[] statList;
    JSONNode disasterText;

    float effectScaleNum;

    void Awake()
    {
        TextAsset text = (TextAsset)Resources.Load("disasterText");
        disasterText = JSON.Parse(text.text);
        // Arrow listeners are added once here rather than in OnEnable, so reopening the modal does
        // not stack duplicate handlers.
        setArrowButton();
    }

    void setArrowButton()
    {
        IncreaseArrow.onClick.AddListener(playSound);
        IncreaseArrow.onClick.AddListener(pressedIncrease);
        DecreaseArrow.onClick.AddListener(playSound);
        DecreaseArrow.onClick.AddListener(pressedDecrease);
        Increase10Arrow.onClick.AddListener(playSound);
        Increase10Arrow.onClick.AddListener(pressed10Increase);
        Decrease10Arrow.onClick.AddListener(playSound);
        Decrease10Arrow.onClick.AddListener(pressed10Decrease);
    }

    void OnEnable()
    {
        // checkDisaster must run before setDefaultShield, because setDefaultShield's checkArrow
        // reads the effectScaleNum loaded here.
        checkDisaster();
        showDisasterDecrease();
        setDefaultShield();
        checkAds();
        StartCoroutine(waitButton());
    }

    void pressedIncrease()
    {
        // Each shield lowers the percentage by getShieldReduce; checkArrow disables this button
        // once shields run out or the percentage reaches zero.
        usingShieldCount++;
        effectScaleNum -= getShieldReduce();
        showEffectScale();
        checkArrow();
    }

    void pressedDecrease()
    {
        usingShieldCount--;
        effectScaleNum += getShieldReduce();
        showEffectScale();
        checkArrow();
    }

    void pressed10Increase()
    {
        // Applies up to ten shields, stopping early when every owned shield is committed or the
        // percentage hits exactly zero. For example, a non-beginner at 30% with 20 shields stops
        // after six steps at 0%.
        for (int i = 0; i < 10; i++)
        {


            usingShieldCount++;
            effectScaleNum -= getShieldReduce();
            if (usingShieldCount == status.ability.shield || effectScaleNum == 0)
            {
                break;
            }
        }
        showEffectScale();
        checkArrow();
    }

    void pressed10Decrease()
    {
        for (int i = 0; i < 10; i++)
        {


            usingShieldCount--;
            effectScaleNum += getShieldReduce();
            if (usingShieldCount == 0)
            {
                break;
            }
        }
        showEffectScale();
        checkArrow();
    }

    float getShieldReduce()
    {
        return status.checkBeginner() ? 10f : 5f;
    }

    void showEffectScale()
    {
        usingShieldCountText.text = usingShieldCount.ToString();
        effectScaleNum = Mathf.Round(effectScaleNum);
        effectScaleText.text = effectScaleNum.ToString("#0") + "%";
    }

    void setDefaultShield()
    {
        shieldPointText.text = status.ability.shield.ToString("#0");
        usingShieldCount = 0;
        usingShieldCountText.text = usingShieldCount.ToString();
        checkArrow();
    }

    void checkArrow() // 화살표 이용 여부 검사
    {
        bool canDecrease = usingShieldCount > 0;
        // Increase stays enabled only while unspent shields remain and some effect is left to
        // reduce.
        bool canIncrease = usingShieldCount < status.ability.shield && effectScaleNum > 0;
        DecreaseArrow.interactable = canDecrease;
        Decrease10Arrow.interactable = canDecrease;
        IncreaseArrow.interactable = canIncrease;
        Increase10Arrow.interactable = canIncrease;
    }

    IEnumerator waitButton()
    {
        // Clearing first stops each reopening from adding another copy of every handler, and the
        // wait leaves these buttons inert for the first second after the modal opens.
        useShieldButton.onClick.RemoveAllListeners();
        okButton.onClick.RemoveAllListeners();
        adsButton.onClick.RemoveAllListeners();
        yield return new WaitForSeconds(1f);
        useShieldButton.onClick.AddListener(useShield);
        useShieldButton.onClick.AddListener(playSound);
        okButton.onClick.AddListener(ignore);
        okButton.onClick.AddListener(playSound);
        adsButton.onClick.AddListener(showAds);
        adsButton.onClick.AddListener(playSound);
    }
    void playSound()
    {
        audioManager.playSound("start_button");
    }

    void useShield()
    {
        disasterCase();
        disContrler.updateShield();
        gameObject.SetActive(false);
    }

    void disasterCase()
    {
        // With no disaster status set, shields are neither spent nor applied.
        if (status.currentStatus == GameManager.calamity.NORMAL) return;
        status.ability.shield -= usingShieldCount;
        status.effectScale = effectScaleNum / 100;
        if (effectScaleNum == 0)// 쉴드가 모자라서 데미지 완전 방어 실패시
        {
            // Reaching 0% switches to defense status and opens the shield modal in place of the
            // disaster.
            status.currentStatus = GameManager.calamity.DEFENSE;
            status.disasterTurn = status.checkUnlimited() ? 10 : 30; // 무한모드는 방어 10턴
            shieldModal.SetActive(true);
        }
        else // 쉴드가 충분하면
        {
            disContrler.showDisaster(); // 해당 재해 출력
        }
    }

    void ignore() // 공격을 무시할 경우 (사용자가 확인을 누른 경우)
    {
        gameObject.SetActive(false); // 따로 자원 감소 없음
        disContrler.showDisaster(); // 무시했으니 해당 재해 출력
    }

    void checkDisaster()
    {
        // The status's integer value minus one indexes both the sprite array and getDisasterText,
        // so the first disaster value maps to sprite 0 and the flood key.
        int num = (int)status.currentStatus - 1;
        disasterImage.sprite = disasterSprites[num];
        disasterImage.SetNativeSize();
        warningText.text = string.Format(I2.Loc.ScriptLocalization.Get("Disaster/isComing"), I2.Loc.ScriptLocalization.Get(getDisasterText(num)));
        // GameManager keeps the scale as a fraction, while the modal edits it as a percentage, so
        // 0.6 becomes 60.
        effectScaleNum = status.effectScale * 100;
        disasterTurnNum.text = status.disasterTurn.ToString();
        showEffectScale();
    }

    string getDisasterText(int disaster)
    {
        switch (disaster)
        {
            case 0: return "Disaster/Flood";
            case 1: return "Disaster/HeavySnow";
            case 2: return "Disaster/Drought";
            case 3: return "Disaster/Earthquake";
            case 4: return "Disaster/Epidemic";
            case 5: return "Disaster/War";
            default: return "오류가";
        }
    }

    void checkAds()
    {
        // While useAds is false, the button offers a rewarded ad and is enabled only when a
        // provider is ready. After that it costs defensedCount times 50 jewels, e.g. 100 after two
        // defenses, and is enabled only if the player has that many.
        if (!status.useAds)
        {
            adsText.text = I2.Loc.ScriptLocalization.Get("Disaster/Ads");
            adsButton.interactable = AdsContrler.Instance.isAble;
        }
        else
        {
            int num = status.defensedCount * 50;
            adsText.text = string.Format(I2.Loc.ScriptLocalization.Get("Disaster/useJewel"), num);
            adsButton.interactable = (save.jewel >= num);
        }
    }

    void showAds()
    {
        if (!status.useAds)
        {
            // AdsContrler keeps this object and sends it finishAds from its own finishAds.
            AdsContrler.Instance.showAds(gameObject);
        }
        else
        {
            finishAds();
        }

    }

    void finishAds()
    {
        // Charges the same price checkAds displayed, skipping the charge while defensedCount is
        // zero, then raises the count so the next purchase costs 50 more.
        status.useAds = true;
        if (status.defensedCount > 0)
        {
            save.jewel -= status.defensedCount * 50;
        }
        status.defensedCount++;
        status.disasterTurn = status.checkUnlimited() ? 10 : 30; // 무한모드면 10턴 아니라면 30턴

        status.currentStatus = GameManager.calamity.DEFENSE;
        shieldModal.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Names must match the strings in the JSON list entries, and their order is the index into
    /// statList.
    /// </summary>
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

    void showDisasterDecrease()
    {
        for (int i = 0; i < statList.Length; i++)
        {
            statList[i].SetActive(false);
        }
        // Each name in the disaster's JSON list is parsed into minus and turns on the matching
        // statList row; a name not in minus makes Enum.Parse throw.
        int listNum = status.checkDisaster()-1;
        for (int i = 0; i < disasterText["list"][listNum].Count; i++)
        {
            int num = (int)Enum.Parse(typeof(minus), disasterText["list"][listNum][i]);
            statList[num].SetActive(true);
        }
    }
}
