// TEMPORARY skeleton (signatures only), to be replaced by the real Fluid files and then deleted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    public static class Animation
    {
        public static void LogAnimation(int from, int to, int duration, EventHandler<AnimationEventArgs> scene) { }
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
