/*
 * Lays out children like a grid layout group, but places a partial last row or column on its own.
 * Those cells are aligned by the child alignment as if they were the whole grid, while full rows
 * and columns align with the full grid. The horizontal pass sizes the children and pins their
 * anchors. The vertical pass computes the cell counts and places every child on both axes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class JustifiedGridLayoutGroup : GridLayoutGroup
    {
        protected JustifiedGridLayoutGroup()
        {
        }

        public override void SetLayoutHorizontal()
        {
            SetCellsAlongAxis(0);
        }

        public override void SetLayoutVertical()
        {
            SetCellsAlongAxis(1);
        }

        private void SetCellsAlongAxis(int axis)
        {
            // Normally a Layout Controller should only set horizontal values when invoked for the horizontal axis
            // and only vertical values when invoked for the vertical axis.
            // However, in this case we set both the horizontal and vertical position when invoked for the vertical axis.
            // Since we only set the horizontal position and not the size, it shouldn't affect children's layout,
            // and thus shouldn't break the rule that all horizontal layout must be calculated before all vertical layout.
            if (axis == 0)
            {
                // Only set the sizes when invoked for horizontal axis, not the positions.
                for (int i = 0; i < rectChildren.Count; i++)
                {
                    RectTransform rect = rectChildren[i];

                    // Marks anchors, anchored position and size as driven by this layout, so they
                    // cannot be edited by hand while it controls them.
                    m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors | DrivenTransformProperties.AnchoredPosition | DrivenTransformProperties.SizeDelta);

                    // Vector2.up is (0, 1), which anchors each cell at the parent's top-left
                    // corner.
                    rect.anchorMin = Vector2.up;
                    rect.anchorMax = Vector2.up;
                    rect.sizeDelta = cellSize;
                }
                return;
            }

            float width = rectTransform.rect.size.x;
            float height = rectTransform.rect.size.y;

            int cellCountX = 1;
            int cellCountY = 1;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                cellCountX = m_ConstraintCount;
                // The small subtraction keeps float error from pushing an exact quotient past the
                // integer; e.g. 6 children in 3 columns gives 2 rows.
                cellCountY = Mathf.CeilToInt(rectChildren.Count / (float)(cellCountX)-0.001f);
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                cellCountY = m_ConstraintCount;
                cellCountX = Mathf.CeilToInt(rectChildren.Count / (float)(cellCountY)-0.001f);
            }
            else
            {
                if (cellSize.x + spacing.x <= 0)
                {
                    cellCountX = int.MaxValue;
                }
                else
                {
                    // Counts how many cells fit across and keeps at least one column. E.g. width
                    // 500, padding 20, cells 100 and spacing 10 give floor(490.001 / 110) = 4,
                    // since four cells and three gaps take 430.
                    cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                }

                if (cellSize.y + spacing.y <= 0)
                {
                    cellCountY = int.MaxValue;
                }
                else
                {
                    cellCountY = Mathf.Max(1, Mathf.FloorToInt((height - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
                }
            }

            // Start corners run upper left, upper right, lower left, lower right, so the remainder
            // marks a right corner and the quotient a lower one.
            int cornerX = (int)startCorner % 2;
            int cornerY = (int)startCorner / 2;

            int cellsPerMainAxis, actualCellCountX, actualCellCountY;
            Vector2 requiredSpace;
            Vector2 startOffset;
            if (startAxis == Axis.Horizontal)
            {
                cellsPerMainAxis = cellCountX;
                actualCellCountX = Mathf.Clamp(cellCountX, 1, rectChildren.Count);
                actualCellCountY = Mathf.Clamp(cellCountY, 1, Mathf.CeilToInt(rectChildren.Count / (float)cellsPerMainAxis));
                // The size of the orphan row: e.g. 7 children in rows of 3 leave 1 orphan, so the
                // width is one cell with no gap, and the height covers all rows. When the count
                // divides evenly there are no orphans, and this offset is never used.
                requiredSpace = new Vector2(
                        rectChildren.Count % cellsPerMainAxis * cellSize.x + (rectChildren.Count % cellsPerMainAxis - 1) * spacing.x,
                        actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacing.y
                        );
                startOffset = new Vector2(
                        GetStartOffset(0, requiredSpace.x),
                        GetStartOffset(1, requiredSpace.y)
                        );
            }
            else
            {
                cellsPerMainAxis = cellCountY;
                actualCellCountY = Mathf.Clamp(cellCountY, 1, rectChildren.Count);
                actualCellCountX = Mathf.Clamp(cellCountX, 1, Mathf.CeilToInt(rectChildren.Count / (float)cellsPerMainAxis));
                requiredSpace = new Vector2(
                        actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacing.x,
                        rectChildren.Count % cellsPerMainAxis * cellSize.y + (rectChildren.Count % cellsPerMainAxis - 1) * spacing.y);
                startOffset = new Vector2(
                        GetStartOffset(0, requiredSpace.x),
                        GetStartOffset(1, requiredSpace.y)
                    );
            }

            // The size of the whole clamped grid, used for every child outside the orphan row or
            // column.
            Vector2 fullGridSpace = new Vector2(
                        (actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacing.x),
                        (actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacing.y)
                        );

            Vector2 fullGridStartOffset = new Vector2(
                        GetStartOffset(0, fullGridSpace.x),
                        GetStartOffset(1, fullGridSpace.y)
                    );

            for (int i = 0; i < rectChildren.Count; i++)
            {
                int positionX;
                int positionY;
                if (startAxis == Axis.Horizontal)
                {
                    positionX = i % cellsPerMainAxis;
                    positionY = i / cellsPerMainAxis;
                }
                else
                {
                    positionX = i / cellsPerMainAxis;
                    positionY = i % cellsPerMainAxis;
                }

                if (cornerX == 1)
                {
                    // Flips the index for a right or lower start corner, so counting begins from
                    // that side.
                    positionX = actualCellCountX - 1 - positionX;
                }
                if (cornerY == 1)
                {
                    positionY = actualCellCountY - 1 - positionY;
                }

                int orphanCells = rectChildren.Count % cellsPerMainAxis;
                bool isLastRowOrColumn = (rectChildren.Count - i) <= orphanCells;
                // Orphans are handled apart only when there is more than one row or column; a
                // single short line already has the full grid trimmed to its size by the clamping
                // above.
                if (rectChildren.Count > cellsPerMainAxis && isLastRowOrColumn)
                {
                    // A right or bottom start corner mirrors the orphans within their own row or
                    // column, whose start offset fits them alone.
                    if (startAxis == Axis.Horizontal && cornerX == 1)
                    {
                        // E.g. 8 children in rows of 3 leave 2 orphans, and i = 6 and 7 get 1 and
                        // 0. That keeps them inside the orphan row's own width, where the full-row
                        // flip would give 2 and 1.
                        positionX = orphanCells - 1 - i % cellsPerMainAxis;
                    }
                    else if (startAxis == Axis.Vertical && cornerY == 1)
                    {
                        positionY = orphanCells - 1 - i % cellsPerMainAxis;
                    }
                    SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
                    SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
                }
                else
                {
                    // Each index step moves one cell plus one gap further along from the grid's
                    // aligned start.
                    SetChildAlongAxis(rectChildren[i], 0, fullGridStartOffset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
                    SetChildAlongAxis(rectChildren[i], 1, fullGridStartOffset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
                }
            }
        }
    }
}
