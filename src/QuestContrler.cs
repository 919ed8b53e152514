/*
 * Tracks one active quest whose data comes from QuestManager by city level and quest index.
 * MainContrler actions enter through pressed, which forwards them to the act delegate that
 * setQuestType chose for the quest type. Most handlers count matching actions, while MONEY and
 * FOOD quests mirror the current technique or farming ability. When the count reaches maxCount,
 * the reward modal opens and act becomes a no-op. The modal button applies the reward and then
 * rolls a new quest. setQuest must run before the first pressed call, because act is unset until
 * then.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Per-quest state; a maxCount of 0 means no quest has been rolled yet, which setQuestStat checks.
/// </summary>
public class Quest{
    public int level;//오늘의 충독 레벨
    public int pos;//오늘의 충독 퀘스트 번호
    /// <summary>
    /// A float because MONEY and FOOD quests copy ability values into it.
    /// </summary>
    public float count;
    public int maxCount;
}

//퀘스트 달성여부 확인, 리워드 오픈
public class QuestContrler : MonoBehaviour {

    [SerializeField]
    private GameManager status;

    [SerializeField]
    private QuestManager questManager;

    [SerializeField]
    private MainContrler mainContrler;

    [SerializeField]
    private DisasterContrler disasterContrler;

    [SerializeField]
    private GameObject questDoing;

    [SerializeField]
    private GameObject rewardModal;
   
    [SerializeField]
    private Text questText;//퀘스트 내용
    
    [SerializeField]
    private Text questCount;//성취한 횟수 ex)headcounting 000번하기 

    [SerializeField]
    private Text questModalText;//리워드 도착 전 text

    [SerializeField]
    private Text questRewardText;

    [SerializeField]
    private Text rewardModalText;//도착 후 text

    [SerializeField]
    private Button rewardModalButton;

    //어떤 act를 받느냐에 따라 퀘스트 달성 기준 변경
    private delegate void acting(MainContrler.actionList action);
    /// <summary>
    /// Handler for the current quest: assigned in setQuestType and replaced by nothing once the
    /// quest is completed.
    /// </summary>
    private acting act;

    public Quest quest = new Quest();

    void Awake() {
        // Listener order matters: getReward replaces quest with an empty one whose maxCount is 0,
        // so the following setQuest rolls a fresh quest instead of keeping the finished one.
        rewardModalButton.onClick.AddListener(getReward);
        rewardModalButton.onClick.AddListener(setQuest);
    }

	void OnEnable () {
        setTextSize();
    }

    //언어선택에 따라 폰트크기 변경
    private void setTextSize() {
        // Spanish text gets size 15 and every other language gets 28.
        questText.fontSize = LocalizationManager.CurrentLanguage.CompareTo("Spanish") == 0 ? 15 : 28;
    }

    //새롭게 세팅
    void OnDisable() {
        // Because maxCount is back to 0, the next setQuest call rolls a new quest.
        quest = new Quest();
    }

    //외부에서 실행, 퀘스트 판별
    public void pressed(MainContrler.actionList action) {
        act(action);
    }

    //퀘스트 세팅
    public void setQuest() {
        // Stats must be set first, because the text, the counter and the handler all look up
        // quest.level and quest.pos.
        setQuestStat();
        setQuestText();
        setQuestCount();
        setQuestType();
    }

    //리워드 획득
    private void getReward() {
        // The amount and shield bonus come from the quest's data row, and the type string picks
        // which stat gets the amount; for example, FOOD with 50 adds 50 to current food.
        float count = questManager.getRewardCount(quest.level, quest.pos);
        float shield = questManager.getRewardShield(quest.level, quest.pos);
        switch (questManager.getRewardType(quest.level, quest.pos)) {
            case "FARMING":
                status.ability.farming += count;
                break;
            case "INDUSTRY":
                status.ability.technique += count;
                break;
            case "PROTECTION":
                status.ability.protection += count;
                break;
            case "SHIELD":
                status.ability.shield += count;
                break;
            case "ENVIRONMENT":
                status.ability.environment += count;
                break;
            case "PUBLIC_SAFETY":
                status.ability.safety += count;
                break;
            case "POPULATION":
                status.current.population += count;
                break;
            case "MONEY":
                status.current.money += count;
                break;
            case "FOOD":
                status.current.food += count;
                break;
            case "POLLUTION":
                status.current.pollution += count;
                break;
        }

        // The shield bonus is added for every reward type, and it is the only change when the type
        // matches no case.
        status.ability.shield += shield;

        status.naturalNum();
        disasterContrler.updateShield();
        // Clearing quest sets maxCount to 0, which lets the next setQuest roll a new one.
        quest = new Quest();
        mainContrler.refresh();
    }

    //처음 퀘스트가 없으면 새롭게 설정
    private void setQuestStat() {
        // An unfinished quest survives repeated setQuest calls; only a maxCount of 0 triggers a
        // new roll.
        if (quest.maxCount != 0)
            return;
        quest = new Quest();
        // cityLevel is truncated to an int, and QuestManager maps it to one of three level groups.
        quest.level = (int) status.ability.cityLevel;
        // Random.Range with int arguments excludes the upper bound, so pos covers every entry of
        // the group's count array.
        quest.pos = Random.Range(0, questManager.getRandom(quest.level));
        quest.count = 0;
        quest.maxCount = questManager.getQuestCount(quest.level, quest.pos);
    }

    //퀘스트 내용, reward
    private void setQuestText() {
        int count = questManager.getRewardCount(quest.level, quest.pos);
        int shield = questManager.getRewardShield(quest.level, quest.pos);
        // The sign is shown apart from the magnitude, so a reward count of -5 displays as '-' and
        // 5.
        char symbol = count < 0 ? '-' : '+';
        count = Mathf.Abs(count);
        questText.text = ScriptLocalization.Get(getQuestText());
        // The localized information string gets maxCount in place of {0}.
        questModalText.text = string.Format(ScriptLocalization.Get(questManager.getInformation(quest.level, quest.pos)), quest.maxCount);
        questRewardText.text = string.Format("{0} {1} {2}\n{3} + {4}",
            ScriptLocalization.Get(getRewardText()), symbol, count, ScriptLocalization.Get("Quest/SHIELD_REWARD"), shield);
        // Same content as questRewardText, but without spaces around the sign.
        rewardModalText.text = string.Format("{0}{1}{2}\n{3}+{4}",
            ScriptLocalization.Get(getRewardText()), symbol, count, ScriptLocalization.Get("Quest/SHIELD_REWARD"), shield);
    }

    //퀘스트 수 count
    private void setQuestCount() {
        // The "#0" format rounds the float count, so an ability of 2.6 shows as 3.
        questCount.text = string.Format("{0}/{1}", quest.count.ToString("#0"), quest.maxCount);
    }

    //리워드 텍스트 번호에 따라 지정
    private string getRewardText() {
        // Maps the reward type to a localization key; an unmatched type falls back to the key
        // returned below.
        switch (questManager.getRewardType(quest.level, quest.pos)) {
            case "FARMING":
                return "Quest/FARMING_REWARD";
            case "INDUSTRY":
                return "Quest/INDUSTRY_REWARD";
            case "PROTECTION":
                return "Quest/PROTECTION_REWARD";
            case "SHIELD":
                return "Quest/SHIELD_REWARD";
            case "ENVIRONMENT":
                return "Quest/ENVIRONMENT_REWARD";
            case "PUBLIC_SAFETY":
                return "Quest/PUBLIC_SAFETY_REWARD";
            case "POPULATION":
                return "Quest/POPULATION_REWARD";
            case "MONEY":
                return "Quest/MONEY_REWARD";
            case "FOOD":
                return "Quest/FOOD_REWARD";
            case "POLLUTION":
                return "Quest/POLLUTION_REWARD";
        }
        return "에러";
    }

    //퀘스트텍스트 내용
    private string getQuestText() {
        // Quest keys differ from reward keys: BUY_FOOD, SELL_FOOD, CLEAN_UP and BOTH exist only as
        // quest types, and POPULATION and POLLUTION only as rewards.
        switch (questManager.getQuestType(quest.level, quest.pos)) {
            case "FARMING":
                return "Quest/FARMING_QUEST";
            case "INDUSTRY":
                return "Quest/INDUSTRY_QUEST";
            case "PROTECTION":
                return "Quest/PROTECTION_QUEST";
            case "SHIELD":
                return "Quest/SHIELD_QUEST";
            case "ENVIRONMENT":
                return "Quest/ENVIRONMENT_QUEST";
            case "PUBLIC_SAFETY":
                return "Quest/PUBLIC_SAFETY_QUEST";
            case "MONEY":
                return "Quest/MONEY_QUEST";
            case "FOOD":
                return "Quest/FOOD_QUEST";
            case "BUY_FOOD":
                return "Quest/BUY_FOOD_QUEST";
            case "SELL_FOOD":
                return "Quest/SELL_FOOD_QUEST";
            case "CLEAN_UP":
                return "Quest/CLEAN_UP_QUEST";
            case "BOTH":
                return "Quest/BOTH_QUEST";
        }
        return "error";
    }

    //퀘스트 종류에 따라 처리방식 바꿈
    private void setQuestType() {
        // An unmatched type leaves act as it was.
        switch (questManager.getQuestType(quest.level, quest.pos)) {
            case "FARMING":
                act = farming;
                break;
            case "INDUSTRY":
                act = industry;
                break;
            case "PROTECTION":
                act = defense;
                break;
            case "SHIELD":
                act = shield;
                break;
            case "ENVIRONMENT":
                act = environment;
                break;
            case "PUBLIC_SAFETY":
                act = publicSafety;
                break;
            case "MONEY":
                // The MONEY and FOOD handlers run once right away, so the counter starts at the
                // current ability value instead of 0. The quest can complete at once if that value
                // already reaches maxCount.
                act = industryCount;
                act(MainContrler.actionList.INDUSTRY);
                break;
            case "FOOD":
                act = farmCount;
                act(MainContrler.actionList.FARMING);
                break;
            case "BUY_FOOD":
                act = buyFood;
                break;
            case "SELL_FOOD":
                act = sellFood;
                break;
            case "CLEAN_UP":
                act = cleanUp;
                break;
            case "BOTH":
                act = bothCount;
                break;
        }
    }

    //카운터 증가
    private void countAdd() {
        // Each matching action adds exactly one.
        quest.count++;

        countCheck();
    }

    //quest 달성여부 확인, 카운터 텍스트와 시각화
    private void countCheck() {
        setQuestCount();
        // Switching act to nothing stops further actions from reopening the modal before a new
        // quest is rolled.
        if (quest.count >= quest.maxCount) {
            openRewardModal();
            act = nothing;
        }
    }

    //리워드 모달 활성화
    private void openRewardModal() {
        rewardModal.SetActive(true);
    }

    /// <summary>
    /// Handler used for a completed quest; it ignores every action.
    /// </summary>
    private void nothing(MainContrler.actionList action) { }

    //퀘스트 관련 메서드
    //act에 메서드 할당, main에서 act실행시 코드 실행
    private void farming(MainContrler.actionList action) {
        if (action != MainContrler.actionList.FARMING)
            return;
        countAdd();
    }


    private void industry(MainContrler.actionList action) {
        if (action != MainContrler.actionList.INDUSTRY)
            return;
        countAdd();
    }

    private void defense(MainContrler.actionList action) {
        // PROTECTION quests count ARMY actions.
        if (action != MainContrler.actionList.ARMY)
            return;
        countAdd();
    }

    private void shield(MainContrler.actionList action) {
        // SHIELD quests count SUPPLY actions.
        if (action != MainContrler.actionList.SUPPLY)
            return;
        countAdd();
    }

    private void environment(MainContrler.actionList action) {
        if (action != MainContrler.actionList.ENVIRONMENT)
            return;
        countAdd();
    }

    private void publicSafety(MainContrler.actionList action) {
        if (action != MainContrler.actionList.PUBLIC_SAFETY)
            return;
        countAdd();
    }

    private void buyFood(MainContrler.actionList action) {
        if (action != MainContrler.actionList.BUY_FOOD)
            return;
        countAdd();
    }

    private void sellFood(MainContrler.actionList action) {
        if (action != MainContrler.actionList.SELL_FOOD)
            return;
        countAdd();
    }

    private void cleanUp(MainContrler.actionList action) {
        if (action != MainContrler.actionList.CLEAN_UP)
            return;
        countAdd();
    }

    private void farmCount(MainContrler.actionList action) {
        if (action != MainContrler.actionList.FARMING)
            return;
        // Sets rather than adds: with farming at 7 and maxCount 10, the counter reads 7/10.
        quest.count = status.ability.farming;
        countCheck();
    }

    private void industryCount(MainContrler.actionList action) {
        if (action != MainContrler.actionList.INDUSTRY)
            return;
        // Mirrors the technique ability the same way farmCount mirrors farming.
        quest.count = status.ability.technique;
        countCheck();
    }

    private void bothCount(MainContrler.actionList action) {
        // Either a FARMING or an INDUSTRY action adds one.
        if (action != MainContrler.actionList.FARMING && action != MainContrler.actionList.INDUSTRY)
            return;
        countAdd();
    }
}
