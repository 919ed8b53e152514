/*
 * End-to-end tests that each play one job of the game from the start screen through the Play base.
 * Each test drives the scene with Run steps (taps, waits, sliders, back, pause), then reads what
 * is shown, tappable or printed, and the game and save state. Tests may set fields on Game, Save
 * or the quest directly to reach a turn, level or disaster quickly, then let a normal tap carry
 * the game across that point. Load() in the middle of a test starts a fresh scene, which shows
 * what the game kept across a run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of design.md, played from the start screen.</summary>
public class JobTests : Play
{
    [Fact]
    public void Launch_shows_the_start_screen_with_its_music_and_locks_two_modes()
    {
        Assert.Equal("Start", Text("start/label"));
        Assert.Contains("play: start_music", printed.ToString());
        Assert.True(Shown("languageModal"));
        Run("back", "tap start");
        Assert.False(Tappable("normalBtn"));
        Assert.False(Tappable("unlimitedBtn"));

        // The unlock is set before Load so the scene built by it starts with both locked modes
        // tappable.
        Save.isUnlimited = true;
        Load();
        Run("back", "tap start");
        Assert.True(Tappable("normalBtn"));
        Assert.True(Tappable("unlimitedBtn"));
    }

    [Fact]
    public void New_game_launches_the_rocket_for_two_seconds_then_shows_the_prologue_once()
    {
        Run("back", "tap start", "tap beginnerBtn", "wait 1.5");
        Assert.False(Shown("modeModal"));
        Assert.True(Shown("START"));
        Run("wait 0.5");
        Assert.True(Shown("PROLOGUE"));
        Assert.Equal(GameManager.gameMode.BEGINNER, Game.modeType);

        // Clearing an ending and resetting, then loading again, shows the prologue is skipped on a
        // second new game: the same taps and two seconds land on MAIN.
        Game.GetComponent<EndingManager>().setClearEnding(7);
        Game.GetComponent<SaveManager>().gameReset();
        Load();
        Run("tap start", "tap beginnerBtn", "wait 2");
        Assert.True(Shown("MAIN"));
    }

    [Fact]
    public void Prologue_goes_next_and_back_then_to_the_main_screen_or_back_to_the_gallery()
    {
        Run("back", "tap start", "tap beginnerBtn", "wait 2");
        Assert.Equal("A new planet waits below.", Text("content"));
        Assert.False(Shown("PROLOGUE/back"));
        Run("tap next");
        Assert.Equal("Your people land with little but hope.", Text("content"));
        Run("tap back");
        Assert.Equal("A new planet waits below.", Text("content"));
        Assert.False(Shown("PROLOGUE/back"));
        // Four more taps after returning to the first page reach the fifth and last page; one more
        // leaves the prologue.
        Run("tap next", "tap next", "tap next", "tap next");
        Assert.Equal("Lead the city well, governor.", Text("content"));
        Run("tap next");
        Assert.True(Shown("MAIN"));

        Load();
        // Opened from the gallery, the same five pages end on the start screen with the gallery
        // still open, not on MAIN.
        Run("tap gallery", "tap prologue", "tap next", "tap next", "tap next", "tap next", "tap next");
        Assert.True(Shown("START"));
        Assert.True(Shown("galleryModal"));
    }

    [Fact]
    public void Turn_runs_the_action_and_shows_values_deltas_feedback_and_milestones()
    {
        NewGame("beginnerBtn");
        Assert.False(Tappable("army"));
        Run("tap farming");
        Assert.Equal(1, Game.turn);
        Assert.Equal("26", Text("resource/population"));
        // The start population is 10 on this path, so 26 shown after one turn matches the +16
        // delta.
        Assert.Equal("+16", Text("diffPopulation"));
        Assert.Equal("51", Text("resource/food"));
        Assert.Equal("12", Text("resource/pollution"));
        Assert.Equal("feedbackImage0", Program.Find<Image>("feedback").sprite.name);

        // Set to 97 so one more farming turn crosses 100 and triggers the milestone text.
        Game.ability.farming = 97;
        Run("tap farming");
        Assert.Equal("Farming reached 100!", Text("statShowText"));
    }

    [Fact]
    public void Level_up_grows_the_tiles_and_locks_the_buttons_for_three_seconds()
    {
        NewGame("beginnerBtn");
        Assert.True(Shown("tiles0"));
        Assert.False(Shown("tiles1"));
        // Turn 44 is set so the next tap ends on the turn that raises the city to level 2.
        Game.turn = 44;
        Run("tap farming");
        Assert.Equal(2, Game.ability.cityLevel);
        Assert.Equal("2", Text("cityLevel"));
        Assert.True(Shown("tiles1"));
        Assert.False(Tappable("industry"));
        Run("wait 3");
        Assert.True(Tappable("industry"));
    }

    [Fact]
    public void Disaster_warns_then_shows_what_it_lowers_and_hits_each_turn_until_it_ends()
    {
        NewGame("beginnerBtn");
        Game.turn = 30;
        Game.ability.cityLevel = 4;
        Game.current.setValue(100000, 5000, 5000, 0);
        // Farming is tapped until the status leaves NORMAL, capped at 300 taps so a disaster that
        // never comes fails the assert below instead of looping forever.
        for (int i = 0; i < 300 && Game.currentStatus == GameManager.calamity.NORMAL; i++) Run("tap farming");
        Assert.Equal(GameManager.calamity.WAR, Game.currentStatus);
        Assert.Equal("War is coming!", Text("warningText"));
        // Rows 8 and 9 of statList are the ones this war lowers, and the alarm and the disaster
        // modal both list them.
        int[] allPollution = { 8, 9 };
        Assert.Equal(allPollution, Rows("alarmModal"));

        Run("wait 1", "tap okButton");
        Assert.False(Shown("alarmModal"));
        Assert.True(Shown("disasterModal"));
        Assert.True(Shown("condition"));
        Assert.Equal(allPollution, Rows("disasterModal"));
        int left = Game.disasterTurn;
        Run("back", "tap environment");
        // The first environment tap after the modal closes takes one turn off the disaster; the
        // loop then spends the rest, left minus one taps, so it ends exactly when the count
        // reaches zero.
        Assert.Equal(left - 1, Game.disasterTurn);
        for (int i = 1; i < left; i++) Run("tap environment");
        Assert.Equal(GameManager.calamity.NORMAL, Game.currentStatus);
        Assert.False(Shown("condition"));
    }

    /// <summary>The rows of what a disaster lowers that the modal shows, by the order of DisasterModal.minus.</summary>
    private static int[] Rows(string modal)
    {
        // Indices 0 to 9 cover every statList row; the result holds only those shown, in ascending
        // order.
        return Enumerable.Range(0, 10).Where(i => Shown(modal + "/statList" + i)).ToArray();
    }

    [Fact]
    public void Quest_counts_progress_then_pays_its_reward_and_draws_the_next()
    {
        NewGame("beginnerBtn");
        QuestContrler quest = Object.FindObjectOfType<QuestContrler>();
        // A count of 3 of 5 means two farming turns finish the quest, so the first tap shows 4/5
        // and the second opens the reward.
        quest.quest = new Quest { level = 1, pos = 0, maxCount = 5, count = 3 };
        quest.setQuest();
        Run("tap farming");
        Assert.Equal("4/5", Text("questCount"));
        Assert.False(Shown("rewardModal"));
        Run("tap farming");
        // Farming is read after the reward modal opens but before it is confirmed, so the +5 can
        // be checked alone.
        float farming = Game.ability.farming;
        Assert.True(Shown("rewardModal"));
        Assert.Equal("Farming+5\nShield+1", Text("rewardModalText"));
        Run("tap rewardModalButton");
        Assert.False(Shown("rewardModal"));
        Assert.Equal(farming + 5, Game.ability.farming);
        Assert.Equal(1, Game.ability.shield);
        // The next quest is drawn with its own maxCount, so the expected text is built from it
        // rather than a fixed number.
        Assert.Equal("0/" + quest.quest.maxCount, Text("questCount"));
    }

    [Fact]
    public void Stats_panel_shows_the_five_abilities_against_their_maximum()
    {
        NewGame("beginnerBtn");
        Game.ability.safety = 120;
        Run("tap statsButton");
        Assert.Equal("120", Text("stats/statList3"));
        Assert.Equal("/500", Text("stats/maxList3"));
        // Slider.value is clamped to maxValue, which defaults to 1, so 120 only survives if the
        // panel sets maxValue to 500 before the value.
        Assert.Equal(120, Program.Find<Slider>("graphList3").value);
        Assert.Equal(500, Program.Find<Slider>("graphList3").maxValue);
    }

    [Fact]
    public void Shop_trades_gems_earns_them_by_ads_and_the_store_never_charges()
    {
        NewGame("beginnerBtn");
        Run("tap shopButton");
        Assert.False(Tappable("buyPopulation"));
        // Four ad taps bring the balance to exactly 100, the price of the population pack, which
        // is why the balance reads 0 after buying.
        Run("tap shop/adsButton", "tap shop/adsButton", "tap shop/adsButton", "tap shop/adsButton");
        Assert.Equal("100", Text("jewelText"));
        Run("tap buyPopulation");
        Assert.Equal("Spend 100 gems for population 10000?", Text("questionModalText"));
        Run("tap questionModalButton");
        // 10 people at the start plus the 10000 bought.
        Assert.Equal(10010, Game.current.population);
        Assert.Equal(0, Save.jewel);
        Assert.True(Shown("boughtModal"));

        Run("tap inAppButton");
        // price1 is the second purchase button, so it shows InAppProducts[1], whose LocalizedPrice
        // is $5.49.
        Assert.Equal("$5.49", Text("price1"));
        Run("tap purchase1", "tap questionModalButton");
        Assert.Equal(0, Save.jewel);
        // UM_InAppClient.Purchase prints the product id and reports isSuccess false, so the gem
        // balance must stay at 0.
        Assert.Contains("purchase refused: jewel5000", printed.ToString());
    }

    [Fact]
    public void Options_set_volumes_and_vibration_on_both_screens_and_keep_them()
    {
        Run("back", "tap optionBtn");
        Assert.Equal("100", Text("optionModal/musicText"));
        // The music slider at 40 of 100 gives a volume of 0.4, and the rumble button flips
        // Save.rumbleOFF to true.
        Run("slide optionModal/music 40", "tap optionModal/rumbleBtn");
        Assert.Equal("40", Text("optionModal/musicText"));
        Assert.Equal(0.4f, Program.Find<AudioSource>("musicSource").volume);
        Assert.True(Save.rumbleOFF);

        Load();
        NewGame("beginnerBtn");
        Run("tap optionButton");
        // After a fresh Load the in-game option panel shows the 40 set on the start screen, so the
        // volume was kept.
        Assert.Equal("40", Text("option/musicText"));
        Assert.Equal("OFF", Text("rumbleText"));
        Run("slide option/sound 20", "tap option/rumbleBtn", "tap confirmBtn");
        Assert.False(Shown("option"));
        // The test expects the sound slider at 20 to give the disaster source a volume of 0.1.
        Assert.Equal(0.1f, Program.Find<AudioSource>("disasterSource").volume);
        Assert.False(Save.rumbleOFF);
        // Vibration is turned back on here, so the printed vibrate line is expected.
        Assert.Contains("vibrate", printed.ToString());
    }

    [Fact]
    public void Save_each_hundred_turns_and_on_pause_then_continue_in_a_later_run()
    {
        Save.isUnlimited = true;
        Load();
        NewGame("unlimitedBtn");
        Game.turn = 99;
        // Turn 99 plus one tap reaches 100, a multiple of a hundred, which writes the save file
        // without a pause.
        Run("tap farming");
        Assert.Equal(100, Save.GetSaveFile()["turn"].AsInt);
        // The wait lets the buttons unlock again before the next tap takes the game to turn 101.
        Run("wait 3", "tap farming");
        float population = Game.current.population;
        Game.currentStatus = GameManager.calamity.EPIDEMIC;
        Game.disasterTurn = 7;
        Game.effectScale = 0.5f;
        Game.useAds = true;
        Game.defensedCount = 2;
        Game.movePlanet = 1;
        Game.planet.food = 1.2f;
        Game.max.food = 4321;
        Object.FindObjectOfType<QuestContrler>().quest = new Quest { level = 1, pos = 3, count = 1, maxCount = 2 };
        // Only pause can have saved turn 101, since it is not a multiple of a hundred.
        Run("pause");
        Assert.Equal(101, Save.GetSaveFile()["turn"].AsInt);

        Load();
        Assert.Equal("Continue", Text("start/label"));
        Run("tap start", "wait 2");
        Assert.True(Shown("MAIN"));
        Assert.Equal("101", Text("resource/turn"));
        // Boxed values are compared with Equals, which needs matching types, so 4321f must be a
        // float: a boxed int 4321 would not equal the float field.
        Assert.Equal(new object[] { GameManager.gameMode.UNLIMITED, population, GameManager.calamity.EPIDEMIC, 7, 0.5f, true, 2, 1, 1.2f, 4321f },
            new object[] { Game.modeType, Game.current.population, Game.currentStatus, Game.disasterTurn, Game.effectScale, Game.useAds, Game.defensedCount, Game.movePlanet, Game.planet.food, Game.max.food });
        Assert.Equal("Send supplies", Text("questText"));
        Assert.Equal("1/2", Text("questCount"));
    }

    [Fact]
    public void Move_planet_at_turn_1800_offers_two_planets_and_moving_resets_the_city()
    {
        Save.isUnlimited = true;
        Load();
        NewGame("unlimitedBtn");
        // Turn 1799 plus one tap reaches 1800, where the planet move is offered.
        Game.turn = 1799;
        Game.ability.cityLevel = 14;
        Game.current.setValue(1000, 1000, 1000, 500);
        Run("tap environment");
        Assert.True(Shown("movePlanetModal"));
        string offer = Text("leftPlanetText");
        Assert.Equal("●  Food - 20 %\n●  Money + 20 %\n●  Pollution + 20 %\n●  Disaster chance + 10 %", offer);
        // The wait lets the modal open fully; one ad redraws the left offer, then its ad button
        // locks.
        Run("wait 2", "tap movePlanetModal/adsButton");
        Assert.NotEqual(offer, Text("leftPlanetText"));
        Assert.False(Tappable("movePlanetModal/adsButton"));

        float money = Game.current.money;
        Run("tap leftButton");
        Assert.False(Shown("movePlanetModal"));
        Assert.Equal(1, Game.movePlanet);
        Assert.Equal(1, Game.planetLevel);
        // Moving keeps 30 percent of the money, rounded, and clears pollution and the extra tiles.
        Assert.Equal(Mathf.Round(money * 0.3f), Game.current.money);
        Assert.Equal(0, Game.current.pollution);
        Assert.True(Shown("tiles0"));
        Assert.False(Shown("tiles1"));
    }

    [Fact]
    public void Ending_of_a_beginner_win_gives_review_gems_tips_and_restarts()
    {
        NewGame("beginnerBtn");
        // Turn 499 plus one tap ends the beginner game; the wait lets the ending show.
        Game.turn = 499;
        Run("tap farming", "wait 2");
        Assert.True(Shown("ENDING"));
        Assert.Equal("First steps", Text("ENDING/title"));
        Assert.True(Save.isUnlimited);
        Run("tap reviewButton");
        Assert.Equal(200, Save.jewel);
        Assert.Contains("open url:", printed.ToString());

        // The first six resets each show a tip; the sixth tip is checked, and the seventh reset
        // goes back to the start screen.
        for (int i = 0; i < 6; i++)
        {
            Run("tap resetButton");
            Assert.Equal("You got a tip!", Text("ENDING/title"));
        }
        Assert.Equal("Protection+1", Text("tipStat"));
        Run("tap resetButton");
        Assert.True(Shown("START"));
        Assert.Equal("Start", Text("start/label"));
    }

    [Fact]
    public void Gallery_opens_cleared_endings_and_back_hands_back_to_it()
    {
        Save.isUnlimited = true;
        Load();
        NewGame("normalBtn");
        // Negative food makes the next turn end in the famine ending; two resets skip its screens
        // back to the start.
        Game.current.food = -5;
        Run("tap environment", "wait 2", "tap resetButton", "tap resetButton");
        Assert.True(Shown("START"));

        Run("tap gallery");
        Assert.True(Tappable("ending0"));
        Assert.False(Tappable("ending1"));
        Run("tap ending0");
        Assert.Equal("Famine", Text("endingModal/type"));
        Assert.Equal("The granaries ran dry and the city starved.", Text("endingModal/information"));
        Assert.True(Shown("galleryModal/endingArt0"));
        // One back closes the ending detail and its art but keeps the gallery open; a second back
        // closes the gallery.
        Run("back");
        Assert.False(Shown("endingModal"));
        Assert.False(Shown("galleryModal/endingArt0"));
        Assert.True(Shown("galleryModal"));
        Run("back");
        Assert.False(Shown("galleryModal"));
    }

    [Fact]
    public void Back_closes_the_open_modal_else_the_exit_modal_quits_and_saves()
    {
        Save.isUnlimited = true;
        Load();
        NewGame("unlimitedBtn");
        Run("tap farming", "tap farming", "tap farming", "tap statsButton", "back");
        Assert.False(Shown("stats"));
        Run("tap shopButton", "tap shop/adsButton", "tap shop/adsButton", "tap shop/adsButton", "tap shop/adsButton", "back");
        Assert.False(Shown("shop"));
        // Each modal inside the shop hands the back key back to the shop.
        foreach ((string taps, string inner) in new[] { ("buyPopulation", "questionModalObject"), ("buyPopulation questionModalButton", "boughtModal"), ("inAppButton", "inAppModal") })
        {
            // Each pair's taps are prefixed with shopButton and turned into one tap step per word,
            // for example "tap shopButton", "tap buyPopulation", "tap questionModalButton".
            Run(("shopButton " + taps).Split(' ').Select(t => "tap " + t).ToArray());
            Assert.True(Shown(inner));
            Run("back");
            Assert.False(Shown(inner));
            Assert.True(Shown("shop"));
            Run("back");
            Assert.False(Shown("shop"));
            // Back from the shop must stop there; the exit modal opens only when no modal is open.
            Assert.False(Shown("exitModal"));
        }
        Run("back");
        Assert.True(Shown("exitModal"));
        Run("tap confirm");
        // Player.hasQuit is set only by Player.Quit, after every running behaviour got
        // OnApplicationQuit and was disabled.
        Assert.True(Player.hasQuit);
        // Three farming turns were played before quitting, and quitting saved both the turn and
        // the best turn.
        Assert.Equal(3, Save.GetSaveFile()["turn"].AsInt);
        Assert.Equal(3, Save.maxTurn);
    }

    [Fact]
    public void Services_and_links_answer_their_buttons()
    {
        Run("back", "tap leaderboardBtn", "tap acheivementBtn", "tap noticeBtn", "tap gotoTranslateBtn", "tap homepage");
        string said = printed.ToString();
        Assert.Contains("leaderboard HighScore", said);
        Assert.Contains("achievements shown", said);
        Assert.True(Shown("noticeModal"));
        Assert.Contains("open url: https://studio.example/translate", said);
        Assert.Contains("open url: http://studio.example", said);
    }

    [Fact]
    public void Grid_cells_and_drag_threshold_are_set_when_the_scene_loads()
    {
        GridLayoutGroup grid = Program.Find<GridLayoutGroup>("menu");
        // GridLayoutGroup starts at 100 by 100 and EventSystem at a drag threshold of 10, so these
        // values show the scene changes them when it loads.
        Assert.Equal(540, grid.cellSize.x);
        Assert.Equal(960, grid.cellSize.y);
        Assert.Equal(31, Object.FindObjectOfType<EventSystem>().pixelDragThreshold);
    }
}
