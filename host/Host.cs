// The host does Unity's part: it loads the scene, built here in code as Unity would load it with
// the values its inspector holds, runs frames and delivers taps. Commands come one a line on
// standard input (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Loads the scene once, then runs one command per input line until standard input ends; an
    /// exception from a command, such as a FormatException from "wait abc", is printed as an error
    /// line and the loop goes on with the next line.
    /// </summary>
    public static void Main()
    {
        Load();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Do(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    /// <summary>Loads the scene afresh.</summary>
    public static void Load()
    {
        // Reset empties Engine.objects, the coroutine and tween lists and the frame count, so no
        // object of a previous load can still be found or stepped; a fresh LORVOTECBase drops any
        // gift code registered before.
        Engine.Reset();
        LORVOTECBase.Instance = new LORVOTECBase();
        GameObject camera = new GameObject("Main Camera");
        GameObject scripts = new GameObject("Scripts");
        GameObject canvas = new GameObject("Canvas");
        // The three roots start inactive, so no AddComponent below runs Awake: a MonoBehaviour
        // wakes only once its object is active in the hierarchy, which happens when the roots are
        // switched on at the end, after all references are wired.
        camera.SetActive(false);
        scripts.SetActive(false);
        canvas.SetActive(false);

        // The main menu.
        Transform menu = Go(canvas.transform, "MainMenuPanel").transform;
        MainMenuPanel mainMenuPanel = menu.gameObject.AddComponent<MainMenuPanel>();
        // Nine background colors; the camera starts on index 1, set near the end of Load.
        mainMenuPanel.cameraColors = new Color[] { Hex(0xFF5FA2), Hex(0xFFE36E), Hex(0xFFB067), Hex(0xA6E36E), Hex(0x6EC8FF), Hex(0xC58CFF), Hex(0xFF7FA8), Hex(0x5AB4FF), Hex(0xE27FE2) };
        // The scrolled content starts at y 960, and a drag command adds to this y.
        Transform content = Go(menu, "Panel/panelMask/content", 0, 960).transform;
        mainMenuPanel.content = content;
        // The ScrollRect sits on panelMask, so a drag targets
        // Canvas/MainMenuPanel/Panel/panelMask; on the frame after content moves,
        // ScrollRect.Update passes its new x and y to ScrollRectChangeEvent.
        ScrollRect scrollRect = menu.Find("Panel/panelMask").gameObject.AddComponent<ScrollRect>();
        scrollRect.content = content;
        scrollRect.onValueChanged.AddListener(mainMenuPanel.ScrollRectChangeEvent);
        Add<Image>(content, "hand", -340, -1380);
        Go(content, "CutitImg/cutit");
        Go(content, "CutitImg/down");
        // main is created hidden, so its Play, Setting and Gift buttons can be found but not
        // tapped until something shows it.
        Transform mainUI = Go(content, "main", active: false).transform;
        Add<Text>(mainUI, "PlayPanel/StarIcon/StarNum");
        Add<Text>(mainUI, "PlayPanel/levels");
        Add<Button>(mainUI, "PlayPanel/PlayBtn");
        Add<Text>(mainUI, "PlayPanel/PlayBtn/level");
        Add<Button>(mainUI, "SettingBtn");
        Add<Button>(mainUI, "GiftBtn");
        // Two chapter panels, matching GameFacade.updateGrade of 2, at y -1630 and -3260; each
        // holds LevelBtn1 to LevelBtn28 in order, so GameFacade.GetLevelBtn(30) is LevelBtn2 of
        // LevelBtnsPanel2.
        mainMenuPanel.levelBtnsPanels = new LevelBtnsPanel[2];
        for (int i = 0; i < 2; i++)
        {
            LevelBtnsPanel levelBtnsPanel = Add<LevelBtnsPanel>(content, "LevelBtnsPanel" + (i + 1), 0, -1630 * (i + 1));
            levelBtnsPanel.levelBtns = Enumerable.Range(1, 28).Select(n => Add<Button>(levelBtnsPanel.transform, "LevelBtn" + n)).ToArray();
            // GameFacade.StopPlayHandAnim finds this Animation with GetComponent and stops it.
            levelBtnsPanel.levelBtns.ToList().ForEach(b => b.gameObject.AddComponent<Animation>());
            mainMenuPanel.levelBtnsPanels[i] = levelBtnsPanel;
        }
        foreach (string name in new[] { "GoTopBtn", "GoCurrentBtn", "GoBottomBtn" })
        {
            Add<Button>(menu, "Panel/" + name, active: false);
        }
        // The path repeats GiftPanel: the outer one is created active and the inner one, which
        // holds both gift panels and the tip, hidden.
        Transform gift = Go(menu, "Panel/GiftPanel/GiftPanel", active: false).transform;
        Add<Button>(gift, "Panel1/SubmitBtn");
        Add<InputField>(gift, "Panel1/InputField");
        // Closing and taking the reward both call GiftTakeBtnOrCloseClick; SubmitBtn gets no
        // listener from Load.
        Add<Button>(gift, "Panel1/CloseBtn").onClick.AddListener(mainMenuPanel.GiftTakeBtnOrCloseClick);
        Add<Text>(gift, "Panel2/HintImg/NumImg/Num");
        Add<Text>(gift, "Panel2/SkipImg/NumImg/Num");
        Add<Button>(gift, "Panel2/TakeBtn").onClick.AddListener(mainMenuPanel.GiftTakeBtnOrCloseClick);
        Add<Text>(gift, "Tip");
        Image setting = Add<Image>(menu, "Setting");
        // Alpha 0 makes the overlay start fully transparent.
        setting.color = new Color(0, 0, 0, 0);
        mainMenuPanel.setting = setting.transform;
        // Panel starts at x -1056. Go gives a position only to the last name of a path, so the
        // button paths below, which pass through this Panel, leave it where it is.
        Go(setting.transform, "Panel", -1056);
        foreach (string path in new[] { "Panel/ItemSound/SoundBtn", "Panel/ItemMusic/MusicBtn" })
        {
            Transform button = Add<Button>(setting.transform, path).transform;
            // Each of the two buttons gets an opaque yellow Image, a hidden Off child and a shown
            // On child.
            button.gameObject.AddComponent<Image>().color = new Color32(255, 210, 0, 255);
            Go(button, "Off", active: false);
            Go(button, "On");
        }
        Add<Button>(setting.transform, "Panel/CloseBtn");

        // The level screen, off to the right.
        Transform play = Go(canvas.transform, "PlayPanel", 1080).transform;
        PlayPanel playPanel = play.gameObject.AddComponent<PlayPanel>();
        playPanel.fullStarPassWords = new[] { "完美", "太棒了", "无懈可击", "天才切割手", "你就是真正的切割大师" };
        playPanel.twoStarPassWords = new[] { "很好", "干得漂亮", "不错哦", "就差一点点", "再少切一刀就能拿满星" };
        playPanel.oneStarPassWords = new[] { "过关", "还可以", "继续加油", "下次会更好", "试试用更少的切割次数" };
        // These six parents are made hidden first; the deeper paths below find them by name and
        // position or fill only their children, so the parents stay hidden while WaringPanel,
        // hintPanel and skipPanel get their y offsets.
        foreach (string path in new[] { "CommentPanel", "WarningUI", "PassLevelUI", "FinishedUI", "HintUI", "SkipUI" })
        {
            Go(play, path, active: false);
        }
        Go(play, "WarningUI/WaringPanel", 0, -2150);
        Go(play, "HintUI/hintPanel", 0, -1400);
        Go(play, "SkipUI/skipPanel", 0, -1400);
        // Missing names along a path are created active, so TopUI and BottomUI, which no earlier
        // call made, are shown.
        foreach (string path in new[] { "TopUI/BestText", "TopUI/SliceText", "TopUI/TargetText", "BottomUI/NumLevelText/LevelText",
            "WarningUI/WaringPanel/SliceText", "PassLevelUI/passPanel/Tip", "FinishedUI/passPanel/finish", "FinishedUI/passPanel/medals", "FinishedUI/passPanel/welcome" })
        {
            Add<Text>(play, path);
        }
        foreach (string path in new[] { "TopUI/StarIcon", "TopUI/SliceIcon", "TopUI/Mask", "PassLevelUI/passPanel/Star1", "PassLevelUI/passPanel/Star2", "PassLevelUI/passPanel/Star3" })
        {
            Add<Image>(play, path);
        }
        foreach (string path in new[] { "TopUI/ReplayBtn", "TopUI/BackBtn", "CommentPanel/Panel1/CommentBtn", "CommentPanel/Panel1/CloseBtn", "WarningUI/WaringPanel/CloseBtn",
            "PassLevelUI/passPanel/ReplayBtn", "PassLevelUI/passPanel/HintBtn", "PassLevelUI/passPanel/NextBtn", "FinishedUI/passPanel/NextBtn", "HintUI/hintPanel/hintBtn", "SkipUI/skipPanel/skipBtn" })
        {
            Add<Button>(play, path);
        }
        // Only these two close buttons get listeners from Load; the other buttons are created with
        // none.
        Add<Button>(play, "HintUI/hintPanel/CloseBtn").onClick.AddListener(playPanel.HintUICloseBtnClick);
        Add<Button>(play, "SkipUI/skipPanel/CloseBtn").onClick.AddListener(playPanel.SkipUICloseBtnClick);
        foreach (string path in new[] { "BottomUI/HINTBtn", "BottomUI/SKIPBtn" })
        {
            // HINTBtn and SKIPBtn get an Animation and a hidden Times badge; Num is then added
            // under the existing Times, which stays hidden.
            Add<Button>(play, path).gameObject.AddComponent<Animation>();
            Add<Image>(play, path + "/Times", active: false);
            Add<Text>(play, path + "/Times/Num");
        }

        // The camera and the object "Scripts".
        camera.AddComponent<Camera>().backgroundColor = mainMenuPanel.cameraColors[1];
        camera.AddComponent<AudioSource>();
        // GameFacade's panel references must be set before the Scripts root is activated, because
        // GameFacade.Awake reads mainMenuPanel.levelBtnsPanels to sum the saved stars.
        GameFacade gameFacade = scripts.AddComponent<GameFacade>();
        gameFacade.mainMenuPanel = mainMenuPanel;
        gameFacade.playPanel = playPanel;
        scripts.AddComponent<LevelManager>().rocketPS = Add<ParticleSystem>(play, "FinishedUI/Rocket");
        // AdsManager and LevelManager share the object with GameFacade, whose Awake finds them
        // with GetComponent; this AudioSource is the one PlayAudioByName uses, while the camera's
        // serves PlayBGM and PauseBGM through Camera.main.
        scripts.AddComponent<AdsManager>();
        scripts.AddComponent<AudioSource>();

        // Activation order sets Awake order: the camera, then Scripts (GameFacade, LevelManager,
        // AdsManager in the order added, so UIManager.Instance exists and BEST_LEVEL is read
        // before anything under Canvas wakes), then Canvas. Start runs on no object here;
        // GameFacade.Start, which wires the level buttons and pushes the main menu, waits for the
        // first frame of a wait command.
        camera.SetActive(true);
        scripts.SetActive(true);
        canvas.SetActive(true);
    }

    /// <summary>
    /// Splits 0xRRGGBB into bytes; each byte cast drops the higher bits, so 0xFFE36E gives r 0xFF,
    /// g 0xE3, b 0x6E, with alpha always 255.
    /// </summary>
    private static Color Hex(int rgb) => new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);

    // Makes the objects on a path below a parent; the last one gets the position and the active state.
    private static GameObject Go(Transform parent, string path, float x = 0, float y = 0, bool active = true)
    {
        // Each name is looked up among the current children first, so calls sharing a prefix reuse
        // one object; missing ones are created active, and creating them under an inactive root
        // runs no Awake.
        foreach (string name in path.Split('/'))
        {
            Transform child = parent.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.SetParent(parent);
            }
            parent = child;
        }
        // Only the final object gets the position and active flag; objects the path passed through
        // keep theirs.
        parent.localPosition = new Vector3(x, y);
        parent.gameObject.SetActive(active);
        return parent.gameObject;
    }

    private static T Add<T>(Transform parent, string path, float x = 0, float y = 0, bool active = true) where T : Component, new()
    {
        // The component goes on the last object of the path; while its root is inactive, its Awake
        // waits for activation.
        return Go(parent, path, x, y, active).AddComponent<T>();
    }

    /// <summary>The object at a path that starts at a root, such as "Canvas/PlayPanel/TopUI".</summary>
    public static GameObject Find(string path)
    {
        // Splits off the root name only: "Canvas/PlayPanel/TopUI" gives Canvas and
        // "PlayPanel/TopUI". The root must have no parent; the rest goes through Transform.Find,
        // which also finds hidden objects, so tap checks visibility itself. A bare root name
        // returns the root, and a missing part returns null.
        string[] names = path.Split('/', 2);
        GameObject root = Engine.objects.FirstOrDefault(o => o.transform.parent == null && o.name == names[0]);
        return names.Length == 1 || root == null ? root : root.transform.Find(names[1])?.gameObject;
    }

    /// <summary>Runs one command: tap, type, drag, cut, wait or show.</summary>
    public static void Do(string line)
    {
        // The path is the rest of the line, but for type and drag, whose last word is their value.
        string[] words = line.Trim().Split(' ', 2);
        // Only the path is split off for type and drag: "type Canvas/x/InputField hello world"
        // gives the path and "hello world", so a typed value may hold spaces but a path cannot.
        if ((words[0] == "type" || words[0] == "drag") && words.Length > 1)
        {
            words = new[] { words[0] }.Concat(words[1].Split(' ', 2)).ToArray();
        }
        // cut and wait take a number, not a path, so a failed lookup is allowed for them; show
        // with no path also reaches the switch, with a null target.
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        if (target == null && words.Length > 1 && words[0] != "cut" && words[0] != "wait")
        {
            Console.WriteLine("no such object: " + words[1]);
            return;
        }
        switch (words[0])
        {
            case "tap":
                Button button = target.GetComponent<Button>();
                // A tap is refused, with the reason printed, when there is no Button, when the
                // object or any ancestor is inactive, or when the button is not interactable.
                if (button == null || !target.activeInHierarchy || !button.interactable)
                {
                    Console.WriteLine(words[1] + (button == null ? " is not a button" : !target.activeInHierarchy ? " is hidden" : " is locked"));
                    return;
                }
                // Listeners run in the order added. Level buttons get theirs in GameFacade.Start,
                // so tapping one before the first wait does nothing, and the level itself loads a
                // frame later through NextLevel's coroutine.
                button.onClick.Invoke();
                break;
            case "type":
                // With no value after the path the field is set to an empty string; the assignment
                // triggers no listener.
                target.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            case "drag":
                ScrollRect scrollRect = target.GetComponent<ScrollRect>();
                if (!scrollRect.vertical)
                {
                    Console.WriteLine(words[1] + " does not scroll now");
                    return;
                }
                // localPosition is a field, so the stored y changes in place: "drag ... 500" moves
                // content from 960 to 1460, and onValueChanged fires on the next frame's
                // ScrollRect.Update, not now.
                scrollRect.content.localPosition.y += float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "cut":
                // The number is how many targets this cut newly reaches; GameObject.Find needs the
                // Scripts root active, and Slice ignores the cut outside play or while a popup,
                // warning or pass is up.
                GameObject.Find("Scripts").GetComponent<LevelManager>().Slice(int.Parse(words[1]));
                break;
            case "wait":
                // Seconds become frames at 60 per second, rounded: wait 0.5 runs 30 frames, wait
                // 0.005 runs none.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                // Without a path, every active root is shown in creation order, which includes
                // level objects made later as roots.
                foreach (GameObject root in target != null ? new[] { target } : Engine.objects.Where(o => o.transform.parent == null && o.activeSelf).ToArray())
                {
                    Show(root, target != null ? words[1] : root.name);
                }
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    // A line for the object and each active descendant: path, local position, component states.
    private static void Show(GameObject obj, string path)
    {
        // Components other than the Transform are listed by their ToString; the starting object
        // prints even when hidden, but hidden children and their subtrees are skipped.
        Console.WriteLine(path + " " + obj.transform.localPosition + " " + string.Join(", ", obj.GetComponents<Component>().Where(c => !(c is Transform))));
        foreach (Transform child in Enumerable.Range(0, obj.transform.childCount).Select(obj.transform.GetChild))
        {
            if (child.gameObject.activeSelf) Show(child.gameObject, path + "/" + child.gameObject.name);
        }
    }
}
