/*
 * Drives a two-colour Ludo match through xUnit tests and checks piece positions, piece states, the
 * turn and the on-screen display. Each test builds a fresh scene with Start and advances it only
 * through Engine frames, clicks, held keys and direct Turn_Manager calls. Roll and Play are the
 * shared helpers: Roll forces the die's value for whoever holds the turn, and Play also checks
 * that the piece is offered the roll and clicks it. Engine, Time and the Admob counters are
 * static, so the constructor resets them and ad tests compare against a count read first.
 */
using System.Linq;
using admob;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene that example/ builds through the stand-in's frames, clicks and keys.
/// Where a test needs a given roll, Roll sets the die's value and hands it on as the stopped die
/// does, or the dice are seeded.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Replaced by each Start; every helper reads pieces and the dice through it, so none may run
    /// before Start.
    /// </summary>
    GameScene scene;
    Turn_Manager tm;

    /// <summary>
    /// xUnit builds a new instance per test, so this clears what an earlier test left: PauseAndExit
    /// sets quit, hooks sceneLoader and can leave timeScale at 0.
    /// </summary>
    public GameTests()
    {
        Engine.Clear();
        Engine.quit = false;
        Engine.sceneLoader = null;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Clearing here too lets one test start twice, as the first test does for one and then two
    /// players; the Frame lets the new scene update once before the test acts.
    /// </summary>
    void Start(int players)
    {
        Engine.Clear();
        scene = GameScene.Build(players);
        tm = scene.tm;
        Engine.Frame();
    }

    /// <summary>
    /// Pieces are numbered 1 to 4 as in the test names, mapped to indices 0 to 3, so Red(0) would
    /// throw.
    /// </summary>
    Goti_Status Red(int i) { return scene.red.meriGotiya[i - 1].GetComponent<Goti_Status>(); }

    Goti_Status Green(int i) { return scene.green.meriGotiya[i - 1].GetComponent<Goti_Status>(); }

    /// <summary>
    /// StopTheDice is called on the current colour, so the forced value goes to whoever holds the
    /// turn, not necessarily Red; the 0.2 s of play lets it be handed on before callers check
    /// actionPhase.
    /// </summary>
    void Roll(int value)
    {
        scene.dice.dInp = value;
        tm.currentTurn.StopTheDice();
        Engine.Run(0.2f);
    }

    /// <summary>
    /// Several rolls in one call work only while each roll keeps the turn with gs's colour, as a
    /// six does; the 1.5 s covers the move.
    /// </summary>
    void Play(Goti_Status gs, params int[] rolls)
    {
        foreach (int roll in rolls)
        {
            Roll(roll);
            Assert.True(gs.actionPhase, gs.name + " is not offered a " + roll);
            Engine.Click(gs.transform.position);
            Engine.Run(1.5f);
        }
    }

    // Red 1 to 3 stand won (set directly where they are not yet); Red 4 is played home.
    void FinishRed()
    {
        // State and win position are both set, as a piece played home has them, so only Red 4 has
        // to travel.
        for (int i = 1; i <= 3; i++)
        {
            Red(i).myState = Goti_Status.typeOfState.won;
            Red(i).transform.position = Red(i).myWinPos.position;
        }
        // Same sequence as in Home_, which takes a piece from its box to won; with the other three
        // won it ends the match.
        Play(Red(4), 6, 6, 6, 6, 6, 6, 6, 6, 6, 6, 2);
        Assert.True(tm.gameCompletionObj.activeSelf);
        Assert.Equal("Winner: Red", tm.tmwinner.text);
        Assert.Equal("Loser: Green", tm.tmlosser.text);
    }

    [Fact]
    public void StartingAMatch_OnePlayerMeetsACpuGreen_TwoPlayersAreBothHuman()
    {
        Start(1);
        Assert.True(scene.green.CPU);
        Assert.NotNull(scene.green.GetComponent<Enemy_AI>());
        Assert.False(scene.red.CPU);
        Assert.Same(scene.red, tm.currentTurn);
        Assert.True(tm.diceRollButt.activeSelf);

        Start(2);
        Assert.Equal(2, tm.listOfPlayers.Count);
        Assert.DoesNotContain(tm.listOfPlayers, cms => cms.CPU);
    }

    [Fact]
    public void Rolling_TheButtonTheDieAndTheRKey_HandAValueToRed()
    {
        // The three inputs that start a roll, each tried in a freshly started match so Red holds
        // the turn.
        System.Action[] ways =
        {
            () => tm.RollTheDice(),
            () => Engine.Click(scene.dice.transform.position),
            () => { Engine.Hold(KeyCode.R); Engine.Run(0.5f); Engine.Release(KeyCode.R); },
        };
        foreach (System.Action roll in ways)
        {
            Start(2);
            roll();
            // The die is left 1.1 s to stop by itself; Red must then hold exactly the value the
            // die shows.
            Engine.Run(1.1f);
            Assert.InRange(scene.red.diceInput, 1, 6);
            Assert.Equal(scene.dice.dInp, scene.red.diceInput);
        }
    }

    [Fact]
    public void Moving_ASixBringsAPieceOut_ARollMovesThatFar_NoMovePassesTheTurn()
    {
        Start(2);
        // A six from the box places the piece on world square 1 and keeps the turn with Red.
        Play(Red(1), 6);
        Assert.Equal(1, Red(1).myWorldPosition);
        Assert.Equal("square 1", Program.Where(Red(1)));
        Assert.Same(scene.red, tm.currentTurn);
        Assert.True(tm.diceRollButt.activeSelf);

        // 1 + 4 = 5, and a non-six passes the turn.
        Play(Red(1), 4);
        Assert.Equal(5, Red(1).myWorldPosition);
        Assert.Same(scene.green, tm.currentTurn);

        // Green has no piece out and a 3 cannot bring one out, so the turn returns to Red without
        // a click.
        Roll(3);
        Engine.Run(0.5f);
        Assert.Same(scene.red, tm.currentTurn);
    }

    [Fact]
    public void Capturing_SendsThePieceToItsBox_AndTheAttackerRollsAgain()
    {
        Start(2);
        // The first six places Red 1 on square 1, five more sixes add 30 and the one gives 32;
        // Green enters on 27, so its five lands on 32.
        Play(Red(1), 6, 6, 6, 6, 6, 6, 1);
        Play(Green(1), 6);
        Roll(5);
        Engine.Click(Green(1).transform.position);
        Engine.Run(1f);
        // One second in, Red 1 still reads 32 and Camera.main is null; 0.6 s later both have
        // changed.
        Assert.Equal(32, Red(1).myWorldPosition);
        Assert.Null(Camera.main);

        Engine.Run(0.6f);
        // 200 marks a piece in its box.
        Assert.Equal(200, Red(1).myWorldPosition);
        Assert.Equal("box", Program.Where(Red(1)));
        Assert.Equal(scene.red.myPath.Length, Red(1).restrictionOutput); // back at the path's start
        Assert.Equal(32, Green(1).myWorldPosition);
        // Green, the capturer, keeps the turn.
        Assert.Same(scene.green, tm.currentTurn);
        Assert.True(tm.diceRollButt.activeSelf);
        Assert.NotNull(Camera.main);
        // The capture spawns one Pow_Script, which is gone 1.2 s later.
        Assert.Single(Object.FindObjectsOfType<Pow_Script>());

        Engine.Run(1.2f);
        Assert.Empty(Object.FindObjectsOfType<Pow_Script>());
    }

    [Fact]
    public void SafeSquares_KeepAPieceFromBeingCaptured()
    {
        Start(2);
        Play(Red(1), 6, 6, 6, 6, 6, 6, 4);
        Play(Green(1), 6, 6, 2);
        // Red reaches 1 + 30 + 4 = 35 and Green 27 + 6 + 2 = 35; the square is safe, so both stay
        // and Green's two passes the turn.
        Assert.Equal(35, Green(1).myWorldPosition);
        Assert.Equal(35, Red(1).myWorldPosition);
        Assert.Same(scene.red, tm.currentTurn);
    }

    [Fact]
    public void Home_APieceReachingTheLastNodeWins_TheFourthEndsTheMatch()
    {
        Start(2);
        // Read first because the count is static and other tests add to it.
        int shown = Admob.Instance().interstitialsShown;
        // On reaching its last node the piece is placed at myWinPos, its second child's sprite is
        // hidden and Red keeps the turn.
        Play(Red(1), 6, 6, 6, 6, 6, 6, 6, 6, 6, 6, 2);
        Assert.Equal(Goti_Status.typeOfState.won, Red(1).myState);
        Assert.Equal(Red(1).myWinPos.position, Red(1).transform.position);
        Assert.False(Red(1).transform.GetChild(1).GetComponent<SpriteRenderer>().enabled);
        Assert.Same(scene.red, tm.currentTurn);
        Assert.True(tm.diceRollButt.activeSelf);

        FinishRed();
        Assert.True(SoundManagerScript.winAudioSource.isPlaying);
        Assert.Equal(shown + 1, Admob.Instance().interstitialsShown);
    }

    [Fact]
    public void TheCpu_RollsByItself_AndCapturesWhenItCan()
    {
        Start(1);
        Play(Red(1), 6, 6, 6, 6, 6, 6);
        scene.green.diceInput = 6; // Green 4 is brought out beforehand, as a six would
        Green(4).PerformMovement();
        Engine.Run(1.5f);
        Random.InitState(2); // seeded so that the CPU rolls a six: Green 1 could leave the box instead
        Play(Red(1), 2);
        Engine.Run(2f);
        // Red 1 goes from 31 to 33; Green 4 waits on entry square 27, so the CPU's own six reaches
        // 33 and captures.
        Assert.Equal(6, scene.green.diceInput);
        Assert.Equal(33, Green(4).myWorldPosition);
        Assert.Equal(200, Red(1).myWorldPosition);
    }

    [Fact]
    public void TheTurnDisplay_FollowsTheTurn()
    {
        void Shown(bool red)
        {
            Assert.Equal(red, tm.redFrame.activeSelf);
            Assert.Equal(!red, tm.greenFrame.activeSelf);
            Assert.All(tm.redColor, o => Assert.Equal(red, o.activeSelf));
            Assert.All(tm.greenColor, o => Assert.Equal(!red, o.activeSelf));
            // Red's display: red frame and colours on, die at redpos tinted red with its arrow and
            // collider on, Red's images at z -1 and Green's at -0.12; Green's turn reverses all of
            // it.
            Assert.Equal((red ? tm.redpos : tm.greenpos).position, scene.dice.transform.position);
            Assert.Equal(red ? Color.red : Color.green, scene.dice.diceR.material.color);
            Assert.Equal(red ? -1f : -0.12f, tm.Redimg[0].position.z);
            Assert.Equal(red ? -0.12f : -1f, tm.greenimg[0].position.z);
            Assert.Equal(red, scene.dice.diceArrow.activeSelf);
            Assert.Equal(red, scene.dice.GetComponent<BoxCollider>().enabled);
        }

        Start(2);
        Shown(true);
        float y = scene.dice.diceArrow.transform.position.y;
        Engine.Run(0.05f);
        // The arrow's height changes between frames while Red is to roll.
        Assert.NotEqual(y, scene.dice.diceArrow.transform.position.y);
        // With no piece out a one passes the turn to Green.
        Roll(1);
        Shown(false);
    }

    [Fact]
    public void PauseAndExit_ButtonsPauseResumeQuitAndLoadScenes()
    {
        Start(2);
        object loaded = null;
        // Records what each button asks to load; each load is checked only after a Frame.
        Engine.sceneLoader = s => loaded = s;
        // PauseGame toggles: the first call freezes time, the second restores 1.
        tm.PauseGame();
        Assert.Equal(0, Time.timeScale);
        tm.PauseGame();
        Assert.Equal(1, Time.timeScale);

        // ExitMethod pauses and swaps the board for the exit popup; btnNo undoes both.
        tm.ExitMethod();
        Assert.Equal(0, Time.timeScale);
        Assert.True(tm.PopUpExit.activeSelf);
        Assert.False(tm.ludoObj.activeSelf);
        tm.btnNo();
        Assert.Equal(1, Time.timeScale);
        Assert.False(tm.PopUpExit.activeSelf);
        Assert.True(tm.ludoObj.activeSelf);

        tm.btnYes();
        Assert.True(Engine.quit);
        // btnHome loads the menu by name and shows the banner; BTM and Replay load build indices 0
        // and 1.
        tm.btnHome();
        Engine.Frame();
        Assert.Equal("Main Menu", loaded);
        Assert.Contains("defaultBanner", Admob.Instance().banners);
        tm.BTM();
        Engine.Frame();
        Assert.Equal(0, loaded);
        tm.Replay();
        Engine.Frame();
        Assert.Equal(1, loaded);
    }

    [Fact]
    public void Ads_AnInterstitialIsShownOnceLoaded_TheBannerShowsAndHides()
    {
        // Read before Start, since starting a match shows one interstitial.
        int shown = Admob.Instance().interstitialsShown;
        Start(1);
        Assert.Equal(shown + 1, Admob.Instance().interstitialsShown);
        admobdemo.ShowBanner();
        Assert.Contains("defaultBanner", Admob.Instance().banners);
        admobdemo.HideBannerAds();
        Assert.DoesNotContain("defaultBanner", Admob.Instance().banners);
    }

    [Fact]
    public void ASharedSquare_DrawsThePiecesOfTheColourToMoveOnTop()
    {
        Start(2);
        Play(Red(1), 6, 6, 6, 6, 6, 2);
        Play(Green(1), 6);
        Assert.Equal(27, Red(1).myWorldPosition);
        // Red 1 reaches 1 + 24 + 2 = 27, Green's entry square; with Green to move its piece gets
        // order 6 and its Image, Red's drops to 4 with no Image.
        Assert.Equal(6, Green(1).transform.Find("img").GetComponent<Canvas>().sortingOrder);
        Assert.True(Green(1).GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.Equal(4, Red(1).transform.Find("img").GetComponent<Canvas>().sortingOrder);
        Assert.False(Red(1).GetComponent<UnityEngine.UI.Image>().enabled);
    }

    [Fact]
    public void BluePieces_KeepTheSquareTheyLandOn_AndASafeHousePlaysItsSound()
    {
        Start(2);
        System.Func<string>[] names =
        {
            () => BluePlayerI_Script.bluePlayerI_ColName, () => BluePlayerII_Script.bluePlayerII_ColName,
            () => BluePlayerIII_Script.bluePlayerIII_ColName, () => BluePlayerIV_Script.bluePlayerIV_ColName,
        };
        // Each blue piece, placed on square 5, reports that square's name in its own static field
        // after one frame.
        for (int i = 0; i < 4; i++)
        {
            scene.bluePieces[i].transform.position = GameScene.SquarePos(5);
            Engine.Frame();
            Assert.Equal("Block 5", names[i]());
        }
        // Stopped first, so isPlaying afterwards means landing on square 9 started it.
        SoundManagerScript.safeHouseAudioSource.Stop();
        scene.bluePieces[0].transform.position = GameScene.SquarePos(9);
        Engine.Frame();
        Assert.Equal("Safe House", names[0]());
        Assert.True(SoundManagerScript.safeHouseAudioSource.isPlaying);
    }

    // The rules that play rests on.

    [Fact]
    public void WorldPositionsWrapAt52_SoAMoveFrom51By6CapturesOn5()
    {
        Start(2);
        // Red 1 ends on 1 + 4 = 5.
        Play(Red(1), 6, 4);
        // Green 1 goes from 27 to 51 in four more sixes; the last six gives 57, which wraps to 5
        // and captures Red.
        Play(Green(1), 6, 6, 6, 6, 6, 6);
        Engine.Run(0.5f);
        Assert.Equal(5, Green(1).myWorldPosition);
        Assert.Equal(200, Red(1).myWorldPosition);
    }

    [Fact]
    public void ARollTooLargeForTheRestOfThePath_RestrictsThePieceUntilALaterRollFits()
    {
        Start(2);
        // After ten sixes two steps remain, so a three restricts the piece and passes the turn,
        // while the later two takes it home.
        Play(Red(1), 6, 6, 6, 6, 6, 6, 6, 6, 6, 6);
        Roll(3);
        Assert.Equal(Goti_Status.typeOfState.restricted, Red(1).myState);
        Assert.Same(scene.green, tm.currentTurn);
        Roll(1);
        Play(Red(1), 2);
        Assert.Equal(Goti_Status.typeOfState.won, Red(1).myState);
    }

    [Fact]
    public void AColourThatHasWon_IsSkipped()
    {
        Start(2);
        // Red's one passes to Green and Green's one would return the turn, but Red is marked won,
        // so it comes back to Green.
        Roll(1);
        scene.red.haveWon = true;
        Roll(1);
        Assert.Same(scene.green, tm.currentTurn);
    }

    [Fact]
    public void AMatchAgainstTheCpu_EndsWhenRedHasWon()
    {
        Start(1);
        // Green is named loser even as the CPU.
        FinishRed();
    }
}
