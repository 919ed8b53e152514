/*
 * Runs the main game screen: each of the nine action buttons is wired in Awake to run one turn
 * through select. A turn snapshots the status, runs the mode-specific action stored in the actions
 * array, runs the passive turn and disaster effects, checks level-up, then refreshes the UI and
 * updates quests, saving and the planet-move prompt. Every OnEnable calls reload, which lets
 * setAction fill the actions array with the beginner, hard or unlimited variants according to
 * GameManager's mode checks. refresh decides which buttons are affordable, redraws resources,
 * tints the clouds by pollution and may start the ending sequence.
 */
using UnityEngine;
using System.Collections;

public class MainContrler : MonoBehaviour
{

	[SerializeField]
	GameManager status;
	[SerializeField]
	SaveManager save;
	[SerializeField]
	LayoutManager layoutManager;
	[SerializeField]
	AudioManager audioManager;
	[SerializeField]
	ResourceView resourceView;
	[SerializeField]
	TilesView tilesView;
	[SerializeField]
	DisasterContrler disContrler;
	[SerializeField]
	QuestContrler questContrler;

	[SerializeField] UnityEngine.UI.Image feedback;
	[SerializeField] UnityEngine.UI.Text statShowText;
	[SerializeField] GameObject[] clouds;
	[SerializeField] GameObject[] endingHideObjects;
	[SerializeField] GameObject movePlanetModal;

	[SerializeField] private UnityEngine.UI.Button[] buttonList;
	[SerializeField]
	private Sprite[] feedbackImage;

	/// <summary>
	/// The order of the values must match buttonList and the actions slots, because setButtons
	/// casts each button index to this enum: button 0 is FARMING and button 8 is CLEAN_UP.
	/// </summary>
	public enum actionList {
		FARMING, INDUSTRY, ARMY, SUPPLY, ENVIRONMENT, PUBLIC_SAFETY,
		BUY_FOOD, SELL_FOOD, CLEAN_UP
	}
	delegate void actionEvent ();
	/// <summary>
	/// setAction must fill all nine slots before any button is pressed, because select invokes the
	/// slot directly and an unset delegate would throw.
	/// </summary>
	actionEvent[] actions = new actionEvent[9];

	void Awake ()
	{
		setButtons ();
	}

	void OnEnable ()
	{
		audioManager.playSound ("main_music");
		// Shows the first cloud layer at once and the second one 20 seconds later.
		StartCoroutine ("showCloud");
		// Holds the feedback animation still until a button press; showFeedback sets the speed
		// back to 1 and replays it from the start.
		feedback.transform.parent.GetComponent<Animator> ().speed = 0;
		reload ();
	}

	/// <summary>
	/// Hides both cloud layers that showCloud turns on.
	/// </summary>
	void Disable ()
	{
		clouds [0].SetActive (false);
		clouds [1].SetActive (false);
	}

	IEnumerator showCloud ()
	{
		clouds [0].SetActive (true);
		yield return new WaitForSeconds (20);
		clouds [1].SetActive (true);
	}

	void setButtons ()
	{
		for (int i = 0; i < buttonList.Length; i++) {
			// Copies the index so each lambda captures its own value; a for-loop variable is
			// shared, so without the copy every button would pass the final value of i. select is
			// added before showFeedback, so the turn runs before the feedback sprite changes.
			int temp = i;
			actionList action = (actionList)i;
			buttonList [i].onClick.AddListener (() => select (action));
			buttonList [i].onClick.AddListener (() => showFeedback (temp));
		}
	}

	void reload ()
	{
		// Buttons and tiles are reset first, then the action set is chosen for the current mode,
		// then the screen is redrawn.
		resetLevelButton ();
		setAction ();
		refresh ();
		disContrler.checkCondition ();	// 재난 발생 상태 확인.
		statShowText.gameObject.SetActive (false);
	}

