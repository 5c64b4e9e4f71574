// Заглушка Unity: ввод, время, курсор, консоль и атрибуты инспектора.
// Ввод одного кадра задаёт хост (пример, тесты); EngineLoop.Frame очищает его в конце кадра.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { C, LeftBracket, RightBracket, LeftArrow, RightArrow }

    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool mouseButtonDown, mouseButtonUp;
        public static Vector3 mousePosition;
        public static float mouseX, mouseY;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 is ever reported, unlike Unity, which also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseButtonUp;
        /// <summary>
        /// An unknown axis name gives 0 here, unlike Unity, which throws an ArgumentException for
        /// an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0f;

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseButtonDown = mouseButtonUp = false;
            mouseX = mouseY = 0f;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + message);
    }

    public class SerializeField : System.Attribute { }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : System.Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class TextAreaAttribute : System.Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}
