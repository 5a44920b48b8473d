// Plays the Unity player's part: registers the game's scenes with the engine stand-in, loads
// "StartScene" and runs frames from typed lines (see the README).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static WavongSceneManager menu;
    public static TowerGameController controller;
    public static PlayerController redPaddle, bluePaddle;
    public static Score red, blue;
    public static PhysicBall ball;
    public static GameObject winMessage;
    public static Tower[] towers;
    public static WaveExpansion[] rings;

    static void Main()
    {
        RegisterScenes();
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Run(line));
    }

    public static void RegisterScenes()
    {
        SceneManager.scenes["StartScene"] = () =>
        {
            Add<Camera>("Main Camera", 0, 0);
            menu = Add<WavongSceneManager>("Menu", 0, 0);
        };
        SceneManager.scenes["1Player"] = () => Match(true);
        SceneManager.scenes["2Player"] = () => Match(false);
        SceneManager.LoadScene("StartScene");
    }

    /// <summary>
    /// "button N" clicks the menu button that calls ChangeScene(N); "[COUNT] [KEY ...]" runs COUNT
    /// frames holding those keys. Answers with the status line.
    /// </summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (SceneManager.activeScene == "StartScene" && words.Length == 2 && words[0] == "button" && words[1] is "0" or "1")
            menu.ChangeScene(int.Parse(words[1]));
        else
        {
            int count = 1;
            if (words.Length > 0 && int.TryParse(words[0], out int n))
            {
                count = n;
                words = words.Skip(1).ToArray();
            }
            if (count < 0 || !words.All(Enum.GetNames<KeyCode>().Contains))
                return "can't read: " + line;
            var keys = words.Select(Enum.Parse<KeyCode>).ToArray();
            for (int i = 0; i < count; i++)
                Engine.Frame(keys);
        }
        return Status();
    }

    public static string Status()
    {
        if (SceneManager.activeScene == "StartScene")
            return "StartScene";
        var p = ball.transform.position;
        return $"{SceneManager.activeScene} | score red {Label(red)} blue {Label(blue)} | ball {p.x:F2} {p.y:F2} {(ball.isblue() ? "blue" : "red")}"
            + $" | towers red {ball.redTowers.text} blue {ball.blueTowers.text} | paddles red {redPaddle.transform.position.y:F2} blue {bluePaddle.transform.position.y:F2}"
            + (winMessage.activeSelf ? " | " + winMessage.GetComponent<Text>().text : "");
    }

    static string Label(Component c) => c.GetComponent<Text>().text;

    static T Add<T>(string name, float x, float y, string tag = "Untagged") where T : Component, new()
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y);
        return go.AddComponent<T>();
    }

    static BoxCollider2D Box(string name, float x, float y, float width, float height, string tag = "Untagged")
    {
        var box = Add<BoxCollider2D>(name, x, y, tag);
        box.size = new Vector2(width, height);
        return box;
    }

    static PlayerController Paddle(string name, float x, int player, bool ai)
    {
        var go = Box(name, x, 0, 0.5f, 2, "Player").gameObject;
        Engine.Set(go.AddComponent<Bounce>(), "strength", 2f);
        var paddle = go.AddComponent<PlayerController>();
        paddle.player = player;
        Engine.Set(paddle, "AI", ai);
        Box(name + "Goal", x > 0 ? 9.5f : -9.5f, 0, 1, 12, "LoseArea").gameObject.AddComponent<LoseArea>().player = paddle;
        return paddle;
    }

    static Text NewLabel(string name)
    {
        var text = Add<Text>(name, 0, 0);
        text.text = "0";
        return text;
    }

    static Score NewScore(string name)
    {
        var score = NewLabel(name).gameObject.AddComponent<Score>();
        Engine.Set(score, "text", score.GetComponent<Text>());
        return score;
    }

    static void Match(bool ai)
    {
        var camera = Add<RotateCamera>("Main Camera", 0, 0);
        camera.transform.position = new Vector3(0, 0, -10);
        camera.gameObject.AddComponent<Camera>();
        controller = Add<TowerGameController>("TowerGameController", 0, 0);
        Engine.Set(controller, "strenght", 5f);
        Engine.Set(controller, "pow", 1f);
        bluePaddle = Paddle("Player1", 8, 0, false);
        redPaddle = Paddle("Player2", -8, 1, ai);
        Box("Top", 0, 5.5f, 20, 1);
        Box("Bottom", 0, -5.5f, 20, 1);
        red = NewScore("RedScore");
        blue = NewScore("BlueScore");
        winMessage = new GameObject("WinMessage");
        winMessage.AddComponent<Text>();
        winMessage.SetActive(false);
        ball = Ball();
        var spots = new[] { (-3f, 2.5f, true), (3f, -2.5f, true), (-3f, -2.5f, false), (3f, 2.5f, false) };
        towers = spots.Select(s => Turret(s.Item1, s.Item2, s.Item3)).ToArray();
        rings = spots.Select(s => Ring(s.Item1, s.Item2, !s.Item3)).ToArray();
    }

    /// <summary>
    /// A ball in the match, with every field PhysicBall reads; the match holds one.
    /// </summary>
    public static PhysicBall Ball()
    {
        var go = new GameObject("Ball") { tag = "Ball" };
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 0.25f;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        var b = go.AddComponent<PhysicBall>();
        Engine.Set(b, "score0", red);
        Engine.Set(b, "score1", blue);
        Engine.Set(b, "blueTrail", Add<TrailRenderer>("BlueTrail", 0, 0));
        Engine.Set(b, "redTrail", Add<TrailRenderer>("RedTrail", 0, 0));
        Engine.Set(b, "winMessage", winMessage);
        Engine.Set(b, "winText", winMessage.GetComponent<Text>());
        b.redTowers = NewLabel("RedTowers");
        b.blueTowers = NewLabel("BlueTowers");
        b.redSprite = Add<SpriteRenderer>("RedTowerIcon", 0, 0);
        b.blueSprite = Add<SpriteRenderer>("BlueTowerIcon", 0, 0);
        b.attractSprite = new Sprite { name = "Attract" };
        b.repelSprite = new Sprite { name = "Repel" };
        b.goal = new AudioClip { name = "Goal" };
        b.bounce = new AudioClip { name = "Bounce" };
        b.turretCaptured = new AudioClip { name = "TurretCaptured" };
        b.turretPlaced = new AudioClip { name = "TurretPlaced" };
        return b;
    }

    static Tower Turret(float x, float y, bool blue)
    {
        var collider = Add<CircleCollider2D>("Tower", x, y, "Tower");
        collider.isTrigger = true;
        collider.radius = 0.3f;
        collider.gameObject.AddComponent<SpriteRenderer>().color = blue ? Color.blue : Color.red;
        var tower = collider.gameObject.AddComponent<Tower>();
        Engine.Set(tower, "blue", blue);
        return tower;
    }

    static WaveExpansion Ring(float x, float y, bool atract)
    {
        var ring = Add<SpriteRenderer>("Ring", x, y).gameObject.AddComponent<WaveExpansion>();
        ring.atract = atract;
        return ring;
    }
}
