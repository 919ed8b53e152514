/*
 * Sizes grid cells at Start so col × row cells fill the parent; a width of 600 with 3 columns and
 * spacing 10 gives 190-wide cells.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicGrid : MonoBehaviour
{

    public int col, row;

    void Start()
    {
        RectTransform rectParent = transform.parent.GetComponent<RectTransform>();
        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();

        grid.cellSize = new Vector2(rectParent.rect.width / col - grid.spacing.x, rectParent.rect.height / row - grid.spacing.y);
    }
}
