/*
 * A bar over the entries page: each change of its text calls ListBuilder.Filter, which narrows the
 * current entries list in place. One instance is made on first use and reused after that. Show
 * stretches the bar to the host's width and focuses the box; Close empties the text and the filter
 * before hiding.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Controls;
using PasswordSafe.Classes;

namespace PasswordSafe
{
   /// <summary>
   /// Search bar over the entries page: what is typed filters the entries of the category.
   /// </summary>
   public class SearchPanel : FluidPanel
   {
      static SearchPanel instance;
      public static SearchPanel Instance
      {
         get
         {
            if (instance == null) instance = new SearchPanel();
            return instance;
         }
      }

      FluidTextBox textBox;
      FluidButton closeBtn;

      protected override void InitControl()
      {
         base.InitControl();
         this.BackColor = ListBoxBase.HeaderBackColor;
         // Laid out for a width of 240: the box runs from 4 to 176 and the button from 180 to 236.
         // The anchors keep this layout as Show widens the bar.
         this.Bounds = new Rectangle(0, 0, 240, 32);

         textBox = new FluidTextBox("", 4, 4, 172, 24);
         textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         textBox.BackColor = Color.White;
         textBox.ShowBorder = true;
         textBox.AllowEdit = true;
         textBox.TextChanged += new EventHandler(textBox_TextChanged);
         Controls.Add(textBox);

         closeBtn = new FluidButton("Close", 180, 4, 56, 24);
         closeBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
         closeBtn.Click += new EventHandler(closeBtn_Click);
         Controls.Add(closeBtn);
      }

      public string Text
      {
         get { return textBox.Text; }
         set { textBox.Text = value; }
      }

      void textBox_TextChanged(object sender, EventArgs e)
      {
         // Every keystroke filters again; an empty text brings back all entries of the category,
         // sorted.
         ListBuilder.Instance.Filter(textBox.Text);
      }

      void closeBtn_Click(object sender, EventArgs e)
      {
         Close(ShowTransition.None);
      }

      public override void Show(ShowTransition transition)
      {
         FluidHost host = FluidHost.Current;
         // Without a current host the width stays at 240.
         if (host != null) Width = host.ClientSize.Width;
         base.Show(transition);
         textBox.Focus();
      }

      public override void Close(ShowTransition transition)
      {
         // Cleared first so the whole list is back and the next search starts empty.
         if (!string.IsNullOrEmpty(Text))
         {
            Text = "";
            ListBuilder.Instance.Filter("");
         }
         base.Close(transition);
      }
   }
}
