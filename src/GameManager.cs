/*
 * Runs the turn-based state of the game: resources, abilities, difficulty mode, random disasters
 * and the Escape-key quit modal. A turn calls turnPassive, then disasterControl, which rolls for a
 * new disaster through disasterActivate or applies an ongoing one through disasterDuration and
 * warControl. naturalNum is then used to round and clamp the values those steps change. All of
 * these read and write the shared current, before, max and ability objects, and init must run
 * first to reset them.
 */
using UnityEngine;

public class GameManager : SA.Common.Pattern.Singleton<GameManager> {
	
	[SerializeField]
	private GameObject exitModal;

	[HideInInspector]
	public int turn;

	[HideInInspector]
	public calamity currentStatus;

	[HideInInspector]
	public int disasterTurn;
	[HideInInspector]
	public int accumulateTurn;
	[HideInInspector]
	public float effectScale;

	[HideInInspector]
	public bool useAds;

	[HideInInspector]
	public int defensedCount;

	[HideInInspector]
	public gameMode modeType;

	[HideInInspector]
	public int movePlanet;
	
	private GameObject modal;

	/// <summary>
	/// current is changed by disasters, before holds the snapshot taken by beforeStatus, and max
	/// holds the highest population and food reached, which is tracked only in unlimited mode.
	/// </summary>
	public Resource current = new Resource();
	public Resource before = new Resource();
	public Resource max = new Resource();

	public Ability ability = new Ability(); // 국력

	public Planet planet = new Planet();

	/// <summary>
	/// checkDisaster returns the numeric position of these values, so reordering them changes what
	/// callers receive; disasterActivate never chooses NORMAL or DEFENSE.
	/// </summary>
	public enum calamity {
		NORMAL,
		FLOOD,
		HEAVY_SNOW,
		DROUGHT,
		EARTHQUAKE,
		EPIDEMIC,
		WAR,
		DEFENSE
	};

	public enum gameMode {
		BEGINNER,
		HARD,
		UNLIMITED
	};
	
	[HideInInspector]
	public int planetLevel {
		get {
			return ((int)ability.cityLevel - (movePlanet * 14));
		}
	}

	/// <summary>
	/// current and max start from the same values, and tipStat needs a TipManager on the same
	/// GameObject.
	/// </summary>
	public void init() {
		turn = 0;
		current.setValue(100.0f, 10.0f, 50.0f, 0.0f);
		max.setValue(100.0f, 10.0f, 50.0f, 0.0f);
		planet = new Planet();
		tipStat();
		disasterTurn = 0;
		accumulateTurn = 0;
		useAds = false;
		defensedCount = 0;
		currentStatus = calamity.NORMAL;
		effectScale = 0;
		movePlanet = 0;
	}

	private void tipStat() {
		// The array needs at least six entries; entry 5 is added to each of the five ability
		// values, and entries 0 to 4 each go to one of them.
		float[] stat = GetComponent<TipManager>().getAllStat();
		ability.setValue(1.0f, 1.0f + stat[0] + stat[5], 1.0f + stat[1] + stat[5], 1.0f + stat[2] + stat[5], 1.0f + stat[3] + stat[5], 1.0f + stat[4] + stat[5], 0.0f);
	}

	/// <summary>
	/// The order matters: values are rounded, then raised to at least zero, then capped, and only
	/// then is max updated. Population and food are not clamped at zero.
	/// </summary>
	public void naturalNum() { //반올림
		current.money = Mathf.Round(current.money);
		current.population = Mathf.Round(current.population);
		current.food = Mathf.Round(current.food);
		current.pollution = Mathf.Round(current.pollution);
		ability.farming = Mathf.Round(ability.farming);
		ability.technique = Mathf.Round(ability.technique);
		ability.environment = Mathf.Round(ability.environment);
		ability.safety = Mathf.Round(ability.safety);
		ability.protection = Mathf.Round(ability.protection);
		checkMinus();
		checkMax();
		maxResourceCheck();
	}

