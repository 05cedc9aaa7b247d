// Builds each scene of the game from code, as the scenes made in the editor hold them: the
// objects that the scripts in src/ use, with their fields set as in the Inspector. Art, sounds
// and the credits clip are blank placeholders with a name.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    /// <summary>
    /// Runs at the end of the frame that loaded the scene, after every old object is destroyed; an
    /// unknown name builds nothing and leaves an empty scene.
    /// </summary>
    public static void Build(string scene)
    {
        Console.WriteLine($"-- scene {scene} --");
        switch (scene)
        {
            case "Intro": IntroScene(); break;
            case "Title": TitleScene(); break;
            case "Main": MainScene(); break;
            case "2D": MiniGameScene(); break;
            case "End": EndScene(); break;
        }
    }

    /// <summary>
    /// Positions are world coordinates, not offsets from the parent; an inactive object and
    /// everything under it drop out of Host.Find and FindObjectsOfType until activated.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.position = new Vector3(x, y, z);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Each call makes a new object to hold the component.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

    /// <summary>
    /// A null onClick leaves the button without listeners, as with Exit below.
    /// </summary>
    static Button Button(string name, Transform parent, Action onClick)
    {
        var button = Add<Button>(name, parent);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Each name becomes a new blank clip; the host prints these names when one is played.
    /// </summary>
    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    static void IntroScene()
    {
        var canvas = Make("Canvas").transform;
        var intro = Make("IntroManager").AddComponent<IntroManager>();
        // [SerializeField] private fields, set as the Inspector does.
        var fields = BindingFlags.Instance | BindingFlags.NonPublic;
        // The strings must match IntroManager's private field names, since GetField finds them by
        // name.
        typeof(IntroManager).GetField("image", fields).SetValue(intro, Add<Image>("Logo", canvas));
        typeof(IntroManager).GetField("text", fields).SetValue(intro, Add<TextMeshProUGUI>("Text", canvas));
    }

    static void TitleScene()
    {
        var title = Make("TitleManager").AddComponent<TitleManager>();
        var audio = Make("AudioSettings").AddComponent<AudioSettings>();
        audio.audioMixer = new AudioMixer { name = "Mixer" };

        // The assignment fills the manager's field and also yields the object to parent the next
        // ones under; the same pattern follows below.
        var main = (title.MainCanvas = Make("MainCanvas")).transform;
        title.GameLogo = Make("GameLogo", main);
        var menu = (title.MainMenu = Make("MainMenu", main)).transform;
        Button("Start", menu, title.StartGame);
        Button("Guide", menu, title.OnGuideButtonClick);
        Button("Option", menu, title.Option_btn_Click);
        Button("Credit", menu, title.OnCreditButtonClick);
        title.exitButton = Button("Exit", menu, null);
        title.CatBtn = Button("Cat", main, title.CatOpenMan);
        title.HumBtn = Button("Human", main, title.HumOpenMan);
        title.CatSay = Make("CatSay", main);
        title.HumanSay = Make("HumanSay", main);

        // Option starts inactive, so its sliders and Back button can't be clicked or slid by the
        // host until something activates it.
        var option = (title.Option = Make("Option", main, active: false)).transform;
        // A slider calls its listener only when its value changes: "slide Master 0.5" calls
        // audio.SetVolume(0.5), and sliding to 0.5 again calls nothing.
        Add<Slider>("Master", option).onValueChanged.AddListener(audio.SetVolume);
        Add<Slider>("BGM", option).onValueChanged.AddListener(audio.SetBGMVolume);
        Add<Slider>("SFX", option).onValueChanged.AddListener(audio.SetSFXVolume);
        Button("Back", option, title.Option_btn_Back);

        var guide = (title.Guide = Make("Guide", main)).transform;
        title.guidePanels = new[] { Make("Page1", guide), Make("Page2", guide), Make("Page3", guide) };
        Button("Next", guide, title.OnNextButtonClick);

        title.CreditCanvas = Make("CreditCanvas", active: false);
        title.creditVideoPlayer = Add<VideoPlayer>("CreditVideo", title.CreditCanvas.transform);
        // Once played, the VideoPlayer raises loopPointReached 5 seconds later, which is 250
        // frames of the host.
        title.creditVideoPlayer.clip = new VideoClip { name = "Credits", length = 5 };
    }

    static void MainScene()
    {
        var canvas = Make("Canvas").transform;
        var game = Make("GameManager").AddComponent<GameManager>();
        game.timerText = Add<TextMeshProUGUI>("Timer", canvas);
        game.gameTime = 300f;

        // The ground box spans -20 to 20 in x and z and -0.5 to 0.5 in y, so the cat's unit box at
        // y 0.5 overlaps it (0.5 × 2 = 1 < 1 + 1) and the pair touches every frame.
        var ground = Make("Ground").AddComponent<Collider>();
        ground.gameObject.tag = "Ground";
        ground.size = new Vector3(40f, 1f, 40f);

        var cat = Make("Cat", y: 0.5f).AddComponent<Cat>();
        cat.gameObject.AddComponent<Rigidbody>();
        cat.gameObject.AddComponent<AudioSource>();
        cat.gameObject.AddComponent<Collider>();
        cat.staminaDrainRate = 10f;
        cat.staminaSlider = Add<Slider>("Stamina", canvas);
        cat.gameManager = game;
        cat.jumpSounds = Clips("Meow1", "Meow2");

        var human = Make("Human", y: 0.5f, z: -5f).AddComponent<Human>();
        human.gameObject.AddComponent<AudioSource>();
        // A trigger box of size 2 reaches the unit-sized cat when the distance on each axis is
        // under (2 + 1) / 2 = 1.5; at the start they are 5 apart in z.
        var reach = human.gameObject.AddComponent<Collider>();
        reach.isTrigger = true;
        reach.size = new Vector3(2f, 2f, 2f);
        human.Wincnt = Add<TextMeshProUGUI>("Wincnt", canvas);
        human.gameManager = game;
        // FrontPoint sits at world (0, 0.5, -4), one unit along the human's starting forward (0,
        // 0, 1); being a plain position, it does not follow the human.
        human.frontPoint = Make("FrontPoint", human.transform, y: 0.5f, z: -4f).transform;
        human.cat = cat.gameObject;
        human.footstepSounds = Clips("Step1", "Step2");
        game.cat = cat;
        game.human = human;

        var food = Make("FoodManager").AddComponent<FoodManager>();
        // Four bowls, one at each corner, 8 units from the centre on both x and z.
        food.bowls = new[] { Bowl("Bowl1", -8f, 8f), Bowl("Bowl2", 8f, 8f), Bowl("Bowl3", -8f, -8f), Bowl("Bowl4", 8f, -8f) };
        food.cat = cat.gameObject;
        food.eatingSound = new AudioClip { name = "Eat" };
    }

    static GameObject Bowl(string name, float x, float z)
    {
        var bowl = Make(name, x: x, z: z);
        // The food gets the bowl's x and z again because positions are absolute, and it starts
        // hidden.
        Make("Food", bowl.transform, x, 0f, z, active: false);
        return bowl;
    }

    static void MiniGameScene()
    {
        var game = Make("MiniGameManager").AddComponent<MiniGameManager>();
        game.gameObject.AddComponent<AudioSource>();
        // Spawn areas lie 4 units left and right of the centre and 3 above it.
        game.leftSpawnArea = Make("LeftArea", x: -4f).transform;
        game.rightSpawnArea = Make("RightArea", x: 4f).transform;
        game.upSpawnArea = Make("UpArea", y: 3f).transform;
        // Prefabs sit under an inactive object, out of play: only their copies are live.
        var prefabs = Make("Prefabs", active: false).transform;
        game.bubblePrefab = Make("Bubble", prefabs);
        // Instantiate copies this Collider2D onto each clone; clones get no parent and so are
        // live, while the prefab itself stays out of Physics2D.OverlapCircleAll.
        game.bubblePrefab.AddComponent<Collider2D>();
        game.footPrefab = Make("Foot", prefabs);
        var canvas = Make("Canvas").transform;
        game.creationCounterText = Add<TextMeshProUGUI>("Created", canvas);
        game.destructionCounterText = Add<TextMeshProUGUI>("Removed", canvas);
        game.bubbleCreationSounds = Clips("Blow");
        game.bubbleDestructionSounds = Clips("Pop");
    }

    static void EndScene()
    {
        var end = Make("EndingManager").AddComponent<EndingManager>();
        var canvas = Make("Canvas").transform;
        // Both result panels start inactive and stay off the screen until one is activated.
        end.humanWinPanel = Make("HumanWin", canvas, active: false);
        end.catWinPanel = Make("CatWin", canvas, active: false);
        // These fields take the button's GameObject, not the Button.
        end.Restart = Button("Restart", canvas, end.Restart_btn).gameObject;
        end.MainMenu = Button("MainMenu", canvas, end.MainMenu_btn).gameObject;
    }
}
