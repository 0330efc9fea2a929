/*
 * Lets the user drag a Popup with the left mouse button. The three handlers share m_MouseDown and
 * m_OldMousePosition. Press starts a drag, captures the mouse on the child and shows a move
 * cursor. Each move during a drag shifts the popup's offsets by the distance since the last event.
 * Release ends the drag and restores the cursor.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Jam.UI.AttachedProperties
{
    public class MouseDragPopupBehavior : Behavior<Popup>
    {
        private bool m_MouseDown;
        private Point m_OldMousePosition;

        protected override void OnAttached()
        {
            AssociatedObject.MouseLeftButtonDown += delegate(object s, MouseButtonEventArgs e)
                {
                    m_MouseDown = true;
                    // Screen coordinates are needed because the popup moves under the pointer, so
                    // popup-relative positions would not reflect the drag distance.
                    m_OldMousePosition = AssociatedObject.PointToScreen(e.GetPosition(AssociatedObject));
                    AssociatedObject.Child.CaptureMouse();
                    Mouse.OverrideCursor = Cursors.SizeAll;
                };

            AssociatedObject.MouseMove += delegate(object s, MouseEventArgs e)
            {
                if (!m_MouseDown)
                {
                    return;
                }

                Point newPosition = AssociatedObject.PointToScreen(e.GetPosition(AssociatedObject));
                // For example, an old position of (100,50) and a new one of (104,47) shift the
                // popup by (4,-3).
                Vector positionOffset = newPosition - m_OldMousePosition;

                m_OldMousePosition = newPosition;

                AssociatedObject.HorizontalOffset += positionOffset.X;
                AssociatedObject.VerticalOffset += positionOffset.Y;
            };

            AssociatedObject.MouseLeftButtonUp += delegate(object s, MouseButtonEventArgs e)
            {
                m_MouseDown = false;
                AssociatedObject.Child.ReleaseMouseCapture();
                Mouse.OverrideCursor = null;
            };
        }
    }
}
