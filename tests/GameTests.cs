/*
 * Drives each scene of the game through Host: Host.Start loads a named scene, Host.Find fetches a
 * component by object name, and Host.Run takes commands such as click, slide, press, hold and wait
 * and returns output that the tests search for sound lines. Round state passes between scenes
 * through the PlayerPrefs keys RemainingTime, CatchCount and Winner, which NewRound seeds before a
 * scene starts. The tests follow a round from Intro and Title into Main, the 2D duel and End,
 * checking timings, counters and scene changes against tolerance windows.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's player loop, scene and PlayerPrefs are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Name of the active scene, read after each step so that scene changes from buttons, timers or
    /// catches can be asserted.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Seeds the two round values that later scenes read or reset; call it before Host.Start so the
    /// loaded scene starts from known numbers.
    /// </summary>
    static void NewRound(float remainingTime, int catchCount)
    {
        PlayerPrefs.SetFloat("RemainingTime", remainingTime);
        PlayerPrefs.SetInt("CatchCount", catchCount);
    }

    [Fact]
    public void IntroFadesImageThenTextThenOpensTitle()
    {
        Host.Start("Intro");
        var image = Host.Find<Image>("Logo");
        var text = Host.Find<TextMeshProUGUI>("Text");
        // After 1 s the logo alpha must sit between 0.6 and 0.75 while the text is still fully
        // clear, so the text waits for the logo.
        Host.Run("wait 1");
        Assert.InRange(image.color.a, 0.6f, 0.75f);
        Assert.Equal(0f, text.color.a);
        Host.Run("wait 2.5");
        Assert.True(image.color.a <= 0f);
        Assert.InRange(text.color.a, 0.25f, 0.4f);
        // At 5.9 s total the scene is still Intro and by 6.1 s it is Title, which pins the switch
        // to about 6 s.
        Host.Run("wait 2.4");
        Assert.Equal("Intro", Scene);
        Host.Run("wait 0.2");
        Assert.Equal("Title", Scene);
    }

    [Fact]
    public void StartResetsTheRoundAndOpensMain()
    {
        // The stale values 12 and 2 prove that Start writes 300 and 0 rather than keeping the old
        // round.
        NewRound(12f, 2);
        Host.Start("Title");
        Host.Run("click Start");
        Assert.Equal("Main", Scene);
        Assert.Equal(300f, PlayerPrefs.GetFloat("RemainingTime", 0f));
        Assert.Equal(0, PlayerPrefs.GetInt("CatchCount", -1));
    }

    [Fact]
    public void GuideOpensOnFirstPageAndNextStopsOnTheLast()
    {
        Host.Start("Title");
        var title = Host.Find<TitleManager>("TitleManager");
        // The current page is the index of the first active panel, or -1 when none is active.
        int Page() => System.Array.FindIndex(title.guidePanels, p => p.activeSelf);
        Assert.False(title.Guide.activeSelf);
        Host.Run("click Guide");
        Assert.True(title.Guide.activeSelf);
        Assert.False(title.GameLogo.activeSelf);
        Assert.Equal(0, Page());
        Host.Run("click Next");
        Assert.Equal(1, Page());
        // Three more Next clicks past page 1 leave it on page 2, so Next neither wraps nor runs
        // past the last panel.
        for (int i = 0; i < 3; i++) Host.Run("click Next");
        Assert.Equal(2, Page());
        Assert.Single(title.guidePanels, p => p.activeSelf);
    }

    [Fact]
    public void OptionsPanelAndVolumeSliders()
    {
        Host.Start("Title");
        var title = Host.Find<TitleManager>("TitleManager");
        var mixer = Host.Find<AudioSettings>("AudioSettings").audioMixer;
        Host.Run("click Option");
        Assert.True(title.Option.activeSelf);
        Assert.False(title.MainMenu.activeSelf || title.GameLogo.activeSelf);
        // Each slider writes its value straight into the mixer parameter of the same name, which
        // is read back with GetFloat.
        foreach (var (name, value) in new[] { ("Master", -20f), ("BGM", -10f), ("SFX", -5f) })
        {
            Host.Run($"slide {name} {value}");
            Assert.True(mixer.GetFloat(name, out var set));
            Assert.Equal(value, set);
        }
        Host.Run("click Back");
        Assert.False(title.Option.activeSelf);
        Assert.True(title.MainMenu.activeSelf && title.GameLogo.activeSelf);
    }

    [Fact]
    public void BlurbsToggleAndLockTheOtherButton()
    {
        Host.Start("Title");
        var title = Host.Find<TitleManager>("TitleManager");
        var blurbs = new[] { ("Cat", "Human", title.CatSay, title.HumBtn), ("Human", "Cat", title.HumanSay, title.CatBtn) };
        foreach (var (button, other, say, otherButton) in blurbs)
        {
            Host.Run("click " + button);
            Assert.True(say.activeSelf);
            Assert.False(otherButton.interactable);
            // The other button is not interactable, so this click must still leave exactly one
            // blurb shown.
            Host.Run("click " + other);
            Assert.Single(new[] { title.CatSay, title.HumanSay }, panel => panel.activeSelf);
            Host.Run("click " + button);
            Assert.False(say.activeSelf);
            Assert.True(otherButton.interactable && title.MainMenu.activeSelf);
        }
    }

    [Fact]
    public void CreditsReplaceTheMainCanvasUntilTheVideoEnds()
    {
        Host.Start("Title");
        var title = Host.Find<TitleManager>("TitleManager");
        Host.Run("click Credit");
        Assert.False(title.MainCanvas.activeSelf);
        Assert.True(title.CreditCanvas.activeSelf);
        // Credits last about 5 s: they are still shown at 4.9 s and gone at 5.1 s.
        Host.Run("wait 4.9");
        Assert.True(title.CreditCanvas.activeSelf);
        Host.Run("wait 0.2");
        Assert.True(title.MainCanvas.activeSelf);
        Assert.False(title.CreditCanvas.activeSelf);
    }

    [Fact]
    public void ExitQuits()
    {
        Host.Start("Title");
        Host.Run("click Exit");
        Assert.True(Host.quit);
    }

    [Fact]
    public void CatWalksTurnsAndTires()
    {
        Host.Start("Main");
        var cat = Host.Find<Cat>("Cat");
        // One second of W moves about 5 units along z and leaves stamina at 90, a drain of about
        // 10 per second; standing still for a second keeps it at 90.
        Host.Run("hold W 1");
        Assert.InRange(cat.transform.position.z, 4.9f, 5.1f);
        Assert.Equal(90f, cat.stamina, 2);
        Assert.Equal(cat.stamina, cat.staminaSlider.value);
        Host.Run("wait 1");
        Assert.Equal(90f, cat.stamina, 2);
        // D and A each turn the cat 90 degrees within 0.9 s and, judging by the numbers below,
        // cost no stamina.
        Host.Run("hold D 0.9");
        Assert.Equal(1f, cat.transform.forward.x, 3);
        Host.Run("hold A 0.9");
        Assert.Equal(1f, cat.transform.forward.z, 3);
        // From 90, 5.9 s of walking leaves about 31, still above 30 at speed 5; 0.2 s more drops
        // it to about 29, and at or below 30 the speed falls to 1.
        Host.Run("hold W 5.9");
        Assert.Equal(5f, cat.moveSpeed);
        Host.Run("hold W 0.2");
        Assert.True(cat.stamina <= 30f);
        Assert.Equal(1f, cat.moveSpeed);
        var z = cat.transform.position.z;
        // At speed 1, one second of S walks about 1 unit back along z.
        Host.Run("hold S 1");
        Assert.InRange(z - cat.transform.position.z, 0.9f, 1.1f);
    }

    [Fact]
    public void CatJumpsOnlyFromTheGroundAndMeowsOncePerTenSeconds()
    {
        Host.Start("Main");
        var cat = Host.Find<Cat>("Cat");
        var body = cat.GetComponent<Rigidbody>();
        // A jump sets vertical velocity to 3 and plays Meow; a jump 5 s later is silent, and 10 s
        // after the first the meow comes back.
        Assert.Contains("sound Cat: Meow", Host.Run("press LeftShift"));
        Assert.Equal(3f, body.linearVelocity.y);
        // Velocity is zeroed between jumps so that each jump's 3 is measured from rest.
        body.linearVelocity = new Vector3(0f, 0f, 0f);
        Host.Run("wait 5");
        Assert.DoesNotContain("Meow", Host.Run("press LeftShift"));
        Assert.Equal(3f, body.linearVelocity.y);
        Host.Run("wait 5");
        Assert.Contains("sound Cat: Meow", Host.Run("press LeftShift"));

        body.linearVelocity = new Vector3(0f, 0f, 0f);
        // Placed 5 units up, the cat is airborne after 0.1 s, so the press must not give it an
        // upward velocity.
        cat.transform.position = new Vector3(0f, 5f, 0f);
        Host.Run("wait 0.1");
        Host.Run("press LeftShift");
        Assert.Equal(0f, body.linearVelocity.y);
    }

    [Fact]
    public void CatEatsFoodThatComesBackOnTheFirstEmptyBowl()
    {
        bool Full(GameObject bowl) => bowl.transform.Find("Food").gameObject.activeSelf;
        // Twenty fresh loads each show exactly two full bowls, whichever bowls are picked.
        for (int i = 0; i < 20; i++)
        {
            Host.Start("Main");
            Assert.Equal(2, Host.Find<FoodManager>("FoodManager").bowls.Count(Full));
        }
        var food = Host.Find<FoodManager>("FoodManager");
        var cat = Host.Find<Cat>("Cat");
        var full = food.bowls.Where(Full).ToArray();
        // This offset from a bowl puts the cat within eating reach; the cat is moved back to the
        // origin right after, so it eats only once.
        var near = new Vector3(1.5f, 0.5f, 0f);

        // Eating lifts stamina from 10 to 90 and then from 90 to 100, so each meal adds 80, capped
        // at 100.
        cat.stamina = 10f;
        cat.transform.position = full[0].transform.position + near;
        var screen = Host.Run("wait 0.02");
        cat.transform.position = new Vector3(0f, 0.5f, 0f);
        Assert.False(Full(full[0]));
        Assert.Equal(90f, cat.stamina);
        Assert.Contains("sound Cat: Eat", screen);

        cat.transform.position = full[1].transform.position + near;
        Host.Run("wait 0.02");
        cat.transform.position = new Vector3(0f, 0.5f, 0f);
        Assert.Equal(100f, cat.stamina);
        // The eating sound stops about 3 s after the second meal: it has not stopped by 2.9 s and
        // has by 3.1 s.
        Assert.DoesNotContain("stopped", Host.Run("wait 2.9"));
        Assert.Contains("sound Cat: stopped", Host.Run("wait 0.2"));
        // About 4.9 s after the meals no bowl is full; by 5 s two bowls refill, and they are the
        // first two bowls in order, not the ones eaten.
        Host.Run("wait 1.8");
        Assert.DoesNotContain(food.bowls, Full);
        Host.Run("wait 0.1");
        Assert.Equal(new[] { true, true, false, false }, food.bowls.Select(Full));
    }

    [Fact]
    public void HumanWalksWithFootstepsAndTurns()
    {
        Host.Start("Main");
        var human = Host.Find<Human>("Human");
        // Holding UpArrow plays footsteps while the human's z stays within 0.1 of 0.
        Assert.Contains("sound Human: Step", Host.Run("hold UpArrow 1"));
        Assert.InRange(human.transform.position.z, -0.1f, 0.1f);
        Host.Run("hold RightArrow 0.9");
        Assert.Equal(1f, human.transform.forward.x, 3);
        Host.Run("hold LeftArrow 0.9");
        // One second of DownArrow moves about 5 units toward negative z.
        Host.Run("hold DownArrow 1");
        Assert.InRange(human.transform.position.z, -5.1f, -4.9f);
    }

    [Fact]
    public void CatchesGoToTheDuelAndTheThirdWins()
    {
        NewRound(300f, 0);
        var left = 300f;
        for (int catches = 1; catches <= 3; catches++)
        {
            Host.Start("Main");
            Assert.Equal($"Win : {catches - 1} / 3", Host.Find<TextMeshProUGUI>("Wincnt").text);
            // A catch press from the start position changes nothing; after 0.8 s of walking, the
            // same press counts.
            Host.Run("press RightShift");
            Assert.Equal("Main", Scene);
            Host.Run("hold UpArrow 0.8");
            Host.Run("press RightShift");
            Assert.Equal(catches, PlayerPrefs.GetInt("CatchCount", 0));
            // Each catch saves a remaining time 0.5 to 1 s lower than the last, matching the time
            // spent walking; catches 1 and 2 open the 2D duel, and the third ends the round with
            // the human as winner.
            Assert.InRange(PlayerPrefs.GetFloat("RemainingTime", 0f), left - 1f, left - 0.5f);
            left = PlayerPrefs.GetFloat("RemainingTime", 0f);
            Assert.Equal(catches < 3 ? "2D" : "End", Scene);
        }
        Assert.Equal("Human", PlayerPrefs.GetString("Winner", ""));
    }

    [Fact]
    public void TimerCountsDownFromTheSavedTimeAndTheCatWinsAtZero()
    {
        NewRound(125.7f, 0);
        Host.Start("Main");
        // 125.7 s shows as 02:05: 2 whole minutes and 5 whole seconds, with the fraction dropped.
        Assert.Equal("02:05", Host.Find<TextMeshProUGUI>("Timer").text);
        NewRound(1f, 0);
        PlayerPrefs.SetString("Winner", "");
        Host.Start("Main");
        // With 0.1 s left the timer already reads 00:00 but the round goes on; once the time runs
        // out, the cat wins.
        Host.Run("wait 0.9");
        Assert.Equal("00:00", Host.Find<TextMeshProUGUI>("Timer").text);
        Host.Run("wait 0.2");
        Assert.Equal("End", Scene);
        Assert.Equal("Cat", PlayerPrefs.GetString("Winner", ""));
    }

    [Fact]
    public void HumanBlowsBubblesUntilHeWins()
    {
        Host.Start("2D");
        var game = Host.Find<MiniGameManager>("MiniGameManager");
        // Lowering the target means three bubbles finish the duel; the three RightShift presses
        // made with no bubble up create nothing.
        game.HumanWinCount = 3;
        for (int i = 0; i < 3; i++) Host.Run("press RightShift");
        Host.Run("wait 2");
        Assert.Empty(Object.FindObjectsOfType<Collider2D>());

        // LeftArrow places a bubble about 1 s later with a Blow sound, on the left between x -5
        // and -3.
        Host.Run("press LeftArrow");
        Host.Run("wait 0.9");
        Assert.Empty(Object.FindObjectsOfType<Collider2D>());
        Assert.Contains("sound MiniGameManager: Blow", Host.Run("wait 0.2"));
        var bubble = Object.FindObjectsOfType<Collider2D>().Single().transform.position;
        Assert.InRange(bubble.x, -5f, -3f);
        for (int i = 0; i < 3; i++) Host.Run("press RightShift");
        Assert.Equal("02/3", game.creationCounterText.text);
        // Winner is cleared first, so the Human value checked below must be written by this scene.
        PlayerPrefs.SetString("Winner", "");
        Host.Run("wait 2");
        Assert.Equal("End", Scene);
        Assert.Equal("Human", PlayerPrefs.GetString("Winner", ""));
    }

    [Fact]
    public void CatPopsBubblesAndReturnsToMain()
    {
        NewRound(100f, 1);
        Host.Start("2D");
        var game = Host.Find<MiniGameManager>("MiniGameManager");
        // Lowering the target means two pops finish the duel for the cat.
        game.CatWinCount = 2;
        Host.Run("press UpArrow");
        Host.Run("wait 3.1");
        foreach (var bubble in Object.FindObjectsOfType<Collider2D>())
            bubble.transform.position = game.upSpawnArea.position;
        Host.Run("press LeftShift");
        Host.Run("press D");
        Host.Run("press LeftShift");
        Assert.Equal("00/2", game.destructionCounterText.text);

        Host.Run("press W");
        // After W, a press spawns a Foot and pops one bubble with a Pop sound, leaving one
        // collider; the Foot is gone within 0.5 s.
        var screen = Host.Run("press LeftShift");
        Assert.Contains("Foot(Clone)", screen);
        Assert.Contains("sound MiniGameManager: Pop", screen);
        Assert.Single(Object.FindObjectsOfType<Collider2D>());
        Assert.DoesNotContain("Foot", Host.Run("wait 0.5"));
        // The second pop meets the target and returns to Main, where the saved 100 s shows as
        // 01:39 after 0.02 s and the catch count of 1 carries over.
        Host.Run("press LeftShift");
        Assert.Equal("Main", Scene);
        Host.Run("wait 0.02");
        Assert.Equal("01:39", Host.Find<TextMeshProUGUI>("Timer").text);
        Assert.Equal("Win : 1 / 3", Host.Find<TextMeshProUGUI>("Wincnt").text);
    }

    [Fact]
    public void EndShowsTheWinnerResetsTheRoundAndLeads()
    {
        foreach (var (winner, button, next) in new[] { ("Cat", "Restart", "Main"), ("Human", "MainMenu", "Title") })
        {
            PlayerPrefs.SetString("Winner", winner);
            NewRound(50f, 2);
            Host.Start("End");
            var end = Host.Find<EndingManager>("EndingManager");
            Assert.Equal(winner == "Cat", end.catWinPanel.activeSelf);
            Assert.Equal(winner == "Human", end.humanWinPanel.activeSelf);
            // Loading End resets the round to 300 s and no catches, regardless of the seeded 50
            // and 2.
            Assert.Equal(300f, PlayerPrefs.GetFloat("RemainingTime", 0f));
            Assert.Equal(0, PlayerPrefs.GetInt("CatchCount", -1));
            // Restart leads to Main and MainMenu leads to Title.
            Host.Run("click " + button);
            Assert.Equal(next, Scene);
        }
    }
}