	private void checkMinus() {  //0 이하로 안내려가게함
		if(current.pollution < 0.0f) current.pollution = 0.0f;
		if(current.money < 0.0f) current.money = 0.0f;
		if(ability.farming < 0.0f) ability.farming = 0.0f;
		if(ability.technique < 0.0f) ability.technique = 0.0f;
		if(ability.environment < 0.0f) ability.environment = 0.0f;
		if(ability.safety < 0.0f) ability.safety = 0.0f;
		if(ability.protection < 0.0f) ability.protection = 0.0f;
		if(ability.shield < 0.0f) ability.shield = 0.0f;
	}
	
	/// <summary>
	/// Shield is not capped here, although checkMinus clamps it at zero.
	/// </summary>
	private void checkMax() {
		float maxValue = maxStatCalc();
		
		if(ability.farming > maxValue) ability.farming = maxValue;
		if(ability.technique > maxValue) ability.technique = maxValue;
		if(ability.environment > maxValue) ability.environment = maxValue;
		if(ability.safety > maxValue) ability.safety = maxValue;
		if(ability.protection > maxValue) ability.protection = maxValue;
	}

	private void maxResourceCheck() {
		if(!checkUnlimited()) return;

		if(current.population > max.population) max.population = current.population;
		if(current.food > max.food) max.food = current.food;
	}

	public float maxStatCalc() {
		// In unlimited mode the cap grows by 50 for every full 200 turns, so turn 450 gives 500 +
		// 50 * 2 = 600.
		return (checkUnlimited()) ? 500 + (50 * (int)(turn / 200)) : 500;
	}

	public void turnPassive() {
		turn++;
		beforeStatus();
	}

	/// <summary>
	/// Disaster pollution formulas read before.population, so this snapshot decides how large that
	/// term is.
	/// </summary>
	public void beforeStatus() {
		before.money = current.money;
		before.population = current.population;
		before.food = current.food;
		before.pollution = current.pollution;
	}
	
	public void disasterControl() {
		// No disaster logic runs for the first 30 turns, and accumulateTurn does not count during
		// them.
		if(turn < 30) return;
		
		accumulateTurn++;
		
		// While DEFENSE is active, only the countdown moves; the status is not changed here.
		if(currentStatus == calamity.DEFENSE) {
			disasterTurn = disasterTurn-1;
			return;
		}
		
		if(currentStatus != calamity.NORMAL) {
			// The snapshot is refreshed first so that disasterDuration uses this turn's
			// population.
			beforeStatus();
			disasterDuration();
			return;
		}
		
		int rand = UnityEngine.Random.Range(0, 1000);
		
		// The roll is out of 1000. Outside unlimited mode the factor is 0.75 whatever the mode:
		// with turn 100 and protection 50, (2 - 1) * 6 * 0.75 = 4.5 truncates to 4, so rand < 16.
		// In unlimited mode the turn and protection term is truncated before it is multiplied by
		// planet.disasterPro.
		bool randResult = (checkUnlimited()) ? rand < (12.0f + (int)(turn * 0.02f - ability.protection * 0.02f) * 6 * planet.disasterPro) : rand < ((12) + (int)((turn * 0.02f - ability.protection * 0.02f) * 6 * 0.75f));
		
		if(randResult) {
			// The same roll is passed on, so lower values choose the earlier disasters in the
			// bands.
			disasterActivate(rand);
		}
	}
	
	private void disasterActivate(int num) {
		setEffectScale();
		
		// With turn 100, protection 50, disasterPro 1 and a mode other than beginner, probPlus is
		// 1. That gives the bands flood < 4, snow < 8, drought < 12, earthquake < 14, epidemic <
		// 16 and war otherwise.
		int probPlus = ((int)((turn * 0.02f - ability.protection * 0.02f) * ((checkBeginner()) ? 0.75f : 1.0f) * planet.disasterPro));
		
		if(num < (3 + probPlus)) {
			currentStatus = calamity.FLOOD;
			// With turn 600 and protection 150, 2 - 1 gives 12 + 1 = 13 turns. A high protection
			// value can push the added term negative.
			disasterTurn = 12 + (int)(turn / 300.0f - ability.protection / 150.0f);
		} else if(num < (6 + probPlus * 2)) {
			currentStatus = calamity.HEAVY_SNOW;
			disasterTurn = 12 + (int)(turn / 300.0f - ability.protection / 150.0f);
		} else if(num < (9 + probPlus * 3)) {
			currentStatus = calamity.DROUGHT;
			disasterTurn = 12 + (int)(turn / 300.0f - ability.protection / 150.0f);
		} else if(num < (10 + probPlus * 4)) {
			currentStatus = calamity.EARTHQUAKE;
			disasterTurn = 9 + (int)(turn / 300.0f - ability.protection / 150.0f);
		} else if(num < (11 + probPlus * 5)) {
			currentStatus = calamity.EPIDEMIC;
			disasterTurn = 9 + (int)(turn / 300.0f - ability.protection / 150.0f);
		} else {
			currentStatus = calamity.WAR;
			disasterTurn = 7 + (int)(turn / 300.0f - ability.protection / 150.0f);
		}
		
		int disasterMin = (checkBeginner()) ? 3 : 5;
		// Durations are never shorter than 3 turns in beginner mode or 5 turns in other modes.
		if(disasterTurn < disasterMin) disasterTurn = disasterMin;
	}
	
