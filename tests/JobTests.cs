/*
 * Drives each game script through the engine's Host. Every test builds inactive objects, wires
 * their fields, switches them on, and then plays frames with Host.Run to trigger Start, Update and
 * coroutines. The constructor clears every scene object and all prefs before each test. Tests run
 * one at a time because Host, PlayerPrefs and Console are static and shared. The results are read
 * from object activity, text, the prefs and console output.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its objects as a scene does: inactive, components added, fields set, then activated.
public class JobTests
{
    public JobTests()
    {
        // Destroys every object left from earlier tests, so their behaviours no longer get Update
        // in later Host.Run calls. DeleteAll clears only the prefs held in memory.
        Host.Unload();
        PlayerPrefs.DeleteAll();
    }

    static GameObject Obj(bool active = true)
    {
        var go = new GameObject("o");
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// An inactive object, so the test can set fields before activation runs Awake and OnEnable.
    /// </summary>
    static T Make<T>() where T : Component, new() => Obj(false).AddComponent<T>();

    static T Add<T>(string text = "") where T : Component, new()
    {
        var t = Obj().AddComponent<T>();
        if (t is TMP_Text tmp) tmp.text = text;
        return t;
    }

    /// <summary>
    /// The object is already active, so the LanguageManager's Awake and OnEnable run at once.
    /// </summary>
    static LanguageManager Language() => Obj().AddComponent<LanguageManager>();

    [Fact]
    public void LanguageButtonsStoreTheLanguageAndSwapTheVideos()
    {
        var lm = Make<LanguageManager>();
        GameObject cz = Obj(), en = Obj(), storyCz = Obj(), storyEn = Obj();
        (lm.vidCZ, lm.vidEN, lm.StoryVidCZ, lm.StoryVidEN) = (cz, en, storyCz, storyEn);
        int raised = 0;
        Action count = () => raised++;
        // Counts the raises of the static event. It is unsubscribed before the asserts, so a
        // failing assert cannot leave the counter attached for later tests.
        LanguageManager.OnLanguageChanged += count;
        lm.gameObject.SetActive(true);
        // The default of -1 tells a missing key apart from a stored 0; the key must already hold 0
        // after activation.
        Assert.Equal(0, PlayerPrefs.GetInt("lang", -1));

        lm.onButtonClickEn();
        Host.Run(0);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("lang"), raised));
        Assert.True(en.activeSelf && storyEn.activeSelf && !cz.activeSelf && !storyCz.activeSelf);

        lm.onButtonClickCZ();
        Host.Run(0);
        LanguageManager.OnLanguageChanged -= count;
        Assert.Equal((0, 2), (PlayerPrefs.GetInt("lang"), raised));
        Assert.True(cz.activeSelf && storyCz.activeSelf && !en.activeSelf && !storyEn.activeSelf);
    }

    [Fact]
    public void TextsFollowTheLanguageAndKeepTheSceneTextWhenNotFound()
    {
        // Console output is captured so the test can check the logged lookup errors.
        var (log, stdout) = (new StringWriter(), Console.Out);
        Console.SetOut(log);
        var play = Make<TextTranslate>();
        var unknown = Make<TextTranslate>();
        (play.textID, unknown.textID) = ("play", "nope");
        var playText = play.gameObject.AddComponent<TMP_Text>();
        var unknownText = unknown.gameObject.AddComponent<TMP_Text>();
        (playText.text, unknownText.text) = ("Play", "Scene");
        play.gameObject.SetActive(true);
        unknown.gameObject.SetActive(true);
        // The known ID is replaced by its Czech text. The unknown ID keeps the scene's text and
        // logs that it was not found.
        Assert.Equal(("Hrát", "Scene"), (playText.text, unknownText.text));
        Assert.Contains("Text ID nenalezen: nope", log.ToString());

        unknown.gameObject.SetActive(false);
        unknown.gameObject.SetActive(true);
        Language().onButtonClickEn();
        Assert.Equal("Play", playText.text);
        // Splitting around three occurrences gives four pieces. "nope" is logged once on the first
        // enable, once on the re-enable and once on the switch to English.
        Assert.Equal(4, log.ToString().Split("nope").Length);

        var assets = Application.streamingAssetsPath;
        Application.streamingAssetsPath = "missing";
        // The text is reset first, so the assert below shows that a failed load leaves the scene
        // text untouched.
        playText.text = "Scene";
        play.gameObject.SetActive(false);
        play.gameObject.SetActive(true);
        // The path and the console are restored before the asserts, so a failure cannot leak into
        // later tests.
        Application.streamingAssetsPath = assets;
        Console.SetOut(stdout);
        Assert.Equal("Scene", playText.text);
        Assert.Contains("XML nenalezen", log.ToString());
    }

    [Fact]
    public void ImageFollowsTheLanguage()
    {
        var it = Make<ImageTranslate>();
        var img = it.gameObject.AddComponent<Image>();
        (it.spriteCZ, it.spriteEN) = (new Sprite(), new Sprite());
        it.gameObject.SetActive(true);
        Assert.Same(it.spriteCZ, img.sprite);
        Host.Run(0);
        Language().onButtonClickEn();
        Assert.Same(it.spriteEN, img.sprite);
    }

    ScoreBoard Board(int score)
    {
        var sb = Make<ScoreBoard>();
        sb.AddScoreEndlessObject = Obj();
        sb.AddScoreEndlessObject.AddComponent<AddScoreEndless>().score = score;
        (sb.Pole, sb.YourScore, sb.ShowScore) = (Obj(), Add<TMP_Text>(), Add<TMP_Text>());
        sb.NameInput = Add<TMP_InputField>();
        // Names run A to J and scores run 100, 90, … 10, so the tenth row is J10.
        sb.NameTexts = Enumerable.Range(0, 10).Select(i => Add<TMP_Text>("" + (char)('A' + i))).ToArray();
        sb.ScoreTexts = Enumerable.Range(0, 10).Select(i => Add<TMP_Text>("" + (100 - 10 * i))).ToArray();
        sb.gameObject.SetActive(true);
        return sb;
    }

    /// <summary>
    /// Joins each name with its score, for example "A100 B90 …".
    /// </summary>
    static string Table(ScoreBoard sb) =>
        string.Join(" ", sb.NameTexts.Zip(sb.ScoreTexts, (n, s) => n.text + s.text));

    [Fact]
    public void NameSubmittedByEnterOrButtonGoesIntoTheTopTen()
    {
        var sb = Board(55);
        Assert.Equal(("55", "55"), (sb.YourScore.text, sb.ShowScore.text));

        sb.NameInput.text = "Ann";
        sb.NameInput.onEndEdit.Invoke(sb.NameInput.text);
        // A submit clears the input and hides Pole.
        Assert.Equal(("", false), (sb.NameInput.text, sb.Pole.activeSelf));
        sb.NameInput.text = "Bob";
        sb.SubmitNameFromButton();

        // Both 55s go below E60 and above F50. Bob's equal score does not pass Ann's earlier one,
        // and I20 and J10 drop off the table.
        var table = "A100 B90 C80 D70 E60 Ann55 Bob55 F50 G40 H30";
        Assert.Equal(table, Table(sb));
        // Rows are saved under zero-based keys: index 5 holds Ann and 55, and index 9 holds H.
        Assert.Equal(("Ann", 55, "H"), (PlayerPrefs.GetString("Name_5"), PlayerPrefs.GetInt("Score_5"), PlayerPrefs.GetString("Name_9")));
    }

    [Fact]
    public void TableIsSeededOnceAndIgnoresBlankNamesAndScoresNotAboveTheTenth()
    {
        var sb = Board(10);
        sb.gameObject.SetActive(false);
        sb.NameTexts[0].text = "Z";
        sb.gameObject.SetActive(true);
        // Re-enabling rewrites the texts from the stored table, so the "Z" typed into the scene is
        // overwritten with A.
        Assert.Equal("A", sb.NameTexts[0].text);

        sb.NameInput.onEndEdit.Invoke(" ");
        // A blank name is not submitted, so Pole stays shown.
        Assert.True(sb.Pole.activeSelf);
        sb.NameInput.onEndEdit.Invoke("Low");
        // 10 only equals the tenth row's 10 and does not beat it, so the table is unchanged.
        Assert.Equal("A100 B90 C80 D70 E60 F50 G40 H30 I20 J10", Table(sb));

        sb.AddScoreEndlessObject.GetComponent<AddScoreEndless>().score = 95;
        sb.gameObject.SetActive(false);
        sb.gameObject.SetActive(true);
        sb.NameInput.onEndEdit.Invoke("Kim");
        // 95 lands between A100 and B90, and J10 falls off.
        Assert.Equal("A100 Kim95 B90 C80 D70 E60 F50 G40 H30 I20", Table(sb));
    }

    [Fact]
    public void SlidersStartAtSavedVolumesAndSetTheMixerInDecibels()
    {
        // Only MusicVol is saved beforehand, so the Fx slider falls back to the 0.5 the assert
        // expects.
        PlayerPrefs.SetFloat("MusicVol", 1f);
        var vs = Make<VolumeSettings>();
        (vs.sliderFx, vs.sliderMusic, vs.mixer) = (Add<Slider>(), Add<Slider>(), new AudioMixer());
        vs.gameObject.SetActive(true);
        Host.Run(0);
        Assert.Equal((0.5f, 1f), (vs.sliderFx.value, vs.sliderMusic.value));
        // `&` evaluates both calls, so both out variables are definitely assigned.
        Assert.True(vs.mixer.GetFloat("FxVolume", out var fx) & vs.mixer.GetFloat("MusicVolume", out var music));
        // Decibels are 20·log10 of the slider value: 0.5 gives -6.0206 and 1 gives 0. Below, 0.1
        // gives -20 and 0.01 gives -40.
        Assert.Equal((-6.0206, 0.0), (Math.Round(fx, 4), Math.Round(music, 4)));

        vs.sliderFx.value = 0.1f;
        vs.sliderMusic.value = 0.01f;
        vs.mixer.GetFloat("FxVolume", out fx);
        vs.mixer.GetFloat("MusicVolume", out music);
        Assert.Equal((-20.0, -40.0), (Math.Round(fx, 4), Math.Round(music, 4)));
        Assert.Equal((0.1f, 0.01f), (PlayerPrefs.GetFloat("FxVol"), PlayerPrefs.GetFloat("MusicVol")));
    }

    [Fact]
    public void EachEnableShowsTheNextBackgroundOfTheSequence()
    {
        // Each enable must show the next entry of this 11-step cycle, starting anywhere. For
        // example, starting at offset 3 the backgrounds run 0, 2, 1, 0, …
        int[] sequence = { 0, 1, 2, 0, 2, 1, 0, 2, 1, 0, 2 };
        var bg = Make<RandomBGActivator>();
        var objects = new[] { Obj(), Obj(), Obj() };
        (bg.objectA, bg.objectB, bg.objectC) = (objects[0], objects[1], objects[2]);
        var shown = Enumerable.Range(0, 23).Select(_ =>
        {
            bg.gameObject.SetActive(true);
            bg.gameObject.SetActive(false);
            // Exactly one background may be active; Single returns its index.
            return Assert.Single(Enumerable.Range(0, 3), i => objects[i].activeSelf);
        }).ToArray();
        Assert.Contains(Enumerable.Range(0, 11), s => shown.Select((v, i) => v == sequence[(s + i) % 11]).All(b => b));
    }

    [Fact]
    public void EachEnableHoldsTheGeneratorsOffForFourSeconds()
    {
        var sc = Make<StartCounter>();
        (sc.Generator1, sc.Generator2) = (Obj(), Obj());
        // A second pass checks that re-enabling starts a fresh four-second hold.
        for (int i = 0; i < 2; i++)
        {
            sc.gameObject.SetActive(true);
            Assert.False(sc.Generator1.activeSelf || sc.Generator2.activeSelf);
            Host.Run(3.9f);
            Assert.False(sc.Generator1.activeSelf || sc.Generator2.activeSelf);
            // 3.9 s plus 0.2 s crosses the 4 s mark.
            Host.Run(0.2f);
            Assert.True(sc.Generator1.activeSelf && sc.Generator2.activeSelf);
            sc.gameObject.SetActive(false);
        }
    }

    [Fact]
    public void TutorialHidesAfterThirtySecondsAndHidingEarlierCancelsTheTimer()
    {
        var th = Make<TutorialHandler>();
        th.Tutorial = Obj();
        th.gameObject.SetActive(true);
        Host.Run(20);
        th.Tutorial.SetActive(false);
        // One frame passes while the tutorial is hidden, before it is shown again.
        Host.Run(0);
        th.Tutorial.SetActive(true);
        Host.Run(29.9f);
        // The new showing starts a fresh 30 s, so the tutorial is still visible at 29.9 s, even
        // though 49.9 s have passed since the first showing.
        Assert.True(th.Tutorial.activeSelf);
        Host.Run(0.2f);
        Assert.False(th.Tutorial.activeSelf);

        th.Tutorial.SetActive(true);
        Host.Run(0);
        th.gameObject.SetActive(false);
        // Toggling the handler while the tutorial is shown still ends with the tutorial hidden
        // after 30.1 s.
        th.gameObject.SetActive(true);
        Host.Run(30.1f);
        Assert.False(th.Tutorial.activeSelf);
    }

    [Fact]
    public void IntroEndShowsTheMenuAndHidesTheIntro()
    {
        var ve = Make<VideoEndActivateMenu>();
        var player = ve.gameObject.AddComponent<VideoPlayer>();
        (ve.Menu, ve.Intro) = (Obj(false), Obj());
        ve.gameObject.SetActive(true);
        // Plays a frame so Start has run before the clip ends.
        Host.Run(0);
        player.ReachEnd();
        Assert.True(ve.Menu.activeSelf && !ve.Intro.activeSelf);
    }

    [Fact]
    public void OutroEndShowsTheMenuTenSecondsLater()
    {
        var vo = Make<VideoOutroActivateMenu>();
        var player = vo.gameObject.AddComponent<VideoPlayer>();
        (vo.Menu, vo.Intro) = (Obj(false), Obj());
        vo.gameObject.SetActive(true);
        Host.Run(0);
        player.ReachEnd();
        Host.Run(9.9f);
        Assert.True(!vo.Menu.activeSelf && vo.Intro.activeSelf);
        Host.Run(0.2f);
        Assert.True(vo.Menu.activeSelf && !vo.Intro.activeSelf);
    }

    static GameObject Poop()
    {
        var poop = Obj();
        poop.AddComponent<PoopRegister>();
        return poop;
    }

    [Fact]
    public void PoopsPastTheLimitDestroyTheOldestAndNoneRegisterWithoutALimiter()
    {
        var limiter = Make<PoopLimiter>();
        limiter.maxPoops = 2;
        limiter.gameObject.SetActive(true);
        var poops = new[] { Poop(), Poop(), Poop() };
        // Poops are compared with the engine's `==`, so a destroyed one equals null. None is gone
        // before a frame has been played.
        Assert.DoesNotContain(poops, p => p == null);
        Host.Run(0);
        // With a limit of 2, the third poop pushes out the oldest one.
        Assert.Equal(new[] { true, false, false }, poops.Select(p => p == null));

        UnityEngine.Object.Destroy(limiter.gameObject);
        poops = new[] { Poop(), Poop(), Poop() };
        Host.Run(0);
        // With the limiter destroyed, no poop is removed.
        Assert.DoesNotContain(poops, p => p == null);
    }
}
