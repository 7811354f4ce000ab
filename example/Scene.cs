// The game's scene as Unity would load it, built in code since there is no scene file here: the assets,
// the objects with their components and fields, and the events wired between them. Prefabs sit under the
// inactive Prefabs holder. Nothing of the game's logic is here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RoboRyanTron.Unite2017.Variables;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the name-to-asset table that Program's "send" and "show" look up, plus the helpers that
/// make objects and set component fields by reflection.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Keyed by asset name; Build clears it first and Asset&lt;T&gt; writes by indexer, so a
    /// repeated name replaces the earlier asset.
    /// </summary>
    public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

    /// <summary>Empties the engine and builds the scene, not yet woken: Engine.Wake starts it.</summary>
    public static void Build()
    {
        Engine.Reset();
        Assets.Clear();
        // Each variable asset is one shared instance handed to every component that uses it, so a
        // value written by one is read by all. For example, isPlayerDead is set by an OnBallHit
        // listener and read by CameraFollow and PlayerController.
        var score = Asset<FloatVariable>("Score");
        var highScore = Asset<FloatVariable>("HighScore");
        var gold = Asset<FloatVariable>("Gold");
        var difficultyLevel = Asset<FloatVariable>("DifficultyLevel");
        var isPlayerDead = Asset<BoolVariable>("IsPlayerDead");
        var isAdReady = Asset<BoolVariable>("IsAdReady");
        var isContinueAdsPlaying = Asset<BoolVariable>("IsContinueAdsPlaying");
        var areItemsMoving = Asset<BoolVariable>("AreItemsMoving");
        var continues = Asset<IntVariable>("Continues");
        var equippedCharacter = Asset<StringVariable>("EquippedCharacter");
        var characters = Asset<CharacterSave>("CharacterSave");
        // List positions match the Id values 0, 1 and 2; the character shop further down makes one
        // entry per element in this order.
        characters.List.Add(new CharacterSave.Char(true, 0) { Id = 0, CharId = "classic", Name = "Classic", SellingPrice = 0 });
        characters.List.Add(new CharacterSave.Char(false, 0) { Id = 1, CharId = "cat", Name = "Cat", SellingPrice = 50 });
        characters.List.Add(new CharacterSave.Char(false, 0) { Id = 2, CharId = "ninja", Name = "Ninja", SellingPrice = 100 });
        var levels = Asset<StickPropertyData>("StickPropertyData");
        // Rows are in ascending ScoreReached order: 0, 5, 10.
        levels.StickData.Add(new StickProperty { ScoreReached = 0, MoveSpeed = 5, SpawnRate = 2 });
        levels.StickData.Add(new StickProperty { ScoreReached = 5, MoveSpeed = 7, SpawnRate = 1.5f });
        levels.StickData.Add(new StickProperty { ScoreReached = 10, MoveSpeed = 9, SpawnRate = 1 });
        var blank = new Sprite { name = "Blank" };
        var jumpClip = new AudioClip { name = "Jump" };

        // The MainCamera tag is what Camera.main looks for in this engine.
        var camera = Make("MainCamera", null, "MainCamera", 0, 0, -10);
        Add<Camera>(camera);
        Add<CameraFollow>(camera, "isPlayerDead", isPlayerDead, "minXAndY", new Vector2(-2, 0), "maxXAndY", new Vector2(2, 3));
        Add<CameraController>(camera);

        var prefabs = Make("Prefabs");
        // Prefabs stay inactive under this holder, so Find ranks any active object with the same
        // name ahead of them.
        prefabs.SetActive(false);
        var ball = Make("Ball", prefabs, "Ball");
        var ballBody = Add<Rigidbody2D>(ball);
        var animator = Add<Animator>(ball);
        var body = Add<SpriteRenderer>(ball, "sprite", blank);
        Add<BoxCollider2D>(ball);
        // A dotted path such as "so.IsPlayerDead" reads the field so and then sets IsPlayerDead
        // inside it.
        var player = Add<PlayerController>(ball, "so.IsPlayerDead", isPlayerDead, "so.PlayerOwnedCharacters", characters,
            "so.EquippedCharacter", equippedCharacter, "so.IsContinueAdsPlaying", isContinueAdsPlaying, "so.Continues", continues,
            "_anim.Body", body, "_anim.Animator", animator, "_anim.TriggerJump", "Jump", "_anim.TriggerDrop", "Drop",
            "_anim.TriggerCharacter", "Character", "characterFaces.List", new List<Sprite> { blank },
            "JumpForce", 10f, "rigidBody", ballBody, "JumpAudioClip", jumpClip);

        var stickAnim = Make("StickAnim", prefabs);
        var animation = Add<Animation>(stickAnim, "clip", new AnimationClip { name = "StickHit", length = 1f });
        var stick = Make("Stick", prefabs, "Stick");
        Add<BoxCollider2D>(stick);
        // Arguments are evaluated before the call, so the Rigidbody2D is added to the stick before
        // Sticks is.
        Add<Sticks>(stick, "RigidBody", Add<Rigidbody2D>(stick));
        Add<AnimSpawner>(stick, "_animObjectPrefab", animation, "_destroyOnFinished", true);
        // The object is named StickHead but tagged "Stick Head", with a space; it sits at local y
        // 1 above the stick.
        Add<BoxCollider2D>(Make("StickHead", stick, "Stick Head", 0, 1), "isTrigger", true);

        var item = Make("SukaPowerup", prefabs);
        Add<BoxCollider2D>(item, "isTrigger", true);
        // The mover is kept so that ItemSpawner's prefab list can refer to it.
        var mover = Add<ItemSpawnMover>(item, "_areItemsMoving", areItemsMoving);
        Add<SukaPowerup>(item);

        var particle = Make("Particle", prefabs);
        // This works because ParticleSystem.main is a plain field in this engine.
        Add<ParticleSystem>(particle).main.duration = 1f;

        var gameController = Make("GameController");
        Make("SpawnLocation", gameController, "Untagged", -4, 0);
        Make("ContinueSpawnLocation", gameController, "Untagged", -4, 2);
        // Each value must fit the field's declared type, or FieldInfo.SetValue throws
        // ArgumentException. That is why _spawnLocation gets the GameObject while
        // continueSpawnLocation gets its Transform.
        var controller = Add<GameController>(gameController, "BallPrefab", ball, "_spawnLocation", Find("SpawnLocation"),
            "continueSpawnLocation", Find("ContinueSpawnLocation").transform);

        var spawnManager = Add<SpawnManager>(Make("SpawnManager"), "_difficultyLevel", difficultyLevel, "StickLevelData", levels,
            "StickSpawnAudioClip", new AudioClip { name = "StickSpawn" });
        foreach (var y in new[] { 0f, 1.5f })
        {
            // The name is built before the Add, so the two spawners are Spawner0 at y 0 and
            // Spawner1 at y 1.5, both at x 10.
            spawnManager.Spawner.Add(Add<Spawner>(Make("Spawner" + spawnManager.Spawner.Count, spawnManager.gameObject, "Untagged", 10, y),
                "StickLevelData", levels, "StickPrefab", stick));
        }

        var itemSpawner = Add<ItemSpawner>(Make("ItemSpawner", null, "Untagged", 10, 2), "_areItemsMoving", areItemsMoving,
            "ItemPrefabList", new List<ItemSpawnMover> { mover }, "ItemMoveSpeed", 3, "MinSpawnTime", 5f, "MaxSpawnTime", 10f);

        // Along x the layout runs from the spawners at 10, through ScoreLine at -5, Freeze at -4
        // and FryingPot at -10, to EndCollider at -12.
        var scoreLine = Make("ScoreLine", null, "Untagged", -5, 0);
        Add<BoxCollider2D>(scoreLine, "isTrigger", true);
        var scoreManager = Add<ScoreManager>(scoreLine, "_score", score, "_highScore", highScore);

        Add<BoxCollider2D>(Make("Platform", null, "Platform", 0, -1));
        Add<BoxCollider2D>(Make("Freeze", null, "Freeze", -4, 0), "isTrigger", true);
        var fryingPot = Make("FryingPot", null, "FryingPot", -10, -1);
        Add<BoxCollider2D>(fryingPot, "isTrigger", true);
        // The particle spawner reacts only to colliders tagged "Ball", matching the player
        // prefab's tag.
        Add<ParticleSpawner>(fryingPot, "_particleObject", particle, "_destroyOnFinished", true, "_colliderTag", "Ball", "_isTrigger", true);
        Add<BoxCollider2D>(Make("EndCollider", null, "End Collider", -12, 0), "isTrigger", true);

        var ui = Make("UIManager");
        var uiManager = Add<UIManager>(ui, "ScoreText", Label("ScoreText", ui), "HighScoreText", Label("BestText", ui), "GoldText", Label("GoldText", ui));

        var startBox = Make("StartBox");
        var startWindow = Make("StartWindow", startBox);
        var start = Add<StartBox>(startBox, "_window", startWindow, "_text.HighScore", Label("StartBestText", startWindow), "_highScore", highScore);

        var shopBox = Make("ShopBox");
        var shopWindow = Make("ShopWindow", shopBox);
        var shopList = Make("ShopList", shopWindow);
        // This makes two items, "item1" at price 10 and "item2" at price 20. Each button's Image
        // is added first and passed as the Button's image.
        for (int i = 1; i <= 2; i++)
        {
            var shopItem = Make("ShopItem" + i, shopList);
            var buyButton = Make("BuyButton" + i, shopItem);
            Label("BuyText" + i, buyButton).text = "BUY";
            Add<ShopItem>(shopItem, "_item_id", "item" + i, "_price", 10 * i, "_itemPriceText", Label("PriceText" + i, shopItem),
                "_buyButton", Add<Button>(buyButton, "image", Add<Image>(buyButton)));
        }
        Add<ShopBox>(shopBox, "_window", shopWindow, "_verticalLayoutGroup", shopList.transform);

        var characterShop = Make("CharacterShopBox");
        var characterWindow = Make("CharacterShopWindow", characterShop);
        // ToList runs the lazy Select now, so the objects are made once here; without it they
        // would be made again on every enumeration.
        var shopItems = characters.List.Select(c =>
        {
            var shopCharacter = Make("Character" + c.Id, characterWindow);
            return Add<CharacterShopItem>(shopCharacter, "CharId", c.CharId, "DisplayImage", Add<Image>(Make("CharacterImage" + c.Id, shopCharacter)),
                "DisplayName", Label("CharacterName" + c.Id, shopCharacter));
        }).ToList();
        var priceButton = Make("PriceButton", characterWindow);
        var unlockBox = Make("UnlockCharacterBox", characterShop);
        var unlockWindow = Make("UnlockWindow", unlockBox);
        var container = Make("UnlockContainer", unlockWindow);
        Make("UnlockPlaceholder", container);
        var characterShopBox = Add<CharacterShopBox>(characterShop, "so.EquippedCharacter", equippedCharacter, "so.Gold", gold,
            "so.OwnedCharacters", characters, "window.Main", characterWindow,
            "window.UnlockCharacterBox", Add<UnlockCharacterBox>(unlockBox, "window", unlockWindow, "characterContainer", container),
            "label.Gold", Label("CharacterGoldText", characterWindow), "character.List", shopItems,
            "actionButton.Equipped", Add<Button>(Make("EquippedButton", characterWindow)), "actionButton.Price", Add<Button>(priceButton),
            "actionButton.Use", Add<Button>(Make("UseButton", characterWindow)), "actionButton.PriceValue", Label("PriceValueText", priceButton));

        var continueBox = Make("ContinueBox");
        var continueWindow = Make("ContinueWindow", continueBox);
        // With a threshold of 0 and 5 seconds, the continue offer gets its window, its labels and
        // the same score, continues and ad-ready assets.
        var continueOffer = Add<ContinueBox>(continueBox, "continueScoreThreshold", 0, "secondsCount", 5, "window", continueWindow,
            "lblCountdown", Label("CountdownText", continueWindow), "lblNeedConnection", Label("NeedConnectionText", continueWindow),
            "btnContinue", Add<Button>(Make("ContinueButton", continueWindow)), "soIsContinueAdsPlaying", isContinueAdsPlaying,
            "soScore", score, "soContinues", continues, "IsAdReady", isAdReady);

        var services = Make("ServicesManager");
        Add<ServicesManager>(services, "textDebug", Label("SignInText", services));
        Add<AdManager>(Make("AdManager"), "IsAdReady", isAdReady);
        var saveManager = Add<SaveManager>(Make("SaveManager"), "equippedCharacter", equippedCharacter, "saveVariables.HighScore", highScore,
            "saveVariables.Gold", gold, "saveVariables.OwnedCharacters", characters);

        var playerTest = Make("PlayerTest", null, "Untagged", 5, 0);
        Add<PlayerTest>(playerTest, "_animator", Add<Animator>(playerTest), "_rigidBody", Add<Rigidbody2D>(playerTest), "_jumpForce", 8f);

        // Listeners run in the order they are added. So on the start button the difficulty goes to
        // 0, then score and continues reset, and only then does PrepareGame run.
        controller.OnStart.AddListener(start.Show);
        // Lambdas read the asset when the event fires, not when it is wired.
        controller.OnStart.AddListener(() => uiManager.SetGoldDisplay(gold));
        start.OnStartButtonFinished.AddListener(() => difficultyLevel.SetValue(0));
        start.OnStartButtonFinished.AddListener(scoreManager.ResetScore);
        start.OnStartButtonFinished.AddListener(continueOffer.ResetContinuesCount);
        start.OnStartButtonFinished.AddListener(controller.PrepareGame);
        controller.OnStartPlaying.AddListener(() => spawnManager.SpawnDelay(1));
        controller.OnStartPlaying.AddListener(itemSpawner.StartSpawning);
        // isPlayerDead is set before StopGame runs, so listeners on the stop already see the
        // player dead.
        player.OnBallHit.AddListener(() => isPlayerDead.SetValue(true));
        player.OnBallHit.AddListener(controller.StopGame);
        controller.OnStopPlaying.AddListener(spawnManager.StopSpawning);
        controller.OnStopPlaying.AddListener(itemSpawner.StopSpawning);
        // The save comes before the continue offer is shown, and the offer's reward hides the box
        // before play continues.
        controller.OnStopPlaying.AddListener(saveManager.SaveVariablesToPlayerPrefs);
        controller.OnStopPlaying.AddListener(continueOffer.Show);
        continueOffer.OnContinueRewardsFinished.AddListener(continueOffer.Hide);
        continueOffer.OnContinueRewardsFinished.AddListener(controller.ContinuePlaying);
        controller.OnContinuePlaying.AddListener(controller.StartPlaying);
        scoreManager.OnScoreUpdate.AddListener(() => uiManager.SetScoreDisplay(score));
        scoreManager.OnScoreUpdate.AddListener(() => spawnManager.SetDifficultyLevel(score));
        scoreManager.OnHighScoreUpdate.AddListener(() => uiManager.SetHighScoreDisplay(highScore));
        characterShopBox.OnCharacterUnlockSuccess.AddListener(() => uiManager.SetGoldDisplay(gold));
        characterShopBox.OnCharacterUnlockSuccess.AddListener(saveManager.SaveVariablesToPlayerPrefs);
    }

    /// <summary>The scene object of that name, an active one first; null when there is none.</summary>
    public static GameObject Find(string name)
    {
        // OrderBy is stable, so among objects of equal rank the engine's own order decides. No
        // match gives null instead of an error.
        return Engine.Objects.Where(go => go.name == name).OrderBy(go => go.activeInHierarchy ? 0 : 1).FirstOrDefault();
    }

    private static T Asset<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        Assets[name] = asset;
        return asset;
    }

    private static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the root. The parent is set before localPosition, so
        // the position is relative to that parent.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static Text Label(string name, GameObject parent)
    {
        return Add<Text>(Make(name, parent));
    }

    /// <summary>Adds the component and sets its fields as a scene file would: pairs of field path and value.</summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var component = go.AddComponent<T>();
        // Arguments are read two at a time. An odd count throws IndexOutOfRangeException at the
        // missing value, and a path that is not a string throws InvalidCastException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            object owner = component;
            var path = ((string)fields[i]).Split('.');
            // Each step of the path must already hold a class instance. A null step ends in
            // NullReferenceException in Field, and a struct step would be set on a boxed copy that
            // is then dropped.
            for (int j = 0; j < path.Length - 1; j++) owner = Field(owner, path[j]).GetValue(owner);
            Field(owner, path[path.Length - 1]).SetValue(owner, fields[i + 1]);
        }
        return component;
    }

    private static FieldInfo Field(object owner, string name)
    {
        // Base types are walked because GetField on a derived type does not return private fields
        // declared in a base class.
        for (var t = owner.GetType(); t != null; t = t.BaseType)
        {
            var field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null) return field;
        }
        // Thrown with the owner's type name, for example when a path names a field that the
        // component lacks.
        throw new MissingFieldException(owner.GetType().Name, name);
    }
}