	void setAction ()
	{
		// The beginner branch returns early. Otherwise the hard variants may be written, and if
		// checkUnlimited is true the T variants are written last and replace them.
		if (status.checkBeginner ()) {
			actions [0] = farmingB;
			actions [1] = industryB;
			actions [2] = armyB;
			actions [3] = supplyB;
			actions [4] = environmentB;
			actions [5] = publicSafetyB;
			actions [6] = buyFoodB;
			actions [7] = sellFoodB;
			actions [8] = cleanUpB;
			return;
		} else if (status.checkHard()) {
			actions [0] = farming;
			actions [1] = industry;
			actions [2] = army;
			actions [3] = supply;
			actions [4] = environment;
			actions [5] = publicSafety;
			actions [6] = buyFood;
			actions [7] = sellFood;
			actions [8] = cleanUp;
		} if(status.checkUnlimited()) {
			actions [0] = farmingT;
			actions [1] = industryT;
			actions [2] = armyT;
			actions [3] = supplyT;
			actions [4] = environmentT;
			actions [5] = publicSafetyT;
			actions [6] = buyFoodT;
			actions [7] = sellFoodT;
			actions [8] = cleanUpT;
		}
	}

	void select (actionList list)
	{
		// beforeStatus runs before the action because the farming and industry formulas read
		// status.before.population for their pollution growth.
		status.beforeStatus ();
		actions [(int)list] ();
		audioManager.playSound ("main_button");
		passiveTurn ();
		status.disasterControl ();
		disContrler.checkCondition ();	// 재난 발생 상태 확인
		// Level-up is checked after disasterControl has changed population, so the
		// population thresholds use this turn's final value.
		checkLevelUp ();
		// Receives the pressed action so that only the ability this action raised is checked for a
		// milestone.
		checkAbilityUnit (list);
		refresh ();
		questContrler.pressed (list);
		saveCheck ();
        movePlanetCheck();
	}
		
	// 인구 수에 따른 도시 레벨 상승
	void checkLevelUp ()
	{
		// In the non-unlimited branch, int literals select the raiseLevel(int) overload, so levels
		// 1 to 3 advance once the turn count reaches 45, 95 or 140. The float literals from level
		// 4 on select raiseLevel(float), which compares population; for example, level 4 needs a
		// population of at least 50000. Levels above 7 never rise in this branch.
		int level = status.planetLevel;
		if (!status.checkUnlimited ()) {
			switch (level) {
			case 1:
				raiseLevel (45);
				break;
			case 2:
				raiseLevel (95);
				break;
			case 3:
				raiseLevel (140);
				break;
			case 4:
				raiseLevel (50000f);
				break;
			case 5:
				raiseLevel (100000f);
				break;
			case 6:
				raiseLevel (150000f);
				break;
			case 7:
				raiseLevel (200000f);
				break;
			}
				
		} else {
			// Unlimited levels follow a repeating 1800-turn cycle and need an exact turn match.
			// Levels 1 to 4 rise at 50, 100, 150 and 200. Levels 5 to 8 rise at 300, 400, 500 and
			// 600. Level 9 rises at 800, level 10 at 1000, and so on. Any level of 9 or more also
			// rises when the turn is a multiple of 1800.
			int current = status.turn % 1800;
			switch (level) {
			case 1:
			case 2:
			case 3:
			case 4:
				if (50 * level == current)
					raiseLevel ();
				break;
			case 5:
			case 6:
			case 7:
			case 8:
				if (100 * (level - 4) + 200 == current)
					raiseLevel ();
				break;
			default:
				if (200 * (level - 8) + 600 == current || current == 0)
					raiseLevel ();
				break;
			}
		}
	}

	/// <summary>
	/// Population-gated level-up; the limit is compared against the population after this turn's
	/// disaster step.
	/// </summary>
	void raiseLevel (float limit)
	{
		if (status.current.population >= limit) {
			status.ability.cityLevel++;
			levelUpButtonCheck ();
		}
	}
		
	/// <summary>
	/// Turn-gated level-up; it passes once status.turn is at or beyond the given turn.
	/// </summary>
	void raiseLevel (int turn)
	{
		if (status.turn >= turn) {
			status.ability.cityLevel++;
			levelUpButtonCheck ();
		}
	}
		
	/// <summary>
	/// Unconditional level-up, used when the caller has already matched the turn exactly.
	/// </summary>
	void raiseLevel ()
	{
		status.ability.cityLevel++;
		levelUpButtonCheck ();
	}

