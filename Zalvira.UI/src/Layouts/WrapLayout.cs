/*
 * Xamarin.Forms layout that places visible children in a fixed number of equal-width columns,
 * filling row by row. Both measuring and arranging call MeasureRows, which drops hidden children,
 * clamps the column count, derives the cell width and returns one height per row. OnMeasure sums
 * those rows, and LayoutChildren walks the same indexes to place each child. Changing Spacing,
 * UniformColumns or IsSquare invalidates the layout, so both run again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Zalvira.UI.Layouts
{
    /// <summary>
    /// Lays the visible children out left to right in UniformColumns equal columns, wrapping to a
    /// new row. A row is as tall as its tallest child, or as tall as the column is wide when
    /// IsSquare is set.
    /// </summary>
    public class WrapLayout : Layout<View>
    {
        /// <summary>
        /// Spacing defaults to 0, UniformColumns to 1 and IsSquare to false. All three share the
        /// invalidation callback.
        /// </summary>
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(
            nameof(Spacing), typeof(double), typeof(WrapLayout), 0d, propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty UniformColumnsProperty = BindableProperty.Create(
            nameof(UniformColumns), typeof(int), typeof(WrapLayout), 1, propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty IsSquareProperty = BindableProperty.Create(
            nameof(IsSquare), typeof(bool), typeof(WrapLayout), false, propertyChanged: OnLayoutPropertyChanged);

        /// <summary>
        /// Space between columns and between rows.
        /// </summary>
        public double Spacing
        {
            get => (double)GetValue(SpacingProperty);
            set => SetValue(SpacingProperty, value);
        }

        /// <summary>
        /// Number of columns; values below 1 count as 1.
        /// </summary>
        public int UniformColumns
        {
            get => (int)GetValue(UniformColumnsProperty);
            set => SetValue(UniformColumnsProperty, value);
        }

        public bool IsSquare
        {
            get => (bool)GetValue(IsSquareProperty);
            set => SetValue(IsSquareProperty, value);
        }

        private static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((WrapLayout)bindable).InvalidateLayout();
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var rowHeights = MeasureRows(widthConstraint, out var children, out var columns, out var cellWidth);
            // Under an unbounded width, the layout reports its natural width: for example, 3
            // columns of 100 with spacing 10 give 300 + 20 = 320. Otherwise it claims the whole
            // constraint.
            var width = double.IsInfinity(widthConstraint) ? columns * cellWidth + (columns - 1) * Spacing : widthConstraint;

            // With no visible children the width is 0. The height is the row heights plus one
            // spacing between each pair of rows: rows 50 and 70 with spacing 10 give 130, and zero
            // rows give 0.
            return new SizeRequest(new Size(children.Count == 0 ? 0 : width,
                rowHeights.Sum() + Math.Max(0, rowHeights.Count - 1) * Spacing));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var rowHeights = MeasureRows(width, out var children, out var columns, out var cellWidth);
            var rowY = y;

            for (var i = 0; i < children.Count; i++)
            {
                // Child 7 in 3 columns lands in row 2, column 1. The same index arithmetic is used
                // in MeasureRows, so rowHeights[row] always exists.
                int row = i / columns, column = i % columns;

                // rowY advances only at the first child of each row after the first, by the
                // previous row's height plus spacing.
                if (column == 0 && row > 0)
                    rowY += rowHeights[row - 1] + Spacing;

                LayoutChildIntoBoundingRegion(children[i],
                    new Rectangle(x + column * (cellWidth + Spacing), rowY, cellWidth, rowHeights[row]));
            }
        }

        private List<double> MeasureRows(double width, out List<View> children, out int columns, out double cellWidth)
        {
            children = Children.Where(c => c.IsVisible).ToList();
            // Values below 1 become 1, which also keeps the division and modulo below from failing
            // on zero.
            columns = Math.Max(1, UniformColumns);
            // For example, width 320, spacing 10 and 3 columns give (320 - 20) / 3 = 100. An
            // infinite width makes cellWidth infinite, which is handled next.
            cellWidth = (width - (columns - 1) * Spacing) / columns;

            // With no width to share, as inside a horizontal stack, the widest child sets the column.
            if (double.IsInfinity(cellWidth))
                cellWidth = children.Select(c => c.Measure(double.PositiveInfinity, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Width)
                                    .DefaultIfEmpty(0).Max();

            var rowHeights = new List<double>();

            for (var i = 0; i < children.Count; i++)
            {
                // With IsSquare, the child is not measured for height and the row height equals
                // the cell width.
                var childHeight = IsSquare ? cellWidth
                    : children[i].Measure(cellWidth, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Height;

                // The first child of each row opens a new entry, and later children in that row
                // raise it to the tallest.
                if (i % columns == 0)
                    rowHeights.Add(childHeight);
                else
                    rowHeights[rowHeights.Count - 1] = Math.Max(rowHeights[rowHeights.Count - 1], childHeight);
            }

            return rowHeights;
        }
    }
}
