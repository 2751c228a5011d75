/*
 * Draws a two-state check box by stretching one of two resource images over the client area,
 * toggles that state on each click, and raises CheckStateChanged whenever Checked is assigned.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PocketShopping.Properties;

namespace PocketShopping
{
	public class CheckBoxEx : Control
	{
		protected bool chk;
		
		public event EventHandler CheckStateChanged;

		public CheckBoxEx()
			: base()
		{
			InitializeComponent();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			// Each read of a resource image makes a new Bitmap, so it is read once and disposed.
			if (Checked)
			{
				using (Bitmap image = Resources.checkbox_checked)
					pe.Graphics.DrawImage(image, ClientRectangle, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
			}
			else
			{
				using (Bitmap image = Resources.checkbox_unchecked)
					pe.Graphics.DrawImage(image, ClientRectangle, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
			}
		}
		public bool Checked
		{
			get { return chk; }
			set
			{
				chk = value;
				// Queues a repaint so OnPaint draws the other image.
				Invalidate();
				// Raised on every assignment, even when the value is unchanged, and only when a
				// handler is attached.
				if (CheckStateChanged != null)
				{
					CheckStateChanged(this, new System.EventArgs());
				}
			}
		}

		protected override void OnClick(System.EventArgs e)
		{
			// Goes through the property so the repaint and the event follow the toggle.
			Checked = !Checked;
		}

		/// <summary>
		/// Left empty, so the base mouse handling is skipped.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{

		}

		protected override void OnMouseDown(MouseEventArgs e)
		{

		}

		#region Component Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion Component Designer

	}
}
