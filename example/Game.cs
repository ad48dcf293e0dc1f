// The start: does Unity's part for the six scripts. It builds scene 0 in code with the real classes,
// runs the frames and takes a player's taps, buttons and contacts as typed commands, one a line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
    {
    /// <summary>
    /// Unknown commands, an empty line and a wait without a number all answer with this text, and
    /// the tests compare answers against it.
    /// </summary>
    public const string Commands = "commands: start, tap, wait SECONDS, hit TAG, replay, shop, closeshop, settings, insta";
    /// <summary>
    /// Scene sets this on each Begin, so after a replay or a new test it points at the camera of
    /// the newest scene; Status and the tests read it from here.
    /// </summary>
    public static GameObject Camera;

    public static void Main()
        {
        Begin();
        Console.WriteLine(Commands);
        Console.WriteLine(Status());
        // ReadLine gives null at the end of input, which ends the loop and the program.
        for (string line; (line = Console.ReadLine()) != null; )
            {
            Console.WriteLine(Do(line));
            }
        }

    // Loads scene 0 and runs its first frame.
    public static void Begin()
        {
        // Scene is the only entry, so LoadScene(0) calls it to build a fresh set of objects and
        // drops any coroutines left from an earlier scene; the frame after it runs Start on every
        // script of the new objects.
        SceneManager.scenes = new Func<GameObject[]>[] { Scene };
        SceneManager.LoadScene(0);
        Engine.Frame();
        }

    // Carries out one command, then runs one frame; answers with the status line.
    public static string Do(string line)
        {
        // Repeated spaces are dropped, so "wait   2" still works; an empty line leaves no words,
        // FirstOrDefault gives null and the default case answers with Commands.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var arg = words.ElementAtOrDefault(1);
        switch (words.FirstOrDefault())
            {
            case "start": BallControl.Instance.startGameButton(); break;
            // Only sets the flag; the frame at the end of Do lets scripts see it, and Frame clears
            // it again.
            case "tap": Input.buttonDown = true; break;
            case "wait":
                // A missing or unparsable number returns before any frame runs, so nothing in the
                // game changes.
                if (!float.TryParse(arg, out var seconds))
                    {
                    return Commands;
                    }
                // Runs whole frames at 30 a second, so "wait 1.2" runs 36 frames; it returns here
                // without the extra frame the other commands get.
                Engine.Run(seconds);
                return Status();
            case "hit":
                var ball = BallControl.Instance.gameObject;
                // Of the active objects with that tag, other than the ball, the one nearest the
                // ball in height wins: with the ball at y 3 and pieces at -2 and 12.6, the piece
                // at -2 (5 away, not 9.6) is hit.
                var other = Engine.objects.Where(o => o.activeSelf && o != ball && o.tag == arg)
                    .OrderBy(o => Math.Abs(o.transform.position.y - ball.transform.position.y)).FirstOrDefault();
                if (other == null)
                    {
                    return "nothing live is tagged " + arg;
                    }
                // Each side gets the other as its contact, ball first; a method that takes no
                // parameter is called without it.
                ball.SendMessage("OnCollisionEnter", new Collision(other));
                other.SendMessage("OnCollisionEnter", new Collision(ball));
                break;
            case "replay": GameManager.Instance.Replay(); break;
            case "shop": GameManager.Instance.openShop(); break;
            case "closeshop": GameManager.Instance.closeShop(); break;
            case "settings": GameManager.Instance.showSettings(); break;
            case "insta": GameManager.Instance.openInsta(); break;
            default: return Commands;
            }
        // This one frame is what lets the command take effect, for example a tap being read by a
        // script's Update.
        Engine.Frame();
        return Status();
        }

    // What the screen shows.
    public static string Status()
        {
        var gm = GameManager.Instance;
        var ball = BallControl.Instance;
        // Panels are listed in this order, and only the names of the active ones appear after
        // "open:".
        var panels = new[] { gm.GamPanelOver, gm.Shop, gm.Settings, ball.LevelUp, ball.Hint, ball.bottomPanel, ball.StartButtonMate };
        // The percent text is added only while the game-over panel is active.
        return "score " + gm.scoreText.text + " | " + gm.HighScore.text + " | level " + gm.LevelNow.text + " next " + gm.LevelNext.text
            + " | progress " + gm.Distance.value.ToString("0.00") + " | ball " + ball.currentColor + " y " + ball.transform.position.y.ToString("0.0")
            + " | camera y " + Camera.transform.position.y.ToString("0.0")
            + " | pieces " + Engine.objects.Count(o => o.activeSelf && o.GetComponent<Obsc>() != null)
            + " | open: " + string.Join(", ", panels.Where(p => p.activeSelf).Select(p => p.name))
            + (gm.GamPanelOver.activeSelf ? " | " + gm.PercentCompleted.text : "");
        }

    // Scene 0. The ball starts at y = 3 and the Win object stands at 115.1, so progress runs 0 to 1.
    static GameObject[] Scene()
        {
        // Component order matters, because GetComponent returns the first match: the first of the
        // three AudioSources is the one the tests read.
        var ballObject = new GameObject("Ball") { tag = "ball" };
        ballObject.transform.position = new Vector3(0, 3, 0);
        ballObject.AddComponent<Renderer>();
        ballObject.AddComponent<TrailRenderer>();
        // The ball starts with no gravity and no velocity, so it stays where it is until the run
        // is started.
        ballObject.AddComponent<Rigidbody>().useGravity = false;
        for (int i = 0; i < 3; i++)
            {
            ballObject.AddComponent<AudioSource>();
            }
        var ball = ballObject.AddComponent<BallControl>();
        ball.forceUp = 10;
        // The colours follow the same order as the obstacle prefabs: red, green, blue, yellow.
        ball.colors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 0.92f, 0.016f) };
        ball.LevelUp = Panel("LevelUp", false);
        ball.Hint = Panel("Hint", false);
        ball.bottomPanel = Panel("bottom panel", true);
        ball.StartButtonMate = Panel("start button", true);
        ball.pointsScore = new GameObject("points");
        ball.pointsScore.AddComponent<TextMesh>();

        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        // These prefabs are not returned by Scene, so they never get frames themselves; only
        // copies made from them join the scene.
        gm.obstacles = new[] { Piece("Red", 0, 90, 2), Piece("Green", 1, 120, 0), Piece("Blue", -1, 0, 3), Piece("Yellow", 0, 0, 0) };
        // Matches the spacing the tests expect between stacked pieces.
        gm.offsetToAdd = 14.6f;
        gm.Player = ballObject.transform;
        gm.Distance = new GameObject("progress").AddComponent<Slider>();
        gm.LevelNow = Label("LevelNow");
        gm.LevelNext = Label("LevelNext");
        gm.PercentCompleted = Label("PercentCompleted");
        gm.scoreText = Label("score");
        gm.HighScore = Label("HighScore");
        gm.GamPanelOver = Panel("Game over", false);
        gm.Shop = Panel("Shop", false);
        gm.Settings = Panel("Settings", false);
        // Unity saves an unset string field as "".
        gm.currentLevel = gm.NextLevel = "";

        Camera = new GameObject("Camera");
        Camera.transform.position = new Vector3(1, 6, -10);
        Camera.AddComponent<AudioSource>();
        Camera.AddComponent<CameraFollow>().Player = ballObject.transform;

        var win = new GameObject("Win") { tag = "Win" };
        win.transform.position = new Vector3(0, 115.1f, 0);
        // Reached only by the command "hit Hint".
        var hint = new GameObject("Hint") { tag = "Hint" };
        hint.transform.position = new Vector3(3, 60, 0);
        return new[] { ballObject, gm.gameObject, Camera, win, hint };
        }

    /// <summary>
    /// Panels hold no scripts and are not returned by Scene; the scripts only switch them on and
    /// off.
    /// </summary>
    static GameObject Panel(string name, bool open)
        {
        var panel = new GameObject(name);
        panel.SetActive(open);
        return panel;
        }

    static Text Label(string name) => new GameObject(name).AddComponent<Text>();

    // An obstacle prefab: one piece tagged with its colour, spinning and swinging when asked.
    static GameObject Piece(string colour, float x, float spin, float swing)
        {
        var piece = new GameObject(colour + " piece") { tag = colour };
        piece.transform.position = new Vector3(x, 0, 0);
        // Kinematic, so the engine's physics leaves the piece in place until a script clears the
        // flag.
        piece.AddComponent<Rigidbody>().isKinematic = true;
        piece.AddComponent<Obsc>();
        // A zero spin or swing adds no script at all, so the Yellow piece neither turns nor moves.
        if (spin != 0)
            {
            piece.AddComponent<PoleRotate>().rotationSpeed = spin;
            }
        if (swing != 0)
            {
            var platform = piece.AddComponent<MovingPlatform>();
            platform.delta = swing;
            platform.speed = 2;
            }
        return piece;
        }
    }
