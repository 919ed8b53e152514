/*
 * Picks and shows an ending each time the object is enabled, reading the run's turn count,
 * resources and abilities. Beginner, unlimited and normal runs are graded separately. The chosen
 * ending is marked cleared, achievements are reported and a sound plays. It then rolls tips from
 * the turns survived and resets the saved game, which sets the turn to zero. Each press of the
 * reset button shows the next tip, and after the last one the same button restarts at the start
 * layout. A finished ad adds jewels and three more tips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndingContrler : MonoBehaviour
{
    [SerializeField]
    private GameManager status;
    [SerializeField]
    private SaveManager save;
    [SerializeField]
    private LayoutManager layoutManager;
    [SerializeField]
    private AudioManager audioManager;
    [SerializeField]
    private TipManager tipManager;
    [SerializeField]
    private MainContrler mainContrler;
    [SerializeField]
    private GameObject condition;
    [SerializeField]
    private EndingManager endingManager;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text information;
    [SerializeField]
    private Button resetButton;
    [SerializeField]
    private Image[] tipImages;
    [SerializeField]
    private Text tipNumber;
    [SerializeField]
    private Text tipTitle;
    [SerializeField]
    private Text tipInfo;
    [SerializeField]
    private Text tipStat;
    [SerializeField]
    private GameObject tipJewel;
    [SerializeField]
    private GameObject unlimitedMode;
    [SerializeField]
    private Text maxScoreText;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text moveSpace;
    [SerializeField]
    private Button leaderBoardButton;
    [SerializeField]
    private GameObject reviewModal;
    [SerializeField]
    private Button adsButton;

    /// <summary>
    /// Instance of the ending's animated tile, removed when the first tip is shown.
    /// </summary>
    private Object endingTile;
    /// <summary>
    /// Index into tipList of the next tip to show; set back to zero on every enable.
    /// </summary>
    private int count;
    private List<int> tipList;
    /// <summary>
    /// Indexed by (int)ach, so the order must match the ach enum: turn1000 maps to index 9 and
    /// turn2000 to index 10.
    /// </summary>
    private string[] ACHIEVEMENT = {
        "first_dead", "food", "population", "pollution",
        "survival", "survivalist", "industry", "cctv",
        "good", "1000turn", "2000turn" };

    public enum ach { first_dead, food, population, pollution, survival, survivalist, industry, cctv, good, turn1000, turn2000 }

    /// <summary>
    /// Opens the store page only on Android or iPhone and grants 200 jewels on every platform.
    /// Closing through closeReivew also sets isReview, which stops the modal from opening at later
    /// beginner wins.
    /// </summary>
    public void review()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.kingdom");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/app/id0000000000");
        }
        save.jewel += 200;
        closeReivew();
    }

    public void closeReivew()
    {
        reviewModal.SetActive(false);
        save.isReview = true;
    }

    void OnEnable()
    {
        count = 0;

        // Cleared before showTip is added, so a button that the previous ending switched to
        // restart goes back to showing tips.
        resetButton.onClick.RemoveAllListeners();
        resetButton.onClick.AddListener(showTip);

        checkEndingType();

        // settingTips reads status.turn, so it must run before settingReset sets it to zero.
        // checkEndingType above also needs the unreset turn.
        settingTips();
        settingReset();
        setAdsButton();

        tipJewel.SetActive(false);
    }

    /// <summary>
    /// Returns the panel to its pre-tip state so the next ending opens on its information text
    /// instead of a tip.
    /// </summary>
    void OnDisable()
    {
        information.gameObject.SetActive(true);
        tipTitle.transform.parent.gameObject.SetActive(false);
        tipNumber.gameObject.SetActive(false);

        for (int i = 0; i < tipImages.Length; i++)
        {
            tipImages[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Beginner runs are losses under 500 turns and normal runs under 650; unlimited runs are
    /// scored instead of graded.
    /// </summary>
    private void checkEndingType()
    {
        if (status.checkBeginner())
        {
            if (status.turn < 500)
            {
                setEnding((int)EndingManager.endingType.BBAD);
                audioManager.playSound("ending_lose");
                // Replaces the BBAD title that setEnding set with one naming the resource that
                // went negative.
                title.text = getUnlimitEndTitle();
            } else
            {
                setEnding((int)EndingManager.endingType.BGOOD);
                audioManager.playSound("ending_win");
                save.isUnlimited = true;
                if(!save.isReview)
                {
                    reviewModal.SetActive(true);
                }
            }
        }
        else if (status.checkUnlimited())
        {
            unlimitedEnding();
        }
        else if (status.turn < 650)
        {
            // Food is checked before population, so a run where both are at or below zero counts
            // as BAD1; any other short run is put down to pollution.
            if (isBad1())
            {
                setEnding((int)EndingManager.endingType.BAD1);
                achievement(ach.food);
            }
            else if (isBad2())
            {
                setEnding((int)EndingManager.endingType.BAD2);
                achievement(ach.population);
            }
            else
            {
                setEnding((int)EndingManager.endingType.BAD3);
                achievement(ach.pollution);
            }
            achievement(ach.first_dead);
            audioManager.playSound("ending_lose");
        }
        else
        {
            // The checks run in order and the first match wins. For example, farming 400,
            // technique 400 and safety 200 fail isGood and isNormal1, then pass isNormal2, giving
            // NORMAL2.
            if(isGood())
            {
                setEnding((int)EndingManager.endingType.GOOD);
                achievement(ach.good);
            }
            else if (isNormal1())
            {
                setEnding((int)EndingManager.endingType.NORMAL1);
                achievement(ach.cctv);
            }
            else if (isNormal2())
            {
                setEnding((int)EndingManager.endingType.NORMAL2);
                achievement(ach.industry);
            }
            else
            {
                setEnding((int)EndingManager.endingType.NORMAL3);
                achievement(ach.survival);
                achievement(ach.survivalist);
            }
            audioManager.playSound("ending_win");
        }
    }

    private void unlimitedEnding()
    {
        // Not exclusive: a run of 2000 or more turns reports both turn achievements.
        if (status.turn >= 1000)
        {
            achievement(ach.turn1000);
        }
        if (status.turn >= 2000)
        {
            achievement(ach.turn2000);
        }

        audioManager.playSound("ending_win");
        // Sums the turn, the run's highs of population and food, and five abilities (cityLevel and
        // shield are left out of the sum), then scales by cityLevel and planet moves. Example: a
        // sum of 1250 with cityLevel 200 and movePlanet 2 gives 1250 * 1.3 * 1.4 = 2275.
        float score = (status.turn + status.max.population + status.max.food + status.ability.farming
                             + status.ability.technique + status.ability.environment + status.ability.safety + status.ability.protection) * (1 + status.ability.cityLevel * 0.0015f) * (1 + (status.movePlanet * 0.2f));

        title.text = getUnlimitEndTitle();
        moveSpace.text = status.movePlanet.ToString();
        scoreText.text = score.ToString("#0");
        // The maxScore setter keeps only a higher score, so the compare below passes only for a
        // new best (or a tie), and only that gets submitted.
        save.maxScore = score;
        maxScoreText.text = save.maxScore.ToString("#0");
        unlimitedMode.SetActive(true);

        // Debug builds never submit to the leaderboard.
        if (!Debug.isDebugBuild && score >= save.maxScore)
        {
            SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.SubmitScore("HighScore", (long)score);
        }
    }

    /// <summary>
    /// Negative food gives the BAD1 title, otherwise negative population gives BAD2, otherwise
    /// BAD3. A value of exactly zero is not negative here, unlike in isBad1 and isBad2.
    /// </summary>
    private string getUnlimitEndTitle()
    {
        if (status.current.food < 0)
        {
            return endingManager.getTitle((int)EndingManager.endingType.BAD1);
        }
        else if (status.current.population < 0)
        {
            return endingManager.getTitle((int)EndingManager.endingType.BAD2);
        }
        else
        {
            return endingManager.getTitle((int)EndingManager.endingType.BAD3);
        }
    }

    /// <summary>
    /// Saves the ending as cleared before showing it. The tile is created under this object with
    /// the prefab's local placement.
    /// </summary>
    private void setEnding(int end)
    {
        endingManager.setClearEnding(end);
        title.text = endingManager.getTitle(end);
        information.text = endingManager.getInformation(end);
        endingTile = Instantiate(endingManager.getAnimatedTile(end), transform, false);
    }

    /// <summary>
    /// True when food is zero or below.
    /// </summary>
    private bool isBad1()
    {
        if (status.current.food > 0) return false;
        return true;
    }

    /// <summary>
    /// True when population is zero or below.
    /// </summary>
    private bool isBad2()
    {
        if (status.current.population > 0) return false;
        return true;
    }

    private bool isNormal1()
    {
        if (status.ability.protection < 250) return false;
        if (status.ability.safety < 250) return false;

        return true;
    }

    private bool isNormal2()
    {
        if (status.ability.farming < 350) return false;
        if (status.ability.technique < 350) return false;

        return true;
    }

    /// <summary>
    /// True only when all five abilities are at least 280.
    /// </summary>
    private bool isGood()
    {
        if (status.ability.farming < 280) return false;
        if (status.ability.technique < 280) return false;
        if (status.ability.safety < 280) return false;
        if (status.ability.environment < 280) return false;
        if (status.ability.protection < 280) return false;

        return true;
    }

    /// <summary>
    /// Shows tipList[count] with its title, text, stat bonus and a 1-based number. The image is
    /// chosen by tip id modulo 4, so tipImages needs at least four entries. Example: tip id 13
    /// shows as NO.14 with image 1.
    /// </summary>
    private void showTip()
    {
        // A destroyed or unset Unity object tests false, so the tile is destroyed only on the
        // first tip.
        if (endingTile)
        {
            Destroy(endingTile);
        }
        for (int i = 0; i < tipImages.Length; i++)
        {
            tipImages[i].gameObject.SetActive(false);
        }
        information.gameObject.SetActive(false);
        unlimitedMode.SetActive(false);

        title.text = I2.Loc.ScriptLocalization.Get("getTip");
        tipTitle.transform.parent.gameObject.SetActive(true);
        tipTitle.text = tipManager.getTitle(tipList[count]);
        tipInfo.text = tipManager.getInformation(tipList[count]);
        tipStat.text = string.Format("{0}+{1}", tipManager.getStatName(tipList[count]), tipManager.getStatNum(tipList[count]));
        // Turned off and then on so that its OnEnable runs again for every tip.
        tipNumber.gameObject.SetActive(false);
        tipNumber.gameObject.SetActive(true);
        tipNumber.text = string.Format("NO.{0}", tipList[count] + 1);
        tipImages[tipList[count] % 4].gameObject.SetActive(true);

        // The post-increment compares the index just shown, so the button switches to restart
        // right after the last tip appears. Tips appended by finishAds after this point are not
        // shown.
        if (count++ == tipList.Count - 1)
        {
            resetButton.onClick.RemoveListener(showTip);
            resetButton.onClick.AddListener(restart);
        }
        audioManager.playSound("get_tip");
    }

    private void settingTips()
    {
        // Integer division gives one tip plus one per full 100 turns: 650 turns gives 1 + 6 = 7
        // tips.
        int tipCount = 1 + status.turn / 100;

        tipList = new List<int>();

        for (int i = 0; i < tipCount; i++)
        {
            // The int overload excludes 24, so ids run from 0 to 23, and the same id can be drawn
            // more than once.
            tipList.Add(Random.Range(0, 24));
            tipManager.setStatNum(tipList[i]);
        }
    }

    private void settingReset()
    {
        // Runs once when the ending opens and again on restart.
        status.GetComponent<SaveManager>().gameReset();
        status.turn = 0;
        mainContrler.resetLevelButton();
    }

    /// <summary>
    /// Reachable only through the reset button after the last tip has been shown.
    /// </summary>
    private void restart()
    {
        settingReset();
        layoutManager.changeLayout(LayoutManager.layoutList.START);
        condition.SetActive(false);
    }

    /// <summary>
    /// Start runs once, so re-enabling the ending does not add this listener again.
    /// </summary>
    private void Start()
    {
        leaderBoardButton.onClick.AddListener(showLeaderboard);
    }

    private void showLeaderboard()
    {
        SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
    }

    /// <summary>
    /// Food, population and survivalist are progress achievements; every other value is unlocked
    /// outright.
    /// </summary>
    private void achievement(ach pos)
    {
        switch (pos)
        {
            case ach.food:
            case ach.population:
            case ach.survivalist:
                incrementAchievement(pos);
                break;
            default:
                SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(ACHIEVEMENT[(int)pos]);
                break;
        }
    }

    private void incrementAchievement(ach pos)
    {
        // Progress is a percentage. It grows by 20, or by 10 for survivalist, and nothing is sent
        // once it would pass 100. Example: 80 becomes 100 and is sent, while 90 would become 110
        // and is skipped.
        float progress = SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.GetAchievementProgress(ACHIEVEMENT[(int)pos]);

        progress += pos == ach.survivalist ? 10 : 20;

        if (progress > 100) return;

        // Nothing is sent on platforms other than iPhone and Android.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                GameCenterManager.SubmitAchievement(progress, ACHIEVEMENT[(int)pos]);
                break;
            case RuntimePlatform.Android:
                GPAchievement achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement(ACHIEVEMENT[(int)pos]);
                if(achievement != null)
                {
                    if (achievement.Type == GPAchievementType.TYPE_INCREMENTAL)
                    {
                        // Converts the new total percentage to steps, rounding up. Example: 5
                        // total steps at 40 percent gives ceil(2.0) = 2.
                        int nsteps = Mathf.CeilToInt(achievement.TotalSteps / 100f * progress);
                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.IncrementAchievementById(ACHIEVEMENT[(int)pos], nsteps);
                    }
                    else
                    {
                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(ACHIEVEMENT[(int)pos]);
                    }
                }
                break;
        }
    }

    private void setAdsButton()
    {
        // Interactable only while the ads controller reports isAble.
        adsButton.interactable = SA.Common.Pattern.Singleton<AdsContrler>.Instance.isAble;
        // Removed before it is added, so one listener stays however often the ending opens.
        adsButton.onClick.RemoveListener(showAds);
        adsButton.onClick.AddListener(showAds);
    }

    private void showAds()
    {
        SA.Common.Pattern.Singleton<AdsContrler>.Instance.showAds(gameObject);
    }

    /// <summary>
    /// Locks the ad button for the rest of this ending and grants 3 jewels per extra tip, 9 in all.
    /// It then appends three more tip ids from 0 to 23.
    /// </summary>
    private void finishAds()
    {
        adsButton.interactable = false;
        adsButton.onClick.RemoveAllListeners();

        int tipCount = 3;
        tipJewel.SetActive(true);
        save.jewel += 3 * tipCount;
        for (int i = 0; i < tipCount; i++)
        {
            tipList.Add(Random.Range(0, 24));
            tipManager.setStatNum(tipList[tipList.Count - 1]);
        }
    }
}
