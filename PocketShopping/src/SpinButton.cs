/*
 * Defines a button that spins an integer between Min and Max, along with the event arguments that
 * report each change. Pressing the button records a start time and starts a 200 ms timer. Each
 * tick steps the value by an amount that grows the longer the button is held, and a release within
 * one interval counts as a single tap. Every step passes through IncrementValue, which snaps the
 * value to the step, and then through the Value setter, which wraps or clamps it and raises
 * ValueChanged.
 */
using System;
using Fluid.Controls;
using System.Windows.Forms;

namespace PocketShopping
{
	class ValueChangedEventArgs : System.EventArgs
	{
		protected int value = 0;
		protected string textValue = "0";

		public ValueChangedEventArgs(int value, string textValue)
		{
			this.value = value;
			this.textValue = textValue;
		}

		public int Value { get { return this.value; } }
		public string TextValue { get { return this.textValue; } }
	}

	class SpinButton : Fluid.Controls.FluidButton
	{
		public event EventHandler<ValueChangedEventArgs> ValueChanged;

		protected Timer timer;
		protected DateTime startTime;


		protected int _max = 1000;
		protected int _initialIncrement = 1;
		protected int _value;
		protected int _min;
		protected bool _increment = true;
		protected bool _rotate = true;
		protected bool _includeZeros = false;

		public SpinButton(string text, int x, int y, int width, int height)
			: base(text, x, y, width, height)
		{
		}

		protected override void InitControl()
		{
			base.InitControl();
			this.timer = new Timer();
			this.timer.Enabled = false;
			this.timer.Interval = 200;
			this.timer.Tick += OnTimer;
		}

		public override bool OnClick(Fluid.Controls.PointEventArgs p)
		{
			base.OnClick(p);

			return true;
		}


		protected override void OnDownChanged(bool value)
		{
			base.OnDownChanged(value);

			if (value == true)
			{
				this.startTime = DateTime.Now;
				this.timer.Enabled = true;
			}
			else
			{
				this.timer.Enabled = false;

				// A press no longer than one timer interval is a tap and moves the value by one
				// InitialIncrement. The step is skipped when nothing is subscribed to
				// ValueChanged.
				if ((DateTime.Now - startTime).TotalMilliseconds <= this.timer.Interval)
				{
					if (this.ValueChanged != null)
						IncrementValue(this.InitialIncrement);
				}
			}

		}

		private void OnTimer(object sender, EventArgs e) 
		{
			int inc = 0;
			DateTime now = DateTime.Now;
			TimeSpan span = now - this.startTime;

			// The step grows with hold time: with InitialIncrement 1, ticks step by 1 for the
			// first 2 s, by 5 until 4 s, then by 10.
			if (span.TotalMilliseconds < 2000)
			{
				inc = this.InitialIncrement;
			}
			else if (span.TotalMilliseconds >= 2000 && span.TotalMilliseconds < 4000)
			{
				inc = this.InitialIncrement * 5;
			}
			else
			{
				inc = this.InitialIncrement * 10;
			}

			this.IncrementValue(inc);
		}

		public void IncrementValue(int inc)
		{
			if (inc != 0)
			{
				int newValue;

				if (this._increment)
				{
					newValue = this._value + inc;
				}
				else
				{
					newValue = this._value - inc;
				}

				// Results that are not a multiple of the step are snapped, and the division
				// truncates toward zero. Going up, 7+5=12 becomes 10. Going down, 7-5=2 becomes 0
				// and then 5, the next multiple below 7. Below Min, with Min 0, 3-5=-2 truncates
				// to 0.
				if ((newValue % inc) != 0)
				{
					if (newValue >= this._min)
					{
						newValue = (newValue / inc) * inc;   //truncate to a multiple of "increment"
						if (!this._increment)
						{
							newValue += inc;				//round up if we're incrementing by negative numbers.
						}
					}
					else
					{
						newValue = (newValue / inc) * inc;   //truncate to a multiple of "increment"
					}
				}

				Value = newValue;
			}
		}

		public int Value
		{
			get { return this._value; }
			set
			{
				// The comparison is made before range handling. Setting the current value raises
				// nothing, but an out-of-range value that clamps back to the current value still
				// raises ValueChanged.
				if (this._value != value)
				{
					this._value = value;

					if (this._value < this._min)
					{
						if (this._rotate == true)
						{
							// Wrapping below Min lands on the largest multiple of InitialIncrement
							// not above Max; for example, Max 1000 with step 3 gives 999.
							this._value = (this._max / this._initialIncrement) * this._initialIncrement;
						}
						else
						{
							this._value = this._min;
						}
					}
					else if (this._value > this._max)
					{
						if (this._rotate == true)
						{
							this._value = this._min;
						}
						else
						{
							this._value = this._max;
						}
					}

					if (this.ValueChanged != null)
					{
						this.ValueChanged(this, new ValueChangedEventArgs(this.Value, this.TextValue));
					}
				}
			}
		}

		public string TextValue
		{
			get
			{
				string maximumValueText = Convert.ToString(this._max);
				string resultText = Convert.ToString(this._value);

				// Padding widens the text to the digit count of Max, so Max 1000 and value 7 give
				// "0007".
				if (this._includeZeros)
				{
					while (resultText.Length < maximumValueText.Length)
					{
						resultText = "0" + resultText;
					}
				}

				return resultText;

			}
			set
			{
				try
				{
					this.Value = Convert.ToInt32(value);
				}
				catch (Exception)
				{
					this.Value = 0;
				}
			}
		}

		public int Max
		{
			get { return this._max; }
			// Changing Max or Min does not re-check the current value; the new range applies from
			// the next change.
			set { this._max = value; }
		}

		public int Min
		{
			get { return this._min; }
			set { this._min = value; }
		}

		public int InitialIncrement
		{
			get { return this._initialIncrement; }
			set { this._initialIncrement = value; }
		}

		public bool Increment
		{
			get { return this._increment; }
			set { this._increment = value; }
		}

		public bool IncludeZeros
		{
			get { return this._includeZeros; }
			set { this._includeZeros = value; }
		}

		public bool Rotate
		{
			get { return this._rotate; }
			set { this._rotate = value; }
		}
	}
}
