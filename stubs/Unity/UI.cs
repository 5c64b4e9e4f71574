// Заглушка пакетов Unity UI и TextMeshPro: компоненты только хранят текст, цвет и спрайт, ничего не рисуя.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
