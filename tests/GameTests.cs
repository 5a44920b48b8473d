using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Each test starts the game as the console start does and plays its scenes with typed lines.
public class GameTests
{
    static string Start(int button)
    {
        Host.RegisterScenes();
        return Host.Run("button " + button);
    }

    static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    static Rigidbody2D Body => Host.ball.GetComponent<Rigidbody2D>();

    static void Place(float x, float y, float vx, float vy)
    {
        Host.ball.transform.position = new Vector3(x, y);
        Body.velocity = new Vector2(vx, vy);
    }

    // Sends the ball into the goal on the side of x, three units off the centre line.
    static string Goal(float x)
    {
        Place(x, 3, x > 0 ? 5 : -5, 0);
        return Host.Run("3");
    }

    [Fact]
    public void MenuButtonsStartEitherMatch()
    {
        Host.RegisterScenes();
        Assert.Equal("StartScene", Host.Status());
        Assert.StartsWith("1Player |", Host.Run("button 0"));
        Assert.StartsWith("2Player |", Start(1));
    }

    [Fact]
    public void HeldKeysMovePaddlesWithinLimits()
    {
        Start(1);
        Assert.EndsWith("paddles red -2.00 blue 2.00", Host.Run("10 UpArrow S"));
        Assert.EndsWith("paddles red 3.60 blue 3.60", Host.Run("100 UpArrow W"));
        Assert.EndsWith("paddles red -3.60 blue -3.60", Host.Run("100 DownArrow S"));
        Assert.Equal("can't read: 2 Up", Host.Run("2 Up"));
    }

    [Fact]
    public void ComputerPaddleFollowsIncomingBallAndReleasesRedTurrets()
    {
        Start(0);
        Host.Run("");
        Place(0, 1, -5, 0);
        Host.Run("10");
        Assert.True(Host.ball.isAI);
        Assert.Equal(1, Host.redPaddle.transform.position.y, 0.25);
        Place(0, -2, 5, 0);
        Host.Run("10");
        Assert.Equal(1, Host.redPaddle.transform.position.y, 0.25);

        var tower = Host.towers[2].gameObject;
        Place(tower.transform.position.x + 0.4f, tower.transform.position.y, 0, 0);
        Assert.Contains("towers red 1 blue 0", Host.Run(""));
        int frames = 1;
        for (; !tower.activeSelf && frames < 105; frames++)
        {
            Body.velocity = Vector2.zero;
            Host.Run("");
        }
        Assert.InRange(frames, 25, 102);
        Assert.Contains("towers red 0 blue 0", Host.Status());
    }

    [Fact]
    public void BallServesRightTakesPaddleSideAndBouncesOffWalls()
    {
        Start(1);
        Host.Run("");
        Assert.Equal(10.04, Body.velocity.x, 0.001);
        Host.Run("40");
        Assert.True(Host.ball.isblue());
        Assert.Equal(new Color(0f, 0f, 0.78f), Host.ball.GetComponent<SpriteRenderer>().color);
        Assert.Equal(3f, Get<TrailRenderer>(Host.ball, "blueTrail").time);
        Assert.Equal(0f, Get<TrailRenderer>(Host.ball, "redTrail").time);
        Assert.Equal(1, Host.ball.bounce.plays);
        float vx = Body.velocity.x;
        Assert.InRange(vx, -14f, -13f);
        Host.Run("");
        Assert.Equal(vx - 0.04, Body.velocity.x, 0.001);

        Place(0, 4.5f, -5, 5);
        Host.Run("5");
        Assert.True(Body.velocity.y < 0);
        Assert.Equal(2, Host.ball.bounce.plays);
        Place(-7, 0, -5, 0);
        Host.Run("10");
        Assert.False(Host.ball.isblue());
        Assert.Equal(3f, Get<TrailRenderer>(Host.ball, "redTrail").time);
    }

