/*
 * Plays the game through the same commands a player types and checks the results in PlayerPrefs,
 * the scripts' Instance objects, the panels and Engine.objects. Each test starts from cleared
 * PlayerPrefs and a freshly built scene, so saved score, best and level never leak from one test
 * into another. Game time moves only through Game.Do: each command runs one frame, and "wait N"
 * runs N times 30 frames. Random outcomes are pinned down either by setting the ball's colour
 * directly or by repeating the draw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job, played through the example's scene and commands. The engine's state is static, so
// the tests run one at a time in this one class.
public class GameTests
    {
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one; the prefs
    /// are cleared first so that the scripts' Start sees empty values.
    /// </summary>
    public GameTests()
        {
        PlayerPrefs.DeleteAll();
        Game.Begin();
        }

    static BallControl Ball => BallControl.Instance;
    static GameManager Manager => GameManager.Instance;
    /// <summary>
    /// Only copies of the prefabs are in Engine.objects, so this counts the stacked pieces alone.
    /// </summary>
    static GameObject[] Pieces() => Engine.objects.Where(o => o.activeSelf && o.GetComponent<Obsc>() != null).ToArray();

    [Theory]
    [InlineData(1, 2)]
    [InlineData(4, 4)]
    public void TowerStacksEightPiecesFromTheUnlockedPrefabs(int level, int unlocked)
        {
        // Level 1 unlocks the first two prefabs and level 4 unlocks all four, as the InlineData
        // pairs state.
        PlayerPrefs.SetInt("currentLevel", level);
        PlayerPrefs.SetInt("highScore", 40);
        // The pieces are drawn at random: ten towers leave a wrong draw next to no chance.
        for (int run = 0; run < 10; run++)
            {
            Game.Begin();
            var pieces = Pieces();
            var names = Manager.obstacles.Take(unlocked).Select(o => o.name + "(Clone)").ToList();
            Assert.Equal(8, pieces.Length);
            for (int i = 0; i < 8; i++)
                {
                // Piece i stands at -2 + 14.6 i, so the eighth stands at 100.2, below the Win
                // object at 115.1; heights are compared to 3 decimal places.
                Assert.Equal(-2 + i * 14.6, pieces[i].transform.position.y, 3);
                Assert.Contains(pieces[i].name, names);
                }
            }
        // The best score was saved before the scene was rebuilt, so the labels show it as soon as
        // the first frame has run.
        Assert.Equal("Best: 40", Manager.HighScore.text);
        Assert.Equal(level.ToString(), Manager.LevelNow.text);
        Assert.Equal((level + 1).ToString(), Manager.LevelNext.text);
        }

    [Fact]
    public void StartButtonBeginsTheRunAndTapsBeforeItDoNothing()
        {
        var rb = Ball.GetComponent<Rigidbody>();
        // A tap before the start button leaves the ball still and silent.
        Game.Do("tap");
        Assert.Equal(0, rb.velocity.y);
        Assert.False(Ball.GetComponent<AudioSource>().isPlaying);
        Game.Do("start");
        Assert.True(rb.useGravity);
        Assert.InRange(rb.velocity.y, 9.7f, 10);
        Assert.False(Ball.bottomPanel.activeSelf);
        Assert.False(Ball.StartButtonMate.activeSelf);
        }

    [Fact]
    public void TapBouncesAndOnlyATapAfterAPauseEarnsSixteen()
        {
        Game.Do("start");
        // 36 frames pass before the tap; the second tap, one frame later, adds nothing.
        Game.Do("wait 1.2");
        Game.Do("tap");
        Assert.Equal(16, PlayerPrefs.GetInt("score"));
        Assert.InRange(Ball.GetComponent<Rigidbody>().velocity.y, 9.7f, 10);
        Assert.True(Ball.GetComponent<AudioSource>().isPlaying);
        var popup = Engine.objects.Single(o => o.GetComponent<TextMesh>() != null);
        Assert.Equal("+16", popup.GetComponent<TextMesh>().text);
        // The score popup appears 40 to 40.5 units below the ball.
        Assert.InRange(Ball.transform.position.y - popup.transform.position.y, 40, 40.5f);
        Game.Do("tap");
        Assert.Equal(16, PlayerPrefs.GetInt("score"));
        }

    [Fact]
    public void MatchingPieceScoresIsKnockedOutAndHiddenAndTheBallRecoloursLater()
        {
        // On level 0 every piece is Red; the ball's colour is random, so it is set here.
        Ball.currentColor = "Red";
        Ball.mat.color = Color.white;
        // The lowest piece, at y -2, is the one "hit Red" picks, because it is nearest the ball at
        // 3.
        var piece = Pieces()[0];
        Game.Do("hit Red");
        Assert.Equal(8, PlayerPrefs.GetInt("score"));
        Assert.Equal("+8", Engine.objects.Single(o => o.GetComponent<TextMesh>() != null).GetComponent<TextMesh>().text);
        Assert.False(piece.GetComponent<Rigidbody>().isKinematic);
        Assert.True(piece.transform.position.z < 0);
        Assert.Equal(Color.white, Ball.mat.color);
        // 9 more frames: the colour has changed within 10 frames of the hit, the piece is still
        // there after 16 frames and is hidden by frame 22.
        Game.Do("wait 0.3");
        Assert.NotEqual(Color.white, Ball.mat.color);
        Game.Do("wait 0.2");
        Assert.True(piece.activeSelf);
        Game.Do("wait 0.2");
        Assert.False(piece.activeSelf);
        Assert.False(Manager.GameOver);
        }

    [Fact]
    public void OtherContactEndsTheRunWithTheBestRaised()
        {
        // Level 0 has only Red pieces, so a Green ball loses on contact; the tap after 1.3 s has
        // already scored 16, which becomes the best.
        Ball.currentColor = "Green";
        Game.Do("start");
        Game.Do("wait 1.3");
        Game.Do("tap");
        var shown = Manager.Distance.value;
        Game.Do("hit Red");
        Assert.Equal(16, PlayerPrefs.GetInt("highScore"));
        Assert.Equal(0, Ball.GetComponent<Rigidbody>().velocity.y);
        Assert.True(Ball.GetComponent<Rigidbody>().isKinematic);
        Assert.True(Manager.GameOver);
        Assert.True(Manager.GamPanelOver.activeSelf);
        // The percent is truncated, not rounded: a progress of 0.137 shows "13% Completed".
        Assert.Equal((int)(shown * 100) + "% Completed", Manager.PercentCompleted.text);
        Assert.True(Ball.lost);
        }

    [Fact]
    public void WinRaisesTheLevelAndTheBest()
        {
        // The best starts at 0, so a win with 40 saved raises it to 40.
        PlayerPrefs.SetInt("score", 40);
        Game.Do("hit Win");
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
        Assert.True(Ball.LevelUp.activeSelf);
        Assert.Equal(40, PlayerPrefs.GetInt("highScore"));
        Assert.True(Manager.GameOver);
        }

    [Fact]
    public void HintClearsTheScoreButKeepsTheBestAndIsNoLoss()
        {
        PlayerPrefs.SetInt("score", 40);
        // The best is kept because it is not lower than the score of 40; nothing compares them
        // here.
        PlayerPrefs.SetInt("highScore", 10);
        Game.Do("start");
        Game.Do("hit Hint");
        Assert.Equal(0, PlayerPrefs.GetInt("score"));
        Assert.Equal(10, PlayerPrefs.GetInt("highScore"));
        Assert.True(Ball.Hint.activeSelf);
        Assert.True(Ball.GetComponent<Rigidbody>().isKinematic);
        Assert.True(Manager.GameOver);
        Assert.False(Ball.lost);
        }

    [Fact]
    public void ScoreTextAndProgressFollowEveryFrame()
        {
        PlayerPrefs.SetInt("score", 24);
        // Gravity is still off, so the ball stays at 59, about halfway between its start at 3 and
        // the Win object at 115.1, which puts progress at about 0.50.
        Ball.transform.position = new Vector3(0, 59, 0);
        Game.Do("wait 0.1");
        Assert.Equal("24", Manager.scoreText.text);
        Assert.Equal(0.5, Manager.Distance.value, 2);
        }

    [Fact]
    public void ReplayRebuildsTheSceneAndResetsTheScoreOnlyAfterALoss()
        {
        PlayerPrefs.SetInt("score", 40);
        Game.Do("hit Win");
        // After a win, replay keeps the score of 40 and shows level 1; after the loss below, the
        // score is reset to 0.
        Game.Do("replay");
        Assert.Equal("40", Manager.scoreText.text);
        Assert.Equal("1", Manager.LevelNow.text);
        Assert.Equal(8, Pieces().Length);
        Ball.currentColor = "Yellow";
        Game.Do("hit Red");
        Game.Do("replay");
        Assert.Equal("0", Manager.scoreText.text);
        }

    [Fact]
    public void ShopOpensAndClosesAndSettingsToggles()
        {
        Game.Do("shop");
        Assert.True(Manager.Shop.activeSelf);
        Game.Do("closeshop");
        Assert.False(Manager.Shop.activeSelf);
        Game.Do("settings");
        Assert.True(Manager.Settings.activeSelf);
        Game.Do("settings");
        Assert.False(Manager.Settings.activeSelf);
        }

    [Fact]
    public void SocialButtonOpensTheStudioPage()
        {
        var console = new StringWriter();
        // The stub's OpenURL writes the address to the console, so capturing the console shows
        // which page was opened.
        Console.SetOut(console);
        Game.Do("insta");
        Assert.Contains("OpenURL https://social.example/studio/", console.ToString());
        }

    [Fact]
    public void CameraFollowsTheBallAndMutesAtGameOver()
        {
        Game.Do("start");
        Game.Do("wait 0.5");
        var camera = Game.Camera.transform.position;
        // The camera keeps 3 above the ball, at x 0 and z -10.
        Assert.Equal(Ball.transform.position.y + 3, camera.y, 3);
        Assert.Equal(0, camera.x);
        Assert.Equal(-10, camera.z);
        var sound = Game.Camera.GetComponent<AudioSource>();
        Assert.False(sound.mute);
        Game.Do("hit Win");
        Assert.True(sound.mute);
        }

    [Fact]
    public void PlatformsSwingAndPolesSpinUntilGameOver()
        {
        // Level 0 pieces are Red: made at x 0, swinging 2 either side and spinning 90 degrees a second.
        var piece = Pieces()[0].transform;
        var angle = piece.eulerAngles.y;
        var xs = new List<float>();
        for (int i = 0; i < 16; i++)
            {
            // 16 waits of 6 frames each make 3.2 s; taking a sample every 0.2 s is enough to catch
            // the piece near both ends of its swing.
            Game.Do("wait 0.2");
            xs.Add(piece.position.x);
            }
        Assert.InRange(xs.Min(), -2, -1.95f);
        Assert.InRange(xs.Max(), 1.95f, 2);
        // A spin of 90 degrees a second over 3.2 s adds 288 degrees.
        Assert.Equal(angle + 90 * 3.2, piece.eulerAngles.y, 1);
        Game.Do("hit Win");
        var stopped = piece.position.x;
        angle = piece.eulerAngles.y;
        Game.Do("wait 1");
        Assert.Equal(stopped, piece.position.x);
        Assert.Equal(angle, piece.eulerAngles.y);
        }

    [Fact]
    public void UnknownCommandsAndMissingTagsAnswerOneLineAndChangeNothing()
        {
        var before = Game.Status();
        // None of these three reaches the frame at the end of Do, which is why the status line is
        // unchanged; Blue finds nothing because level 0 stacks only Red pieces.
        Assert.Equal(Game.Commands, Game.Do("jump"));
        Assert.Equal(Game.Commands, Game.Do("wait soon"));
        Assert.Equal("nothing live is tagged Blue", Game.Do("hit Blue"));
        Assert.Equal(before, Game.Status());
        }
    }
