/*
 * Hosts the shopping pages, a button toolbar and a totals panel, and lays them out by orientation.
 * In portrait the three are stacked; in landscape the toolbar becomes a left column. Toolbar
 * commands are routed to the pages, and the search button is enabled only while page index 2 is
 * selected.
 */
using System;
using Fluid;
using Fluid.Controls;
using System.Drawing;

namespace PocketShopping
{
	public class Browser : FluidPanel, ICommandContainer
	{
		/// <summary>
		/// Set in InitControl, so it refers to the most recently initialized Browser.
		/// </summary>
		public static Browser Instance { get; private set; }

		#region Constants
		/// <summary>
		/// Unscaled toolbar thickness; RecalcLayout passes it through ScaleX before use.
		/// </summary>
		private const int ButtonPanelSize = 48;
		#endregion

		#region Variables

		private CurrentShoppingPages pages;
		private ButtonPanel buttonPanel;
		private TotalCountersPanel totalCountersPanel;

		#endregion

		protected override void InitControl()
		{
			Instance = this;
			base.InitControl();

			BackColor = Color.Transparent;
			Bounds = new Rectangle(0, 0, 240, 300);
			Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;

			buttonPanel = new ButtonPanel();
			// Provisional placement below the panel; RecalcLayout sets the real bounds once the
			// size changes.
			buttonPanel.Bounds = new Rectangle(0, Bounds.Bottom, Width, ButtonPanelSize);
			buttonPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
			buttonPanel.Command += new EventHandler<CommandEventArgs>(buttonPanel_Command);
			// Starts disabled because it is only enabled when the pages report index 2.
			buttonPanel.btnSearch.Enabled = false;
			// Read from the stored setting, and shown when no value is stored.
			buttonPanel.Visible = AppSettings.GetValue("ShowToolbar", true);

			totalCountersPanel = new TotalCountersPanel();
			totalCountersPanel.Bounds = new Rectangle(0, Bounds.Bottom, Width, totalCountersPanel.Height);
			totalCountersPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
			totalCountersPanel.Visible = true;

			pages = new CurrentShoppingPages();
			pages.SelectedIndexChanged += new EventHandler<ChangedEventArgs<int>>(pages_SelectedIndexChanged);
			pages.Bounds = new Rectangle(0, 0, Width, Height - ButtonPanelSize);
			pages.Anchor = System.Windows.Forms.AnchorStyles.None;

			Controls.Add(pages);
			Controls.Add(buttonPanel);
			Controls.Add(totalCountersPanel);
		}

		public bool ShowButtonPanel
		{
			get { return buttonPanel.Visible; }
			set
			{
				buttonPanel.Visible = value;
				// Relayout so the pages take over or give back the toolbar's space.
				RecalcLayout();
			}
		}

		public ButtonPanel ButtonPanel { get { return buttonPanel; } }
		public TotalCountersPanel TotalCountersPanel { get { return totalCountersPanel; } }

		void pages_SelectedIndexChanged(object sender, ChangedEventArgs<int> e)
		{
			// Any index other than 2 disables the button again.
			buttonPanel.btnSearch.Enabled = e.NewValue == 2;
		}

		public CurrentShoppingPages Pages { get { return pages; } }

		public NotifyList Shops { get { return pages.Shops; } }

		public NotifyList Categories { get { return pages.Categories; } }

		public NotifyList Products { get { return pages.Products; } }

		void buttonPanel_Command(object sender, CommandEventArgs e)
		{
			switch (e.Command)
			{
				case "Search":
					// Search Panel
					pages.ShowSearchPanel();
					break;

				case "EditMode":
					pages.EditMode = !pages.EditMode;
					break;
			}
		}

		protected override void OnSizeChanged(Size oldSize, Size newSize)
		{
			base.OnSizeChanged(oldSize, newSize);

			RecalcLayout();
		}

		private void RecalcLayout()
		{
			// The size can change before InitControl has created the child panels, so layout is
			// skipped until then.
			if (pages == null) return;

			// Portrait stacks pages, toolbar and totals from the top. For example, with height
			// 300, a scaled toolbar of 48 and totals of 20, pages span 0–232, the toolbar 232–280
			// and the totals 280–300.
			if (Width < Height)
			{
				if (buttonPanel.Visible)
				{
					int size = ScaleX(ButtonPanelSize);
					pages.Bounds = new Rectangle(0, 0, Width, Height - size - totalCountersPanel.Height);
					buttonPanel.Bounds = new Rectangle(0, pages.Bounds.Bottom, Width, size);
					totalCountersPanel.Bounds = new Rectangle(0, buttonPanel.Bounds.Bottom, Width, totalCountersPanel.Height);
				}
				else
				{
					pages.Bounds = new Rectangle(0, 0, Width, Height - totalCountersPanel.Height);
					totalCountersPanel.Bounds = new Rectangle(0, pages.Bounds.Bottom, Width, totalCountersPanel.Height);
				}
			}
			else
			{
				if (buttonPanel.Visible)
				{
					// In landscape the toolbar is a full-height left column, 18 units wider than
					// the portrait toolbar is tall (66 before scaling).
					int size = ScaleX(ButtonPanelSize + 18);
					pages.Bounds = new Rectangle(size, 0, Width - size, Height - totalCountersPanel.Height);
					buttonPanel.Bounds = new Rectangle(0, 0, size, Height);
					// The totals start at the toolbar's right edge so they sit only under the
					// pages.
					totalCountersPanel.Bounds = new Rectangle(buttonPanel.Bounds.Right, pages.Bounds.Bottom, Width - buttonPanel.Bounds.Right, totalCountersPanel.Height);
				}
				else
				{
					pages.Bounds = new Rectangle(0, 0, Width, Height - totalCountersPanel.Height);
					totalCountersPanel.Bounds = new Rectangle(0, pages.Bounds.Bottom, Width, totalCountersPanel.Height);
				}
			}
		}

		public override void OnPaint(FluidPaintEventArgs e)
		{
			base.OnPaint(e);
		}

		public override void Focus()
		{
			// Keyboard focus goes to the pages rather than to the container.
			pages.Focus();
		}
	}

	public class DialogEventArgs : EventArgs
	{
		/// <summary>
		/// Only code in the same assembly can set the result.
		/// </summary>
		public System.Windows.Forms.DialogResult Result { get; internal set; }
	}
}
