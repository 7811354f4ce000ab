/*
 * Drives the game's scripts through the Engine host and checks texts, objects and shared asset
 * values after each player or scene action. Time moves only inside Engine.Frame and Engine.Run, in
 * frames of 1/60 s, so delays are bracketed: Run(0.9f) is 54 frames and a further Run(0.2f) 12
 * more, one on each side of a one-second wait. Engine.Touch and Engine.Part deliver their contact
 * messages during the call, while Destroy lands only at the end of a frame, so a Frame follows
 * actions that remove objects. Destroyed objects are tested with == null, which Object's operator
 * makes true although the reference stays set.
 */
using System.IO;
using System.Linq;
using RoboRyanTron.Unite2017.Variables;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>
/// One test for each thing that the player or the scene does.
/// </summary>
public class GameTests : SceneTest
{
    [Fact]
    public void StartMenuIsHiddenAtAwakeThenShowsTheBest()
    {
        PlayerPrefs.SetString("save_02", "{\"HighScore\":7,\"Gold\":0,\"OwnedCharacters\":[true,false,false]}");
        Engine.Wake();
        // Wake runs only Awake and OnEnable, and Start waits for the first Engine.Frame, so this
        // is the state before any Start; that one Frame adds 1/60 s, under the 0.02 s fixed step,
        // so it runs no FixedUpdate.
        Assert.False(Obj("StartWindow").activeSelf);

        Engine.Frame();

        Assert.True(Obj("StartWindow").activeSelf);
        Assert.Equal("BEST: 7m", Text("StartBestText"));
    }

    [Fact]
    public void StartSpawnsTheBallAndStartsPlayingASecondLater()
    {
        Start();
        Asset<FloatVariable>("Score").SetValue(4);
        var ball = StartRun();

        Assert.False(Obj("StartWindow").activeSelf);
        // Score was set to 4 just before, so reading 0 shows that starting a run resets it.
        Assert.Equal(0, Asset<FloatVariable>("Score").Value);
        Assert.Equal(1, Asset<IntVariable>("Continues").Value);
        Assert.Equal(-4f, ball.transform.position.x);
        // The 54 frames of Run(0.9f) stop short of the one-second start delay and the 12 of
        // Run(0.2f) pass it.
        Engine.Run(0.9f);
        Assert.False(Asset<BoolVariable>("AreItemsMoving").Value);
        Engine.Run(0.2f);
        Assert.True(Asset<BoolVariable>("AreItemsMoving").Value);

        Get<StartBox>("StartBox").StartButton_OnClick();
        // Pressing start again replaces the ball: the old one is gone once this frame ends, and
        // exactly one clone remains.
        Engine.Frame();
        Assert.True(ball == null);
        Assert.Equal(1, Count("Ball(Clone)"));
    }

    [Fact]
    public void TheBallJumpsOnlyWhilePlayingAndOnThePlatform()
    {
        var ball = StartRun();
        var body = ball.GetComponent<Rigidbody2D>();
        Engine.Touch(ball, Obj("Platform"));
        // Before the Run(1f) below, this press must not jump even though Touch has just reported
        // the platform contact.
        Key(KeyCode.Space);
        Assert.Equal(0f, body.velocity.y);

        Engine.Run(1f);
        Key(KeyCode.Space);
        Assert.Equal(10f, body.velocity.y);
        Assert.Contains("Jump", ball.GetComponent<Animator>().Triggers);

        // The engine simulates no physics, so the earlier 10 would never decay; zeroing it lets
        // the last check catch any new jump, here from a click after the ball has left the
        // platform.
        body.velocity = new Vector2(0, 0);
        Engine.Part(ball, Obj("Platform"));
        Input.Click();
        Engine.Run(0.1f);
        Assert.Equal(0f, body.velocity.y);
    }

