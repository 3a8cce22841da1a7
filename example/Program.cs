// Starts the game: does the engine's part, as the game's scene would, and hands a player's input on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects the game's scripts expect, fills their fields by hand, then sends Awake and
/// then Start to everything under the roots; afterwards Run applies one input at a time and Show
/// renders the state as text.
/// </summary>
public class Scene
{
    // The board's starting layout in row-major order.
    public const string Layout = "....X....";
    /// <summary>
    /// Make adds every parentless object here, and Frame and click reach objects only by walking
    /// down from these roots; the level prefab is made with new GameObject, so it gets no messages
    /// and no click finds it.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();
    public MenuControl menu;
    public Tictactoe board;
    public SoundManager sound;
    public GameControllers game;

    public Scene()
    {
        // Placed at z -10 so that ScreenToWorldPoint turns a screen z of 10 into world z 0.
        Camera.main = Make("Main Camera").AddComponent<Camera>();
        Camera.main.transform.position = new Vector3(0, 0, -10);

        sound = Make("SoundManager").AddComponent<SoundManager>();
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.soundSource = sound.gameObject.AddComponent<AudioSource>();
        // Its name is what an unmuted source prints, which gives the sound: click lines.
        sound.clickClip = new AudioClip { name = "click" };
        Make("SDKManager").AddComponent<SDKManager>();
        game = Make("GameControllers").AddComponent<GameControllers>();
        game.effectRight = Make("EffectRight", game.gameObject, active: false);
        game.effectWrong = Make("EffectWrong", game.gameObject, active: false);

        // The level button prefab is an asset, not part of the scene.
        var prefab = new GameObject("LevelPrefab");
        // Instantiate repoints each copy's bt and txtLevel at the copy's own Button and Text,
        // since both live inside this prefab.
        var item = prefab.AddComponent<btLevel>();
        item.bt = prefab.AddComponent<Button>();
        item.txtLevel = Make("Text", prefab).AddComponent<Text>();

        menu = Make("Menu").AddComponent<MenuControl>();
        GameObject m = menu.gameObject;
        menu.MaxLevel = 50;
        menu.prefabLevel = prefab;
        menu.parentLevel = Make("Levels", m);
        menu.scrollVertical = Make("Scrollbar", m).AddComponent<Scrollbar>();
        menu.txtKey = Make("TextKey", m).AddComponent<Text>();
        // Names double as command words: click ButtonSetting finds this button by its name.
        menu.btShowSetting = Btn("ButtonSetting", m);
        menu.btShowSetting.onClick.AddListener(menu.Setbtn);
        Btn("ButtonKey", m).onClick.AddListener(menu.GetKey);
        GameObject panel = menu.panelSettings = Make("PanelSetting", m, active: false);
        // On buttons sit at x -1 and Off buttons at x 1, with music on row 2 and effects on row 1;
        // Choice calls a marker off only when it stands on the Off button, so the markers start at
        // the On positions.
        menu.btOnMusic = Btn("MusicOn", panel, -1, 2);
        menu.btOffMusic = Btn("MusicOff", panel, 1, 2);
        menu.imChoiceMusic = Make("ChoiceMusic", panel, -1, 2);
        menu.btOnSound = Btn("SoundOn", panel, -1, 1);
        menu.btOffSound = Btn("SoundOff", panel, 1, 1);
        menu.imChoiceSound = Make("ChoiceSound", panel, -1, 1);
        menu.btCloseSetting = Btn("ButtonClose", panel);
        menu.Bg = Make("Bg", m);

        // Cells are 1.5 world units (150 screen pixels) apart, centred on the camera.
        board = Make("Board").AddComponent<Tictactoe>();
        board.gameObject.AddComponent<LineRenderer>();
        // Cells prints a shown cell by its sprite's name, so these names must be single letters.
        board._spO = new Sprite { name = "O" };
        board._spX = new Sprite { name = "X" };
        for (int v = 0; v < 9; v++)
        {
            // Integer division picks the row: cell 5 gets x (2 - 1) * 1.5 = 1.5 and y (1 - 1) *
            // 1.5 = 0, which is screen pixel (690, 960).
            var cell = Make("Cell" + v, board.gameObject, (v % 3 - 1) * 1.5f, (1 - v / 3) * 1.5f).AddComponent<SpriteRenderer>();
            cell.enabled = Layout[v] != '.';
            cell.sprite = Layout[v] == 'O' ? board._spO : board._spX;
        }
        // Child index equals cell number because the nine cells are the board's only children,
        // added in order.
        board.GroupSameTimeClick = new[] { 2, 5, 6, 7 }.Select(v => board.transform.GetChild(v).gameObject).ToArray();
        board.Ttt_O = Make("MarkO");
        board.Ttt_X = Make("MarkX");
        board._rt_You = Make("You").AddComponent<RectTransform>();
        board._rt_You.position = new Vector3(100, 1700, 0);
        board._rt_Zoe = Make("Zoe").AddComponent<RectTransform>();
        board._rt_Zoe.position = new Vector3(100, 1600, 0);

        // Every object gets Awake before any object gets Start, so the static Instance fields are
        // set before Start code reads them.
        Frame("Awake");
        Frame("Start");
    }

    GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, 0);
        g.SetActive(active);
        if (parent == null)
            roots.Add(g);
        else
            g.transform.parent = parent.transform;
        return g;
    }

    Button Btn(string name, GameObject parent, float x = 0, float y = 0) => Make(name, parent, x, y).AddComponent<Button>();

    static IEnumerable<GameObject> Tree(GameObject g) =>
        new[] { g }.Concat(Enumerable.Range(0, g.transform.childCount).SelectMany(i => Tree(g.transform.GetChild(i).gameObject)));

    /// <summary>
    /// The list is fixed before any message goes out, so an object created during a pass does not
    /// receive that pass.
    /// </summary>
    void Frame(string step) => roots.SelectMany(Tree).ToList().ForEach(g => g.SendMessage(step));

    // click NAME, tap X Y or touch X1 Y1 X2 Y2, in screen pixels. Calls that a script put off with
    // Invoke run first, as time passes between a player's inputs.
    public void Run(string line)
    {
        // Calls queued by Invoke during the previous input run before this one is applied.
        MonoBehaviour.RunInvoked();
        // An empty line leaves w empty, so w[0] throws IndexOutOfRangeException, which Main
        // answers with the usage line.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i]);
        if (w[0] == "click")
        {
            // The first match in tree order wins; no match or no Button throws FormatException,
            // and a non-interactable button, such as a locked level, is found but not pressed.
            Button bt = roots.SelectMany(Tree).FirstOrDefault(g => g.name == w[1])?.GetComponent<Button>() ?? throw new FormatException();
            if (bt.interactable)
                bt.onClick.Invoke();
        }
        else if (w[0] == "tap")
        {
            // A tap is one Update frame in which the button is released here; clearing the flag
            // afterwards keeps later frames from seeing the release.
            Input.mousePosition = new Vector3(F(1), F(2), 0);
            Input.buttonUp = true;
            Frame("Update");
            Input.buttonUp = false;
        }
        else if (w[0] == "touch")
        {
            Input.touches = new[] { new Touch { position = new Vector2(F(1), F(2)) }, new Touch { position = new Vector2(F(3), F(4)) } };
            Input.buttonHeld = true;
            Frame("Update");
            Input.buttonHeld = false;
            Input.touches = new Touch[0];
        }
        else
            throw new FormatException();
    }

    // The nine cells in row-major order: O, X or . for an empty one.
    public string Cells() => string.Concat(board._arrSpriteRenderer.Cast<SpriteRenderer>().Select(c => c.enabled ? c.sprite.name : "."));

    static string At(Vector3 v) => $"({v.x:0.##}, {v.y:0.##})";

    static string Choice(bool on, GameObject marker, Button off) => (on ? "on" : "off") + (marker.transform.position.Equals(off.transform.position) ? ", marker off" : ", marker on");

    // What a player would see.
    public string Show()
    {
        var levels = Enumerable.Range(0, menu.MaxLevel).Select(i => menu.parentLevel.transform.GetChild(i).GetComponent<btLevel>()).ToList();
        LineRenderer line = board.GetComponent<LineRenderer>();
        Color k = line.material.color;
        string cells = Cells();
        return string.Join(Environment.NewLine, new[]
        {
            $"menu {(menu.Bg.activeSelf ? "shown" : "hidden")}, keys {menu.txtKey.text}, scroll {menu.scrollVertical.value:0.##}",
            "open levels: " + string.Join(" ", levels.Where(l => l.bt.interactable).Select(l => l.txtLevel.text)) + ", locked: " + levels.Count(l => !l.bt.interactable),
            $"settings {(menu.panelSettings.activeSelf ? "open" : "closed")}; music {Choice(!sound.musicSource.mute, menu.imChoiceMusic, menu.btOffMusic)}; "
                + $"effects {Choice(!sound.soundSource.mute, menu.imChoiceSound, menu.btOffSound)}",
            string.Join(Environment.NewLine, new[] { 0, 3, 6 }.Select(r => "  " + string.Join(" ", cells.Substring(r, 3).ToCharArray()))),
            line.enabled ? $"line {At(line.GetPosition(0))} to {At(line.GetPosition(1))}, colour {k.r:0.##} {k.g:0.##} {k.b:0.##}" : "no line",
        }.Concat(new[] { game.effectRight, game.effectWrong }.Where(e => e.activeSelf).Select(e => e.name + " at " + At(e.transform.position))));
    }

    public static void Main()
    {
        // Makes float.Parse and Show's number formats use a dot as the decimal separator.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var scene = new Scene();
        Console.WriteLine(scene.Show());
        for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
        {
            try
            {
                // PlayerPrefs is static, so a reload keeps won levels and keys.
                if (line == "reload")
                    scene = new Scene();
                else
                    scene.Run(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("commands: click NAME, tap X Y, touch X1 Y1 X2 Y2, reload, quit");
            }
            Console.WriteLine(scene.Show());
        }
    }
}
