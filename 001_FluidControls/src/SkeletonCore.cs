// TEMPORARY skeleton (signatures only), to be replaced by the real Fluid files and then deleted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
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
    public enum ButtonShape
    {
        Flat,
        Rectangle,
        Round,
        RoundedRectangle,
        Ellipse,
        Circle,
        RoundRect,
        TextIconLeft,
        Custom,
        Rounded,
    }
    public enum Gesture
    {
        Click,
    }
    public interface ICommandContainer
    {
    }
    public class CommandEventArgs : EventArgs
    {
        public string Command { get { return null; } }
    }
    public class ChangedEventArgs<T> : EventArgs
    {
        public T NewValue { get { return default(T); } }
    }
    public class PointEventArgs : EventArgs
    {
        public int X { get { return 0; } }
        public int Y { get { return 0; } }
        public Gesture Gesture { get { return Gesture.Click; } }
    }
    public class GestureEventArgs : EventArgs
    {
    }
    public class FluidPaintEventArgs : EventArgs
    {
    }
    public class AnimationEventArgs : EventArgs
    {
        public int Value { get { return 0; } }
    }
    public static class Animation
    {
        public static void LogAnimation(int from, int to, int duration, EventHandler<AnimationEventArgs> scene) { }
    }
    public class FluidControl
    {
        public FluidControl() { InitControl(); }
        protected virtual void InitControl() { }
        public Rectangle Bounds { get; set; }
        public Rectangle ScreenBounds { get { return Rectangle.Empty; } }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Right { get { return 0; } }
        public int Bottom { get { return 0; } }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public AnchorStyles Anchor { get; set; }
        public FluidControl Parent { get { return null; } }
        public bool Focused { get { return false; } }
        public virtual void Focus() { }
        public void Invalidate() { }
        public void Refresh() { }
        public virtual void Dispose() { }
        public int ScaleX(int v) { return v; }
        public int ScaleY(int v) { return v; }
        public event EventHandler Click;
        public event EventHandler LostFocus;
        protected virtual void OnSizeChanged(Size oldSize, Size newSize) { }
        public virtual void OnKeyDown(KeyEventArgs e) { }
        public virtual void OnKeyPress(KeyPressEventArgs e) { }
        public virtual bool OnClick(PointEventArgs p) { return false; }
        public virtual void OnDown(PointEventArgs p) { }
        public virtual void OnUp(PointEventArgs p) { }
        public virtual void OnRelease(PointEventArgs p) { }
        public virtual void OnGesture(GestureEventArgs e) { }
        public virtual void OnPaint(FluidPaintEventArgs e) { }
    }
    public class FluidControlCollection
    {
        public void Add(FluidControl c) { }
    }
    public class ControlContainer : FluidControl
    {
        public FluidControlCollection Controls { get { return null; } }
        public void BeginInit() { }
        public void EndInit() { }
    }
    public class FluidPanel : ControlContainer
    {
        public FluidPanel() { }
        protected Color backColor;
        public bool GradientFill { get; set; }
        public int GradientFillOffset { get; set; }
        public bool EnableDoubleBuffer { get; set; }
        public int Alpha { get; set; }
        public virtual void Show(ShowTransition transition) { }
        public void ShowModal(ShowTransition transition) { }
        public void ShowMaximized(ShowTransition transition) { }
        public void Close() { }
        public virtual void Close(ShowTransition transition) { }
        public event EventHandler<CommandEventArgs> Command;
    }
    public class FluidLabel : FluidControl
    {
        public FluidLabel(string text, int x, int y, int width, int height) { }
        public string Text { get; set; }
        public StringAlignment Alignment { get; set; }
        public StringAlignment LineAlignment { get; set; }
        public StringFormat Format { get; set; }
    }
    public class FluidButton : FluidLabel
    {
        public FluidButton() : base(null, 0, 0, 0, 0) { }
        public FluidButton(Image image) : base(null, 0, 0, 0, 0) { }
        public FluidButton(string text, int x, int y, int width, int height) : base(text, x, y, width, height) { }
        public Image Image { get; set; }
        public byte[] ImageData { get; set; }
        public byte[] ImageDataDisabled { get; set; }
        public ButtonShape Shape { get; set; }
        public string Command { get; set; }
        public Color PressedBackColor { get; set; }
        public Color PressedForeColor { get; set; }
        public Size ButtonSize { get; set; }
        protected virtual void OnDownChanged(bool value) { }
    }
    public class FluidTextBox : FluidLabel
    {
        public FluidTextBox(string text, int x, int y, int width, int height) : base(text, x, y, width, height) { }
        public bool ShowBorder { get; set; }
        public bool AllowEdit { get; set; }
        public event EventHandler TextChanged;
        public event EventHandler FocusChanged;
        public event EventHandler Bind;
        public void SelectAll() { }
    }
    public class MessageDialog : FluidPanel
    {
        public MessageDialog() { }
        public string Message { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
        public event EventHandler<Fluid.Classes.DialogEventArgs> Result;
        public static void Show(string message) { }
        public static void Show(string message, string okText) { }
        public static void Show(string message, string okText, string cancelText) { }
        public static void Show(string message, string okText, string cancelText, Color backColor) { }
    }
    public class ModalBackground : FluidControl
    {
    }
    public class NumericPad : FluidPanel
    {
        public NumericPad() { }
        public FluidButton[] Buttons { get { return null; } }
        public string Text { get; set; }
        public event EventHandler Enter;
        public event EventHandler Clear;
        public event EventHandler TextChanged;
        protected virtual void OnEnter() { }
        protected virtual void OnTextChanged() { }
    }
    public class FluidHost : System.Windows.Forms.Control
    {
        public FluidHost() { }
        public Rectangle ClientBounds { get { return Rectangle.Empty; } }
    }
    internal static class Resource
    {
        public static Image search { get { return null; } }
    }
}
namespace Fluid.Classes
{
    public class DialogEventArgs : EventArgs
    {
        public System.Windows.Forms.DialogResult Result { get { return default(System.Windows.Forms.DialogResult); } }
    }
}
namespace Fluid.Drawing.GdiPlus
{
    public static class ColorConverter
    {
        public static Color AlphaBlendColor(Color a, Color b, int alpha) { return a; }
    }
}
