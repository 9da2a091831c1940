/*
 * Drives the registered scenes one text command at a time. The constructor registers the scenes,
 * loads scene 0 and runs 0.2 seconds of frames; after that, Execute dispatches each command by its
 * first word. Pointer, type and press commands, and a successful effect add, run one fixed frame
 * after acting, and wait runs whole frames until its seconds are used up or the application quits.
 * Objects are looked up by name among the active objects of all loaded scenes, and scene services
 * are reached through the SceneContainer on a scene's root objects. Look prints a text view of
 * what each scene shows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Identification.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Time.Logic;
using ElleLia.Core.UI.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Unity's part: starts the build's first scene, runs frames, and turns typed commands into
    /// pointer events, key actions and waits.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Every frame advances by this fixed step, so "wait 1" runs 20 frames.
        /// </summary>
        public const float FrameTime = 0.05f;

        private readonly TextWriter _output;
        private readonly Scenes _scenes;

        /// <summary>
        /// Starts the boot scene with p_dataDirectory as Application.persistentDataPath, and runs
        /// frames until the main menu has opened.
        /// </summary>
        public Game(string p_dataDirectory, TextWriter p_output = null)
        {
            // Output goes to the console unless a writer is given.
            _output = p_output ?? Console.Out;
            Engine.Reset();
            if (p_dataDirectory != null)
                Application.persistentDataPath = Path.GetFullPath(p_dataDirectory);
            _scenes = new Scenes();
            // Registration must come before the load, since scene 0 is loaded by its build index.
            _scenes.Register();
            SceneManager.LoadSceneAsync(0);
            // 0.2 seconds at 0.05 per frame gives four frames.
            Wait(0.2f);
        }

        public bool HasQuit => Application.IsQuitting;

        /// <summary>
        /// Runs one command; false when it was not understood.
        /// </summary>
        public bool Execute(string p_command)
        {
            // The split yields at most two parts, so the rest of the line stays one argument with
            // its inner spaces: "type Save_Name_Input My village" gives "type" and
            // "Save_Name_Input My village". A blank line gives no words and counts as understood.
            string[] words = p_command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            string argument = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "click":
                    // Each pointer event gets fresh PointerEventData with no EventSystem attached.
                    return Pointer<IPointerClickHandler>(argument, x => x.OnPointerClick(new PointerEventData(null)));
                case "hover":
                    return Pointer<IPointerEnterHandler>(argument, x => x.OnPointerEnter(new PointerEventData(null)));
                case "leave":
                    return Pointer<IPointerExitHandler>(argument, x => x.OnPointerExit(new PointerEventData(null)));
                case "type":
                    return Type(argument);
                case "press":
                    Press(argument);
                    return true;
                case "wait":
                    // An empty or non-numeric argument makes float.Parse throw rather than return
                    // false; the invariant culture means "0.5" always uses a dot.
                    Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                    return true;
                case "look":
                    Look();
                    return true;
                case "effect":
                    return Effect(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                case "quit":
                    Application.Quit();
                    return true;
            }
            _output.WriteLine($"unknown command '{words[0]}'");
            return false;
        }

        public void Wait(float p_seconds)
        {
            // The 0.0001 margin absorbs float drift in the running sum: twenty additions of 0.05
            // may land just under 1, and without the margin that would run a 21st frame. The
            // HasQuit check stops frames as soon as a quit is requested.
            for (float time = 0; time < p_seconds - 0.0001f && !HasQuit; time += FrameTime)
                Engine.Frame(FrameTime);
        }

        /// <summary>
        /// The active object named p_name in a loaded scene; "NAME#N" takes the Nth of that name.
        /// </summary>
        public GameObject Find(string p_name)
        {
            // "Button#2" gives the second active object named Button. A name without '#', with '#'
            // first, or with no number after it is taken whole; a failed parse leaves index 0, and
            // Skip(-1) skips nothing, so the first match is used.
            int index = 1;
            int hash = p_name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(p_name[(hash + 1)..], out index))
                p_name = p_name[..hash];
            // Matches come in scene order, then depth-first from each root, so a name repeated in
            // one scene needs "#N" to reach the later ones.
            return AllActive().Where(x => x.name == p_name).Skip(index - 1).FirstOrDefault();
        }

        /// <summary>
        /// Returns null when no root of the named scene carries a SceneContainer.
        /// </summary>
        public T Scene<T>(string p_sceneName) where T : class => Container(SceneManager.GetSceneByName(p_sceneName))?.GetElement<T>();

        /// <summary>
        /// Only root objects are checked, and the first SceneContainer found is used.
        /// </summary>
        private static SceneContainer Container(Scene p_scene) =>
            p_scene.GetRootGameObjects().Select(x => x.GetComponent<SceneContainer>()).FirstOrDefault(x => x != null);

        private static IEnumerable<GameObject> AllActive()
        {
            // The sequence is lazy, so Find stops walking the scenes at its first match.
            for (int i = 0; i < SceneManager.sceneCount; i++)
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                    foreach (Transform transform in root.GetComponentsInChildren<Transform>())
                        yield return transform.gameObject;
        }

        /// <summary>
        /// Sends a pointer event to the object, or the nearest parent that handles it, as the
        /// EventSystem does; nothing reaches a scene whose EventSystem is off.
        /// </summary>
        private bool Pointer<T>(string p_name, Action<T> p_send)
        {
            GameObject target = Find(p_name);
            if (target == null)
            {
                _output.WriteLine($"no active object named '{p_name}'");
                return false;
            }
            // Only an enabled EventSystem in the target's own scene counts, whether it sits on a
            // root or below one.
            bool hasEventSystem = target.scene.GetRootGameObjects().Any(x => x.GetComponentsInChildren<EventSystem>().Any(e => e.enabled));
            // The walk goes up from the target: the first transform with any handler of T gets the
            // event on all of its handlers, and then the walk stops. If no handler is found
            // anywhere, nothing is sent.
            for (Transform transform = target.transform; hasEventSystem && transform != null; transform = transform.parent)
            {
                T[] handlers = transform.GetComponents<T>();
                if (handlers.Length == 0)
                    continue;
                foreach (T handler in handlers)
                    p_send(handler);
                break;
            }
            if (!hasEventSystem)
                _output.WriteLine($"'{p_name}' does not take pointer events now");
            // A frame runs and true is returned whether or not the event was delivered; only a
            // missing object counts as not understood.
            Engine.Frame(FrameTime);
            return true;
        }

        private bool Type(string p_argument)
        {
            // The first word is the field name and the rest is the text, spaces included; with no
            // text the field is set empty.
            string[] words = p_argument.Split(' ', 2);
            TMP_InputField input = Find(words[0])?.GetComponent<TMP_InputField>();
            if (input == null)
            {
                _output.WriteLine($"no active input field named '{words[0]}'");
                return false;
            }
            input.Select();
            // The text is replaced whole, not appended to.
            input.text = words.Length > 1 ? words[1] : string.Empty;
            Engine.Frame(FrameTime);
            return true;
        }

        /// <summary>
        /// A key bound to the action is pressed: every loaded scene's input hears it.
        /// </summary>
        private void Press(string p_action)
        {
            // acted is combined with |=, which does not short-circuit, so every initialized
            // scene's input hears the action even after one has acted.
            bool acted = false;
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                SceneContainer container = Container(SceneManager.GetSceneAt(i));
                // Scenes with no container, or whose container has not initialized, are skipped.
                if (container != null && container.IsInitialized)
                    acted |= container.GetElement<InputSceneManager>(true).PerformAction(p_action);
            }
            if (!acted)
                _output.WriteLine($"{p_action}: no input acted");
            Engine.Frame(FrameTime);
        }

        /// <summary>
        /// Stands in for the game's simulation: "effect remove DEFINITION [GUID]" removes, and any other
        /// first word, e.g. "effect add DEFINITION [AFFECTION] [SECONDS] [GUID]", adds, overriding an
        /// effect already on that definition; on the settler by default.
        /// </summary>
        private bool Effect(string[] p_words)
        {
            var effects = Scene<EffectsSceneManager>("Gameplay");
            // The definition is matched by asset name among Scenes.Definitions, e.g. "Hunger"; an
            // unknown name leaves it null.
            EffectDefinitionSO definition = p_words.Length > 1 ? _scenes.Definitions.FirstOrDefault(x => x.name == p_words[1]) : null;
            var affection = AffectionType.NoAffection;
            float seconds = 0;
            bool isRemove = p_words.Length > 0 && p_words[0] == "remove";
            // Absent optional words count as known. Enum.IsDefined rejects a number such as "99",
            // which Enum.TryParse accepts but which names no member. Remove skips both checks.
            bool affectionKnown = isRemove || p_words.Length <= 2 || Enum.TryParse(p_words[2], out affection) && Enum.IsDefined(affection);
            bool secondsKnown = isRemove || p_words.Length <= 3 || float.TryParse(p_words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
            // A missing gameplay scene is reported first; any other failure prints the usage line.
            if (effects == null || definition == null || !affectionKnown || !secondsKnown)
            {
                _output.WriteLine(effects == null ? "no gameplay scene" : "usage: effect add DEFINITION [AFFECTION] [SECONDS] [GUID] | effect remove DEFINITION [GUID]");
                return false;
            }
            var guids = Scene<IGuidSceneManager>("Gameplay");
            // The guid's position depends on the form: the third word for remove, the fifth for
            // add, otherwise the settler. So "effect add Cold NoAffection 5" targets SettlerGuid,
            // and "effect remove Hunger x" targets "x".
            string guid = p_words.Length > 2 && isRemove ? p_words[2] : p_words.Length > 4 ? p_words[4] : Scenes.SettlerGuid;
            // An unresolved guid gets a new GameObject named after it, so the effect still has a
            // target.
            GameObject target = guids.ResolveGuid(guid) ?? new GameObject(guid);
            if (isRemove)
                return effects.RemoveEffect(definition, target);
            // Seconds of 0 or less, which includes none given, add the effect with no condition; a
            // positive value adds one TimedCondition.
            IEffectCondition[] conditions = seconds > 0
                ? new IEffectCondition[] { new TimedCondition(seconds) }
                : Array.Empty<IEffectCondition>();
            effects.AddEffect(definition, new EffectData(target, affection, conditions));
            Engine.Frame(FrameTime);
            return true;
        }

        /// <summary>
        /// Prints the time, the cursor, and per scene its active panels with the texts, buttons,
        /// inputs, images and faders shown.
        /// </summary>
        public void Look()
        {
            // The null checks let Look run before a project container exists; the time mode then
            // prints empty.
            var time = ProjectContainer.Instance?.GetElement<ITimeProjectManager>();
            _output.WriteLine($"time {time?.CurrentTimeMode} (scale {Time.timeScale}), cursor {(Cursor.visible ? "shown" : "hidden")}");
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                _output.WriteLine($"scene {scene.name}");
                // Only roots that are active themselves are walked; LookAt filters children the
                // same way.
                foreach (GameObject root in scene.GetRootGameObjects().Where(x => x.activeSelf))
                    LookAt(root.transform, 1);
            }
        }

        private void LookAt(Transform p_transform, int p_depth)
        {
            // Each depth level indents by two spaces.
            string indent = new string(' ', p_depth * 2);
            var shown = new List<string>();
            if (p_transform.GetComponent<PanelReferences>() != null)
                shown.Add("panel");
            // Empty texts are left out.
            if (p_transform.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text && text.text.Length > 0)
                shown.Add($"\"{text.text}\"");
            if (p_transform.GetComponent<Button>() is Button button)
                shown.Add(button.interactable ? "button" : "button (disabled)");
            if (p_transform.GetComponent<TMP_InputField>() is TMP_InputField input)
                shown.Add($"input \"{input.text}\"");
            // An image is printed only with a sprite or a partial fill: an image with no sprite at
            // fill 0.4 prints "image - fill 0.40".
            if (p_transform.GetComponent<Image>() is Image image && (image.sprite != null || image.fillAmount < 1))
                shown.Add($"image {image.sprite?.name ?? "-"}{(image.fillAmount < 1 ? $" fill {image.fillAmount:0.00}" : "")}");
            // A CanvasGroup is printed only below full alpha, so a faded-out panel shows "alpha
            // 0.00".
            if (p_transform.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha < 1)
                shown.Add($"alpha {group.alpha:0.00}");
            if (shown.Count > 0)
                _output.WriteLine($"{indent}{p_transform.name}: {string.Join(", ", shown)}");
            foreach (Transform child in p_transform)
            {
                if (child.gameObject.activeSelf)
                    LookAt(child, shown.Count > 0 ? p_depth + 1 : p_depth);
            }
        }
    }
}
