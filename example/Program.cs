// The host's part: builds the scene in code as Unity would load it, then plays the player's typed
// commands, one a line, and prints what the player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;

// Each object is created inactive, so adding a component runs none of its messages; the fields get
// wired first, and Awake and OnEnable only run when the object is switched on.
var scene = new List<GameObject>();
GameObject Obj(string name)
{
    var go = new GameObject(name);
    go.SetActive(false);
    scene.Add(go);
    return go;
}
T Add<T>(string name) where T : Component, new() => Obj(name).AddComponent<T>();
T Text<T>(string name, string text) where T : TMP_Text, new()
{
    var t = Add<T>(name);
    t.text = text;
    return t;
}

GameObject intro = Obj("Intro"), menu = Obj("Menu"), game = Obj("Game"), board = Obj("Scoreboard");
// Builds a video object with a VideoPlayer beside the script. Both kinds of video script get the
// same Menu and Intro, so whichever clip ends hands over to the same menu.
GameObject Video<T>(string name) where T : MonoBehaviour, new()
{
    var v = Add<T>(name);
    v.gameObject.AddComponent<VideoPlayer>();
    if (v is VideoEndActivateMenu end) (end.Menu, end.Intro) = (menu, intro);
    if (v is VideoOutroActivateMenu outro) (outro.Menu, outro.Intro) = (menu, intro);
    return v.gameObject;
}
var lm = Add<LanguageManager>("Language");
(lm.vidCZ, lm.vidEN) = (Video<VideoEndActivateMenu>("IntroVideoCZ"), Video<VideoEndActivateMenu>("IntroVideoEN"));
(lm.StoryVidCZ, lm.StoryVidEN) = (Video<VideoOutroActivateMenu>("StoryVideoCZ"), Video<VideoOutroActivateMenu>("StoryVideoEN"));

// Each label starts with its ID as the visible text and carries a TextTranslate with the same ID,
// so the printout shows whatever text the translation leaves.
var texts = new[] { "play", "settings", "quit" }.Select(id =>
{
    var t = Text<TMP_Text>("Text_" + id, id);
    t.gameObject.AddComponent<TextTranslate>().textID = id;
    return t;
}).ToArray();
var flag = Add<Image>("Flag");
var it = flag.gameObject.AddComponent<ImageTranslate>();
(it.spriteCZ, it.spriteEN) = (new Sprite { name = "flag_cz" }, new Sprite { name = "flag_en" });
var vs = Add<VolumeSettings>("Settings");
(vs.sliderFx, vs.sliderMusic, vs.mixer) = (Add<Slider>("FxSlider"), Add<Slider>("MusicSlider"), new AudioMixer());

var bg = game.AddComponent<RandomBGActivator>();
(bg.objectA, bg.objectB, bg.objectC) = (Obj("BackgroundA"), Obj("BackgroundB"), Obj("BackgroundC"));
var sc = game.AddComponent<StartCounter>();
(sc.Generator1, sc.Generator2) = (Obj("Generator1"), Obj("Generator2"));
// The assignment's value is the Tutorial object itself, so `tutorial` holds that object and not
// the handler.
var tutorial = game.AddComponent<TutorialHandler>().Tutorial = Obj("Tutorial");
game.AddComponent<PoopLimiter>().maxPoops = 3;
var run = game.AddComponent<AddScoreEndless>();

var sb = board.AddComponent<ScoreBoard>();
(sb.AddScoreEndlessObject, sb.Pole, sb.NameInput) = (game, Obj("Pole"), Add<TMP_InputField>("NameInput"));
(sb.YourScore, sb.ShowScore) = (Text<TMP_Text>("YourScore", "0"), Text<TMP_Text>("ShowScore", "0"));
// Ten starting rows for the board. Scores fall by 20 per row: row 0 gets 200, row 3 gets 200 - 60
// = 140, and row 9 gets 20.
var starting = new[] { "Pepa", "Jana", "Karel", "Eva", "Honza", "Lucie", "Petr", "Tereza", "Tomáš", "Anna" };
sb.NameTexts = starting.Select((n, i) => Text<TMP_Text>("Name" + i, n)).ToArray();
sb.ScoreTexts = starting.Select((n, i) => Text<TMP_Text>("Score" + i, "" + (200 - 20 * i))).ToArray();