	// 다양한 버튼 액션들. 
	void farming ()
	{
		// Only the environment-plus-safety bonus is scaled by city level. For example, with
		// environment plus safety at 28 and level 3, the gain is 15*(1+1*3/1.5) = 45; with both at
		// 0 it stays at 15. The food gain is zero while the farming ability is 0. Pollution grows
		// by 10 + 2*level + 0.5% of the pre-action population, so level 3 with 1000 population
		// adds 21.
		status.current.population += (15.0f) * (1 + (status.ability.environment + status.ability.safety) / 28.0f 
				* status.ability.cityLevel / 1.5f);
		status.current.food += (25.0f) * (status.ability.farming / 24.0f * status.ability.cityLevel / 1.5f);
		status.current.pollution += (10.0f) + (status.ability.cityLevel * 2 + status.before.population * 0.005f);	
		// The ability grows after it has been used for this turn's food gain, so each press
		// benefits the next one. At level 3 the growth is about 4.09.
		status.ability.farming += (3 + status.ability.cityLevel / 2.75f);
	}

	void industry ()
	{
		status.current.population += (15.0f)*(1 + (status.ability.environment + status.ability.safety) / 28.0f 
				* status.ability.cityLevel / 1.5f);	
		// Money scales with the technique ability and the city level; for example, technique 27 at
		// level 3 gives 30*1*2 = 60.
		status.current.money += (30.0f) * (status.ability.technique / 27.0f * status.ability.cityLevel / 1.5f);  
		status.current.pollution += (10.0f) + (status.ability.cityLevel * 2 + status.before.population * 0.005f);	
		status.ability.technique += 3 + status.ability.cityLevel / 2.75f;
	}

	void army ()
	{
		// Costs grow with level and with protection itself. At level 1 with protection 0, one
		// press costs about 88.96 food and 87.36 money.
		status.current.food += -(95.0f * status.ability.cityLevel / 1.08f + (1 + status.ability.protection * 0.031f));	
		status.current.money += -(95.0f * status.ability.cityLevel / 1.10f + (1 + status.ability.protection * 0.039f));	
		status.ability.protection+= 3 + status.ability.cityLevel / 2.75f;
	}

	void supply ()
	{
		status.current.food += -(70.0f * status.ability.cityLevel / 1.1f + (1 + status.ability.shield * 0.65f));	
		status.current.money += -(180.0f * status.ability.cityLevel / 1.08f + (1 + status.ability.shield * 0.65f));	
		// Shield grows by 1 until cityLevel*0.12 reaches 1. At level 8 that product is 0.96 and
		// floors to 0, so the gain stays 1; at level 9 it becomes 2.
		status.ability.shield += (1.0f) + Mathf.Floor (status.ability.cityLevel * 0.12f);	
	}

	void environment ()
	{
		// Environment costs only money and has no direct resource gain.
		status.current.money += -(80.0f * status.ability.cityLevel / 1.05f + status.ability.environment * 0.05f);
		status.ability.environment += 3 + status.ability.cityLevel / 2.75f; 	
	}

	void publicSafety ()
	{
		// The parentheses differ from farming: city level scales the whole gain, not just the
		// bonus. With no bonus at level 3 the gain is 20*1*3/1.5 = 40.
		status.current.population += (20.0f) * (1 + (status.ability.environment + status.ability.safety) / 28.0f) 
				* status.ability.cityLevel / 1.5f;	
		status.current.money += -(80.0f * status.ability.cityLevel / 1.05f + status.ability.safety * 0.05f);
		status.ability.safety += 3 + status.ability.cityLevel / 2.75f;
	}

	void buyFood ()
	{
		// Moves 10% of the money into food one-to-one; for example, 500 money becomes 450 money
		// and adds 50 food.
		float temp = (status.current.money * 0.10f);
		status.current.money += -temp;
		status.current.food += temp;
	}
		
	void sellFood ()
	{
		// The reverse trade: 10% of the food becomes money at the same rate.
		float temp = (status.current.food * 0.10f);
		status.current.food += -temp;
		status.current.money += temp;	
	}

	void cleanUp ()
	{
		// Pollution removed grows with the environment ability. With environment 10 at level 2 it
		// removes 19*1.9*2 = 72.2, for a cost of 100 money.
		status.current.pollution -= 19 * (1 + status.ability.environment * 0.09f) * status.ability.cityLevel;
		status.current.money -= 100 * status.ability.cityLevel / 2;
	}

	/*================================*/
	/*		Unlimited Functions       */
	/*================================*/

