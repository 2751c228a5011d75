/*
 * Tests NavigationPanel through TestPages, a three-page subclass whose pages each show a TestList
 * of ten items. TestPages logs each BeforeNavigate and SelectedIndexChanged call in order, so a
 * test can compare the exact sequence of navigation steps. The tests tap list rows under a
 * 32-pixel header and move between pages by method call, key and back button. They also swap
 * header buttons per page and change a page title and data source from a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Fluid.Classes;
using Fluid.Controls;
using Xunit;

/// <summary>Three pages of lists, built the way the apps build theirs in InitControl.</summary>
public class TestPages : NavigationPanel
{
    /// <summary>
    /// Each Lists[i] is the Control of PageList[i], and both arrays hold three entries.
    /// </summary>
    public readonly TestList[] Lists = new TestList[3];
    public readonly PageControl[] PageList = new PageControl[3];
    public readonly List<string> Log = new List<string>();
    public bool BackToFirst;

    protected override void InitControl()
    {
        base.InitControl();
        for (int i = 0; i < 3; i++)
        {
            PageList[i] = new PageControl("Page " + i);
            Lists[i] = new TestList();
            Lists[i].DataSource = TestList.Items(10);
            PageList[i].Control = Lists[i];
            Pages.Add(PageList[i]);
        }
        // Set before the handler is attached, so this first selection is not logged.
        SelectedIndex = 0;
        SelectedIndexChanged += delegate(object s, ChangedEventArgs<int> e) { Log.Add("changed " + e.NewValue); };
    }

    protected override void BeforeNavigate(int targetIndex, bool back)
    {
        base.BeforeNavigate(targetIndex, back);
        // Entries read "before <target> forward" or "before <target> back" and are added after the
        // base call.
        Log.Add("before " + targetIndex + (back ? " back" : " forward"));
    }

    protected override void OnNavigateBack()
    {
        // Like TravelLite: some pages go straight back to the first one.
        if (BackToFirst)
            GoBack(0);
        else
            base.OnNavigateBack();
    }
}

public class NavigationTests
{
    /// <summary>
    /// Rows of the selected page's list start below a header this many pixels high, which the tap
    /// coordinates add in.
    /// </summary>
    private const int Header = 32;

    [Fact]
    public void ThreePagesOfListsTapForwardAndBack()
    {
        using (TestHost host = new TestHost())
        {
            TestPages pages = new TestPages();
            pages.ShowMaximized(ShowTransition.None);
            pages.Focus();
            TestList first = pages.Lists[0];
            // Pins the list three Parent steps below the navigation panel.
            Assert.Same(pages, first.Parent.Parent.Parent);
            int changed = -1;
            first.SelectedIndexChanged += delegate(object s, ChangedEventArgs<int> e) { changed = e.NewValue; };

            // Row 2's centre is 32 + 2 * 32 + 16 = 112 below the host's top.
            host.Tap(50, Header + 2 * 32 + 16);
            Assert.Equal(2, first.SelectedItemIndex);
            Assert.Equal(2, changed);
            Assert.Equal(new[] { 2 }, first.ItemClicks);
            Assert.False(pages.BackButton.Visible);

            pages.Forward();
            // Forward moves one page: it shows page 1, reveals the back button and hides page 0's
            // control.
            Assert.Equal(1, pages.SelectedIndex);
            Assert.Equal("Page 1", pages.SelectedPage.Title);
            Assert.True(pages.BackButton.Visible);
            Assert.False(pages.PageList[0].Visible);
            host.Key(Keys.Down);
            // Down on a list with nothing selected picks row 0.
            Assert.Equal(0, pages.Lists[1].SelectedItemIndex);
            host.Tap(50, Header + 16);
            Assert.Equal(new[] { 0 }, pages.Lists[1].ItemClicks);

            host.Tap(pages.BackButton);
            Assert.Equal(0, pages.SelectedIndex);

            pages.Forward(2);
            pages.GoBack(0);
            Assert.Equal(0, pages.SelectedIndex);
            // Forward(2) jumps straight to page 2 and GoBack(0) straight to page 0, each logging
            // one before/changed pair.
            Assert.Equal(new[] { "before 1 forward", "changed 1", "before 0 back", "changed 0",
                "before 2 forward", "changed 2", "before 0 back", "changed 0" }, pages.Log.ToArray());
        }
    }

    [Fact]
    public void BackGoesOnePageAtATimeAndStopsAtTheFirst()
    {
        using (TestHost host = new TestHost())
        {
            TestPages pages = new TestPages();
            pages.ShowMaximized(ShowTransition.None);
            pages.SelectedIndex = 2;
            // Setting SelectedIndex directly logs a change but no BeforeNavigate.
            Assert.Equal(new[] { "changed 2" }, pages.Log.ToArray());

            host.Tap(pages.BackButton);
            pages.GoBack();
            pages.GoBack();
            host.Tap(pages.BackButton);
            Assert.Equal(0, pages.SelectedIndex);
            // Four back requests from page 2 log only two steps, so a back request on page 0 does
            // nothing.
            Assert.Equal(new[] { "changed 2", "before 1 back", "changed 1", "before 0 back", "changed 0" },
                pages.Log.ToArray());

            // An overridden OnNavigateBack decides where the back button goes.
            pages.SelectedIndex = 2;
            pages.BackToFirst = true;
            host.Tap(pages.BackButton);
            Assert.Equal(0, pages.SelectedIndex);
        }
    }

    [Fact]
    public void HeaderShowsTheSelectedPagesButtonsAndBackButton()
    {
        using (TestHost host = new TestHost())
        {
            TestPages pages = new TestPages();
            // Add is made with zero size; Edit takes page 0's back-button place, and Add sits
            // among the header buttons of pages 0 and 1.
            FluidButton add = new FluidButton("Add", 0, 0, 0, 0);
            FluidButton edit = new FluidButton("Edit", 0, 0, 40, 0);
            int edits = 0, adds = 0;
            add.Click += delegate { adds++; };
            edit.Click += delegate { edits++; };
            pages.PageList[0].BackButton = edit;
            pages.PageList[0].Buttons.Add(add);
            pages.PageList[1].Buttons.Add(add);
            pages.ShowMaximized(ShowTransition.None);

            host.Tap(edit);
            host.Tap(add);
            Assert.Equal(1, edits);
            Assert.Equal(1, adds);
            Assert.Equal(0, pages.SelectedIndex);
            // Add ends up wholly inside the right half of the host.
            Assert.True(add.Right <= host.Width && add.Left > host.Width / 2);

            pages.Forward(2);
            // Page 2 has neither button, so both leave the header; back on page 1, Add returns and
            // the standard back button shows.
            Assert.NotSame(pages.Header, add.Parent);
            Assert.NotSame(pages.Header, edit.Parent);
            pages.GoBack();
            Assert.Same(pages.Header, add.Parent);
            Assert.True(pages.BackButton.Visible);
        }
    }

    [Fact]
    public void TitleAndDataSourceSetOnWorkerThreadRepaintOnHostThread()
    {
        using (TestHost host = new TestHost())
        {
            TestPages pages = new TestPages();
            pages.ShowMaximized(ShowTransition.None);
            host.Update();
            int before = host.Paints;
            NotifyList items = TestList.Items(3);

            Thread worker = new Thread(() =>
            {
                // Both changes are made off the form's thread; the loop below then pumps messages
                // until the host repaints.
                pages.SelectedPage.Title = "Loaded";
                pages.Lists[0].DataSource = items;
            });
            worker.Start();
            worker.Join();
            // Cleared after the worker has finished, so only paints run by the message pump are
            // recorded and must show the three new items.
            pages.Lists[0].Painted.Clear();
            for (int i = 0; i < 50 && host.Paints == before; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(host.Paints > before);
            Assert.Equal(new object[] { "Item 0", "Item 1", "Item 2" }, pages.Lists[0].Painted.ToArray());
        }
    }
}
