// The host plays Unity's part: these helpers build in code the objects a Unity scene or prefab
// would hold (names, components, inspector values).
using System;
using GallaDexHeliproject;
using UnityEngine;
using UnityEngine.UI;

namespace SailingRaceHost
{
    /// <summary>
    /// Builds in code the objects a scene or prefab would hold. Every overload goes through Go, so
    /// parenting always behaves the same way.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// SetParent with false keeps the new object's local position, rotation and scale rather
        /// than its world ones, so children sit relative to their parent.
        /// </summary>
        public static GameObject Go(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static GameObject Go(string name, GameObject parent, params Type[] components)
        {
            return Go(name, parent == null ? null : parent.transform, components);
        }

        public static GameObject Panel(string name, GameObject parent, bool active = true)
        {
            GameObject go = Go(name, parent, typeof(RectTransform));
            // An inactive panel still gets its children built; they stay hidden until the panel is
            // activated.
            go.SetActive(active);
            return go;
        }

        public static Text Label(string name, GameObject parent, string text = "")
        {
            Text label = Go(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Picture(string name, GameObject parent)
        {
            return Go(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        }

        public static RawImage Raw(string name, GameObject parent)
        {
            return Go(name, parent, typeof(RectTransform), typeof(RawImage)).GetComponent<RawImage>();
        }

        public static InputField Field(string name, GameObject parent)
        {
            return Go(name, parent, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
        }

        /// <summary>A button whose message goes to target's method (null target: up the parents).</summary>
        public static GameObject Button(string name, GameObject parent, GameObject target, string method,
            BBUIButtonMessageForUUI.Trigger trigger = BBUIButtonMessageForUUI.Trigger.OnClick)
        {
            GameObject go = Go(name, parent, typeof(RectTransform), typeof(Image), typeof(Button));
            Message(go, target, method, trigger);
            return go;
        }

        public static void Message(GameObject button, GameObject target, string method, BBUIButtonMessageForUUI.Trigger trigger)
        {
            // The component is added, not looked up, so one button can carry several messages;
            // HoldButton relies on this.
            BBUIButtonMessageForUUI message = button.AddComponent<BBUIButtonMessageForUUI>();
            message.target = target;
            message.functionName = method;
            message.trigger = trigger;
        }

        /// <summary>Press on one method, release on another (steering and arrow buttons).</summary>
        public static GameObject HoldButton(string name, GameObject parent, GameObject target, string onPress, string onRelease)
        {
            GameObject go = Button(name, parent, target, onPress, BBUIButtonMessageForUUI.Trigger.OnPress);
            Message(go, target, onRelease, BBUIButtonMessageForUUI.Trigger.OnRelease);
            return go;
        }

        public static Texture2D Blank(string name)
        {
            Texture2D texture = new Texture2D(4, 4);
            texture.name = name;
            return texture;
        }

        public static Sprite BlankSprite(string name)
        {
            Texture2D texture = Blank(name);
            // The sprite spans the whole 4x4 texture with its pivot at the centre.
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        public static Camera MainCamera(Vector3 position)
        {
            // The cast picks the Transform overload; a bare null would fit both Go overloads and
            // not compile.
            GameObject go = Go("Main Camera", (Transform)null, typeof(Camera));
            // Camera.main finds cameras by this tag, so without it Camera.main gives null.
            go.tag = "MainCamera";
            go.transform.position = position;
            return go.GetComponent<Camera>();
        }
    }
}
