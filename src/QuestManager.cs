/*
 * Loads quest data from the questText resource and answers lookups by city level and quest index.
 * Levels below 4 use group 0, levels 4 to 6 use group 1, and 7 and above use group 2. Each group
 * holds the parallel arrays information, quest, count, reward, rewardCount and rewardShield, all
 * indexed by the same number.
 */
using UnityEngine;
using SimpleJSON;

public class QuestManager : MonoBehaviour {

    private JSONNode questText;

    void Awake() {
        TextAsset quest = Resources.Load("questText") as TextAsset;
        questText = JSON.Parse(quest.text);
    }

    public string getInformation(int level, int num) {
        return questText[sepLevel(level)]["information"][num];
    }

    public string getQuestType(int level, int num) {
        return questText[sepLevel(level)]["quest"][num];
    }

    public int getQuestCount(int level, int num) {
        return questText[sepLevel(level)]["count"][num].AsInt;
    }

    public string getRewardType(int level, int num) {
        return questText[sepLevel(level)]["reward"][num];
    }

    public int getRewardCount(int level, int num) {
        return questText[sepLevel(level)]["rewardCount"][num].AsInt;
    }

    public int getRewardShield(int level, int num) {
        return questText[sepLevel(level)]["rewardShield"][num].AsInt;
    }
    

    /// <summary>
    /// The length of the count array serves as the number of quests in the group.
    /// </summary>
    public int getRandom(int level) {
        return questText[sepLevel(level)]["count"].Count;
    }

    private int sepLevel(int level) {
        if (level < 4)
            return 0;
        if (level < 7)
            return 1;
        return 2;
    }
}