	void farmingT ()
	{
		// The unlimited variants use the same formulas as the hard ones, but each gain is
		// multiplied by a per-planet factor from status.planet. A planet.food of 1.5 turns a food
		// gain of 50 into 75.
		status.current.population += (15.0f) * (1 + (status.ability.environment + status.ability.safety) / 28.0f 
				* status.ability.cityLevel / 1.5f) * status.planet.population;
		status.current.food += (25.0f) * (status.ability.farming / 24.0f * status.ability.cityLevel / 1.5f) 
				* status.planet.food;
		status.current.pollution += ((10.0f) + (status.ability.cityLevel * 2 + status.before.population * 0.005f)) 
				* status.planet.pollution;	
		status.ability.farming += (3 + status.ability.cityLevel / 2.75f) * status.planet.farming;
	}

	void industryT ()
	{
		status.current.population += (15.0f) * (1 + (status.ability.environment + status.ability.safety) / 28.0f 
				* status.ability.cityLevel / 1.5f) * status.planet.population;
		status.current.money += (30.0f) * (status.ability.technique / 27.0f * status.ability.cityLevel / 1.5f) 
				* status.planet.money;
		status.current.pollution += ((10.0f) + (status.ability.cityLevel * 2 + status.before.population * 0.005f)) 
				* status.planet.pollution;	
		status.ability.technique += (3 + status.ability.cityLevel / 2.75f) * status.planet.technique;
	}

	void armyT ()
	{
		// Only the protection growth is scaled by the planet; the food and money costs stay the
		// same as in hard mode.
		status.current.food += -(95.0f * status.ability.cityLevel / 1.08f + (1 + status.ability.protection * 0.031f));	
		status.current.money += -(95.0f * status.ability.cityLevel / 1.10f + (1 + status.ability.protection * 0.039f));	
		status.ability.protection+= (3 + status.ability.cityLevel / 2.75f) * status.planet.protection;
	}

	void supplyT ()
	{
		// No planet factor is applied here, so supply behaves exactly as in hard mode.
		status.current.food += -(70.0f * status.ability.cityLevel / 1.1f + (1 + status.ability.shield * 0.65f));	
		status.current.money += -(180.0f * status.ability.cityLevel / 1.08f + (1 + status.ability.shield * 0.65f));	
		status.ability.shield += (1.0f) + Mathf.Floor (status.ability.cityLevel * 0.12f);	
	}

	void environmentT ()
	{
		status.current.money += -(80.0f * status.ability.cityLevel / 1.05f + status.ability.environment * 0.05f);
		// The money cost is unscaled; only the ability growth uses the planet factor.
		status.ability.environment += (3 + status.ability.cityLevel / 2.75f) * status.planet.environment; 	
	}

	void publicSafetyT ()
	{
		status.current.population += (20.0f) * (1 + (status.ability.environment + status.ability.safety) / 28.0f) 
				* status.ability.cityLevel / 1.5f * status.planet.population;	
		status.current.money += -(80.0f * status.ability.cityLevel / 1.05f + status.ability.safety * 0.05f);
		status.ability.safety += (3 + status.ability.cityLevel / 2.75f) * status.planet.safety;
	}

	void buyFoodT ()
	{
		float temp = (status.current.money * 0.10f);
		status.current.money += -temp;
		status.current.food += temp;
	}
		
	void sellFoodT ()
	{
		float temp = (status.current.food * 0.10f);
		status.current.food += -temp;
		status.current.money += temp;	
	}

	void cleanUpT ()
	{
		status.current.pollution -= 19 * (1 + status.ability.environment * 0.09f) * status.ability.cityLevel;
		status.current.money -= 100 * status.ability.cityLevel / 2;
	}

	/*================================*/
	/*		Beginner Functions        */
	/*================================*/

	void farmingB ()
	{
		// The beginner variants match the hard-mode formulas term for term; beginner mode differs
		// only in the ending turn checked in headtoEnding.
		status.current.population += (15.0f) * (1 + (status.ability.environment + status.ability.safety) / 28.0f 
				* status.ability.cityLevel / 1.5f);
		status.current.food += (25.0f) * (status.ability.farming / 24.0f * status.ability.cityLevel / 1.5f);
		status.current.pollution += (10.0f) + (status.ability.cityLevel * 2 + status.before.population * 0.005f);
		status.ability.farming += (3 + status.ability.cityLevel / 2.75f);
	}

