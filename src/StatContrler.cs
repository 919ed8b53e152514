/*
 * Shows five ability values as numbers and sliders, all scaled to one shared maximum from
 * maxStatCalc. Index 0–4 of statList, maxList and graphList map to farming, technique,
 * environment, safety and protection.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatContrler : MonoBehaviour {
    public GameManager status;
    public Text[] statList;
    public Text[] maxList;
    public Slider[] graphList;

    private enum stat {
        farming, technique, environment, safety, protection, healthLevel, happinessIndex,
    }

    /// <summary>
    /// The maximum is set first because Slider clamps value to maxValue; setting values under an
    /// older, smaller maximum would cut them off.
    /// </summary>
    void OnEnable() {
        getStatMax();
        getAbility();
    }

    private void getAbility() {
        statList[0].text = status.ability.farming.ToString("#0");
        statList[1].text = status.ability.technique.ToString("#0");
        statList[2].text = status.ability.environment.ToString("#0");
        statList[3].text = status.ability.safety.ToString("#0");
        statList[4].text = status.ability.protection.ToString("#0");

        graphList[0].value = status.ability.farming;
        graphList[1].value = status.ability.technique;
        graphList[2].value = status.ability.environment;
        graphList[3].value = status.ability.safety;
        graphList[4].value = status.ability.protection;
    }

    /// <summary>
    /// Every stat shares this maximum. A maxStatCalc of 250.4 gives the label "/250" and a slider
    /// maxValue of 250.4.
    /// </summary>
    private void getStatMax() {
        float max = status.maxStatCalc();
        string maxText = string.Format("/{0}", max.ToString("#0"));

        maxList[0].text = maxText;
        maxList[1].text = maxText;
        maxList[2].text = maxText;
        maxList[3].text = maxText;
        maxList[4].text = maxText;

        graphList[0].maxValue = max;
        graphList[1].maxValue = max;
        graphList[2].maxValue = max;
        graphList[3].maxValue = max;
        graphList[4].maxValue = max;
    }
}
