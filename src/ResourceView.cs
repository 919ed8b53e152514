/*
 * Shows the city's level, resources and turn count, plus how much each resource changed since the
 * previous refresh, and tracks the best turn reached in unlimited mode. Other code calls
 * refreshView; for example, the shop calls it after a purchase. Each call writes the current
 * values, compares them with the snapshot kept from the last call, then stores a new snapshot. The
 * best turn is worked out when the view is enabled, raised during refreshes, and written back to
 * SaveManager when the view is disabled.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ResourceView : MonoBehaviour {
    public GameManager gameManager;
    public SaveManager save;
    public GameObject pollutionAni;

    /// <summary>
    /// False until the first refreshView after each enable; while false, the before* snapshot is
    /// stale, so no differences are shown.
    /// </summary>
    private bool firstShow;

    public Text cityLevel;
    public Text money;
    public Text population;
    public Text food;
    public Text pollution;
    public Text turn;
    public Text diffMoney;
    public Text diffPopulation;
    public Text diffFood;
    public Text diffPollution;

    [SerializeField] private GameObject maxText;
    [SerializeField] private Text maxCount;

    /// <summary>
    /// Values captured at the end of the previous refreshView; the change labels are measured
    /// against these.
    /// </summary>
    private float beforeMoney;
    private float beforePopulation;
    private float beforeFood;
    private float beforePollution;

    /// <summary>
    /// The larger of the saved best turn and the current turn; only used in unlimited mode.
    /// </summary>
    private int maxTurn;

    private void OnDisable() {
        firstShow = false;
        saveMaxTurn();
    }

    private void OnEnable() {
        checkUnlimit();
    }

    /// <summary>
    /// The denominator is maxTurn in unlimited mode, 500 in beginner mode and 650 otherwise.
    /// "{0,4}" pads to four characters, so a saved best of 120 with current turn 80 gives maxTurn
    /// 120 and the text "/ 120".
    /// </summary>
    private void checkUnlimit() {
        maxText.SetActive(gameManager.checkUnlimited());
        maxTurn = (save.maxTurn > gameManager.turn) ? save.maxTurn : gameManager.turn;
        maxCount.text = string.Format("/{0,4}", gameManager.checkUnlimited() ?  maxTurn : gameManager.checkBeginner() ? 500 : 650);
    }

    public void refreshView() {
        gameManager.naturalNum();

        cityLevel.text = gameManager.ability.cityLevel.ToString("#0");

        money.text = gameManager.current.money.ToString("#0");
        population.text = gameManager.current.population.ToString("#0");

        food.text = gameManager.current.food.ToString("#0");
        pollution.text = gameManager.current.pollution.ToString("#0");

        turn.text = gameManager.turn.ToString("#0");

        // Differences are only meaningful once a snapshot exists from an earlier call since the
        // last enable.
        if (firstShow) {
            checkText(diffMoney, gameManager.current.money - beforeMoney);
            checkText(diffPopulation, gameManager.current.population - beforePopulation);
            checkText(diffFood, gameManager.current.food - beforeFood);

            checkTextReverse(diffPollution, gameManager.current.pollution - beforePollution);
        }
        else {
            firstShow = true;

            checkText(diffMoney, 0);
            checkText(diffPopulation, 0);
            checkText(diffFood, 0);

            checkTextReverse(diffPollution, 0);
        }

        // The snapshot is taken after the differences are computed, so the next call measures
        // change from this one.
        beforeMoney = gameManager.current.money;
        beforePopulation = gameManager.current.population;
        beforeFood = gameManager.current.food;
        beforePollution = gameManager.current.pollution;

        pollutionCheck();
        maxTurnCheck();
    }

    /// <summary>
    /// Zero clears the label. Otherwise the value is rounded by "#0", so 12.6 becomes "+13" in
    /// green. A negative value already carries its minus sign and turns red. The label's Animator
    /// then restarts its default state.
    /// </summary>
    private void checkText(Text text, float diff) {
        if (diff == 0) {
            text.text = null;
            return;
        }

        text.text = diff.ToString("#0");

        if (diff > 0) {
            text.text = text.text.Insert(0, "+");
            text.color = Color.green;
        }
        else {
            text.color = Color.red;
        }
        text.GetComponent<Animator>().Play(0);
    }

    /// <summary>
    /// Same as checkText with the colours swapped: a rise shows red with "+", a fall shows green.
    /// </summary>
    private void checkTextReverse(Text text, float diff) {
        if (diff == 0) {
            text.text = null;
            return;
        }

        text.text = diff.ToString("#0");

        if (diff > 0) {
            text.text = text.text.Insert(0, "+");
            text.color = Color.red;
        }
        else {
            text.color = Color.green;
        }
        text.GetComponent<Animator>().Play(0);
    }

    /// <summary>
    /// The warning object is active when pollution reaches 75% of pollutionCalc(); if that returns
    /// 1000, the warning appears from 750 upward.
    /// </summary>
    private void pollutionCheck() {
        bool check = (gameManager.pollutionCalc() * 0.75f <= gameManager.current.pollution);
        pollutionAni.SetActive(check);
    }

    /// <summary>
    /// Raises the shown denominator as soon as the turn passes the stored best, so the display
    /// keeps up within a session.
    /// </summary>
    private void maxTurnCheck() {
        if (!gameManager.checkUnlimited()) return;
        if (gameManager.turn > maxTurn) {
            maxCount.text = string.Format("/{0,4}", gameManager.turn);
            maxTurn = gameManager.turn;
        }
    }

    /// <summary>
    /// Writes only a higher value, so the saved best turn never decreases.
    /// </summary>
    private void saveMaxTurn() {
        if (!gameManager.checkUnlimited()) return;
        if ( save.maxTurn < maxTurn) {
            save.maxTurn = maxTurn;
        }    
    }
}
