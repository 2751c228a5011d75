/*
 * Adds press-and-hold context menus to list item templates. Pressing an item selects it in its
 * parent FluidListBox and starts a one-second timer. Releasing, lifting or a gesture stops the
 * timer. If the timer fires first, the item at the selected index of the parent's NotifyList data
 * source goes to OnContextMenu. That method shows the assigned menu below the item. Subclasses
 * override OnContextMenu to pick a menu before calling the base.
 */
using System;
using Fluid.Controls;
using System.Drawing;
using System.Windows.Forms;
using Fluid;
using LocalizeUtil;

namespace PocketShopping.Templates
{
    /// <summary>
    /// Represents a template for control which fires OnContextMenu when an item is pressed and held down.
    /// </summary>
    public class BaseTemplate : FluidTemplate
    {
        protected ContextMenu m_contextMenu;
        protected Point m_ctxMenuPos;
        protected Point m_pos = new Point();
        protected Timer m_timer = new Timer();

        public BaseTemplate()
        {
            m_timer.Enabled = false;
            // Hold time in milliseconds before the menu opens.
            m_timer.Interval = 1000;
            m_timer.Tick += new EventHandler(OnTimer);
        }

        public ContextMenu ContextMenu { get { return m_contextMenu; } set { m_contextMenu = value; } }

        /// <summary>
        /// Releases all the resources used by this control.
        /// </summary>
        public override void Dispose()
        {
            m_timer.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Fires when item is pressed and held down.
        /// </summary>
        public virtual void OnContextMenu(object item)
        {
            if (m_contextMenu != null)
            {
                // Uses the X of the press and the template's screen bottom, so the menu opens just
                // under the row.
                m_ctxMenuPos = new Point(m_pos.X, ScreenBounds.Bottom);
                // The point is turned into MainForm client coordinates, because the menu is shown
                // relative to MainForm.Instance.
                m_ctxMenuPos = MainForm.Instance.PointToClient(m_ctxMenuPos);
                m_contextMenu.Show(MainForm.Instance, m_ctxMenuPos);
            }
        }

        public override void OnDown(PointEventArgs p)
        {
            base.OnDown(p);

            (Parent as FluidListBox).SelectedItemIndex = ItemIndex;

            m_timer.Enabled = true;
            m_pos = new Point(p.X, p.Y);
        }

        public override void OnUp(PointEventArgs p)
        {
            base.OnUp(p);
            m_timer.Enabled = false;

        }

        public override void OnRelease(PointEventArgs p)
        {
            base.OnRelease(p);
            m_timer.Enabled = false;
        }

        public override void OnGesture(GestureEventArgs e)
        {
            base.OnGesture(e);
            m_timer.Enabled = false;
        }

        protected void OnTimer(Object sender, EventArgs e)
        {
            // Turned off first so each hold opens the menu only once.
            m_timer.Enabled = false;
            NotifyList list = (Parent as FluidListBox).DataSource as NotifyList;
            int index = (Parent as FluidListBox).SelectedItemIndex;
            OnContextMenu(list[index]);
        }
    }
}
