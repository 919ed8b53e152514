/*
 * Offers the player two randomly generated candidate planets and applies the chosen one. On
 * enable, getPlanetType builds each candidate from a pool of nine signs (+1, -1 or 0), shuffled
 * and then popped one per stat, with each sign scaled by a per-stage value from the planetInfo
 * JSON resource. showPlanetUI then lists every stat that differs from 1 as a localized percentage.
 * The choice buttons start responding two seconds after enabling. Selecting a planet copies it
 * into the shared GameManager planet, advances movePlanet, cuts current resources and abilities,
 * resets disaster state and tiles, and hides the panel; finishAds rerolls both candidates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SA.Common.Pattern;
using SimpleJSON;
using I2.Loc;
using System.Linq;
using System.Text;


public class MovePlanet : MonoBehaviour {

    private GameManager status;
    private AudioManager audioManager;
    /// <summary>
    /// Rows are indexed by move stage (0 to 3) and columns by stat; setPlanetType reads it.
    /// </summary>
    private JSONNode planetInfo;

    [SerializeField]
    private MainContrler mainContrler;

    [SerializeField]
    private DisasterContrler disasterContrler;

    [SerializeField]
    private TilesView tilesview;

    [SerializeField]
    private Button leftButton;
    [SerializeField]
    private Button rightButton;

    [SerializeField]
    private Text leftPlanetText;
    [SerializeField]
    private Text rightPlanetText;

    [SerializeField]
    private Texture[] planetIcons;

    [SerializeField]
    private RawImage planetImg1;
    [SerializeField]
    private RawImage planetImg2;

    /// <summary>
    /// The two candidates shown on the left and right; they are rebuilt on every enable and again
    /// in finishAds.
    /// </summary>
    private Planet leftPlanet;
    private Planet rightPlanet;


    [SerializeField]
    private Button adsButton;

 

    /// <summary>
    /// Loads the stat table and caches the singletons once, before OnEnable needs them.
    /// </summary>
    void Awake() {
        getJSON();
        getInstance();
    }


    private void getJSON() {
        // Expects a TextAsset named planetInfo under a Resources folder; the parsed tree is
        // indexed by stage, then by stat column.
        TextAsset planet = Resources.Load("planetInfo") as TextAsset;
        planetInfo = JSON.Parse(planet.text);
    }

    private void getInstance() {
        status = Singleton<GameManager>.Instance;
        audioManager = Singleton<AudioManager>.Instance;
    }


    /// <summary>
    /// Order matters: both candidates must exist before showPlanetUI reads them. The ad button
    /// state is refreshed each time the panel opens.
    /// </summary>
    void OnEnable() {
        getPlanetType();
        showPlanetUI(leftPlanet, leftPlanetText, planetImg1);
        showPlanetUI(rightPlanet, rightPlanetText, planetImg2);
        checkAds();
        StartCoroutine(setButton());
    }


    /// <summary>
    /// Listeners are removed first so re-enabling the panel never registers a handler twice. They
    /// are re-added after two seconds, so taps in that window do nothing.
    /// </summary>
    private IEnumerator setButton() {
        leftButton.onClick.RemoveListener(selectLeftPlanet);
        rightButton.onClick.RemoveListener(selectRightPlanet);
        adsButton.onClick.RemoveListener(showAds);
        yield return new WaitForSeconds(2.0f);
        leftButton.onClick.AddListener(selectLeftPlanet);
        rightButton.onClick.AddListener(selectRightPlanet);
        adsButton.onClick.AddListener(showAds);
    }



    /// <summary>
    /// Chooses how many +1 (plus) and -1 (minus) signs go into the nine-slot pool from the number
    /// of moves already made: 0 gives 2 and 2, 1 gives 1 and 2, 2 gives 1 and 3, 3 or more gives 1
    /// and 4. A negative movePlanet matches no branch and leaves both at 0. Both candidates use the
    /// same counts but separate shuffles.
    /// </summary>
    private void getPlanetType() {
        int plus = 0;
        int minus = 0;

        if(status.movePlanet > 2) {
            plus = 1;
            minus = 4;
        }
        else if(status.movePlanet > 1) {
            plus = 1;
            minus = 3;
        } 
        else if(status.movePlanet > 0) {
            plus = 1;
            minus = 2;
        } 
        else if(status.movePlanet == 0) {
            plus = 2;
            minus = 2;
        } 
        
       
        leftPlanet = setRandomPlanet(plus, minus);
        rightPlanet = setRandomPlanet(plus, minus);

    
    }

    /// <summary>
    /// Each call builds and shuffles its own pool, so the left and right planets can differ in
    /// which stats receive the signs.
    /// </summary>
    private Planet setRandomPlanet(int plus, int minus) {
        Planet planet = new Planet();
        Stack<float> stack = makePlanetStack(plus, minus);

        stackShuffle(ref stack);
        setPlanetType(ref planet, ref stack);

        return planet;
    }


    /// <summary>
    /// Always totals nine entries, one for each pop in setPlanetType; for example, plus 1 and minus
    /// 4 give one +1, four -1 and four 0 entries.
    /// </summary>
    private Stack<float> makePlanetStack(int plus, int minus) {
        Stack<float> stack = new Stack<float>();

        for (int i = 0; i < plus; i++) {
            stack.Push(1);
        }

        for (int i = 0; i < minus; i++) {
            stack.Push(-1);
        }

        for (int i = 0; i < 9 - plus - minus; i++) {
            stack.Push(0);
        }

        return stack;
    }

    /// <summary>
    /// Seeds a System.Random from UnityEngine.Random and reorders the entries by random sort keys;
    /// the same stack is refilled through the ref parameter.
    /// </summary>
    private void stackShuffle(ref Stack<float> stack) {
        System.Random rnd = new System.Random(Random.Range(0, 100000000));

        float[] list = stack.ToArray();
        
        stack.Clear();

        foreach(var item in list.OrderBy(x=>rnd.Next())) {
            stack.Push(item);
        }
    }

    /// <summary>
    /// Pops exactly nine signs, matching the nine-entry pool. Each coin flip decides which of two
    /// paired stats receives a sign, and the other stays untouched. Each sign is multiplied by that
    /// stat's column in the stage row, so a sign of -1 and a column value of 0.2 add -0.2 to the
    /// stat.
    /// </summary>
    private void setPlanetType(ref Planet planet, ref Stack<float> stack) {
        // Stages beyond 3 reuse row 3, so planetInfo needs rows 0 to 3.
        int count = status.movePlanet > 3 ? 3 : status.movePlanet;

        //Food
        if (Random.Range(0, 2) == 0) {
            planet.food += stack.Pop() * planetInfo[count][0].AsFloat;
        } else {
            planet.farming += stack.Pop() * planetInfo[count][4].AsFloat;
        }

        planet.population += stack.Pop() * planetInfo[count][1].AsFloat;

        if (Random.Range(0, 2) == 0) {
            planet.money += stack.Pop() * planetInfo[count][2].AsFloat;
        } else {
            planet.technique += stack.Pop() * planetInfo[count][5].AsFloat;
        }

        // Pollution is subtracted, so a +1 sign lowers it and a -1 sign raises it.
        planet.pollution -= stack.Pop() * planetInfo[count][3].AsFloat;
        planet.safety += stack.Pop() * planetInfo[count][6].AsFloat;
        planet.environment += stack.Pop() * planetInfo[count][7].AsFloat;
        planet.protection += stack.Pop() * planetInfo[count][8].AsFloat;

        if (Random.Range(0, 2) == 0) {
            planet.disasterFig += stack.Pop() * planetInfo[count][9].AsFloat;
        } else {
            planet.disasterScale += stack.Pop() * planetInfo[count][11].AsFloat;
        }

        planet.disasterPro += stack.Pop() * planetInfo[count][10].AsFloat;
    }


    /// <summary>
    /// Builds one bullet line per stat that is not exactly 1, in a fixed order, and shows the lines
    /// under a randomly picked icon.
    /// </summary>
    private void showPlanetUI(Planet planet, Text planetText, RawImage planetImg) {
        planetImg.texture = getPlanetIcon();

        StringBuilder text = new StringBuilder();

        if (isDiff(planet.food))
            planetStatTextSet(ref text, planet.food, ScriptLocalization.Get("Planet/food"));
        if (isDiff(planet.population))
            planetStatTextSet(ref text, planet.population, ScriptLocalization.Get("Planet/population"));
        if (isDiff(planet.money))
            planetStatTextSet(ref text, planet.money, ScriptLocalization.Get("Planet/money"));
        if (isDiff(planet.pollution))
            planetStatTextSet(ref text, planet.pollution, ScriptLocalization.Get("Planet/pollution"));

        if (isDiff(planet.farming))
            planetStatTextSet(ref text, planet.farming, ScriptLocalization.Get("Planet/farming"));
        if (isDiff(planet.technique))
            planetStatTextSet(ref text, planet.technique, ScriptLocalization.Get("Planet/technique"));
        if (isDiff(planet.safety))
            planetStatTextSet(ref text, planet.safety, ScriptLocalization.Get("Planet/safety"));
        if (isDiff(planet.environment))
            planetStatTextSet(ref text, planet.environment, ScriptLocalization.Get("Planet/environment"));
        if (isDiff(planet.protection))
            planetStatTextSet(ref text, planet.protection, ScriptLocalization.Get("Planet/protection"));

        if (isDiff(planet.disasterFig))
            planetStatTextSet(ref text, planet.disasterFig, ScriptLocalization.Get("Planet/disasterFig"));
        if (isDiff(planet.disasterPro))
            planetStatTextSet(ref text, planet.disasterPro, ScriptLocalization.Get("Planet/disasterPro"));
        if (isDiff(planet.disasterScale))
            planetStatTextSet(ref text, planet.disasterScale, ScriptLocalization.Get("Planet/disasterScale"));

        // Drops the newline left by the last line; this needs at least one stat to differ from 1.
        text.Remove(text.Length - 1, 1);
        planetText.text = text.ToString();
    }

    private Texture getPlanetIcon() {
        return planetIcons[Random.Range(0, planetIcons.Length)];
    }

    /// <summary>
    /// A stat of exactly 1 counts as unchanged and is left out of the list.
    /// </summary>
    private bool isDiff(float stat) {
        return stat != 1;
    }

    /// <summary>
    /// Formats a multiplier as a signed percentage change from 1. For num 1.25, 1 - 1.25 = -0.25,
    /// which gives '+' and 25 and the line "●  label + 25 %". For num 0.8 it gives '-' and 20.
    /// </summary>
    private void planetStatTextSet(ref StringBuilder text, float num, string stat) {
        text.Append("●  ");
        text.Append(stat);
        text.Append(' ');
        text.Append(1 - num < 0 ? '+' : '-');
        text.Append(' ');
        text.Append(Mathf.RoundToInt(Mathf.Abs(1 - num) * 100));
        text.Append(" %\n");
    }

    private void selectLeftPlanet() {
        // Serializing and then overwriting copies the candidate's fields into the existing
        // GameManager planet object, so anything holding that object sees the new values.
        JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(leftPlanet), status.planet);

        changePlanet();
    }

    private void selectRightPlanet() {
        JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(rightPlanet), status.planet);

        changePlanet();
    }

    /// <summary>
    /// movePlanet is incremented before the resets, so the next opening of this panel draws
    /// candidates for the following stage.
    /// </summary>
    private void changePlanet() {
        audioManager.playSound("start_button");
        status.movePlanet++;
        statReset();
        disasterReset();
        tileReset();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps 30% of population, food and money (1000 food becomes 300), clears pollution, and keeps
    /// 40% of the five listed abilities. Other status fields are left as they are. The main view is
    /// refreshed afterwards to show the reduced values.
    /// </summary>
    private void statReset() {
        status.current.population *= 0.3f;
        status.current.food *= 0.3f;
        status.current.money *= 0.3f;
        status.current.pollution = 0;

        status.ability.farming *= 0.4f;
        status.ability.technique *= 0.4f;
        status.ability.protection *= 0.4f;
        status.ability.environment *= 0.4f;
        status.ability.safety *= 0.4f;
        mainContrler.refresh();
    }

    /// <summary>
    /// The state and turn counters are cleared before checkCondition, so the disaster controller
    /// evaluates the reset state.
    /// </summary>
    private void disasterReset() {
        status.currentStatus = GameManager.calamity.NORMAL;
        status.disasterTurn = 0;
        status.accumulateTurn = 0;
        disasterContrler.checkCondition();
    }

    private void tileReset() {
        tilesview.reset();
    }


    /// <summary>
    /// Read each time the panel is enabled, so the button follows the ad controller's isAble flag
    /// at that moment.
    /// </summary>
    private void checkAds() {
        adsButton.interactable = Singleton<AdsContrler>.Instance.isAble;
    }

    private void showAds() {
        // Passes this panel's own object to the ad controller.
        Singleton<AdsContrler>.Instance.showAds(gameObject);
    }

    /// <summary>
    /// Rerolls both candidates with the current stage counts and disables the ad button until the
    /// next OnEnable reads isAble again.
    /// </summary>
    private void finishAds() {
        adsButton.interactable = false;
        getPlanetType();
        showPlanetUI(leftPlanet, leftPlanetText, planetImg1);
        showPlanetUI(rightPlanet, rightPlanetText, planetImg2);

    }
}
