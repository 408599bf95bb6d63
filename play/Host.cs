// The start's command interpreter: it does the engine's part (frames, touches, the event system's
// clicks and drags) for typed commands and prints what happened after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Runs the built scenes from outside the engine. Each input method changes the scene as an
    /// engine and event system would, then steps frames, and Print reports what changed since its
    /// last call. Start must run first, because it registers the scenes and resets the counters
    /// Print relies on.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// One frame at 60 frames a second. Wait, Click, Tap and Drag all step the engine by this
        /// amount.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        private readonly TextWriter output;
        /// <summary>
        /// Counts of Debug.Lines and AudioSource.Played entries already printed, so each Print
        /// shows only new ones. Start clears both lists and sets both counts to zero.
        /// </summary>
        private int logSeen;
        private int soundSeen;
        /// <summary>
        /// The last text each animator gave, kept across Print calls so only changes are reported.
        /// Start does not clear it.
        /// </summary>
        private readonly Dictionary<Animator, string> animators = new Dictionary<Animator, string>();

        public Host(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>A fresh start on the Title; with a stage number, on to it as a player would: Title, Stages, that stage.</summary>
        public void Start(int stage = 0)
        {
            // Whatever a previous run left is reset first; then the scenes are registered again
            // and the Title is loaded.
            Engine.Reset();
            Advertisement.Reset();
            UtilTouch.isEnabled = false;
            UtilTouch.isDialogView = false;
            // The stage number and its name are set to stage 1 before the Title loads, so a fresh
            // start never carries over the last stage played.
            _Global._Common.StageNum = 1;
            _Global._Common.SetStageName();
            Debug.Lines.Clear();
            AudioSource.Played.Clear();
            logSeen = soundSeen = 0;
            Scenes.Register();
            Engine.LoadScene("Title");
            // The waits give the scenes' timed steps frames to run before the next click: 1.3 s is
            // 78 frames and 1.4 s is 84.
            Wait(1.3f);
            if (stage > 0)
            {
                Click("StagesButton");
                Wait(1.4f);
                // Click returns an error text for any refusal, a missing button as much as a
                // non-interactable one, and every StageN button starts non-interactable in
                // Scenes.BuildStages. Each refusal is reported here as locked.
                if (Click("StageNumberButton/Stage" + stage) != null)
                {
                    output.WriteLine("stage " + stage + " is locked");
                }
                Wait(1.4f);
            }
            Print();
        }

        /// <summary>One command; false on quit.</summary>
        public bool Run(string line)
        {
            // Splitting on a null separator array splits on any whitespace, and RemoveEmptyEntries
            // drops the empty pieces that runs of spaces would leave: "  click   X " gives
            // ["click", "X"].
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without printing, so a command
            // file can carry comments.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            string error = null;
            switch (words[0])
            {
                case "quit":
                    return false;
                // Each case checks its word count in a when guard. A command with the wrong number
                // of words falls through to default and prints the usage text.
                case "wait" when words.Length == 2:
                    // InvariantCulture makes "0.5" parse the same under any locale. Text that
                    // float.Parse cannot read throws out of Run.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click" when words.Length == 2:
                    error = Click(words[1]);
                    break;
                case "view" when words.Length == 2:
                    // view N clicks inventory slot N, the HaveItem object whose button click calls
                    // its OnTouch.
                    error = Click("ItemsCanvas/Items/HaveItem" + words[1]);
                    break;
                case "tap" when words.Length == 2:
                    error = Tap(words[1]);
                    break;
                case "drag" when words.Length == 3:
                    error = Drag(words[1], words[2]);
                    break;
                default:
                    error = "commands: click PATH, tap NAME, drag SLOT NAME, view SLOT, wait SECONDS, quit";
                    break;
            }
            if (error != null)
            {
                output.WriteLine("! " + error);
            }
            // State is printed after every command, failed ones included, but not after skipped
            // blank or comment lines.
            Print();
            return true;
        }

        /// <summary>What the engine does when the program ends: PlayerPrefs are written.</summary>
        public void Quit()
        {
            PlayerPrefs.Save();
        }

        public void Wait(float seconds)
        {
            // Rounds the seconds to whole frames, with at least one: 1.3 s gives 78 frames, while
            // 0 s still steps one frame.
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Engine.Step(FrameTime);
            }
        }

        // ---- input ----

        /// <summary>A button or toggle, as the event system would: active, enabled, interactable, on screen and not covered.</summary>
        public string Click(string path)
        {
            // GameObject.Find takes a slash path such as "StageNumberButton/Stage3" and finds only
            // active objects, which is why Blocked reports a null result as no such active object.
            GameObject target = GameObject.Find(path);
            string why = Blocked(target);
            if (why != null)
            {
                return "cannot click " + path + ": " + why;
            }
            // A toggle is handled apart from buttons because a click changes isOn rather than
            // invoking onClick. Clicking the Title's OnToggle while it is on leaves it on, since
            // its ToggleGroup is left with its default allowSwitchOff.
            if (target.GetComponent<Toggle>() is Toggle toggle)
            {
                // A toggle group without allowSwitchOff keeps its one toggle on.
                if (!(toggle.isOn && toggle.group != null && !toggle.group.allowSwitchOff))
                {
                    toggle.isOn = !toggle.isOn;
                }
            }
            else
            {
                // Blocked has already made sure a Selectable is present; anything that is not a
                // Toggle is treated as a Button here.
                target.GetComponent<Button>().onClick.Invoke();
            }
            // One frame after the click lets the handlers' effects run before the command's state
            // is printed.
            Engine.Step(FrameTime);
            return null;
        }

        /// <summary>
        /// Returns null when the object would take input, otherwise the first reason it would not.
        /// The checks run in this order, so a missing object never reaches the component checks.
        /// With drag true, the Selectable checks are skipped: a dragged inventory item is tested
        /// only for its panels, its screen position and what covers it.
        /// </summary>
        private static string Blocked(GameObject target, bool drag = false)
        {
            if (target == null)
            {
                return "no such active object";
            }
            var selectable = target.GetComponent<Selectable>();
            if (!drag && selectable == null)
            {
                return "not a button";
            }
            if (!drag && (!selectable.isActiveAndEnabled || !selectable.interactable))
            {
                return "not enabled";
            }
            // Walks from the object up through every parent. Any CanvasGroup above it that is not
            // interactable or does not block raycasts is enough to refuse, as with a dialog's
            // BackgroundImage panel while its group is still off.
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && (!group.interactable || !group.blocksRaycasts))
                {
                    return "its panel takes no input";
                }
            }
            if (!OnScreen(target.transform))
            {
                return "off screen";
            }
            // Covering is decided by canvas sorting order. Any root canvas drawn above the
            // target's canvas covers it when that canvas has a raycast-blocking CanvasGroup or an
            // active Background child. For example, a UICanvas button (order 20) is covered by
            // SuccessCanvas (30) once its Background is active, but not by FailedCanvas (15).
            int order = Order(target);
            foreach (GameObject canvas in Roots().Where(r => r.GetComponent<Canvas>() != null && Order(r) > order))
            {
                var group = canvas.GetComponent<CanvasGroup>();
                Transform background = canvas.transform.Find("Background");
                if ((group != null && group.blocksRaycasts) || (background != null && background.gameObject.activeSelf))
                {
                    return "covered by " + canvas.name;
                }
            }
            return null;
        }

        private static int Order(GameObject g)
        {
            // The order comes from the canvas on the transform's root, not the nearest canvas. An
            // object whose root has no Canvas, such as the world objects under GameContent, counts
            // as order 0.
            var canvas = g.transform.root.GetComponent<Canvas>();
            return canvas == null ? 0 : canvas.sortingOrder;
        }

        private static IEnumerable<GameObject> Roots()
        {
            // Only the active scene's root objects are searched.
            return SceneManager.GetActiveScene().GetRootGameObjects();
        }

        /// <summary>A touch on a world object at its screen position, so GameManager's own raycast finds it.</summary>
        public string Tap(string name)
        {
            GameObject target = WorldObject(name, out string error);
            if (target == null)
            {
                return error;
            }
            // The touch goes in by screen position, computed from the target's world position by
            // the main camera, so the game's own raycast from the touch has to find the object
            // there.
            Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
            // Began and Ended fall on separate frames, so the game sees each phase once. The touch
            // is cleared afterwards so later frames see none.
            Input.SetTouch(TouchPhase.Began, screen);
            Engine.Step(FrameTime);
            Input.SetTouch(TouchPhase.Ended, screen);
            Engine.Step(FrameTime);
            Input.ClearTouch();
            return null;
        }

        /// <summary>Drags inventory item HaveItem(slot) onto a world object; the touch ends 96 px below it, as the scripts offset a dragged item.</summary>
        public string Drag(string slot, string name)
        {
            GameObject item = GameObject.Find("ItemsCanvas/Items/HaveItem" + slot);
            // drag true: the item is tested only for existence, its panels' input, its screen
            // position and covering, not for being an enabled button.
            string why = Blocked(item, true);
            if (why != null)
            {
                return "cannot drag HaveItem" + slot + ": " + why;
            }
            GameObject target = WorldObject(name, out string error);
            if (target == null)
            {
                return error;
            }
            var handler = item.GetComponent<HaveItem>();
            // The start is the item's own screen point, kept as a Vector2 for the PointerEventData
            // positions.
            Vector2 from = Camera.main.WorldToScreenPoint(item.transform.position);
            Vector3 to = Camera.main.WorldToScreenPoint(target.transform.position);
            // The end point is moved down by DRAG_ITEM_OFFSET_Y times GetResolutionY(), the offset
            // the game's scripts give a dragged item, so the item rather than the finger ends on
            // the target.
            to.y -= _Global._Common.DRAG_ITEM_OFFSET_Y * _Global._Common.GetResolutionY();
            // Each step sets the touch and then calls the HaveItem drag handler directly, as the
            // event system would, with a frame in between. OnEndDrag comes only after the touch
            // has ended and been cleared.
            Input.SetTouch(TouchPhase.Began, from);
            Engine.Guard(() => handler.OnBeginDrag(new PointerEventData { position = from }));
            Engine.Step(FrameTime);
            Input.SetTouch(TouchPhase.Moved, to);
            Engine.Guard(() => handler.OnDrag(new PointerEventData { position = to }));
            Engine.Step(FrameTime);
            Input.SetTouch(TouchPhase.Ended, to);
            Engine.Step(FrameTime);
            Input.ClearTouch();
            Engine.Guard(() => handler.OnEndDrag(new PointerEventData { position = to }));
            Engine.Step(FrameTime);
            return null;
        }

        /// <summary>An active object on screen; a stage's missing ActionN gets a plain hit area.</summary>
        private GameObject WorldObject(string name, out string error)
        {
            error = null;
            GameObject target = GameObject.Find(name);
            GameObject stage = GameObject.Find("GameContent/" + _Global._Common.StageName + "/Content");
            // ActionN names get a fallback only when no active object has that exact name and the
            // current stage's Content exists. Other names are looked up only as given.
            if (target == null && stage != null && System.Text.RegularExpressions.Regex.IsMatch(name, "^Action[0-9]+$"))
            {
                // ActionN is the stage's Action object of that number (while shown), or else a plain hit area.
                List<Transform> numbered = Children(stage).Where(t => t.gameObject.layer == 8
                    && System.Text.RegularExpressions.Regex.Replace(t.name, "[^0-9]", "") == name.Substring(6)).ToList();
                // A numbered child is a direct Content child on layer 8 whose name, stripped to
                // its digits, equals N; Substring(6) drops "Action". So "Action5_Tomato" gives "5"
                // and Action5 finds it. If such children exist but none is active, target stays
                // null and the error below reports it. A hit area is added only when there are
                // none, and it stays in Content, so later Finds get it by name.
                target = numbered.Count == 0 ? Scenes.AddHitArea(stage, name)
                    : numbered.Where(t => t.gameObject.activeSelf).Select(t => t.gameObject).FirstOrDefault();
            }
            if (target == null)
            {
                error = "no active object " + name;
                return null;
            }
            // A found object that is off screen is refused as well, since a touch there could not
            // reach it.
            if (!OnScreen(target.transform))
            {
                error = name + " is off screen";
                return null;
            }
            return target;
        }

        // ---- what the player sees ----

        public void Print()
        {
            // Skip(logSeen) prints only the log lines added since the last Print.
            foreach (string line in Debug.Lines.Skip(logSeen))
            {
                output.WriteLine("  log: " + line);
            }
            logSeen = Debug.Lines.Count;
            // Sounds played at volume 0 are not printed, but soundSeen still moves past them.
            foreach ((string clip, float volume) in AudioSource.Played.Skip(soundSeen).Where(p => p.volume > 0f))
            {
                output.WriteLine("  sound: " + clip);
            }
            soundSeen = AudioSource.Played.Count;

            string scene = SceneManager.GetActiveScene().name;
            // In the Stage scene the line adds the stage number, the stage name, the time scale
            // and the touch state. Touch reads "off" while UtilTouch is disabled, "blocked" while
            // it is enabled with a dialog view, and "on" otherwise. Invariant culture keeps the
            // scale's decimal point the same in any locale.
            output.WriteLine("scene " + scene + (scene != "Stage" ? "" : " " + _Global._Common.StageNum + " " + _Global._Common.StageName
                + string.Format(CultureInfo.InvariantCulture, " · time x{0} · touch {1}", Time.timeScale,
                    !UtilTouch.isEnabled ? "off" : UtilTouch.isDialogView ? "blocked" : "on")));
            GameObject items = GameObject.Find("ItemsCanvas/Items");
            if (items != null)
            {
                // Items print left to right as slot suffix and ItemVal: HaveItem3 holding value 7
                // prints "3:7".
                output.WriteLine("items: " + string.Join(", ", Items()
                    .Select(t => t.name.Replace("HaveItem", "") + ":" + t.GetComponent<HaveItem>().ItemVal)));
            }
            // Inactive animators are included. One is printed when its text differs from the last
            // Print, or on first sight when its text is not empty.
            foreach (Animator animator in Roots().SelectMany(r => r.GetComponentsInChildren<Animator>(true)))
            {
                string now = animator.ToString();
                if (animators.TryGetValue(animator, out string before) ? before != now : now.Length > 0)
                {
                    output.WriteLine("animator " + animator.name + ": " + now);
                }
                animators[animator] = now;
            }
            List<string> open = Open().ToList();
            if (open.Count > 0)
            {
                output.WriteLine("open: " + string.Join(", ", open));
            }
            GameObject content = GameObject.Find("GameContent/" + _Global._Common.StageName + "/Content");
            if (content != null)
            {
                GameObject view = GameObject.Find("GameContent/ViewItem");
                // When the item view is active, its layer 9 parts are listed in place of the
                // stage's layer 8 objects.
                int layer = view != null ? 9 : 8;
                // Only direct children of Content and SlideButton count. Each is expected to carry
                // a BoxCollider2D, as every object Scenes.Hit makes does.
                output.WriteLine("tappable: " + string.Join(", ", Children(content).Concat(Children(GameObject.Find("GameContent/SlideButton")))
                    .Where(t => t.gameObject.activeInHierarchy && t.gameObject.layer == layer && t.GetComponent<BoxCollider2D>().enabled && OnScreen(t))
                    .Select(t => t.name)));
            }
            // Lists every active Selectable that Blocked passes, by its full path, which is the
            // form click PATH takes.
            output.WriteLine("buttons: " + string.Join(", ", Roots().SelectMany(r => r.GetComponentsInChildren<Selectable>())
                .Where(s => Blocked(s.gameObject) == null).Select(s => Path(s.transform))));
        }

        /// <summary>The inventory bar's items, left to right.</summary>
        public static IEnumerable<Transform> Items()
        {
            // Direct children of the bar, ordered by local x so slots print in screen order.
            return Children(GameObject.Find("ItemsCanvas/Items")).OrderBy(t => t.localPosition.x);
        }

        private static IEnumerable<Transform> Children(GameObject g)
        {
            // A null object gives no children, so callers need no null check when a path is not
            // found.
            return g == null ? Enumerable.Empty<Transform>() : Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i));
        }

        private static bool OnScreen(Transform t)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(t.position);
            // Only x and y are tested, with inclusive bounds, so a point exactly on a screen edge
            // counts as on screen.
            return s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
        }

        private static string Path(Transform t)
        {
            // Builds the path root first by recursion: the Stage3 button under StageNumberButton
            // gives "StageNumberButton/Stage3".
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        /// <summary>The dialogs and screens now showing.</summary>
        private static IEnumerable<string> Open()
        {
            // Each check is independent, so several entries can be listed at once, always in this
            // order.
            if (Shown("ItemDialogCanvas"))
            {
                yield return "item dialog";
            }
            GameObject view = GameObject.Find("GameContent/ViewItem");
            if (view != null)
            {
                Sprite sprite = view.transform.Find("ItemImage").GetComponent<SpriteRenderer>().sprite;
                yield return "item view" + (sprite == null ? "" : " (" + sprite.name + ")");
            }
            if (Shown("SystemDialogCanvas"))
            {
                Sprite message = GameObject.Find("SystemDialogCanvas/BackgroundImage/MessageImage").GetComponent<Image>().sprite;
                // The system dialog is named by its message image's texture, or left bare when
                // there is none.
                yield return "dialog " + (message == null || message.texture == null ? "" : message.texture.name);
            }
            if (GameObject.Find("HintCanvas/Background") != null)
            {
                yield return "hints";
            }
            GameObject mainContent = GameObject.Find("HintCanvas/MainContentBackgroundImage");
            // The hint picture and the loading cover are judged by CanvasGroup alpha alone, since
            // neither has a Background child.
            if (mainContent != null && mainContent.GetComponent<CanvasGroup>().alpha > 0f)
            {
                yield return "hint picture";
            }
            if (GameObject.Find("TutorialCanvas/Background") != null)
            {
                yield return "tutorial";
            }
            if (Shown("SuccessCanvas"))
            {
                yield return "cleared";
            }
            if (Shown("FailedCanvas"))
            {
                yield return "failed";
            }
            GameObject loading = GameObject.Find("LoadingCanvas");
            if (loading != null && loading.GetComponent<CanvasGroup>().alpha > 0f)
            {
                yield return "loading cover";
            }
        }

        public static bool Shown(string canvas)
        {
            GameObject panel = GameObject.Find(canvas + "/BackgroundImage");
            // A dialog counts as shown only when its Background child is active and its
            // BackgroundImage panel has alpha above 0. Scenes.Panel builds both of these hidden.
            return GameObject.Find(canvas + "/Background") != null && panel != null && panel.GetComponent<CanvasGroup>().alpha > 0f;
        }
    }
}