    [Fact]
    public void PowerUpArmsAfterFiveHitsAndDoublesOneKick()
    {
        Start(1);
        Host.Run("");
        float Hit()
        {
            Place(7.45f, 0, 5, 0);
            Host.Run("");
            return Body.velocity.x;
        }
        for (int i = 0; i < 6; i++)
            Assert.Equal(-7, Hit(), 0.1);
        Host.Run("RightArrow");
        Assert.Equal(-7, Hit(), 0.1);
        Host.Run("RightArrow");
        Assert.Equal(-9, Hit(), 0.1);
        Assert.Equal(-7, Hit(), 0.1);
    }

    [Fact]
    public void TurretsRegisterInsideTheFieldAfterOneSecond()
    {
        Start(1);
        Host.Run("45");
        Assert.Empty(Host.controller.towers);
        Host.Run("10");
        Assert.Equal(4, Host.controller.towers.Count);
        var go = Host.towers[0].gameObject;
        foreach (var (x, y) in new[] { (7.6f, 0f), (-7.6f, 0f), (0f, 4.6f), (0f, -4.6f) })
        {
            go.transform.position = new Vector3(x, y);
            Assert.False(Host.controller.AddTower(go));
        }
    }

    [Fact]
    public void BlueTurretPushesRedPullsWithStrengthOverSquaredDistance()
    {
        Start(1);
        Host.Run("55");
        for (int i = 1; i < 4; i++)
            Host.towers[i].gameObject.SetActive(false);
        Vector2 Kick(float dx, float dy)
        {
            Place(-3 + dx, 2.5f + dy, 0, 0);
            Host.Run("");
            return Body.velocity;
        }
        var above = Kick(0, 1);
        Assert.Equal(0.1, above.y, 0.001);
        Assert.Equal(0.02, Kick(2, 0).x - above.x, 0.001);
        Host.towers[0].setBlue(false);
        for (int i = 0; i < 4; i++)
            Host.controller.IncreasePower();
        Assert.Equal(-0.12, Kick(0, 1).y, 0.001);
    }

    [Fact]
    public void BallCapturesTurretsAndOwnerReleasesOldestBehindIt()
    {
        Start(1);
        Host.Run("45");
        Assert.True(Host.ball.isblue());
        var tower = Host.towers[1].gameObject;
        Place(3.4f, -2.5f, 0, 0);
        Assert.Contains("towers red 0 blue 1", Host.Run(""));
        // Captured before its 1 s registration ends, it stays out of the forces.
        Host.Run("10");
        Assert.False(tower.activeSelf);
        Assert.DoesNotContain(tower, Host.controller.towers);
        Assert.Equal(1, Host.ball.turretCaptured.plays);
        Place(3.4f, 2.5f, 0, 0);
        Assert.Contains("blue 2", Host.Run(""));
        Assert.Same(Host.ball.repelSprite, Host.ball.blueSprite.sprite);

        Place(0, 4.6f, 5, 0);
        Assert.Contains("blue 2", Host.Run("LeftArrow"));
        Place(0, 0, 5, 0);
        Host.Run("");
        Place(0, 0, 5, 0);
        Assert.Contains("blue 1", Host.Run("LeftArrow"));
        Assert.True(tower.activeSelf);
        Assert.Equal(-0.5, tower.transform.position.x, 0.01);
        Assert.Same(Host.ball.attractSprite, Host.ball.blueSprite.sprite);
        Host.Run("45");
        Assert.DoesNotContain(tower, Host.controller.towers);
        Host.Run("10");
        Assert.Contains(tower, Host.controller.towers);
    }

