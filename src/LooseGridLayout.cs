using DG.Tweening;
using UnityEngine;

/// <summary>
/// Places the children in rows of `columns` cells by sibling index, so reordering siblings moves
/// the cells. Setting dirty lays them out again on the next frame.
/// </summary>
public class LooseGridLayout : MonoBehaviour
{
    public int columns = 4;
    public Vector2 cellSize = new Vector2(200f, 200f);
    public Vector2 spacing = Vector2.zero;
    public float animationTime = 0.3f;
    public bool dirty;

    void Update()
    {
        if (dirty)
        {
            UpdateChildren(false);
        }
    }

    public void UpdateChildren(bool animate)
    {
        dirty = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            Vector3 position = new Vector3((i % columns) * (cellSize.x + spacing.x), -(i / columns) * (cellSize.y + spacing.y), child.localPosition.z);
            if (animate)
            {
                child.DOLocalMove(position, animationTime).SetEase(Ease.OutQuad);
            }
            else
            {
                child.localPosition = position;
            }
        }
    }
}
