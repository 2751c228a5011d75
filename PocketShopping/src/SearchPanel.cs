using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace PocketShopping
{
	using Fluid;
	using Fluid.Controls;

	using LocalizeUtil;


	public class SearchPanel : NumericPad
	{
		private static SearchPanel instance;
		public static SearchPanel Instance
		{
			get
			{
				if (instance == null)
					instance = new SearchPanel();
				return instance;
			}
		}

		protected override void InitControl()
		{
			base.InitControl();
			MakeButtonsGlowing();
			EnableDoubleBuffer = true;
		}

		private void MakeButtonsGlowing()
		{
			FluidButton[] buttons = Buttons;

			((FluidLabel)buttons[3]).Text = LangManager.GetString("Clear");
			((FluidLabel)buttons[7]).Text = LangManager.GetString("Back");
			((FluidLabel)buttons[15]).Text = LangManager.GetString("Close");

			foreach (FluidButton button in buttons)
				button.PressedBackColor = Color.DarkBlue;

			// Must follow the loop, which would otherwise reset the Close key to dark blue.
			buttons[15].PressedBackColor = Color.Green;
		}

		protected override void OnEnter()
		{
			base.OnEnter();
			// Enter only closes; filtering has already followed every keystroke.
			Close();
		}
	
		protected override void OnTextChanged()
		{
			base.OnTextChanged();
			ListBuilder.Instance.Filter(Text);
		}

		public override void Show(ShowTransition transition)
		{
			Height = ScaleY(120);
			Bounds = new Rectangle( 0, 0, ScaleX(240), Height );
			base.Show(transition);
		}

		public override  void Close(ShowTransition transition)
		{
			// Cleared first so the next Show starts with an empty entry. An empty entry has no
			// filter to undo, so closing the hidden panel before a page change leaves the list
			// alone.
			if (Text.Length > 0)
				Text = "";
			base.Close(transition);
			Browser.Instance.Focus();
		}
	}
}