	void industryB ()
	{
		status.current.population += (15.0f)*(1 + (status.ability.environment + status.ability.safety) / 28.0f 
				* status.ability.cityLevel / 1.5f);	
		status.current.money += (30.0f) * (status.ability.technique / 27.0f * status.ability.cityLevel / 1.5f);  
		status.current.pollution += (10.0f) + (status.ability.cityLevel * 2 + status.before.population * 0.005f);	
		status.ability.technique += 3 + status.ability.cityLevel / 2.75f;
	}

	void armyB ()
	{
		status.current.food += -(95.0f * status.ability.cityLevel / 1.08f + (1 + status.ability.protection * 0.031f));	
		status.current.money += -(95.0f * status.ability.cityLevel / 1.10f + (1 + status.ability.protection * 0.039f));	
		status.ability.protection+= 3 + status.ability.cityLevel / 2.75f;
	}

	void supplyB ()
	{
		status.current.food += -(70.0f * status.ability.cityLevel / 1.1f + (1 + status.ability.shield * 0.65f));	
		status.current.money += -(180.0f * status.ability.cityLevel / 1.08f + (1 + status.ability.shield * 0.65f));	
		status.ability.shield += (1.0f) + Mathf.Floor (status.ability.cityLevel * 0.12f);	
	}

	void environmentB ()
	{
		status.current.money += -(80.0f * status.ability.cityLevel / 1.05f + status.ability.environment * 0.05f);
		status.ability.environment += 3 + status.ability.cityLevel / 2.75f; 	
	}

	void publicSafetyB ()
	{
		status.current.population += (20.0f) * (1 + (status.ability.environment + status.ability.safety) / 28.0f) 
				* status.ability.cityLevel / 1.5f;	
		status.current.money += -(80.0f * status.ability.cityLevel / 1.05f + status.ability.safety * 0.05f);
		status.ability.safety += 3 + status.ability.cityLevel / 2.75f;
	}

	void buyFoodB ()
	{
		float temp = (status.current.money * 0.10f);
		status.current.money += -temp;
		status.current.food += temp;
	}
		
	void sellFoodB ()
	{
		float temp = (status.current.food * 0.10f);
		status.current.food += -temp;
		status.current.money += temp;	
	}

	void cleanUpB ()
	{
		status.current.pollution -= 19 * (1 + status.ability.environment * 0.09f) * status.ability.cityLevel;
		status.current.money -= 100 * status.ability.cityLevel / 2;
	}

	void passiveTurn ()
	{
		// This is the second step of each turn and runs after the chosen action has been applied.
		status.turnPassive ();
	}

	// 화면 갱신 관련 함수들
	public void refresh ()
	{
		// Runs after every turn and on reload, so the button states, the resource display and the
		// cloud tint always reflect the latest status.
		checkButton ();
		resourceView.refreshView ();
		cloudPollution ();
		headtoEnding ();
	}

