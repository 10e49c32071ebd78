// Stand-in for Unity's UnityEngine.RectTransform (engine is not rebuilt).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public enum Edge
        {
            Left,
            Right,
            Top,
            Bottom
        }

        Vector2 anchoredPositionValue;
        float localZ;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return anchoredPositionValue; }
            set { anchoredPositionValue = value; }
        }

        Rect ParentRect
        {
            get
            {
                RectTransform p = parentValue as RectTransform;
                return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        // The point in the parent's space that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            Rect p = ParentRect;
            return new Vector2(
                p.x + p.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x),
                p.y + p.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = AnchorReference() + anchoredPositionValue;
            return new Vector3(p.x, p.y, localZ);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            anchoredPositionValue = new Vector2(value.x, value.y) - AnchorReference();
            localZ = value.z;
        }

        public Rect rect
        {
            get
            {
                Rect p = ParentRect;
                float w = p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                float h = p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect p = ParentRect;
            int i = (int)axis;
            float parentSize = i == 0 ? p.width : p.height;
            Vector2 s = sizeDelta;
            s[i] = size - parentSize * (anchorMax[i] - anchorMin[i]);
            sizeDelta = s;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool fromEnd = edge == Edge.Top || edge == Edge.Right;
            float anchor = fromEnd ? 1f : 0f;
            Vector2 min = anchorMin;
            Vector2 max = anchorMax;
            min[i] = anchor;
            max[i] = anchor;
            anchorMin = min;
            anchorMax = max;
            Vector2 s = sizeDelta;
            s[i] = size;
            sizeDelta = s;
            Vector2 pos = anchoredPositionValue;
            pos[i] = fromEnd ? -inset - size * (1f - pivot[i]) : inset + size * pivot[i];
            anchoredPositionValue = pos;
        }

    }
}