    [Fact]
    public void SticksSpawnMoveAndAreCleared()
    {
        Start();
        var spawnManager = Get<SpawnManager>("SpawnManager");
        // With a one-second delay there is no stick after 54 frames and one after 66, moving left
        // at 5 units/s.
        spawnManager.SpawnDelay(1);
        Engine.Run(0.9f);
        Assert.Equal(0, Count("Stick(Clone)"));
        Engine.Run(0.2f);
        Assert.Equal(1, Count("Stick(Clone)"));
        Assert.Equal(-5f, Get<Rigidbody2D>("Stick(Clone)").velocity.x);
        Engine.Run(2f);
        Assert.Equal(2, Count("Stick(Clone)"));

        Engine.Part(Obj("Stick(Clone)"), Obj("EndCollider"));
        Engine.Frame();
        Assert.Equal(1, Count("Stick(Clone)"));

        // A new delay clears every stick within one frame, and after StopSpawning none appears for
        // three seconds.
        spawnManager.SpawnDelay(1);
        Engine.Frame();
        Assert.Equal(0, Count("Stick(Clone)"));
        spawnManager.StopSpawning();
        Engine.Run(3f);
        Assert.Equal(0, Count("Stick(Clone)"));
    }

    [Fact]
    public void ReachingALevelRestartsSpawningAtItsSpeed()
    {
        Start();
        Asset<FloatVariable>("Score").SetValue(4);
        // Score 4 makes this single scoring pass reach difficulty level 1; the restart delay is
        // bracketed by 174 frames and 12 more, and the new stick moves at 7.
        Engine.Part(Tagged("Stick"), Obj("ScoreLine"));

        Assert.Equal(1, Asset<FloatVariable>("DifficultyLevel").Value);
        Engine.Run(2.9f);
        Assert.Equal(0, Count("Stick(Clone)"));
        Engine.Run(0.2f);
        Assert.Equal(7f, Get<Sticks>("Stick(Clone)").MoveSpeed);
    }

    [Fact]
    public void AStickLeavingTheScoreLineScores()
    {
        Start();
        var scoreManager = Get<ScoreManager>("ScoreLine");
        int reached = 0;
        scoreManager.OnHighScoreReachedOnce.AddListener(() => reached++);

        Engine.Part(Tagged("Stick"), Obj("ScoreLine"));
        Engine.Part(Tagged("Stick"), Obj("ScoreLine"));
        // The ball leaving the score line must not score, so the total stays at the two sticks.
        Engine.Part(Tagged("Ball"), Obj("ScoreLine"));

        Assert.Equal(2, Asset<FloatVariable>("Score").Value);
        Assert.Equal(2, Asset<FloatVariable>("HighScore").Value);
        // The high score rose twice, yet the once-only event must have fired a single time.
        Assert.Equal(1, reached);
    }

    [Fact]
    public void TheHudShowsScoreBestAndGoldAndQuitEnds()
    {
        PlayerPrefs.SetString("save_02", "{\"HighScore\":1,\"Gold\":30,\"OwnedCharacters\":[true,false,false]}");
        Start();
        Assert.Equal("30", Text("GoldText"));

        Engine.Part(Tagged("Stick"), Obj("ScoreLine"));
        Engine.Part(Tagged("Stick"), Obj("ScoreLine"));
        Assert.Equal("2", Text("ScoreText"));
        // The saved best was 1, so two scores beat it and the best text follows the score.
        Assert.Equal("BEST: 2m", Text("BestText"));

        // SendMessage with no value only matches parameterless methods named QuitGame, and logs an
        // error if no component has one.
        Obj("UIManager").SendMessage("QuitGame");
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void AStickHeadKillsTheBall()
    {
        var ball = StartRun();
        var body = ball.GetComponent<Rigidbody2D>();
        Engine.Run(1f);
        Engine.Touch(ball, Obj("Freeze"));
        Assert.Equal(RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation, body.constraints);
        Get<Spawner>("Spawner0").SpawnSticks(5);

        // Contact messages both sides, each naming the other, so the stick head and the ball are
        // both told at once.
        Engine.Touch(Obj("StickHead"), ball);

        Assert.Equal(0.1f, Time.timeScale);
        Assert.True(Asset<BoolVariable>("IsPlayerDead").Value);
        Assert.Equal(ball.transform, Obj("Stick(Clone)").transform.parent);
        Assert.False(Get<Rigidbody2D>("Stick(Clone)").simulated);
        Assert.Equal(RigidbodyConstraints2D.None, body.constraints);
        Engine.Frame();
        Assert.Equal(-7.5f, body.velocity.x);
        // While the time scale is 0.1, each frame adds 1/600 s to Time.time, so 66 frames advance
        // it by only about 0.11 s, though unscaledDeltaTime stays 1/60.
        Engine.Run(1.1f);
        Assert.Equal(1f, Time.timeScale);
        // 0.02 s is the fixed step Engine.Reset sets.
        Assert.Equal(0.02f, Time.fixedDeltaTime);

        Engine.Touch(ball, Obj("FryingPot"));
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX, body.constraints);
    }