    [Fact]
    public void GoalScoresShakesCameraAndRecentresBallForConcedingSide()
    {
        Start(1);
        Host.Run("40");
        var camera = Camera.main.transform;
        Assert.Contains("score red 0 blue 1", Goal(-8.6f));
        Assert.False(Host.ball.isblue());
        Assert.InRange(Host.ball.transform.position.x, 0f, 0.5f);
        Assert.Equal(0f, Host.ball.transform.position.y);
        Assert.Equal(5.25f, Get<float>(Host.controller, "strenght"));
        Assert.Equal(1, Host.ball.goal.plays);
        Assert.NotEqual(new Vector3(0, 0, -10), camera.position);
        Assert.Equal(0f, Get<TrailRenderer>(Host.ball, "blueTrail").time);
        Host.Run("20");
        Assert.Equal(new Vector3(0, 0, -10), camera.position);
        Assert.Equal(3f, Get<TrailRenderer>(Host.ball, "redTrail").time);
        Assert.Equal(0f, Get<TrailRenderer>(Host.ball, "blueTrail").time);
    }

    [Fact]
    public void MatchEndsAtElevenOrMoreWithThreePointLeadThenReturnGoesBackToMenu()
    {
        Start(1);
        Host.Run("");
        Host.red.score = 10;
        Host.blue.score = 9;
        Assert.DoesNotContain("Wins", Goal(8.6f));
        Assert.Contains("score red 12", Goal(8.6f));
        Assert.EndsWith(" | Red Player Wins", Host.Status());
        Assert.DoesNotContain(Body, Get<List<Rigidbody2D>>(Host.controller, "balls"));
        Host.Run("5");
        Assert.Equal(Vector2.zero, Body.velocity);

        Assert.Equal("StartScene", Host.Run("Return"));
        Assert.StartsWith("2Player | score red 0 blue 0", Host.Run("button 1"));
        Assert.Same(Host.controller, TowerGameController.instance);
        Host.Run("");
        Host.blue.score = 10;
        Assert.EndsWith(" | Blue Player Wins", Goal(-8.6f));
    }

    [Fact]
    public void BallPushesAnotherAwayScaledByItsOwnSpeed()
    {
        Start(1);
        var other = Host.Ball();
        other.transform.position = new Vector3(0, 3);
        Host.Run("");
        other.transform.position = Vector3.zero;
        other.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Place(-0.55f, 0, 4, 0);
        Host.Run("");
        Assert.Equal(4.08, other.GetComponent<Rigidbody2D>().velocity.x, 0.01);
    }

    [Fact]
    public void SetBlueSwitchesTurretSideAndColour()
    {
        Start(1);
        Host.Run("");
        var tower = Host.towers[0];
        tower.setBlue(false);
        Assert.False(tower.isBlue());
        Assert.Equal(Color.red, tower.GetComponent<SpriteRenderer>().color);
        tower.setBlue(true);
        Assert.Equal(Color.blue, tower.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void RingsGrowAndFadeToRepelAndShrinkAndFillToAttract()
    {
        Start(1);
        var repel = Host.rings[0].transform;
        var attract = Host.rings[2].transform;
        Host.Run("11");
        Assert.Equal(0.31, repel.localScale.x, 0.001);
        Assert.Equal(0.7, repel.GetComponent<SpriteRenderer>().color.a, 0.001);
        Assert.Equal(0.824, attract.localScale.x, 0.001);
        Assert.Equal(1.11, attract.GetComponent<SpriteRenderer>().color.a, 0.001);
        Host.Run("52");
        Assert.Equal(0.278, repel.localScale.x, 0.001);
        Assert.Equal(1f, attract.localScale.x);
        Assert.Equal(0f, attract.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void RotateCameraTurnsAboutPivotInScreenPlane()
    {
        Start(1);
        var camera = Camera.main.GetComponent<RotateCamera>();
        camera.Rotate(90, new Vector3(1, 0, 0));
        var p = camera.transform.position;
        Assert.Equal(1, p.x, 0.001);
        Assert.Equal(-1, p.y, 0.001);
        Assert.Equal(-10, p.z, 0.001);
    }

    [Fact]
    public void SecondControllerDestroysItself()
    {
        Start(1);
        var extra = new GameObject("TowerGameController");
        extra.AddComponent<TowerGameController>();
        Assert.True(extra == null);
        Assert.Same(Host.controller, TowerGameController.instance);
    }
}
