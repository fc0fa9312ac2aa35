/*
 * Pinch-zooms the attached element with two fingers. It listens to the application-wide touch
 * frame event and, when enabled, handles every touch point in the frame. A Down counts only if the
 * touched element is this element or lies inside it in the visual tree. On that Down it saves the
 * frame's touch points and adds a scale transform to the element. On each Move with exactly two
 * points, both then and now, it sets the scale to the ratio of the current finger distance to the
 * initial one. The scale is centred on the midpoint of the two fingers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interactivity;
using System.ComponentModel;

using System.Windows;
using System.Windows.Media;

namespace MultiTouch.Controls.Silverlight.Behaviors
{
    public class TouchZoom : Behavior<FrameworkElement>
    {
        #region Dependency Properties
        /// <summary>
        /// The field is registered under the name "TouchZoomEnabled" and is read and written only
        /// by the TouchZoomEnabled property. It defaults to false.
        /// </summary>
        public static readonly DependencyProperty TouchDragEnabledProperty =
                DependencyProperty.Register(
                    "TouchZoomEnabled", typeof(bool), typeof(TouchZoom),
                    new PropertyMetadata(false));

        [Category("Target Properties")]
        public bool TouchZoomEnabled
        {
            get { return (bool)GetValue(TouchDragEnabledProperty); }
            set { SetValue(TouchDragEnabledProperty, value); }
        }
        #endregion Dependency Properties

        #region Private Fields
        private Boolean _touchDown = false;

        /// <summary>
        /// Touch points from the most recent accepted Down. They are the baseline distance for
        /// every later Move.
        /// </summary>
        private TouchPointCollection _tpInitialPoints;
        /// <summary>
        /// Created once and then reused. Each Move assigns ScaleX and ScaleY outright rather than
        /// multiplying them, so every pinch is measured against the distance at its last Down.
        /// </summary>
        private ScaleTransform _scaleTransform;

        #endregion Private Fields

        #region Private Methods
        /// <summary>
        /// Euclidean distance; for example, (0,0) and (3,4) give 5.
        /// </summary>
        private Double Distance(Point point1, Point point2)
        {
            try {
                return Math.Sqrt(
                    (point1.X - point2.X) * (point1.X - point2.X) 
                    + (point1.Y - point2.Y) * (point1.Y - point2.Y));
            }
            catch { return Double.NaN; }
        }

        /// <summary>
        /// Walks up the visual tree from the element under the finger, so a touch on any descendant
        /// of the attached element counts. Reaching the root, whose parent is null, returns false.
        /// </summary>
        private bool IsWithinAssociatedObject(UIElement element)
        {
            DependencyObject current = element;
            while (current != null)
            {
                if (current == AssociatedObject) return true;
                current = VisualTreeHelper.GetParent(current);
            }
            return false;
        }

        private Point MidPoint(Point point1, Point point2)
        {
            return new Point(
                (point1.X + point2.X) / 2.0,
                (point1.Y + point2.Y) / 2.0);
        }

        #endregion Private Methods

        #region Overrides
        protected override void OnAttached()
        {
            base.OnAttached();
            // This static event reports touches anywhere in the application. Down therefore
            // filters by visual tree, and OnDetaching has to unsubscribe.
            Touch.FrameReported += new TouchFrameEventHandler(AssociatedObjectTouchFrameReported);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            Touch.FrameReported -= new TouchFrameEventHandler(AssociatedObjectTouchFrameReported);
        }
        #endregion Overrides

        #region Event Handlers

        #region TouchFrameReported
        private void AssociatedObjectTouchFrameReported(object sender, TouchFrameEventArgs e)
        {
            if (TouchZoomEnabled)
            {
                var tpCollection = e.GetTouchPoints(AssociatedObject);
                // Each point calls its handler with the whole frame. A frame with two moving
                // fingers runs Move twice, and both runs compute the same scale.
                tpCollection.ToList().ForEach(tp =>
                {
                    switch (tp.Action)
                    {
                        case TouchAction.Up:
                            AssociatedObjectTouchUp(sender, e);
                            break;
                        case TouchAction.Move:
                            AssociatedObjectTouchMove(sender, e);
                            break;
                        case TouchAction.Down:
                            if (IsWithinAssociatedObject(tp.TouchDevice.DirectlyOver))
                                AssociatedObjectTouchDown(sender, e);
                            break;
                    }
                });
            }
        }

        private void AssociatedObjectTouchDown(object sender, TouchFrameEventArgs e)
        {
            _touchDown = true;
            AssociatedObject.Opacity = 0.75;

            // Saves every point in this frame, not only the point that went down. A later Move
            // zooms only if this saved set had exactly two points.
            _tpInitialPoints = e.GetTouchPoints(AssociatedObject);

            if (_scaleTransform == null)
            {
                _scaleTransform = new ScaleTransform();
                // A RenderTransform that is not a TransformGroup is replaced, which drops it. A
                // group that is already there, such as one from TouchDrag, has the scale appended
                // to it.
                if (AssociatedObject.RenderTransform == null || !(AssociatedObject.RenderTransform is TransformGroup))
                    AssociatedObject.RenderTransform = new TransformGroup();
                if (AssociatedObject.RenderTransform is TransformGroup) (AssociatedObject.RenderTransform as TransformGroup).Children.Add(_scaleTransform);
            }
        }

        private void AssociatedObjectTouchMove(object sender, TouchFrameEventArgs e)
        {
            if (_touchDown)
            {
                // The current points are taken relative to the parent element, not to the
                // associated element itself.
                TouchPointCollection tpCollection = e.GetTouchPoints(AssociatedObject.Parent as FrameworkElement);
                if (tpCollection != null && _tpInitialPoints != null)
                    if (_tpInitialPoints.Count == 2 && tpCollection.Count == 2)
                    {
                        // Example: the fingers started 100 apart and are now 150 apart, which
                        // gives a scale of 1.5; at 50 apart it would be 0.5.
                        double scaleFactor = (Distance(tpCollection.First().Position, tpCollection.Last().Position)
                            / Distance(_tpInitialPoints.First().Position, _tpInitialPoints.Last().Position));
                        // Double.Equals treats NaN as equal to NaN, so a NaN result is skipped.
                        // That happens when both distances are zero, since 0/0 is NaN.
                        if (!scaleFactor.Equals(Double.NaN))
                        {
                            // The scale centre is the midpoint of the two current fingers, so the
                            // zoom grows or shrinks around the spot between them.
                            Point zoomCenter = MidPoint(tpCollection.First().Position, tpCollection.Last().Position);
                            _scaleTransform.CenterX = zoomCenter.X;
                            _scaleTransform.CenterY = zoomCenter.Y;
                            _scaleTransform.ScaleX = scaleFactor;
                            _scaleTransform.ScaleY = scaleFactor;
                        }
                    }
            }
        }

        private void AssociatedObjectTouchUp(object sender, TouchFrameEventArgs e)
        {
            // Any Up in the frame clears the zoom state, even if other fingers are still down, and
            // restores full opacity.
            _touchDown = false;
            AssociatedObject.Opacity = 1;
        }
        #endregion TouchFrameReported

        #endregion Event Handlers
    }
}
