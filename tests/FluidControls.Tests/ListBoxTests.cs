/*
 * Tests FluidListBox scrolling, hit testing, templated rows, live updates from a NotifyList,
 * selection limits and painting. It uses a TestList subclass and a RowTemplate that record clicks,
 * selection changes and painted items. Rows are 32 pixels high, so a row's centre on screen is its
 * index times 32, plus 16, minus the current scroll. The list gets one RowTemplate object, and the
 * tests read its Item, ItemIndex and button fields to see which row it was bound to at a tap or
 * paint. The last test checks NotifyList on its own for its Modified flag and its items' link back
 * to the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Fluid.Classes;
using Fluid.Controls;
using Xunit;

/// <summary>Row template with a label and a button; records what it was bound to.</summary>
public class RowTemplate : FluidTemplate
{
    public FluidLabel Name;
    public FluidButton Button;
    /// <summary>
    /// Stays -1 until the button is clicked; the handler then copies the ItemIndex and Item the
    /// template holds at that moment, which ties the click to the row under the tap.
    /// </summary>
    public int ButtonClickedRow = -1;
    public object ButtonClickedItem;

    protected override void InitControl()
    {
        base.InitControl();
        Bounds = new Rectangle(0, 0, 240, 32);
        Name = new FluidLabel("", 4, 0, 180, 32);
        Controls.Add(Name);
        Button = new FluidButton("+", 200, 4, 30, 24);
        // Right-anchored at x 200–230 in the 240-wide row, so x 215 is the button's centre in the
        // tests.
        Button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        Button.Click += delegate { ButtonClickedRow = ItemIndex; ButtonClickedItem = Item; };
        Controls.Add(Button);
    }

    protected override void OnBindValue(object value)
    {
        Name.Text = value as string;
        // A non-string value such as a GroupHeader leaves the label text null and hides the
        // button.
        Button.Visible = value is string;
    }

    protected override void OnItemUpdate(object value)
    {
        // Like PocketShopping's CategoryTemplate, which cannot take a GroupHeader here.
        if (value is GroupHeader)
            throw new InvalidOperationException("template bound to a header row");
    }
}

/// <summary>List box as the apps write theirs: themed OnPaintItem, OnItemClick override.</summary>
public class TestList : FluidListBox
{
    public readonly List<int> ItemClicks = new List<int>();
    public readonly List<object> Painted = new List<object>();
    public readonly List<int> Changes = new List<int>();

    protected override void InitControl()
    {
        base.InitControl();
        BackColor = Color.White;
        ItemHeight = 32;
        Template = new RowTemplate();
    }

    /// <summary>
    /// The cast holds because InitControl sets a RowTemplate.
    /// </summary>
    public RowTemplate Row { get { return (RowTemplate)Template; } }

    protected override void OnPaintItem(ListBoxItemPaintEventArgs e)
    {
        // Records the template's bound item when one is supplied, or else the raw item, before any
        // drawing, so tests can compare which items were painted and in what order.
        Painted.Add(e.Template != null ? e.Template.Item : e.Item);
        if (e.Item is GroupHeader)
        {
            // Headers get the default painting on blue; a selected row gets a red header
            // background and then the template drawn transparently on top.
            e.BackColor = Color.Blue;
            e.PaintDefault();
            e.Handled = true;
        }
        else if (e.IsSelected)
        {
            e.BackColor = Color.Red;
            e.PaintHeaderBackground();
            e.BackColor = Color.Transparent;
            e.PaintTemplate();
            e.Handled = true;
        }
        base.OnPaintItem(e);
    }

    protected override void OnItemClick(int index)
    {
        base.OnItemClick(index);
        ItemClicks.Add(index);
    }

    protected override void OnSelectedIndexChanged(int oldValue, int newValue)
    {
        base.OnSelectedIndexChanged(oldValue, newValue);
        Changes.Add(newValue);
    }

    /// <summary>
    /// Gives "Item 0" through "Item " + (count - 1).
    /// </summary>
    public static NotifyList Items(int count)
    {
        NotifyList list = new NotifyList();
        for (int i = 0; i < count; i++)
            list.Add("Item " + i);
        return list;
    }
}

public class ListBoxTests
{
    /// <summary>A list filling a 240 x 268 host: 8 rows of 32 are (partly) visible.</summary>
    private static TestList Show(TestHost host, NotifyList items)
    {
        FluidPanel panel = new TestPanel();
        TestList list = new TestList();
        list.Bounds = new Rectangle(0, 0, 240, 268);
        list.DataSource = items;
        panel.Controls.Add(list);
        panel.ShowMaximized(ShowTransition.None);
        // Focus makes TestHost.Key calls reach the list's OnKeyDown.
        list.Focus();
        return list;
    }

    /// <summary>
    /// The row centre in an unscrolled list, for example row 3 at 3 * 32 + 16 = 112.
    /// </summary>
    private static int RowCentre(int row) { return row * 32 + 16; }

    [Fact]
    public void LongListScrollsByDragAndKeysAndEnsureVisible()
    {
        using (TestHost host = new TestHost())
        {
            TestList list = Show(host, TestList.Items(30));
            Assert.True(list.IsItemVisible(0));
            // Row 12 starts at 384, below the host's 268-pixel bottom.
            Assert.False(list.IsItemVisible(12));

            // Drag up by 96 pixels (3 rows): a drag scrolls and clicks no row.
            host.Down(100, 200);
            // Moves in 10-pixel steps from y 190 down to 110 and then to 104, so the pointer ends
            // 96 pixels above the down, moving row 0 out of view and row 3 to the top.
            for (int y = 190; y >= 104; y -= 10) host.Move(100, y);
            host.Move(100, 104);
            host.Up(100, 104);
            Assert.False(list.IsItemVisible(0));
            Assert.True(list.IsItemVisible(3));
            Assert.Empty(list.ItemClicks);

            // Down moves the selection and scrolls it into view.
            list.SelectedItemIndex = 10;
            // The focused list gets the key: Down moves from 10 to 11, and Up moves back to 10.
            host.Key(Keys.Down);
            Assert.Equal(11, list.SelectedItemIndex);
            Assert.True(list.IsItemVisible(11));
            host.Key(Keys.Up);
            Assert.Equal(10, list.SelectedItemIndex);

            list.EnsureVisible(29);
            Assert.True(list.IsItemVisible(29));
            // The last row's bottom meets the list's bottom after 692 pixels of scroll, so row 21
            // (672–704) is the first one even partly visible and row 10 is well out of view.
            Assert.False(list.IsItemVisible(10));
            // An out-of-range index leaves the scroll where it was.
            list.EnsureVisible(-1);
            Assert.True(list.IsItemVisible(29));
        }
    }

    [Fact]
    public void RowTapUnderScrollSelectsTheRowUnderThePointer()
    {
        using (TestHost host = new TestHost())
        {
            TestList list = Show(host, TestList.Items(30));
            list.EnsureVisible(29);
            // The last row ends at the bottom: 30 * 32 - 268 = 692 pixels scrolled.
            int scroll = 30 * 32 - 268;
            // Row 25 spans 800–832 in the list, so with 692 scrolled its centre 816 is on screen
            // at y 124.
            host.Tap(50, 25 * 32 + 16 - scroll);
            Assert.Equal(25, list.SelectedItemIndex);
            Assert.Equal(new[] { 25 }, list.ItemClicks);
            // After the tap, the template must still be bound to the tapped row.
            Assert.Equal("Item 25", list.Row.Item);
        }
    }

    [Fact]
    public void TapOnButtonInRowReachesTheButtonBoundToThatRow()
    {
        using (TestHost host = new TestHost())
        {
            TestList list = Show(host, TestList.Items(10));
            host.Refresh();
            // y 112 is row 3's centre, so the tap lands on that row's button.
            host.Tap(215, RowCentre(3));
            Assert.Equal(3, list.Row.ButtonClickedRow);
            Assert.Equal("Item 3", list.Row.ButtonClickedItem);
            // The button took the tap: the row itself is not clicked.
            Assert.Empty(list.ItemClicks);
            // A repaint (e.g. under a dialog the button opened) leaves the template on that row.
            host.Refresh();
            Assert.Equal("Item 3", list.Row.Item);

            host.Tap(50, RowCentre(3));
            Assert.Equal(new[] { 3 }, list.ItemClicks);
        }
    }

    [Fact]
    public void AddingAndRemovingItemsShowsAtOnce()
    {
        using (TestHost host = new TestHost())
        {
            NotifyList items = TestList.Items(3);
            TestList list = Show(host, items);
            list.SelectedItemIndex = 1;
            host.Refresh();

            // No repaint is asked for here: the list follows ListChanged by itself.
            list.Painted.Clear();
            // After the insert "Item 1" moves from index 1 to index 2, and the painted order
            // starts with "New".
            items.Insert(0, "New");
            host.Update();
            Assert.Equal(new object[] { "New", "Item 0", "Item 1", "Item 2" }, list.Painted.ToArray());
            // The selection stays on its item.
            Assert.Equal(2, list.SelectedItemIndex);

            list.Painted.Clear();
            items.Remove("Item 1");
            host.Update();
            Assert.Equal(new object[] { "New", "Item 0", "Item 2" }, list.Painted.ToArray());
            // Removing the selected item itself clears the selection to -1.
            Assert.Equal(-1, list.SelectedItemIndex);
        }
    }

    [Fact]
    public void InsertAnimationGrowsTheNewRowIntoPlace()
    {
        using (TestHost host = new TestHost())
        {
            NotifyList items = TestList.Items(3);
            TestList list = Show(host, items);
            // With insert animation on, the new row starts with no height; the 40 pumps of 10 ms
            // below give the animation time to finish before the final Refresh.
            list.EnableInsertDeleteAnimation = true;
            host.Refresh();

            list.Painted.Clear();
            items.Insert(1, "New");
            host.Update();
            // First frame: the new row has no height yet.
            Assert.Equal(new object[] { "Item 0", "Item 1", "Item 2" }, list.Painted.ToArray());
            for (int i = 0; i < 40; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            list.Painted.Clear();
            host.Refresh();
            Assert.Equal(new object[] { "Item 0", "New", "Item 1", "Item 2" }, list.Painted.ToArray());
        }
    }

    [Fact]
    public void HeldButtonLooksPressedOnlyInItsOwnRow()
    {
        using (TestHost host = new TestHost())
        {
            TestList list = Show(host, TestList.Items(3));
            // Green makes the pressed look readable from pixels: the press on row 1's button is
            // held while the list is painted, and only row 1 may show green at x 205.
            list.Row.Button.PressedBackColor = Color.Green;
            host.Down(215, RowCentre(1));
            using (Bitmap bmp = new Bitmap(240, 268))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                // Painting into a bitmap through OnPaint, with the whole list as the clip, lets
                // the test read pixels without going through the form.
                list.OnPaint(new FluidPaintEventArgs(g, new Rectangle(0, 0, 240, 268)));
                for (int row = 0; row < 3; row++)
                    Assert.Equal(row == 1, bmp.GetPixel(205, RowCentre(row)).ToArgb() == Color.Green.ToArgb());
            }
            // Ends the press begun above.
            host.Up(215, RowCentre(1));
        }
    }

    [Fact]
    public void GroupHeaderPaintsAsHeaderAndSelectedRowWithItsColours()
    {
        // This test uses no host: the 96-high list holds three 32-pixel rows and is painted
        // straight into a bitmap.
        NotifyList items = new NotifyList();
        items.Add(new GroupHeader("Section"));
        items.Add("Item");
        items.Add("Other");
        TestList list = new TestList();
        list.Bounds = new Rectangle(0, 0, 100, 96);
        list.DataSource = items;
        list.SelectedItemIndex = 1;
        using (Bitmap bmp = new Bitmap(100, 96))
        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
        {
            list.OnPaint(new FluidPaintEventArgs(g, new Rectangle(0, 0, 100, 96)));
            // x 98 is near the right edge, and y 2, 34 and 66 fall in rows 0, 1 and 2: header
            // blue, selected row red, and the unselected row in the list's white BackColor.
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(98, 2).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(98, 34).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(98, 66).ToArgb());
        }
    }

    [Fact]
    public void SelectionStaysInsideTheRowsAndKeysSkipHeaders()
    {
        NotifyList items = TestList.Items(3);
        items.Insert(0, new GroupHeader("A"));
        items.Insert(2, new GroupHeader("B"));
        // [A] Item 0 [B] Item 1 Item 2
        TestList list = new TestList();
        list.Bounds = new Rectangle(0, 0, 240, 300);
        list.DataSource = items;

        list.SelectedItemIndex = 5;
        list.SelectedItemIndex = -7;
        // Both values lie outside indexes 0–4, so neither is taken and no change is recorded;
        // GetItem likewise returns null on either side of the range.
        Assert.Equal(-1, list.SelectedItemIndex);
        Assert.Empty(list.Changes);
        Assert.Null(list.GetItem(-1));
        Assert.Null(list.GetItem(5));

        // Index 0 is header A, so the first data item is at index 1.
        list.SelectFirstDataItem();
        Assert.Equal(1, list.SelectedItemIndex);
        KeyEventArgs down = new KeyEventArgs(Keys.Down);
        list.OnKeyDown(down);
        Assert.True(down.Handled);
        // Down skips header B at index 2 and lands on 3.
        Assert.Equal(3, list.SelectedItemIndex);
        list.SelectNextItem();
        list.SelectNextItem();
        // From 3, the first SelectNextItem goes to 4; the second, at the last item, records no
        // change.
        Assert.Equal(4, list.SelectedItemIndex);
        list.OnKeyDown(new KeyEventArgs(Keys.Up));
        list.OnKeyDown(new KeyEventArgs(Keys.Up));
        Assert.Equal(1, list.SelectedItemIndex);
        // Both Up presses together skip header B on the way from 4 back to 1, giving changes 1, 3,
        // 4, 3, 1.
        Assert.Equal(new[] { 1, 3, 4, 3, 1 }, list.Changes.ToArray());
        KeyEventArgs right = new KeyEventArgs(Keys.Right);
        list.OnKeyDown(right);
        // Right is not handled by the list, so it is left for the list's parents.
        Assert.False(right.Handled);

        // A new list starts with nothing selected.
        list.DataSource = TestList.Items(2);
        Assert.Equal(-1, list.SelectedItemIndex);
    }

    [Fact]
    public void NotifyListMarksModifiedAndHandsItselfToItsItems()
    {
        NotifyList list = new NotifyList();
        NotifyItemBase item = new NotifyItemBase();
        int raised = 0;
        // After Add and the reset to false the event has been raised once in total; Modify brings
        // it to two and Remove to three.
        list.ModifyChanged += delegate { raised++; };
        list.Add(item);
        Assert.True(list.Modified);
        // Add sets the item's List, and item.Modify then marks that list as modified.
        Assert.Same(list, item.List);
        list.Modified = false;
        Assert.Equal(1, raised);
        item.Modify();
        Assert.True(list.Modified);
        Assert.Equal(2, raised);
        list.Remove(item);
        Assert.Equal(3, raised);
    }
}
