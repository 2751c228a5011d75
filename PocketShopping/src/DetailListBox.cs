/*
 * A list box whose rows are drawn by one detail template created at initialization. Enter or a
 * click moves focus into that template, and Enter also binds it to the selected row first. Typed
 * characters other than Tab and carriage return are passed to the template.
 */
using System.Windows.Forms;
using Fluid.Controls;

namespace PocketShopping
{
	public class DetailListBox : ListBoxBase
	{
		private PocketShopping.Templates.DetailTemplate detail;
		private NotifyList details;

		protected override void InitControl()
		{
			base.InitControl();
			detail = new PocketShopping.Templates.DetailTemplate();
			Template = detail;

			// Rows take the template's height so each row fits it.
			ItemHeight = Template.Height;
		}

		public NotifyList Details
		{
			get { return details; }
			set
			{
				// Setting the same list again does not reset DataSource.
				if (details != value)
				{
					details = value;
					DataSource = value;
				}
			}
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					detail.Bind(SelectedItemIndex);
					detail.Focus();
					e.Handled = true;
					break;
			}
			base.OnKeyDown(e);
		}
		
		public override void OnKeyPress(KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
				case '\t':
					this.SelectNextItem();
					break;
				case '\r':
					// Carriage return is not typed into the template, since Enter already binds
					// and focuses it in OnKeyDown.
					break;
				default:
					detail.InsertKey(e);
					break;
			}
			
			base.OnKeyPress(e);
		}

		public PocketShopping.Templates.DetailTemplate DetailTemplate
		{
			get { return Template as PocketShopping.Templates.DetailTemplate; }
		}
		
		protected override void OnItemClick(int index)
		{
			base.OnItemClick(index);
			DetailTemplate.Focus();
		}
	}
}
