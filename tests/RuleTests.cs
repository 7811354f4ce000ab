/*
 * Tests edge cases of the game's rules on a freshly built scene. Each test wakes the scene,
 * changes shared assets or fires a button, message, touch or frame, then checks objects and asset
 * values.
 */
using RoboRyanTron.Unite2017.Variables;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that play rests on.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void CharacterShopBrowsingWrapsBothWays()
    {
        Start();
        var shop = Get<CharacterShopBox>("CharacterShopBox");
        shop.Show();

        // From Character0, Previous must wrap to Character2, and Next must wrap back to
        // Character0.
        shop.OnPreviousButton_Click();
        Assert.True(Obj("Character2").activeSelf);
        Assert.False(Obj("Character0").activeSelf);
        shop.OnNextButton_Click();
        Assert.True(Obj("Character0").activeSelf);
        Assert.False(Obj("Character2").activeSelf);
    }

    [Fact]
    public void GoldEqualToThePriceBuysAndLeavesNothing()
    {
        Start();
        // The final Gold of 0 implies a price of 50, so buying with exactly the price must still
        // succeed.
        Asset<FloatVariable>("Gold").SetValue(50);
        var shop = Get<CharacterShopBox>("CharacterShopBox");
        shop.Show();
        shop.OnNextButton_Click();

        shop.PurchaseButton_OnClick();

        Assert.Equal(0, Asset<FloatVariable>("Gold").Value);
        Assert.True(Asset<CharacterSave>("CharacterSave").IsCharacterOwned("cat"));
    }

    [Fact]
    public void ALevelChangesOnlyOnAnExactScore()
    {
        Start();
        var level = Asset<FloatVariable>("DifficultyLevel");
        Asset<FloatVariable>("Score").SetValue(5);
        // A Score of 5 leaves the level at 0, while a Score of 9 sets it to 2.
        Engine.Part(Tagged("Stick"), Obj("ScoreLine"));
        Assert.Equal(0, level.Value);

        Asset<FloatVariable>("Score").SetValue(9);
        Engine.Part(Tagged("Stick"), Obj("ScoreLine"));
        Assert.Equal(2, level.Value);
    }

    [Fact]
    public void ADeadBallIsPushedLeftByTheContinuesItHas()
    {
        var body = StartRun().GetComponent<Rigidbody2D>();
        Asset<BoolVariable>("IsPlayerDead").SetValue(true);
        Engine.Frame();
        // While the ball is dead it is pushed at -1.5 on x, and the push drops to 0 while a
        // continue ad plays.
        Assert.Equal(-1.5f, body.velocity.x);

        Asset<BoolVariable>("IsContinueAdsPlaying").SetValue(true);
        Engine.Frame();
        Assert.Equal(0f, body.velocity.x);
    }

    [Fact]
    public void DestroyMeKeepsOnlyAStickHeldByTheBall()
    {
        var ball = StartRun();
        var spawner = Get<Spawner>("Spawner0");
        spawner.SpawnSticks(5);
        spawner.SpawnSticks(5);
        var held = spawner.transform.GetChild(0).gameObject;
        var free = spawner.transform.GetChild(1).gameObject;
        // Parenting the first stick to the ball makes DestroyMe spare it, while the unparented
        // stick is gone after the frame.
        held.transform.parent = ball.transform;

        held.SendMessage("DestroyMe");
        free.SendMessage("DestroyMe");
        Engine.Frame();

        Assert.False(held == null);
        Assert.True(free == null);
    }

    [Fact]
    public void AParticleSpawnerSetForTriggersIgnoresCollisions()
    {
        Start();
        // Making the collider solid turns the Ball touch into a collision, so no Particle clones
        // may appear.
        Get<BoxCollider2D>("FryingPot").isTrigger = false;

        Engine.Touch(Tagged("Ball"), Obj("FryingPot"));

        Assert.Equal(0, Count("Particle(Clone)"));
    }
}
