/*
 * Immutable event payloads that carry values from the host and list code to controls: each
 * constructor stores its arguments in readonly fields, and getters return them unchanged.
 * FluidHost builds pointer arguments from its own coordinates and converts them with ToClient
 * before delivery, while paint arguments are rebuilt for every child with that child's on-screen
 * rectangle.
 */
using System;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// Pointer position in the receiving control's coordinates.
    /// </summary>
    public class PointEventArgs : EventArgs
    {
        private readonly int x;
        private readonly int y;
        private readonly Gesture gesture;

        /// <summary>
        /// Gesture is Click only for the arguments FluidHost passes to OnClick after a tap; down,
        /// move, up and release get None.
        /// </summary>
        public PointEventArgs(int x, int y, Gesture gesture)
        {
            this.x = x;
            this.y = y;
            this.gesture = gesture;
        }

        public int X { get { return x; } }
        public int Y { get { return y; } }
        public Gesture Gesture { get { return gesture; } }
    }

    /// <summary>
    /// A drag (pan) started; Offset is the distance moved since the pointer went down.
    /// </summary>
    public class GestureEventArgs : EventArgs
    {
        /// <summary>
        /// Current pointer minus the down point, so it can be negative: down at (10, 50) and moved
        /// to (10, 30) gives (0, -20), sent once per press after more than 8 pixels of travel.
        /// </summary>
        private readonly Point offset;

        public GestureEventArgs(Point offset)
        {
            this.offset = offset;
        }

        public Point Offset { get { return offset; } }
    }

    /// <summary>
    /// Paint context: ControlBounds is where the control's (0, 0, Width, Height) lands on
    /// Graphics.
    /// </summary>
    public class FluidPaintEventArgs : EventArgs
    {
        private readonly System.Drawing.Graphics graphics;
        /// <summary>
        /// A child at (5, 10) inside an owner painted at (100, 200) gets (105, 210) here, and the
        /// clip is narrowed to this rectangle.
        /// </summary>
        private readonly Rectangle controlBounds;

        public FluidPaintEventArgs(System.Drawing.Graphics graphics, Rectangle controlBounds)
        {
            this.graphics = graphics;
            this.controlBounds = controlBounds;
        }

        public System.Drawing.Graphics Graphics { get { return graphics; } }
        public Rectangle ControlBounds { get { return controlBounds; } }
    }

    public class CommandEventArgs : EventArgs
    {
        private readonly string command;

        public CommandEventArgs(string command)
        {
            this.command = command;
        }

        public string Command { get { return command; } }
    }

    public class ChangedEventArgs<T> : EventArgs
    {
        private readonly T oldValue;
        private readonly T newValue;

        public ChangedEventArgs(T oldValue, T newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public T OldValue { get { return oldValue; } }
        public T NewValue { get { return newValue; } }
    }

    public class AnimationEventArgs : EventArgs
    {
        /// <summary>
        /// FluidListBox uses this as the pixel shift of the rows, running from plus or minus one
        /// row height to 0, where the animation ends.
        /// </summary>
        private readonly int value;

        public AnimationEventArgs(int value)
        {
            this.value = value;
        }

        public int Value { get { return value; } }
    }
}
