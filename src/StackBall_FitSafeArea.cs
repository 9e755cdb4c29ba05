/*
 * At Start, shrinks this RectTransform by the SDK's safe-area insets: right and top pull in its
 * top-right corner, left and bottom its bottom-left corner.
 */
using UnityEngine;

public class StackBall_FitSafeArea : MonoBehaviour
{
    private RectTransform _selfRect;
    void Start()
    {
        this._selfRect = GetComponent<RectTransform>();
        lygame.Rect rect = lygame.GaltaBex.getSafeInsets();
        this._selfRect.offsetMax -= new Vector2(rect.right, rect.top);
        this._selfRect.offsetMin += new Vector2(rect.left, rect.bottom);
    }
    private struct SafeArea
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