// Switches on everything except the screens and the objects the scripts toggle themselves. Their
// Awake and OnEnable run in scene-list order, after all fields are set.
foreach (var go in scene.Except(new[] { menu, game, board, tutorial, bg.objectA, bg.objectB, bg.objectC, sc.Generator1, sc.Generator2 }).ToArray()) go.SetActive(true);
var poops = new List<GameObject>();
// Plays one frame so that each active behaviour gets Start and a first Update before the first
// printout.
Host.Run(0);

void Print()
{
    // Text objects are left out of the active list because their contents are printed on the next
    // lines.
    var active = scene.Where(o => o.activeSelf && o.GetComponent<TMP_Text>() == null).Select(o => o.name);
    vs.mixer.GetFloat("FxVolume", out var fxDb);
    vs.mixer.GetFloat("MusicVolume", out var musicDb);
    Console.WriteLine($"[{Host.time:0.##} s] lang {(LanguageManager.GetLanguage() == 0 ? "CZ" : "EN")}; active: {string.Join(" ", active)}");
    // The poop count uses the engine's `!=`, so a destroyed poop counts as null and is no longer
    // alive.
    Console.WriteLine($"  texts: {string.Join(" | ", texts.Select(t => t.text))}; image: {flag.sprite.name}; poops alive: {poops.Count(p => p != null)}");
    Console.WriteLine($"  fx {vs.sliderFx.value} ({fxDb:0.0} dB), music {vs.sliderMusic.value} ({musicDb:0.0} dB)");
    if (board.activeSelf)
        Console.WriteLine($"  your score {sb.YourScore.text}; top ten: " +
            string.Join(", ", sb.NameTexts.Select((n, i) => $"{i + 1}. {n.text} {sb.ScoreTexts[i].text}")));
}

Print();
// The loop reads one command per line until input ends. The first word picks the command, and the
// rest is its argument.
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Trim().Split(' ', 2);
    var arg = words.Length > 1 ? words[1] : "";
    // If parsing fails, `value` stays 0. So `wait` with no number still plays one frame, and `fx`
    // with no number sets the slider to 0.
    float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var value);
    switch (words[0])
    {
        case "cz": lm.onButtonClickCZ(); break;
        case "en": lm.onButtonClickEn(); break;
        case "wait": Host.Run(value); break;
        // Ends whichever intro clip is active; if neither is active, the EN one is ended.
        case "intro-end": (lm.vidCZ.activeSelf ? lm.vidCZ : lm.vidEN).GetComponent<VideoPlayer>().ReachEnd(); break;
        case "story-end": (lm.StoryVidCZ.activeSelf ? lm.StoryVidCZ : lm.StoryVidEN).GetComponent<VideoPlayer>().ReachEnd(); break;
        case "fx": vs.sliderFx.value = value; break;
        case "music": vs.sliderMusic.value = value; break;
        case "game":
            // Turning the game off and back on makes its components run OnDisable and then
            // OnEnable, even if the game was already showing.
            foreach (var screen in new[] { menu, board, game }) screen.SetActive(false);
            game.SetActive(true);
            break;
        case "tutorial": tutorial.SetActive(arg == "on"); break;
        case "poop":
            poops.Add(new GameObject("Poop"));
            poops[^1].AddComponent<PoopRegister>();
            break;
        case "score":
            // The score is written before the board is switched on, and the board's ScoreBoard
            // runs OnEnable at that moment.
            run.score = (int)value;
            game.SetActive(false);
            sb.Pole.SetActive(true);
            board.SetActive(true);
            break;
        // `name` submits the way pressing Enter does, through onEndEdit. `button` submits through
        // SubmitNameFromButton.
        case "name": sb.NameInput.text = arg; sb.NameInput.onEndEdit.Invoke(arg); break;
        case "button": sb.NameInput.text = arg; sb.SubmitNameFromButton(); break;
        // `continue` skips both the frame and the printout for an unknown command.
        default: Console.WriteLine("unknown command: " + line); continue;
    }
    // Every command except `wait` plays one frame, so Start, Update and any due coroutines react
    // before the printout. `wait` has already played its own frames.
    if (words[0] != "wait") Host.Run(0);
    Print();
}
// Only reached when input ends; this writes the prefs to PlayerPrefs.json beside the program.
PlayerPrefs.Save();
