using System;

namespace Fluid.Controls
{
    /// <summary>
    /// How a FluidPanel appears and disappears.
    /// </summary>
    public enum ShowTransition
    {
        None,
        FromBottom,
        Slide,
        Fade,
        Popup,
        SlideLeft,
        FlipLeft,
    }

    /// <summary>
    /// Face of a FluidButton. Custom is 1: some callers write the raw value.
    /// </summary>
    public enum ButtonShape
    {
        Flat = 0,
        Custom = 1,
        Rectangle,
        Round,
        RoundedRectangle,
        Ellipse,
        Circle,
        RoundRect,
        TextIconLeft,
        Rounded,
    }

    /// <summary>
    /// What a pointer sequence was recognised as.
    /// </summary>
    public enum Gesture
    {
        None,
        Click,
    }
}
