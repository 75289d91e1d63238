/*
 * Draws one element over the whole area of another through the adorner layer. The child is
 * registered as the adorner's only visual child, measured at the adorned element's rendered size
 * and arranged to fill the final size.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace 文字转语音.Utils
{
    /// <summary>
    /// 覆盖在整个元素之上的弹层，唯一的子元素为child。
    /// </summary>
    public class OverlayAdorner : Adorner
    {
        private readonly UIElement child;

        public OverlayAdorner(UIElement adornedElement, UIElement child) : base(adornedElement)
        {
            this.child = child;
            AddVisualChild(child);
        }

        protected override int VisualChildrenCount
        {
            // This count must agree with GetVisualChild, which returns the child for any index.
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The constraint is ignored; the child is measured at the adorned element's current
            // size, so the overlay follows that element on each layout pass.
            child.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