    [Fact]
    public void TheDKeyTogglesImmortality()
    {
        var ball = StartRun();
        Engine.Run(1f);
        Get<Spawner>("Spawner0").SpawnSticks(5);
        // With immortality on, the hit still slows time to 0.1 but kills nobody and leaves the
        // stick off the ball; a second D turns it off.
        Key(KeyCode.D);

        Engine.Touch(Obj("StickHead"), ball);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.False(Asset<BoolVariable>("IsPlayerDead").Value);
        Assert.Null(Obj("Stick(Clone)").transform.parent.GetComponent<PlayerController>());

        Key(KeyCode.D);
        Engine.Touch(Obj("StickHead"), ball);
        Assert.True(Asset<BoolVariable>("IsPlayerDead").Value);
    }

    [Fact]
    public void TheContinueOfferCountsDownAndCloses()
    {
        StartRun();
        var shown = new System.Collections.Generic.List<string>();
        var continueBox = Get<ContinueBox>("ContinueBox");
        // Each change of the countdown records the text shown, so the list below also proves order
        // and that no number is skipped or repeated.
        continueBox.OnCountdownChanged.AddListener(() => shown.Add(Text("CountdownText")));
        Asset<FloatVariable>("Score").SetValue(3);
        Get<GameController>("GameController").StopGame();

        Assert.True(Obj("ContinueWindow").activeSelf);
        Assert.Equal("5", Text("CountdownText"));
        Engine.Run(5f);
        Assert.True(Obj("ContinueWindow").activeSelf);
        Engine.Run(0.5f);
        Assert.False(Obj("ContinueWindow").activeSelf);
        // Six entries: the opening 5 plus one per tick down to 0; the window is still open at 5 s
        // and closed by 5.5 s.
        Assert.Equal(new[] { "5", "4", "3", "2", "1", "0" }, shown);

        Advertisement.Ready = false;
        // As with IsAdReady in the ad test below, a frame runs after changing Ready before
        // StopGame; with no ad ready, no offer appears.
        Engine.Frame();
        continueBox.ResetContinuesCount();
        Get<GameController>("GameController").StopGame();
        Assert.False(Obj("ContinueWindow").activeSelf);
        Assert.Equal(0, Asset<IntVariable>("Continues").Value);

        Advertisement.Ready = true;
        Engine.Frame();
        continueBox.ResetContinuesCount();
        Asset<FloatVariable>("Score").SetValue(0);
        Get<GameController>("GameController").StopGame();
        Assert.False(Obj("ContinueWindow").activeSelf);
        Assert.Equal(0, Asset<IntVariable>("Continues").Value);
    }

