// Stand-in for Unity's UI module (UnityEngine.UI) and its events (UnityEngine.Events): images,
// texts, the toggle and the grid layout. Nothing is drawn; the host prints the texts.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Toggle : Behaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 spacing;
        public Vector2 cellSize;

        /// <summary>Places the active children row by row in cells across this object's width.</summary>
        internal void Layout()
        {
            Rect rect = ((RectTransform)transform).rect;
            int columns = Math.Max(1, (int)((rect.width + spacing.x) / (cellSize.x + spacing.x)));
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                child.position = new Vector3(
                    transform.position.x - rect.width / 2 + i % columns * (cellSize.x + spacing.x) + cellSize.x / 2,
                    transform.position.y + rect.height / 2 - i / columns * (cellSize.y + spacing.y) - cellSize.y / 2);
                i++;
            }
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        Action<T> listeners;

        public void AddListener(Action<T> call) => listeners += call;
        internal void Invoke(T arg) => listeners?.Invoke(arg);
    }
}
