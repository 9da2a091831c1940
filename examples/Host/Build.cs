/*
 * Creates named scene objects, UI parts, assets and panels from code, each usually given a name
 * and a parent transform. Obj is the base the others build on: Rect, Add, Text and Button all go
 * through it, so naming and parenting happen in one place. Panel and Elements work as a pair:
 * Panel makes the PanelReferences with its scheme, start flag and fade times, and Elements then
 * gives it an element list with the panel's own transform placed first.
 */
using System;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The plainest scene objects, made in code where Unity would read them from scene files.
    /// </summary>
    internal static class Build
    {
        public static GameObject Obj(string p_name, Transform p_parent = null, params Type[] p_components)
        {
            var gameObject = new GameObject(p_name, p_components);
            // A null parent leaves the object at the scene root, which is how Context in Scenes
            // makes its separate roots.
            if (p_parent != null)
                gameObject.transform.SetParent(p_parent);
            return gameObject;
        }

        public static RectTransform Rect(string p_name, Transform p_parent, float p_width = 100, float p_height = 100)
        {
            var rect = (RectTransform) Obj(p_name, p_parent).transform;
            rect.sizeDelta = new Vector2(p_width, p_height);
            return rect;
        }

        public static T Add<T>(string p_name, Transform p_parent) where T : Component => Obj(p_name, p_parent).AddComponent<T>();

        public static TextMeshProUGUI Text(string p_name, Transform p_parent, string p_text = "", int p_capacity = 0)
        {
            var text = Add<TextMeshProUGUI>(p_name, p_parent);
            text.text = p_text;
            return text.Set("_capacity", p_capacity);
        }

        /// <summary>
        /// A button with a text label, as the menus colour their buttons' labels.
        /// </summary>
        public static Button Button(string p_name, Transform p_parent, string p_label = null)
        {
            var button = Add<Button>(p_name, p_parent);
            // Without a label the name supplies one: "Start_Button" loses "_Button" and becomes
            // "Start", and "Main_Menu_Button" becomes "Main_Menu" and then "Main Menu".
            Text("Label", button.transform, p_label ?? p_name.Replace("_Button", "").Replace('_', ' '));
            return button;
        }

        public static T Asset<T>(string p_name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = p_name;
            return asset;
        }

        public static Sprite Sprite(string p_name) => new Sprite { name = p_name };

        /// <summary>
        /// A panel: its references with the scheme, and element 0 its own root.
        /// </summary>
        public static PanelReferences Panel(string p_name, Transform p_parent, PanelControllerSchemeSO p_scheme, bool p_showOnStart = false, float p_fadeTime = 0.25f)
        {
            var panel = Add<PanelReferences>(p_name, p_parent);
            panel.gameObject.AddComponent<CanvasGroup>();
            // Fade-in and fade-out both take p_fadeTime, 0.25 seconds unless given.
            return panel.Set("_scheme", p_scheme).Set("_showOnStart", p_showOnStart)
                        .Set("_additionalPanelData", new AdditionalPanelData { FadeInTime = p_fadeTime, FadeOutTime = p_fadeTime });
        }

        public static void Elements(PanelReferences p_panel, params ElementReference[] p_elements)
        {
            // The array is one longer than the given elements, so Elements(panel, a, b) stores
            // [panel root, a, b]; with none given it holds only the panel root.
            var elements = new ElementReference[p_elements.Length + 1];
            elements[0] = new ElementReference(p_panel.PanelTransform);
            p_elements.CopyTo(elements, 1);
            // The whole list is replaced on each call, so a panel keeps only its last Elements
            // call.
            p_panel.Set("_panelElements", elements);
        }

        public static ElementReference Element(RectTransform p_transform, GameObject p_prefab = null) => new ElementReference(p_transform, p_prefab);
    }
}