	private void disasterDuration() { //재난중일때마다 호출
		// Each branch applies the same formulas. Only the multiplier changes: 0.75 for beginner,
		// 1.35 for hard, and planet.disasterFig for the other modes.
		if(checkBeginner()) {
			switch(currentStatus) {
			case calamity.FLOOD:
				current.food += disasterStatMinusT(135.0f, ability.farming) * effectScale * 0.75f;
				current.population += disasterStatMinusT(110.0f, ability.technique) * effectScale * 0.75f;
				current.pollution += (3.0f + (ability.cityLevel * 2) + before.population * 0.028f) * effectScale * 0.75f;
				break;
			case calamity.HEAVY_SNOW:
				current.money += disasterStatMinusT(130.0f, ability.safety) * effectScale * 0.75f;
				current.population += disasterStatMinusT(130.0f, ability.technique) * effectScale * 0.75f;
				ability.technique += -(1.0f + ability.cityLevel * 1.2f);
				break;
			case calamity.DROUGHT:
				current.money += disasterStatMinusT(130.0f, ability.safety) * effectScale * 0.75f;
				current.food += disasterStatMinusT(170.0f, ability.farming) * effectScale * 0.75f;
				ability.farming += -(1.0f + ability.cityLevel * 1.2f);
				break;
			case calamity.EARTHQUAKE:
				ability.technique -= (2.0f + (ability.cityLevel / 1.5f)) * effectScale * 0.75f;
				ability.safety -= (2.0f + (ability.cityLevel / 1.5f)) * effectScale * 0.75f;
				current.food += disasterStatMinusT2(205.0f, ability.safety) * effectScale * 0.75f;
				current.pollution += (5.0f + (ability.cityLevel * 2) + before.population * 0.028f) * effectScale * 0.75f;
				break;
			case calamity.EPIDEMIC:
				ability.protection += -(2.0f + (ability.cityLevel / 1.5f)) * effectScale * 0.75f;
				ability.environment += -(2.0f + (ability.cityLevel / 1.5f)) * effectScale * 0.75f;
				current.population += disasterStatMinusT2(145.0f, ability.safety) * effectScale * 0.75f;
				current.pollution += (5.0f + (ability.cityLevel * 2) + before.population * 0.028f) * effectScale * 0.75f;
				break;
			case calamity.WAR:
				warControl();
				break;
			}
		} else if(checkHard()) { //어려움
			switch(currentStatus) {
			case calamity.FLOOD:
				current.food += disasterStatMinusT(135.0f, ability.farming) * effectScale * 1.35f;
				current.population += disasterStatMinusT(110.0f, ability.technique) * effectScale * 1.35f;
				current.pollution += (3.0f + (ability.cityLevel * 2) + before.population * 0.028f) * effectScale * 1.35f;
				break;
			case calamity.HEAVY_SNOW:
				current.money += disasterStatMinusT(130.0f, ability.safety) * effectScale * 1.35f;
				current.population += disasterStatMinusT(130.0f, ability.technique) * effectScale * 1.35f;
				ability.technique += -(1.0f + ability.cityLevel * 1.2f);
				break;
			case calamity.DROUGHT:
				current.money += disasterStatMinusT(130.0f, ability.safety) * effectScale * 1.35f;
				current.food += disasterStatMinusT(170.0f, ability.farming) * effectScale * 1.35f;
				ability.farming += -(1.0f + ability.cityLevel * 1.2f);
				break;
			case calamity.EARTHQUAKE:
				ability.technique -= (2.0f + (ability.cityLevel / 1.5f)) * effectScale * 1.35f;
				ability.safety -= (2.0f + (ability.cityLevel / 1.5f)) * effectScale * 1.35f;
				current.food += disasterStatMinusT2(205.0f, ability.safety) * effectScale * 1.35f;
				current.pollution += (5.0f + (ability.cityLevel * 2) + before.population * 0.028f) * effectScale * 1.35f;
				break;
			case calamity.EPIDEMIC:
				ability.protection += -(2.0f + (ability.cityLevel / 1.5f)) * effectScale * 1.35f;
				ability.environment += -(2.0f + (ability.cityLevel / 1.5f)) * effectScale * 1.35f;
				current.population += disasterStatMinusT2(145.0f, ability.safety) * effectScale * 1.35f;
				current.pollution += (5.0f + (ability.cityLevel * 2) + before.population * 0.028f) * effectScale * 1.35f;
				break;
			case calamity.WAR:
				warControl();
				break;
			}
		} else { // 보통, 무한모드
			switch(currentStatus) {
			case calamity.FLOOD:
				current.food += disasterStatMinusT(135.0f, ability.farming) * effectScale * planet.disasterFig;
				current.population += disasterStatMinusT(110.0f, ability.technique) * effectScale * planet.disasterFig;
				current.pollution += (3.0f + (ability.cityLevel * 2) + before.population * 0.028f) * effectScale * planet.disasterFig;
				break;
			case calamity.HEAVY_SNOW:
				current.money += disasterStatMinusT(130.0f, ability.safety) * effectScale * planet.disasterFig;
				current.population += disasterStatMinusT(130.0f, ability.technique) * effectScale * planet.disasterFig;
				ability.technique += -(1.0f + ability.cityLevel * 1.2f) * planet.disasterFig;
				break;
			case calamity.DROUGHT:
				current.money += disasterStatMinusT(130.0f, ability.safety) * effectScale * planet.disasterFig;
				current.food += disasterStatMinusT(170.0f, ability.farming) * effectScale * planet.disasterFig;
				ability.farming += -(1.0f + ability.cityLevel * 1.2f) * planet.disasterFig;
				break;
			case calamity.EARTHQUAKE:
				ability.technique -= (2.0f + (ability.cityLevel / 1.5f)) * effectScale * planet.disasterFig;
				ability.safety -= (2.0f + (ability.cityLevel / 1.5f)) * effectScale * planet.disasterFig;
				current.food += disasterStatMinusT2(205.0f, ability.safety) * effectScale * planet.disasterFig;
				current.pollution += (5.0f + (ability.cityLevel * 2) + before.population * 0.028f) * effectScale * planet.disasterFig;
				break;
			case calamity.EPIDEMIC:
				ability.protection += -(2.0f + (ability.cityLevel / 1.5f)) * effectScale * planet.disasterFig;
				ability.environment += -(2.0f + (ability.cityLevel / 1.5f)) * effectScale * planet.disasterFig;
				current.population += disasterStatMinusT2(145.0f, ability.safety) * effectScale * planet.disasterFig;
				current.pollution += (5.0f + (ability.cityLevel * 2) + before.population * 0.028f) * effectScale * planet.disasterFig;
				break;
			case calamity.WAR:
				warControl();
				break;
			}
		}

		// The countdown runs after the effects, so a disaster lasting 5 turns applies its effects
		// 5 times before the status returns to NORMAL.
		disasterTurn = disasterTurn-1;

		if(disasterTurn <= 0)
			currentStatus = calamity.NORMAL;
	}
	