    /// <summary>
    /// Only buttons 2 to 8 are gated, so farming and industry stay interactable. Army and supply
    /// are disabled when money or food would fall to zero or below, and environment and safety when
    /// money would go negative. At level 1 with protection 0, army needs more than about 86.36
    /// money and 87.96 food. All three mode branches use the same thresholds.
    /// </summary>
    void checkButton()
    {
        float food = this.status.current.food;
        float money = this.status.current.money;
        float level = this.status.ability.cityLevel;
        float env = this.status.ability.environment;
        float protection = this.status.ability.protection;
        float shield = this.status.ability.shield;
        float safety = this.status.ability.safety;
        bool supplyDisabled, armyDisabled, envDisabled, publicDisabled, buyFoodDisabled, sellFoodDisabled, cleanUpDisabled;

        if (status.checkBeginner())
        {
            armyDisabled = (money - (95.0f * level / 1.10f + protection * 0.039f)) <= 0
                           || (food - (95.0f * level / 1.08f + protection * 0.031f)) <= 0;
            supplyDisabled = (money - (180.0f * level / 1.08f + shield * 0.65f)) <= 0
                            || (food - (70.0f * level / 1.1f + shield * 0.65f)) <= 0;
            envDisabled = (money - (80.0f * level / 1.05f + env * 0.05f)) < 0;
            publicDisabled = (money - (80.0f * level / 1.05f + safety * 0.05f)) < 0;
            buyFoodDisabled = (money < 100.0f);
            sellFoodDisabled = (food < 50.0f);
            cleanUpDisabled = (money < 100.0f * level / 2f);
        }
        else if (status.checkHard())
        {
            armyDisabled = (money - (95.0f * level / 1.10f + protection * 0.039f)) <= 0
                           || (food - (95.0f * level / 1.08f + protection * 0.031f)) <= 0;
            supplyDisabled = (money - (180.0f * level / 1.08f + shield * 0.65f)) <= 0
                            || (food - (70.0f * level / 1.1f + shield * 0.65f)) <= 0;
            envDisabled = (money - (80.0f * level / 1.05f + env * 0.05f)) < 0;
            publicDisabled = (money - (80.0f * level / 1.05f + safety * 0.05f)) < 0;
            buyFoodDisabled = (money < 100.0f);
            sellFoodDisabled = (food < 50.0f);
            cleanUpDisabled = (money < 100.0f * level / 2f);
        }
        else
        {
            armyDisabled = (money - (95.0f * level / 1.10f + protection * 0.039f)) <= 0
                        || (food - (95.0f * level / 1.08f + protection * 0.031f)) <= 0;
            supplyDisabled = (money - (180.0f * level / 1.08f + shield * 0.65f)) <= 0
                            || (food - (70.0f * level / 1.1f + shield * 0.65f)) <= 0;
            envDisabled = (money - (80.0f * level / 1.05f + env * 0.05f)) < 0;
            publicDisabled = (money - (80.0f * level / 1.05f + safety * 0.05f)) < 0;
            buyFoodDisabled = (money < 100.0f);
            sellFoodDisabled = (food < 50.0f);
            cleanUpDisabled = (money < 100.0f * level / 2f);
        }

        buttonInteractive(armyDisabled, 2);
        buttonInteractive(supplyDisabled, 3);
        buttonInteractive(envDisabled, 4);
        buttonInteractive(publicDisabled, 5);
        buttonInteractive(buyFoodDisabled, 6);
        buttonInteractive(sellFoodDisabled, 7);
        buttonInteractive(cleanUpDisabled, 8);
    }

    /// <summary>
    /// Nothing happens on game over. Above planetLevel 13 only the sound plays; otherwise the tiles
    /// advance and all buttons lock briefly.
    /// </summary>
    void levelUpButtonCheck ()
	{	
		if (checkGameOver ()) {
			return;
		}
		audioManager.playDisaster ("level_up");
		if (status.planetLevel > 13)
			return;
		tilesView.levelUp ();
		StartCoroutine (waitLevelupButton ());
	}

	/// <summary>
	/// Toggles each button's enabled flag rather than interactable, so the affordability state set
	/// by checkButton survives the 3-second lock.
	/// </summary>
	IEnumerator waitLevelupButton ()
	{
		for (int i = 0; i < buttonList.Length; i++) {
			buttonList [i].enabled = false;
		}
		yield return new WaitForSeconds (3.0f);
		for (int i = 0; i < buttonList.Length; i++) {
			buttonList [i].enabled = true;
		}
	}

	public void resetLevelButton ()
	{
		checkButton ();
		tilesView.reset ();
	}

	void showFeedback (int num)
	{
		// num comes from the button index in setButtons, so feedbackImage needs at least as many
		// sprites as buttonList.
		feedback.sprite = feedbackImage [num];
		feedback.transform.parent.GetComponent<Animator> ().speed = 1.0f;
		feedback.transform.parent.GetComponent<Animator> ().Play (0);
	}

	void buttonInteractive (bool disabled, int pos)
	{
		if (disabled)
			buttonList [pos].interactable = false;
		else
			buttonList [pos].interactable = true;
	}

	// 미래 엔딩으로 넘어가는 조건 체크.
	void headtoEnding ()
	{
		// No check is made on turn 0. Game over starts the ending in every mode. Apart from that,
		// unlimited mode never ends on a turn count; beginner mode ends from turn 500 and the
		// other modes from turn 650.
		if (status.turn == 0)
			return;
		if (checkGameOver ()) {
			StartCoroutine (showEnding ());
			return;
		}
		if (status.checkUnlimited ()) {
			return;
		} else if (status.turn < (status.checkBeginner () ? 500 : 650)) {
			return;
		}
		StartCoroutine (showEnding ());
	}

