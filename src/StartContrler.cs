/*
 * Drives the title screen. It wires the menu buttons, chooses between continuing a saved game and
 * picking a new mode, and plays a rocket launch before switching layout. Start wires listeners
 * once. OnEnable runs on every show: it restarts the music, resets the launch animation, labels
 * the start button from save.loading(), which also loads the save, and unlocks modes. New games go
 * through the mode modal and newGameStart; continued games go straight to SpaceMove. SpaceMove
 * detaches the menu listeners during the two-second launch and reattaches them afterwards.
 */
using I2.Loc;
using SA.Common.Pattern;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StartContrler : MonoBehaviour {
    public Button start;
    public Button tips;
    public Button gallery;
    public Button ranking;

    [SerializeField] private GameManager gameManager;
    [SerializeField] private QuestContrler questContrler;
    [SerializeField] private LayoutManager layoutManager;
    [SerializeField] private AudioManager audioManager;
    [SerializeField] private SaveManager save;

    [SerializeField] private GameObject tipModal;
    [SerializeField] private GameObject galleryModal;
    [SerializeField] private GameObject rankingModal;
    [SerializeField] private Animator space;

    [SerializeField] private GameObject modeModal;
    [SerializeField] private Button beginnerBtn;
    [SerializeField] private Button normalBtn;
    [SerializeField] private Button unlimitedBtn;
    [SerializeField] private Button leaderboardBtn;
    [SerializeField] private Button acheivementBtn;
    [SerializeField] private Button optionBtn;
    
    [SerializeField] private GameObject optionModal;
    [SerializeField] private Image title;
    [SerializeField] private GameObject languageModal;

    [SerializeField] private GameObject noticeModal;
    [SerializeField] private Button noticeBtn;
    [SerializeField] private Button gotoTranslateBtn;

    void Start() {
        title.SetNativeSize();
        modalButtonSetting();
        // Attaches the menu listeners that SpaceMove later detaches and reattaches.
        touchAvailable(true);
        showLanguageModal();
    }

    void modalButtonSetting() {
        beginnerBtn.onClick.AddListener(newGameStart);
        // UnityEvent listeners run in the order added, so newGameStart, and with it
        // gameManager.init, runs before modeType is assigned.
        beginnerBtn.onClick.AddListener(() => { gameManager.modeType = GameManager.gameMode.BEGINNER; });

        normalBtn.onClick.AddListener(newGameStart);
        normalBtn.onClick.AddListener(() => { gameManager.modeType = GameManager.gameMode.HARD; });

        unlimitedBtn.onClick.AddListener(newGameStart);
        unlimitedBtn.onClick.AddListener(() => {  gameManager.modeType = GameManager.gameMode.UNLIMITED; });

        leaderboardBtn.onClick.AddListener(() => { Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI("HighScore"); });

        acheivementBtn.onClick.AddListener(() => { Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI(); });

        noticeBtn.onClick.AddListener(() => {
            noticeModal.SetActive(true);
            audioManager.playSound("start_button");

        });

        gotoTranslateBtn.onClick.AddListener(openTranslateURL);
    }

    void newGameStart() {
        audioManager.playSound("start_button");
        modeModal.SetActive(false);
        gameManager.init();
        questContrler.setQuest();
        StartCoroutine(SpaceMove());
    }

    /// <summary>
    /// Adds or removes the same method groups, so passing false undoes exactly what passing true
    /// added.
    /// </summary>
    void touchAvailable(bool touch) {
        if (touch) {
            start.onClick.AddListener(startGame);
            tips.onClick.AddListener(showTips);
            gallery.onClick.AddListener(showGallery);
            ranking.onClick.AddListener(showRanking);
            optionBtn.onClick.AddListener(showOption);
        }
        else {
            start.onClick.RemoveListener(startGame);
            tips.onClick.RemoveListener(showTips);
            gallery.onClick.RemoveListener(showGallery);
            ranking.onClick.RemoveListener(showRanking);
            optionBtn.onClick.RemoveListener(showOption);
        }            
    }

    /// <summary>
    /// Stops the space animation and hides its first child, undoing what SpaceMove turned on, so
    /// each visit starts from rest.
    /// </summary>
    void OnEnable() {
        audioManager.playSound("start_music"); 
        space.speed = 0;
        space.transform.FindChild("Space").GetChild(0).gameObject.SetActive(false);
        textSetting();
        modeSetting();
    }

    /// <summary>
    /// save.loading() both checks for a save and loads it into the game, so showing the menu
    /// already restores a saved run.
    /// </summary>
    private void textSetting() {
        Localize text = start.transform.GetChild(0).GetComponent<Localize>();

        if (save.loading()) text.SetTerm("StartMenu/Continue");
        else text.SetTerm("StartMenu/Start");
    }

    /// <summary>
    /// With the permanent unlimited flag set, both the unlimited and normal buttons are unlocked.
    /// </summary>
    private void modeSetting() {
        if (!save.isUnlimited) return;
        modeRelease(unlimitedBtn);
        modeRelease(normalBtn);
    }

    /// <summary>
    /// Assumes a fixed child layout: the first two children are Text labels turned white, and the
    /// third child is hidden.
    /// </summary>
    private void modeRelease(Button btn) {
        btn.interactable = true;
        btn.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        btn.transform.GetChild(1).GetComponent<Text>().color = Color.white;
        btn.transform.GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// When a save loads, its state is applied and the launch starts directly; otherwise the player
    /// picks a mode first.
    /// </summary>
    void startGame() {
        audioManager.playSound("start_button");
        if (save.loading()) StartCoroutine(SpaceMove());
        else {
            modeModal.SetActive(true);
        }
    }

    void showGallery() {
        audioManager.playSound("start_button");
        galleryModal.SetActive(true);
    }

    void showTips() {
        tipModal.SetActive(true);
        audioManager.playSound("start_button");
    }

    void showRanking() {
        rankingModal.SetActive(true);
        audioManager.playSound("start_button");
    }

    void showOption() {
        optionModal.SetActive(true);
        audioManager.playSound("start_button");
    }

    public void openURL() {
        Application.OpenURL("http://studio.example");
    }

    /// <summary>
    /// Menu input stays detached until the layout changes, so no second start or modal can begin
    /// during the two-second wait.
    /// </summary>
    IEnumerator SpaceMove() {
        touchAvailable(false);

        audioManager.playDisaster("rocket_fire");
        space.transform.FindChild("Space").GetChild(0).gameObject.SetActive(true);
        space.speed = 1;

        yield return new WaitForSeconds(2.0f);
        if (isFirstTime()) layoutManager.changeLayout(LayoutManager.layoutList.PROLOGUE);
        else layoutManager.changeLayout(LayoutManager.layoutList.MAIN);
        touchAvailable(true);
    }

    /// <summary>
    /// Counts as first time only when no ENDING value is stored and no save exists.
    /// </summary>
    private bool isFirstTime() {
        return string.IsNullOrEmpty(ZPlayerPrefs.GetString("ENDING", string.Empty)) && !save.isSaveExist();
    }

    private void showLanguageModal() {
        if (isFirstTime())
            languageModal.SetActive(true);
    }

    private void openTranslateURL() {
        Application.OpenURL("https://studio.example/translate");
    }
}