	private void warControl() { //전쟁
		float disasterMinus;
		float statMinus;
		
		if(checkBeginner()) {
			// Protection reduces the loss. With cityLevel 0, protection 0 and effectScale 1 in
			// beginner mode, the loss is 145 * 0.75 = 108.75.
			disasterMinus = ((145.0f * (1.0f + (ability.cityLevel / 1.5f)) - (ability.protection * 1.3f)) * effectScale * 0.75f);
			statMinus = (1.0f + (ability.cityLevel / 3.0f)) * effectScale * 0.75f;
		} else if(checkHard()) {
			disasterMinus = ((145.0f * (1.0f + (ability.cityLevel / 1.5f)) - (ability.protection * 1.3f)) * effectScale * 1.35f);
			statMinus = (1.0f + (ability.cityLevel / 3.0f)) * effectScale * 1.35f;
		} else {
			disasterMinus = ((145.0f * (1.0f + (ability.cityLevel / 1.5f)) - (ability.protection * 1.3f)) * effectScale * planet.disasterFig);
			statMinus = (1.0f + (ability.cityLevel / 3.0f)) * effectScale * planet.disasterFig;
		}
		// The same amount is taken from money, population and food.
		current.money -= disasterMinus;
		current.population -= disasterMinus;
		current.food -= disasterMinus;
		current.pollution += (10.0f + (ability.cityLevel * 2) + before.population * 0.02f) * effectScale * ((checkBeginner()) ? 0.75f : checkHard()? 1.35f : planet.disasterFig);
		ability.farming -= statMinus;
		ability.technique -= statMinus;
		ability.protection -= statMinus;
		ability.safety -= statMinus;
		ability.environment -= statMinus;
	}
	
