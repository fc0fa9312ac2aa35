/*
 * Lets a finger drag the attached element around the screen. It listens to the application-wide
 * touch frame event and, when enabled, sends the primary touch point's Down, Move and Up actions
 * to three handlers. Down must fall inside the element's bounds; it records the starting point and
 * adds a translate transform to the element. Move shifts that transform by the finger's offset
 * from the starting point, and Up ends the drag. While a drag is active the element is drawn at
 * 0.75 opacity.
 */
using System;

using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.ComponentModel;

namespace MultiTouch.Controls.Silverlight.Behaviors
{
    public class TouchDrag : Behavior<FrameworkElement>
    {
        #region Dependency Properties
        /// <summary>
        /// Defaults to false, so a newly attached behavior ignores every touch until this is set to
        /// true.
        /// </summary>
        public static readonly DependencyProperty TouchDragEnabledProperty =
                DependencyProperty.Register(
                    "TouchDragEnabled", typeof(bool), typeof(TouchDrag),
                    new PropertyMetadata(false));

        [Category("Target Properties")]
        public bool TouchDragEnabled
        {
            get { return (bool)GetValue(TouchDragEnabledProperty); }
            set { SetValue(TouchDragEnabledProperty, value); }
        }
        #endregion Dependency Properties

        #region Private Fields
        /// <summary>
        /// Set only by a Down inside the element and cleared by any Up. Move frames are ignored
        /// unless it is set.
        /// </summary>
        private Boolean _touchDown = false;

        /// <summary>
        /// Primary touch position at Down, in the element's own coordinates.
        /// </summary>
        private Point _ptOrigin;
        /// <summary>
        /// Created on the first accepted Down and then reused, so later drags keep adding to the
        /// same offset.
        /// </summary>
        private TranslateTransform _translateTransform;
        #endregion Private Fields

        #region Overrides
        protected override void OnAttached()
        {
            base.OnAttached();
            // Touch.FrameReported is a static event that reports touches anywhere in the
            // application, not just on this element. That is why Down checks the element's bounds.
            Touch.FrameReported += new TouchFrameEventHandler(AssociatedObjectTouchFrameReported);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Removing a new delegate for the same instance method still unsubscribes the handler
            // added in OnAttached, because delegates with the same target and method compare
            // equal.
            Touch.FrameReported -= new TouchFrameEventHandler(AssociatedObjectTouchFrameReported);
        }
        #endregion Overrides

        #region Event Handlers

        #region TouchFrameReported
        private void AssociatedObjectTouchFrameReported(object sender, TouchFrameEventArgs e)
        {
            if (TouchDragEnabled)
            {
                // Frames can arrive without a primary point; those frames are skipped.
                if (e.GetPrimaryTouchPoint(AssociatedObject) != null)
                {
                    switch (e.GetPrimaryTouchPoint(AssociatedObject).Action)
                    {
                        case TouchAction.Up:
                            AssociatedObjectTouchUp(sender, e);
                            break;
                        case TouchAction.Move:
                            AssociatedObjectTouchMove(sender, e);
                            break;
                        case TouchAction.Down:
                            AssociatedObjectTouchDown(sender, e);
                            break;
                    }
                }
            }
        }

        private void AssociatedObjectTouchDown(object sender, TouchFrameEventArgs e)
        {
            Point ptDown = e.GetPrimaryTouchPoint(AssociatedObject).Position;
            // The position is relative to the element, so a touch lands on it only when 0 <= X <=
            // ActualWidth and 0 <= Y <= ActualHeight. With a width of 100, a touch at X = 120 is
            // ignored and no drag starts.
            if (ptDown.X < 0 || ptDown.Y < 0 || ptDown.X > AssociatedObject.ActualWidth || ptDown.Y > AssociatedObject.ActualHeight)
                return;

            _touchDown = true;
            AssociatedObject.Opacity = 0.75;

            _ptOrigin = e.GetPrimaryTouchPoint(AssociatedObject).Position;

            // A RenderTransform that is not a TransformGroup is replaced, which drops it. A
            // TransformGroup that is already there, such as one added by TouchZoom on the same
            // element, gets the translate appended to it.
            if (_translateTransform == null)
            {
                _translateTransform = new TranslateTransform();
                if (AssociatedObject.RenderTransform == null || !(AssociatedObject.RenderTransform is TransformGroup))
                    AssociatedObject.RenderTransform = new TransformGroup();
                if (AssociatedObject.RenderTransform is TransformGroup) (AssociatedObject.RenderTransform as TransformGroup).Children.Add(_translateTransform);
            }

            // Keeps this touch from also being turned into mouse events until the finger lifts.
            e.SuspendMousePromotionUntilTouchUp();
        }

        private void AssociatedObjectTouchMove(object sender, TouchFrameEventArgs e)
        {
            if (_touchDown)
            {
                Point ptPoint = e.GetPrimaryTouchPoint(AssociatedObject).Position;
                // Both points are in the element's coordinates, and those already include this
                // translate. The difference is therefore the finger's current offset from where it
                // first touched: a Down at (10,10) followed by a Move to (15,12) adds 5 to X and 2
                // to Y.
                _translateTransform.X += (ptPoint.X - _ptOrigin.X);
                _translateTransform.Y += (ptPoint.Y - _ptOrigin.Y);
            }
        }

        private void AssociatedObjectTouchUp(object sender, TouchFrameEventArgs e)
        {
            // Runs for an Up anywhere in the application, even when no drag started on this
            // element.
            _touchDown = false;
            AssociatedObject.Opacity = 1;
        }
        #endregion TouchFrameReported

        #endregion Event Handlers
    }
}
