/*
 * Persists game data through ZPlayerPrefs as JSON text under two keys: SAVE holds the current run
 * and PERMANENT holds values kept across runs. Each permanent property getter parses the whole
 * PERMANENT string, and each setter reparses it, changes one field and writes the whole string
 * back. There is no cached copy, so every access costs a parse. saving copies GameManager and
 * QuestContrler state into the SAVE object, and loading copies it back. ZPlayerPrefs.Initialize in
 * Awake has to run before any of these reads or writes.
 */
using SimpleJSON;
using UnityEngine;

public class SaveManager : MonoBehaviour {
    [SerializeField] private GameManager gameManager;
    [SerializeField] private QuestContrler questContrler;

    /// <summary>
    /// Storage keys; writes and reads must use the same strings.
    /// </summary>
    private string SAVE = "SAVE";
    private string PERMANENT = "PERMANENT";

    /// <summary>
    /// A missing key yields "{}", an empty object. SimpleJSON then reads absent fields as defaults
    /// such as 0 or false.
    /// </summary>
    public JSONNode GetPermanentFile() {
        return JSON.Parse(ZPlayerPrefs.GetString(PERMANENT, "{}"));
    }

    /// <summary>
    /// The setter reloads the full object before changing UNLIMIT, so other permanent fields are
    /// kept.
    /// </summary>
    public bool isUnlimited {
        get {
            return this.GetPermanentFile()["UNLIMIT"].AsBool;
        }
        set {
            JSONNode permanent = GetPermanentFile();
            permanent["UNLIMIT"].AsBool = value;
            ZPlayerPrefs.SetString(PERMANENT, permanent.ToString());
        }
    }

    public int maxTurn {
        get {
            return this.GetPermanentFile()["MAX_TURN"].AsInt;
        }
        set {
            JSONNode permanent = this.GetPermanentFile();
            permanent["MAX_TURN"].AsInt = value;
            ZPlayerPrefs.SetString(PERMANENT, permanent.ToString());
        }
    }

    public int jewel {
        get {
            return this.GetPermanentFile()["JEWEL"].AsInt;
        }
        set {
            JSONNode permanent = GetPermanentFile();
            permanent["JEWEL"].AsInt = value;
            ZPlayerPrefs.SetString(PERMANENT, permanent.ToString());
        }
    }

    /// <summary>
    /// The setter stores only a value larger than the stored one, so a lower score never overwrites
    /// it.
    /// </summary>
    public float maxScore {
        get {
            return this.GetPermanentFile()["MAX_SCORE"].AsFloat;
        }
        set {
            JSONNode permanent = GetPermanentFile();
            if (maxScore < value) {
                permanent["MAX_SCORE"].AsFloat = value;
                ZPlayerPrefs.SetString(PERMANENT, permanent.ToString());
            }
        }
    }

    public bool rumbleOFF {
        get {
            return this.GetPermanentFile()["RUMBLE"].AsBool;
        }
        set {
            JSONNode permanent = this.GetPermanentFile();
            permanent["RUMBLE"].AsBool = value;
            ZPlayerPrefs.SetString(PERMANENT, permanent.ToString());
        }
    }

    public bool isReview {
        get {
            return this.GetPermanentFile()["REVIEW"].AsBool;
        }
        set {
            JSONNode permanent = this.GetPermanentFile();
            permanent["REVIEW"].AsBool = value;
            ZPlayerPrefs.SetString(PERMANENT, permanent.ToString());
        }
    }

    void Awake() {
        ZPlayerPrefs.Initialize("PASSWORD_PLACEHOLDER", "SALT_PLACEHOLDER");
    }

    public JSONNode GetSaveFile() {
        return JSON.Parse(ZPlayerPrefs.GetString(SAVE, "{}"));
    }

    /// <summary>
    /// At turn 0 nothing is written, so any existing save stays as it was.
    /// </summary>
    public void saving() {
        if (gameManager.turn == 0) return;

        // Starts from the existing save, so keys not written below are kept.
        JSONNode save = GetSaveFile();

        // Each object is stored as a JSON string inside a field, not as a nested node; loading
        // passes these strings to FromJsonOverwrite.
        save["resource"] = JsonUtility.ToJson(gameManager.current);
        save["ability"] = JsonUtility.ToJson(gameManager.ability);
        save["quest"] = JsonUtility.ToJson(questContrler.quest);
        save["max"] = JsonUtility.ToJson(gameManager.max);
        save["planet"] = JsonUtility.ToJson(gameManager.planet);

        // Enums are stored as their integer values, so reordering GameManager's enums would change
        // what old saves load as.
        save["modeType"].AsInt = (int) gameManager.modeType;
        save["turn"].AsInt = gameManager.turn;
        save["disasterTurn"].AsInt = gameManager.disasterTurn;
        save["accumulateTurn"].AsInt = gameManager.accumulateTurn;
        save["calamity"].AsInt = (int) gameManager.currentStatus;
        save["effectScale"].AsFloat = gameManager.effectScale;
        save["useAds"].AsBool = gameManager.useAds;
        save["defensedCount"].AsInt = gameManager.defensedCount;
        save["movePlanet"].AsInt = gameManager.movePlanet;

        ZPlayerPrefs.SetString(SAVE, save.ToString());
    }

    /// <summary>
    /// Returns false when the stored save is exactly "{}", the state left by gameReset or by having
    /// no save, and then leaves game state untouched.
    /// </summary>
    public bool loading() {
        JSONNode save = GetSaveFile();
        if (save.ToString().CompareTo("{}") == 0) return false;

        JSONNode resource = save["resource"];
        JSONNode ability = save["ability"];
        JSONNode quest = save["quest"];
        JSONNode max = save["max"];
        JSONNode planet = save["planet"];

        // FromJsonOverwrite fills the existing objects in place, so fields absent from the stored
        // JSON keep their current values.
        JsonUtility.FromJsonOverwrite(resource, gameManager.current);
        JsonUtility.FromJsonOverwrite(ability, gameManager.ability);
        JsonUtility.FromJsonOverwrite(quest, questContrler.quest);
        JsonUtility.FromJsonOverwrite(max, gameManager.max);
        JsonUtility.FromJsonOverwrite(planet, gameManager.planet);

        gameManager.modeType = (GameManager.gameMode) save["modeType"].AsInt;
        gameManager.turn = save["turn"].AsInt;
        gameManager.disasterTurn = save["disasterTurn"].AsInt;
        gameManager.accumulateTurn = save["accumulateTurn"].AsInt;
        gameManager.currentStatus = (GameManager.calamity) save["calamity"].AsInt;
        gameManager.effectScale = save["effectScale"].AsFloat;
        gameManager.useAds = save["useAds"].AsBool;
        gameManager.defensedCount = save["defensedCount"].AsInt;
        gameManager.movePlanet = save["movePlanet"].AsInt;

        // Called after the quest data has been overwritten, so it works from the loaded state.
        questContrler.setQuest();

        return true;
    }

    /// <summary>
    /// Saves when the app is paused, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) saving();
    }

    void OnApplicationQuit() {
        saving();
    }

    /// <summary>
    /// Writes "{}" rather than deleting the key; loading and isSaveExist both treat "{}" as no
    /// save.
    /// </summary>
    public void gameReset() {
        ZPlayerPrefs.SetString(SAVE, "{}");
    }

    public bool isSaveExist() {
        return (GetSaveFile().ToString().CompareTo("{}") == 0) ? false : true;
    }
}
