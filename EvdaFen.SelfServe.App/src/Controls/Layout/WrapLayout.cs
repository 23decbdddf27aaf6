using System;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Controls.Layout
{
    /// <summary>
    /// Lays its children out left to right at their own size, starting a new row when the next
    /// child would not fit in the width; used for the door number badges.
    /// </summary>
    public class WrapLayout : Layout<View>
    {
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create
        (
            nameof(ColumnSpacing), typeof(double), typeof(WrapLayout), 5d,
            propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout()
        );

        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create
        (
            nameof(RowSpacing), typeof(double), typeof(WrapLayout), 5d,
            propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout()
        );

        public double ColumnSpacing
        {
            get => (double)GetValue(ColumnSpacingProperty);
            set => SetValue(ColumnSpacingProperty, value);
        }

        public double RowSpacing
        {
            get => (double)GetValue(RowSpacingProperty);
            set => SetValue(RowSpacingProperty, value);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var size = Arrange(widthConstraint, heightConstraint, 0, 0, false);
            return new SizeRequest(size);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            Arrange(width, height, x, y, true);
        }

        /// <summary>
        /// Walks the visible children in order, measuring each and placing it on the current row
        /// or the next; returns the size the rows take. Children are placed only when layout is
        /// true.
        /// </summary>
        private Size Arrange(double width, double height, double x, double y, bool layout)
        {
            double rowX = 0;
            double rowY = 0;
            double rowHeight = 0;
            double usedWidth = 0;

            foreach (var child in Children)
            {
                if (!child.IsVisible)
                {
                    continue;
                }

                var childSize = child.Measure(width, height, MeasureFlags.IncludeMargins).Request;

                // A child that does not fit starts a new row, unless it is the first on its row.
                if (rowX > 0 && rowX + childSize.Width > width)
                {
                    rowX = 0;
                    rowY += rowHeight + RowSpacing;
                    rowHeight = 0;
                }

                if (layout)
                {
                    LayoutChildIntoBoundingRegion(child, new Rectangle(x + rowX, y + rowY, childSize.Width, childSize.Height));
                }

                usedWidth = Math.Max(usedWidth, rowX + childSize.Width);
                rowHeight = Math.Max(rowHeight, childSize.Height);
                rowX += childSize.Width + ColumnSpacing;
            }

            return new Size(usedWidth, rowY + rowHeight);
        }
    }
}