    [Fact]
    public void AFinishedAdRespawnsTheBallAndASkippedOneGivesNothing()
    {
        var ball = StartRun();
        Asset<FloatVariable>("Score").SetValue(3);
        Get<GameController>("GameController").StopGame();
        // NextResult is still Finished from Engine.Reset, so the ad completes; the frame lets the
        // old ball's Destroy land before the checks.
        Obj("ContinueBox").SendMessage("ContinueButton_OnClick");
        Engine.Frame();

        Assert.Equal(0, Asset<IntVariable>("Continues").Value);
        Assert.False(Obj("ContinueWindow").activeSelf);
        Assert.True(ball == null);
        var newBall = Obj("Ball(Clone)");
        Assert.Equal(2f, newBall.transform.position.y);
        Assert.True(newBall.GetComponent<PlayerController>().IsGameStarted);

        Get<ContinueBox>("ContinueBox").ResetContinuesCount();
        Get<GameController>("GameController").StopGame();
        // A skipped ad closes the offer without a new ball: the previous clone survives and no ad
        // counts as playing.
        Advertisement.NextResult = ShowResult.Skipped;
        Obj("ContinueBox").SendMessage("ContinueButton_OnClick");
        Engine.Frame();
        Assert.False(Obj("ContinueWindow").activeSelf);
        Assert.Equal(0, Asset<IntVariable>("Continues").Value);
        Assert.False(newBall == null);
        Assert.False(Asset<BoolVariable>("IsContinueAdsPlaying").Value);
    }

    [Fact]
    public void AdManagerFollowsTheServiceAndRunsTheRightCallback()
    {
        Start();
        Assert.True(Asset<BoolVariable>("IsAdReady").Value);
        string result = null;
        // Only a Finished result runs the first callback; Skipped and Failed both run the second.
        foreach (var outcome in new[] { ShowResult.Finished, ShowResult.Skipped, ShowResult.Failed })
        {
            Advertisement.NextResult = outcome;
            AdManager.ShowAd(() => result = "finished", () => result = "failed");
            Assert.Equal(outcome == ShowResult.Finished ? "finished" : "failed", result);
        }

        // IsAdReady follows Ready only after a frame, and showing while not ready goes straight to
        // the second callback.
        Advertisement.Ready = false;
        Engine.Frame();
        Assert.False(Asset<BoolVariable>("IsAdReady").Value);
        AdManager.ShowAd(() => result = "finished", () => result = "not ready");
        Assert.Equal("not ready", result);
    }

    [Fact]
    public void TheItemShopOpensWithPricesAndGoesBack()
    {
        Start();
        Obj("StartBox").SendMessage("ShopButton_OnClick");
        Engine.Frame();
        Assert.False(Obj("StartWindow").activeSelf);
        Assert.True(Obj("ShopWindow").activeSelf);
        Assert.Equal("10", Text("PriceText1"));
        Assert.Equal("20", Text("PriceText2"));

        Obj("ShopBox").SendMessage("BackButton_OnClick");
        Assert.False(Obj("ShopWindow").activeSelf);
        Assert.True(Obj("StartWindow").activeSelf);
    }

