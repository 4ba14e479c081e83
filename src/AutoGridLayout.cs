using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[AddComponentMenu("Layout/Auto Grid Layout Group", 152)]
public class AutoGridLayout : GridLayoutGroup
{
    // 排序的方向是按 行 还是 列 依次排序
    [SerializeField]
    bool m_IsColumn = false;
    

     // 每一行 或 每一列 最多有多少个,  定义在编辑器上用于调节
    public int Column;

    // 每一行 或 每一列 最多有多少个
    [SerializeField]
    private int m_Column = 1;

    // 总共多少行
    private int m_Row = 1;

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();

        // 列数 或 行数
        float column = -1, row = -1;
        // Column overwrites m_Column on every layout pass.
        m_Column = Column;

        if (m_IsColumn)
        {
            // 如果 最多 m_Colunm 列
            column = m_Column;
            // m_Column 默认值 1
            if (column <= 0)
                column = 1;

            // 计算出行数
            row = Mathf.CeilToInt(this.transform.childCount / column);
        }
        else
        {
            // 如果 最多 m_Row行
            row = m_Column;
            if (row <= 0)
                row = 1;

            // Here Column is the row count. Float division makes 25 cells with Column 5 give 5
            // columns.
            column = Mathf.CeilToInt(this.transform.childCount / row);
            // With no children yet, one column keeps the cell size finite.
            if (column <= 0)
                column = 1;
        }

        // GridLayoutGroup 中边间的间距
        float columnSpace = rectTransform.rect.width - (column - 1) * spacing.x - (padding.right + padding.left);

        // Cells are square: width 500, spacing 4, no padding and 5 columns give (500 - 16) / 5 =
        // 96.8.
        Vector2 cellSize = new Vector2(columnSpace / column, columnSpace / column);
        this.cellSize = cellSize;
    }
}
