// The host: does the engine's part for the game. It loads a scene (Play unless another is named),
// runs the frames, turns typed commands into clicks and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // When the STAIR_RUNNER_SAVE environment variable is set, it replaces the save folder, so
        // runs can keep separate saves; when it is unset, the engine's default path stays.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("STAIR_RUNNER_SAVE") ?? Application.persistentDataPath;
        Console.WriteLine("saves in " + Application.persistentDataPath);
        // The builders are registered before Load, which is given one of their names: the first
        // command-line argument, or "Play" when there is none.
        Scenes.Register();
        Engine.Load(args.Length > 0 ? args[0] : "Play");
        // 1.2 seconds of game time run before the first picture, so what the scene does in its
        // opening frames is already on screen.
        Engine.Run(1.2f);
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts keeps everything after the verb as one argument, so
            // a name with spaces stays whole; a blank line gives no words and is skipped.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // When commands come from a file or pipe they do not appear on the console, so each is
            // echoed before its output to keep the transcript readable.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line.Trim());
            }
            if (words[0] == "quit")
            {
                return;
            }
            // A missing argument becomes the empty string, which click looks up as a name and
            // which wait and drag fail to parse.
            string problem = Command(words[0], words.Length > 1 ? words[1] : "");
            // A refused command prints its problem and runs no frames, so the screen is not
            // printed again.
            if (problem != null)
            {
                Console.WriteLine(problem);
                continue;
            }
            // Every accepted command is followed by half a second of frames before the screen is
            // shown, on top of any time the command ran itself; "wait 5" thus advances 5.5 seconds
            // in all.
            Engine.Run(0.5f);
            Console.WriteLine(Screen());
        }
    }

    // Carries out one command; says what is wrong with it, or null.
    public static string Command(string verb, string argument)
    {
        switch (verb)
        {
            case "click":
                // The whole tree is searched in depth-first order on each click, and the first
                // button with exactly that name that is interactable and active in the hierarchy
                // is taken; if two buttons share a name, the one earlier in that order wins.
                Button button = Tree().Select(t => t.GetComponent<Button>()).FirstOrDefault(b => b != null && b.name == argument && b.interactable && b.gameObject.activeInHierarchy);
                if (button == null)
                {
                    return "no button '" + argument + "' can be clicked";
                }
                // Invoking onClick runs every listener in the order it was added, including the
                // click sound that Scenes.Button appends.
                button.onClick.Invoke();
                return null;
            case "drag":
                ScrollRectSnap snap = Find<ScrollRectSnap>();
                // Find returns the snap even while its object is inactive, so the active check is
                // what refuses a drag before the shop is shown; the distance is parsed with the
                // invariant culture, so "-300" or "0.5" read the same on any locale.
                if (snap == null || !snap.isActiveAndEnabled || !float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float dx))
                {
                    return "drag needs the shop open and a distance, e.g. drag -300";
                }
                // The panel is moved between StartDrag and EndDrag with one frame of 1/30 s in
                // between, so the snap sees a drag that lasts one frame; "drag -300" shifts the
                // carousel 300 units toward -x.
                snap.StartDrag();
                snap.panel.anchoredPosition = new Vector2(snap.panel.anchoredPosition.x + dx, snap.panel.anchoredPosition.y);
                Engine.Step(1f / 30f);
                snap.EndDrag();
                return null;
            case "wait":
                // The invariant culture is used here too, so "wait 2.5" runs two and a half
                // seconds of frames whatever the machine's locale.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    return "wait needs seconds, e.g. wait 5";
                }
                Engine.Run(seconds);
                return null;
            case "background":
            case "foreground":
                // Both verbs share one call: background passes true and foreground passes false.
                Engine.ApplicationPause(verb == "background");
                return null;
            default:
                // Any other verb gets the list of commands back as its problem.
                return "commands: click NAME, drag DX, wait SECONDS, background, foreground, quit";
        }
    }

    /// <summary>
    /// A pre-order walk: a transform, then each child's whole subtree in sibling order, so parents
    /// always come before their children.
    /// </summary>
    static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.children().SelectMany(Tree));

    /// <summary>
    /// Enumerating a Transform yields its direct children; Cast gives them the Transform type for
    /// LINQ.
    /// </summary>
    static IEnumerable<Transform> children(this Transform t) => t.Cast<Transform>();

    /// <summary>
    /// Covers every root of the loaded scene, inactive ones included; callers filter on activity
    /// themselves.
    /// </summary>
    public static IEnumerable<Transform> Tree() => Engine.Roots.SelectMany(r => Tree(r.transform));

    /// <summary>
    /// Returns the first component of type T in tree order, or null; inactive objects are searched
    /// too.
    /// </summary>
    public static T Find<T>() where T : Component => Tree().Select(t => t.GetComponent<T>()).FirstOrDefault(x => x != null);

    // What the screen shows: each open panel with its texts and the buttons that can be clicked,
    // then the state of the world behind it.
    public static string Screen()
    {
        // The header holds the scene name and marks a time scale of exactly zero.
        var lines = new List<string> { "== " + Engine.SceneName + (Time.timeScale == 0f ? " (time stopped)" : "") };
        // Only roots with a Canvas are treated as UI; each of their direct children counts as a
        // panel, and only active ones are listed, in sibling order.
        foreach (GameObject root in Engine.Roots.Where(r => r.GetComponent<Canvas>() != null))
        {
            foreach (Transform panel in root.transform.children().Where(p => p.gameObject.activeInHierarchy))
            {
                List<Transform> shown = Tree(panel).Where(t => t.gameObject.activeInHierarchy).ToList();
                // Multi-line text is folded onto one line with " / "; a colour with some red and
                // no green is tagged, so (1, 0, 0) shows "(red)" and (1, 0.5, 0) does not.
                IEnumerable<string> texts = shown.Select(t => t.GetComponent<Text>()).Where(t => t != null && t.text != "")
                    .Select(t => t.name + ": " + t.text.Replace("\n", " / ") + (t.color.r > 0f && t.color.g == 0f ? " (red)" : ""));
                lines.Add("[" + panel.name + "] " + string.Join(" | ", texts));
                // Images on one-letter objects, such as the B, O, N, U, S made by Scenes.Letters,
                // form a row in tree order: a fully opaque letter shows its name and any other
                // shows a dot, so with only B and N lit the row reads "B·N··".
                List<Image> letters = shown.Select(t => t.GetComponent<Image>()).Where(i => i != null && i.name.Length == 1).ToList();
                if (letters.Count > 0)
                {
                    lines.Add("  letters: " + string.Concat(letters.Select(i => i.color.a >= 1f ? i.name : "·")));
                }
                // Only interactable buttons on objects active in the hierarchy are listed, each
                // through Describe.
                List<string> buttons = shown.Select(t => t.GetComponent<Button>()).Where(b => b != null && b.interactable).Select(Describe).ToList();
                if (buttons.Count > 0)
                {
                    lines.Add("  buttons: " + string.Join(", ", buttons));
                }
            }
        }
        lines.AddRange(World());
        return string.Join(Environment.NewLine, lines);
    }

    static string Describe(Button b)
    {
        // The icon sits on a child named "Image"; without one, no sprite name is added, but a
        // child of that name must carry an Image component.
        Transform image = b.transform.Find("Image");
        Sprite sprite = image == null ? null : image.GetComponent<Image>().sprite;
        // For example, a key whose Image child has the sprite Turn and whose normal colour is gray
        // prints "LeftButton[Turn](gray)".
        return b.name + (sprite != null ? "[" + sprite.name + "]" : "") + (b.colors.normalColor == Color.gray ? "(gray)" : "");
    }

    static IEnumerable<string> World()
    {
        // The world line needs a stage, so scenes without one skip it.
        mStage stage = Find<mStage>();
        if (stage != null)
        {
            string step = stage.StepText.text;
            Vector3 player = stage.Player.transform.position;
            // The tile reported is the active one whose Step matches the step text and that lies
            // nearest the player by x plus z distance, ignoring height; with no such tile, the
            // TURN/MOVE part is left off.
            mTile tile = Tree().Select(t => t.GetComponent<mTile>()).Where(t => t != null && t.gameObject.activeInHierarchy && t.Step.ToString() == step)
                .OrderBy(t => Mathf.Abs(t.transform.position.x - player.x) + Mathf.Abs(t.transform.position.z - player.z)).FirstOrDefault();
            Transform turnPlate = tile == null ? null : tile.transform.Find("TurnPlate");
            // Find<mBGM> is used without a null check, so a scene with a stage must also hold an
            // mBGM with an AudioSource; cash is read from the "money" preference.
            yield return "world: state " + mStage.GameState + ", step " + step + ", gold " + PlayData.GetGold() + ", cash " + PlayerPrefs.GetInt("money")
                + ", gauge " + stage.ActionGauge.value + ", music " + (Find<mBGM>().GetComponent<AudioSource>().isPlaying ? "on" : "off")
                + (turnPlate == null ? "" : ", this tile shows " + (turnPlate.gameObject.activeSelf ? "TURN" : "MOVE"));
        }
        if (mFacebook.Friends != null && mFacebook.Friends.Count > 0)
        {
            // A friend is marked "on its tile" when its marker object's parent carries an mTile.
            yield return "friend markers: " + string.Join(", ", mFacebook.Friends.Select(f => f.Name + " (best " + f.BestStep + ")"
                + (f.FriendObject != null && f.FriendObject.transform.parent != null && f.FriendObject.transform.parent.GetComponent<mTile>() != null ? " on its tile" : "")));
        }
        mBonusStage chest = Find<mBonusStage>();
        if (chest != null && chest.isActiveAndEnabled)
        {
            // The open chest is checked first, so an active open chest reads "open" even while
            // BonusBox is still active.
            yield return "bonus chest: " + (chest.BonusBoxOpen.activeSelf ? "open" : chest.BonusBox.activeSelf ? "spinning" : "waiting");
        }
        ScrollRectSnap snap = Find<ScrollRectSnap>();
        if (snap != null && snap.isActiveAndEnabled)
        {
            // The character nearest the Center rect along x counts as the centre; First needs at
            // least one entry, and each entry needs a "Body" child with a Renderer.
            GameObject centre = snap.prefab.OrderBy(p => Mathf.Abs(p.transform.position.x - snap.center.position.x)).First();
            Renderer body = centre.transform.Find("Body").GetComponent<Renderer>();
            yield return "carousel: " + snap.prefab.Length + " characters, centre " + centre.GetComponent<CharacterData>().title + " (material " + body.material.name
                + ", turned " + Mathf.RoundToInt(centre.transform.localEulerAngles.y) + "°)";
        }
        CharacterSelectGrid grid = Find<CharacterSelectGrid>();
        if (grid != null)
        {
            // Only direct children of the grid that carry a CharacterShop are counted as
            // characters on plates.
            yield return "grid: " + grid.transform.Cast<Transform>().Count(t => t.GetComponent<CharacterShop>() != null) + " characters on plates, size " + grid.GetComponent<RectTransform>().sizeDelta;
        }
        // Every transform whose name starts with "Cube" gets its own line, such as CubeA, CubeB
        // and CubeSequence in the Demo scene.
        foreach (Transform cube in Tree().Where(t => t.name.StartsWith("Cube")))
        {
            yield return cube.name + " at " + cube.position + ", turned " + cube.eulerAngles + ", scale " + cube.localScale;
        }
        // The screenshot line appears only when a Utility component exists, and it reports whether
        // a file exists at that path right now.
        if (Find<VoxelBusters.NativePlugins.Demo.Utility>() != null)
        {
            string shot = VoxelBusters.NativePlugins.Demo.Utility.GetScreenshotPath();
            yield return "screenshot: " + shot + (File.Exists(shot) ? " (saved)" : " (missing)");
        }
    }
}