    [Fact]
    public void TheCharacterShopSellsAndEquips()
    {
        Start();
        // 60 gold against the price of 50 leaves the 10 asserted after the purchase.
        Asset<FloatVariable>("Gold").SetValue(60);
        var shop = Get<CharacterShopBox>("CharacterShopBox");
        shop.Show();
        Assert.Equal("Classic", Text("CharacterName0"));
        Assert.True(Obj("EquippedButton").activeSelf);

        shop.OnNextButton_Click();
        Assert.False(Obj("Character0").activeSelf);
        Assert.Equal("???", Text("CharacterName1"));
        Assert.Equal(Color.black, Get<Image>("CharacterImage1").color);
        Assert.Equal("50", Text("PriceValueText"));

        shop.PurchaseButton_OnClick();
        // After one frame the purchase shows in the gold asset and text, cat is equipped and
        // named, its clone is present and the placeholder gone.
        Engine.Frame();
        Assert.Equal(10, Asset<FloatVariable>("Gold").Value);
        Assert.Equal("10", Text("GoldText"));
        Assert.Equal("cat", Asset<StringVariable>("EquippedCharacter").Value);
        Assert.Equal("Cat", Text("CharacterName1"));
        Assert.Equal(1, Count("Character1(Clone)"));
        Assert.Equal(0, Count("UnlockPlaceholder"));
        Obj("UnlockCharacterBox").SendMessage("EquipButton_OnClick");
        Assert.False(Obj("UnlockWindow").activeSelf);

        shop.OnNextButton_Click();
        // Buying the next character with 10 gold left must fail, leaving gold and ownership
        // unchanged.
        shop.PurchaseButton_OnClick();
        Assert.Equal(10, Asset<FloatVariable>("Gold").Value);
        Assert.False(Asset<CharacterSave>("CharacterSave").IsCharacterOwned("ninja"));

        // A third Next wraps to Classic, owned but no longer equipped since the purchase equipped
        // cat, so Use is offered.
        shop.OnNextButton_Click();
        Assert.True(Obj("UseButton").activeSelf);
        shop.UseButton_OnClick();
        Assert.Equal("classic", Asset<StringVariable>("EquippedCharacter").Value);
        Assert.True(Obj("EquippedButton").activeSelf);
    }

    [Fact]
    public void TheBallWearsTheEquippedCharacter()
    {
        Start();
        Asset<StringVariable>("EquippedCharacter").SetValue("ninja");
        var ball = StartRun();
        Assert.Equal(2, ball.GetComponent<Animator>().Integers["Character"]);
    }

    [Fact]
    public void ProgressIsSavedAndLoadedAfterARestart()
    {
        Start();
        Assert.Equal("{\"HighScore\":0,\"Gold\":0,\"OwnedCharacters\":null}", PlayerPrefs.GetString("save_02"));
        Asset<FloatVariable>("HighScore").SetValue(12);
        Asset<FloatVariable>("Gold").SetValue(30);
        Asset<CharacterSave>("CharacterSave").SetCharacterOwnership(1, true);
        Get<SaveManager>("SaveManager").SaveVariablesToPlayerPrefs();

        // PlayerPrefs survives rebuilding the scene, so the values saved above return on the new
        // start; character 2 was never bought.
        Scene.Build();
        Start();
        Assert.Equal(12, Asset<FloatVariable>("HighScore").Value);
        Assert.Equal(30, Asset<FloatVariable>("Gold").Value);
        Assert.True(Asset<CharacterSave>("CharacterSave").IsCharacterOwned(1));
        Assert.False(Asset<CharacterSave>("CharacterSave").IsCharacterOwned(2));

        Get<SaveManager>("SaveManager").ClearPlayerPrefs();
        Assert.False(PlayerPrefs.HasKey("save_02"));
    }

    [Fact]
    public void ItemsSpawnMoveWhileItemsMoveAndThePowerupHides()
    {
        var spawner = Get<ItemSpawner>("ItemSpawner");
        // A fixed 1 s between spawns, so one powerup exists after 1.1 s.
        spawner.MinSpawnTime = spawner.MaxSpawnTime = 1f;
        Start();
        Engine.Run(1.1f);
        var item = Obj("SukaPowerup(Clone)");
        Engine.Run(0.5f);
        Assert.Equal(10f, item.transform.position.x);

        spawner.StartSpawning();
        Engine.Run(0.5f);
        // Items move only after StartSpawning: 1.5 units in 0.5 s is 3 units/s, compared to one
        // decimal since 30 float frame steps add error.
        Assert.Equal(8.5f, item.transform.position.x, 1);
        Engine.Run(0.6f);
        // The first powerup plus two more make 3, and none are added after StopSpawning.
        Assert.Equal(3, Count("SukaPowerup(Clone)"));
        spawner.StopSpawning();
        Engine.Run(2f);
        Assert.Equal(3, Count("SukaPowerup(Clone)"));

        Engine.Touch(Tagged("Ball"), item);
        // Touched by the ball, the powerup hides about a second later: still shown at 0.9 s,
        // hidden by 1.1 s.
        Engine.Run(0.9f);
        Assert.True(item.activeSelf);
        Engine.Run(0.2f);
        Assert.False(item.activeSelf);
    }

