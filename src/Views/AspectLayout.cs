/*
 * Sizes itself to a width-to-height ratio given by SelfAspect. A child without the attached Aspect
 * value fills the whole area; a child with one gets the largest centered box of that ratio.
 * OnMeasure and LayoutChildren share UseWidthAsBasis to decide which side limits the fitted box.
 * Changing SelfAspect invalidates the measure, while changing a child's Aspect does nothing on its
 * own.
 */
using Xamarin.Forms;

namespace WelriTro.X.Common.Views
{
    public class AspectLayout : Layout<View>
    {
        public static readonly BindableProperty SelfAspectProperty = BindableProperty.Create(nameof(SelfAspect), typeof(double), typeof(AspectLayout), double.NaN, BindingMode.TwoWay, null, SelfAspectPropertyChanged);
        public double SelfAspect
        {
            get { return (double)GetValue(SelfAspectProperty); }
            set { SetValue(SelfAspectProperty, value); }
        }

        public static readonly BindableProperty AspectProperty = BindableProperty.CreateAttached("Aspect", typeof(double), typeof(AspectLayout), double.NaN, BindingMode.TwoWay, null, AspectPropertyChanged);
        public static double GetAspect(BindableObject obj)
        {
            return (double)obj.GetValue(AspectProperty);
        }
        public static void SetAspect(BindableObject obj, double value)
        {
            obj.SetValue(AspectProperty, value);
        }

        /// <summary>
        /// Returns true only for finite positive numbers, or for zero when acceptZero is set. NaN
        /// is the unset default of both properties, and infinity is how an unconstrained side
        /// arrives.
        /// </summary>
        static bool IsValidMeasure(double value, bool acceptZero = false)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && (value > 0 || (value == 0 && acceptZero));
        }

        static bool AspectValidateValue(BindableObject bindable, object value)
        {
            return IsValidMeasure((double)value);
        }

        static void AspectPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        static void SelfAspectPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var aspectLayout = (AspectLayout)bindable;
            aspectLayout.InvalidateMeasure();
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            bool useWidthBasis = IsValidMeasure(widthConstraint);
            bool useHeightBasis = IsValidMeasure(heightConstraint);
            double selfAspect = SelfAspect;
            // With no usable ratio, or with neither side constrained, the base layout measures as
            // usual.
            if (!IsValidMeasure(selfAspect) || (!useWidthBasis && !useHeightBasis))
            {
                return base.OnMeasure(widthConstraint, heightConstraint);
            }

            // When both sides are bounded, the side that limits the box is chosen. When only one
            // is bounded, that side is the basis.
            if (useWidthBasis && useHeightBasis)
            {
                useWidthBasis = UseWidthAsBasis(selfAspect, widthConstraint, heightConstraint);
            }

            if (useWidthBasis)
            {
                // For example, 400 by 300 with SelfAspect 16/9: the ratio 1.33 is below 1.78, so
                // width is the basis and height becomes 225.
                heightConstraint = widthConstraint / selfAspect;
            }
            else
            {
                widthConstraint = heightConstraint * selfAspect;
            }

            foreach (var child in Children)
            {
                // Children are measured against the derived box, but their own requests do not
                // change the size returned.
                child.Measure(widthConstraint, heightConstraint);
            }

            return new SizeRequest(new Size(widthConstraint, heightConstraint));
        }

        /// <summary>
        /// Every branch returns the same result as ratio &lt; requestedAspect. When the space is
        /// relatively narrower than the target ratio, width is the limiting side.
        /// </summary>
        bool UseWidthAsBasis(double requestedAspect, double width, double height)
        {
            var ratio = width / height;
            if (ratio <= 1 && requestedAspect <= 1)
            {
                return ratio < requestedAspect;
            }

            if (ratio > 1 && requestedAspect > 1)
            {
                return ratio < requestedAspect;
            }

            if (ratio <= 1 && requestedAspect > 1)
            {
                return true;
            }

            return false;
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var child in Children)
            {
                var childWidth = width;
                var childHeight = height;
                var childAspect = (double)child.GetValue(AspectLayout.AspectProperty);
                // Children without an Aspect fill the whole area.
                if (double.IsNaN(childAspect))
                {
                    Xamarin.Forms.Layout.LayoutChildIntoBoundingRegion(child, new Rectangle(x, y, width, height));
                }
                else
                {
                    // For example, a 400 by 300 area with child Aspect 2 uses width as the basis,
                    // giving height 200 and an offset of 50 down to center the child. With only a
                    // positive width, that width is the basis; otherwise the width is taken from
                    // the height.
                    if (width > 0 && height > 0)
                    {
                        if (UseWidthAsBasis(childAspect, width, height))
                        {
                            childHeight = width / childAspect;
                        }
                        else
                        {
                            childWidth = height * childAspect;
                        }
                    }
                    else if (width > 0)
                    {
                        childHeight = width / childAspect;
                    }
                    else
                    {
                        childWidth = height * childAspect;
                    }

                    var offsetX = (width - childWidth) / 2;
                    var offsetY = (height - childHeight) / 2;
                    Xamarin.Forms.Layout.LayoutChildIntoBoundingRegion(child, new Rectangle(x + offsetX, y + offsetY, childWidth, childHeight));
                }
            }
        }
    }
}