	bool checkGameOver ()
	{
		// The game is over when population or food is at or below zero, or when pollution reaches
		// the limit returned by pollutionCalc.
		return (status.current.population <= 0 || status.current.food <= 0 || status.pollutionCalc () <= status.current.pollution);
	}

	void cloudPollution ()
	{
		UnityEngine.UI.Image[] firstCloud = clouds [0].GetComponentsInChildren<UnityEngine.UI.Image> ();
		UnityEngine.UI.Image[] secondCloud = clouds [1].GetComponentsInChildren<UnityEngine.UI.Image> ();
		// Brightness falls linearly with pollution and alpha stays at 1. Pollution 0 gives white,
		// half the limit gives 0.5 grey, and reaching the limit gives black.
		float temp = 1.0f - (status.current.pollution / status.pollutionCalc ());
		Color color = new Vector4 (temp, temp, temp, 1);
		for (int i = 0; i < firstCloud.Length; i++) {
			firstCloud [i].color = color;
			secondCloud [i].color = color;
		}
	}
		
	/// <summary>
	/// Stops all audio and hides the listed objects while the tiles fade. It waits for the fadeOut
	/// coroutine to finish, then switches to the ending layout and shows the hidden objects again.
	/// </summary>
	IEnumerator showEnding ()
	{
		// 코루틴의 문제.
		yield return null;
		audioManager.stopDisaster ();
		audioManager.stopSound ();
		audioManager.playSound ("head_ending");
		for (int i = 0; i < endingHideObjects.Length; i++)
			endingHideObjects [i].SetActive (false);
		yield return StartCoroutine (tilesView.fadeOut ());
		layoutManager.changeLayout (LayoutManager.layoutList.ENDING);
		for (int i = 0; i < endingHideObjects.Length; i++)
			endingHideObjects [i].SetActive (true);
	}

	void checkAbilityUnit (actionList action)
	{
		// Supply, buy, sell and clean-up have no ability milestone, so the default case returns
		// without a message.
		string ability = string.Empty;
		int stat = 0;
		switch (action) {
		case actionList.FARMING:
			ability = "FARMING";
			stat = (int)status.ability.farming;
			break;
		case actionList.INDUSTRY:
			ability = "INDUSTRY";
			stat = (int)status.ability.technique;
			break;
		case actionList.ARMY:
			ability = "PROTECTION";
			stat = (int)status.ability.protection;
			break;
		case actionList.ENVIRONMENT:
			ability = "ENVIRONMENT";
			stat = (int)status.ability.environment;
			break;
		case actionList.PUBLIC_SAFETY:
			ability = "SAFETY";
			stat = (int)status.ability.safety;
			break;
		default:
			return;
		}

		// The milestone message shows when the truncated ability is at least 100 and less than 3
		// above a multiple of 100. For example, 201 shows 200, while 203 or 99 show nothing.
		int stat_hundred = stat % (100);
		bool is_approach = stat_hundred < 3 && !(stat < 100);
		if (is_approach) {
			statShowText.text = string.Format (I2.Loc.ScriptLocalization.Get ("achieve"),
				I2.Loc.ScriptLocalization.Get (ability), stat - stat_hundred);
			StartCoroutine (showTextAni ());

		}
	}

	/// <summary>
	/// Blinks the message six times, 0.6 seconds on and 0.6 seconds off, about 7.2 seconds in all,
	/// and leaves it hidden.
	/// </summary>
	IEnumerator showTextAni ()
	{
		var wait = new WaitForSeconds (0.6f);
		GameObject text = statShowText.gameObject;
		int count = 0;
		while (count < 6) {
			text.SetActive (true);
			yield return wait;
			text.SetActive (false);
			yield return wait;
			count++;
		}
	}

	void saveCheck ()
	{
		// Saves whenever the turn after this action is a multiple of 100.
		if (status.turn % 100 == 0) {
			save.saving ();
		}
	}

    /// <summary>
    /// On every turn that is a multiple of 1800, the planet-move modal opens unless the game is
    /// over. This matches the 1800-turn cycle used for unlimited level-ups, although this check
    /// itself does not look at the game mode.
    /// </summary>
    private void movePlanetCheck()
    {
        if (checkGameOver())
            return;

        if (status.turn % 1800 == 0)
        {
            movePlanetModal.SetActive(true);
        }
    }
}