	public bool checkUnlimited() {
		return modeType == gameMode.UNLIMITED;
	}

	public bool checkBeginner() {
		return modeType == gameMode.BEGINNER;
	}

	public bool checkHard() {
		return modeType == gameMode.HARD;
	}
	
	private void setEffectScale() {
		float addScale = planet.disasterScale - 1.0f;
		// accumulateTurn counts disasterControl calls since the last disaster started. For
		// example, 25 calls with disasterScale 1 give floor(91.7 / 10) / 10 = 0.9.
		effectScale = (Mathf.Floor((50.0f + (accumulateTurn / 25.0f * 41.7f)) / 10.0f) / 10.0f) + addScale;
		// The count is reset so that the next disaster's scale starts from the calls made after
		// this one.
		accumulateTurn = 0;
		// With cityLevel 0 the cap is 1.0, and every 10 levels raise it by about 0.9.
		float scaleMax = Mathf.Floor((100.0f + (ability.cityLevel * 9.0f)) / 10.0f) / 10.0f;
		if(effectScale > scaleMax) effectScale = scaleMax;
	}
	
	private float disasterStatMinusT(float constant, float stat) {
		// The result is always negative when the inputs are non-negative. With constant 135,
		// cityLevel 0, stat 10 and protection 10 it is -(135 + 20 / 1.12), about -152.9.
		return -(constant * (1.0f + ability.cityLevel / 1.015f) + ((stat + ability.protection) / 1.12f));
	}
	
	private float disasterStatMinusT2(float constant, float stat) {
		// This works like disasterStatMinusT but with larger divisors, so cityLevel and the stats
		// count for less.
		return -(constant * (1.0f + ability.cityLevel / 1.1f) + ((stat + ability.protection) / 1.25f));
	}
	
	public int checkDisaster() {
		return (int)currentStatus;
	}

	public float pollutionCalc() {
		if(checkUnlimited()) {
			// The pollution limit is lowest in unlimited mode and highest in beginner mode. For
			// example, hard or normal mode at cityLevel 2 gives 4500 * 3.5 = 15750.
			return 3500.0f * (1.0f + ability.cityLevel * 1.25f);
		} else if(checkBeginner()) {
			return 5000.0f * (1.0f + ability.cityLevel * 1.25f);
		}
		return 4500.0f * (1.0f + ability.cityLevel * 1.25f);
	}

	private void Update () {
		// A modal registered through setQuitModal is closed first. Only when none is registered
		// does Escape open the exit modal.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(modal) {
				// The reference is kept after the modal is hidden, so later Escape presses keep
				// targeting it until releaseQuitModal runs.
				modal.SetActive(false);
				return;
			}

			exitModal.SetActive(true);
		}
	}

	public void gameOff() {
		Application.Quit();
	}

	public void setQuitModal(GameObject modal) {
		this.modal = modal;
	}

	public void releaseQuitModal() {
		this.modal = null;
	}
}