    [Fact]
    public void TheCameraFollowsTheBallAndLogsTheViewport()
    {
        var log = new StringWriter();
        var output = System.Console.Out;
        // Output is captured only around Start and restored before the asserts, so a failing check
        // still leaves the console working.
        System.Console.SetOut(log);
        Start();
        System.Console.SetOut(output);
        Assert.Contains("(-8.89, 0.00, -10.00)", log.ToString());
        Assert.Contains("(8.89, 0.00, -10.00)", log.ToString());

        var ball = StartRun();
        var camera = Obj("MainCamera").transform;
        Engine.Run(2f);
        Assert.Equal(-2f, camera.position.x, 2);
        Assert.Equal(2.8f, camera.position.y, 2);

        Asset<BoolVariable>("IsPlayerDead").SetValue(true);
        ball.transform.localPosition = new Vector3(1, 0, 0);
        Engine.Run(3f);
        Assert.Equal(1f, camera.position.x, 1);
    }

    [Fact]
    public void EffectsAppearAndAreDestroyed()
    {
        Start();
        Engine.Touch(Tagged("BALL"), Obj("FryingPot"));
        Assert.Equal(-10f, Obj("Particle(Clone)").transform.position.x);
        Engine.Run(1.1f);
        Assert.Equal(0, Count("Particle(Clone)"));

        Get<Spawner>("Spawner1").SpawnSticks(5);
        Obj("Stick(Clone)").SendMessage("Spawn");
        var anim = Obj("StickAnim(Clone)");
        Assert.Equal(Obj("GameController").transform, anim.transform.parent);
        Assert.Equal(1.5f, anim.transform.position.y);
        Engine.Run(0.5f);
        Obj("Stick(Clone)").SendMessage("Spawn");
        Engine.Run(1.1f);
        Assert.Equal(0, Count("StickAnim(Clone)"));

        // After the scene is gone, the singleton is made anew, not the destroyed one returned.
        Engine.Reset();
        // != goes through Object's operator, which counts a destroyed object as null, so a stale
        // instance would fail here.
        Assert.True(AutoSingletonManager<GameController>.Instance != null);
    }

    [Fact]
    public void SignInShowsTheUserOrTheError()
    {
        Start();
        var services = Get<ServicesManager>("ServicesManager");
        Assert.True(services.IsAvailable);
        services.SignInAuthenticate();
        Assert.StartsWith("Local User Details : [LocalUser", Text("SignInText"));

        NPBinding.GameServices.Available = false;
        services.SignInAuthenticate();
        Assert.Equal("Sign-In Failed with error game services are not available", Text("SignInText"));
    }

    [Fact]
    public void AKickSendsTheBallUpAndRight()
    {
        var ball = StartRun();
        ball.SendMessage("KickTheBall");
        Assert.Equal(new Vector2(10, 18), ball.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void TheTestBallTriggersAtOnceAndJumpsLater()
    {
        Start();
        Input.Press(KeyCode.Space);
        Engine.Frame();
        // The press fires the trigger in the same frame, but the velocity of 8 comes only within
        // the next 0.2 s, and the trigger is not fired twice.
        Assert.Equal(new[] { "JumpTrigger" }, Get<Animator>("PlayerTest").Triggers);
        Assert.Equal(0f, Get<Rigidbody2D>("PlayerTest").velocity.y);
        Engine.Run(0.2f);
        Assert.Equal(8f, Get<Rigidbody2D>("PlayerTest").velocity.y);
        Assert.Single(Get<Animator>("PlayerTest").Triggers);
    }
}
