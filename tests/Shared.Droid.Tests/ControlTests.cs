/*
 * Drives the shared controls with simulated touches on the launched activity's root frame. The
 * tests cover swiping rows open to reveal button strips, picking from a spinner's overlay list,
 * scrolling a vertical list and snapping a paged flow. Root launches the activity and keeps the
 * root frame, which Tap, Swipe and TapOn all target. TapOn turns a view's screen position into a
 * tap one pixel inside its top-left corner. Each test sizes its control and runs the phone until
 * idle before touching it, so child positions are laid out first.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Shared;
using StandIn;
using Xunit;

namespace Shared.Droid.Tests
{
    public class ControlTests : PhoneTest
    {
        /// <summary>
        /// Returns true from the first move it sees onward, taking the gesture from its child. It
        /// keeps Intercepted set, so the test can tell whether the scrolling child kept the parent
        /// from intercepting.
        /// </summary>
        class InterceptingFrame : FrameLayout
        {
            public bool Intercepted;
            public InterceptingFrame(Android.Content.Context context) : base(context) { }
            public override bool OnInterceptTouchEvent(MotionEvent ev) => Intercepted |= ev.Action == MotionEventActions.Move;
        }

        /// <summary>
        /// Collects each view and position that ViewFlow reports on a page switch, in order.
        /// </summary>
        class SwitchListener : ViewFlow.ViewSwitchListener
        {
            public readonly List<(Android.Views.View, int)> Switches = new List<(Android.Views.View, int)>();
            public void onSwitched(Android.Views.View view, int position) => Switches.Add((view, position));
        }

        FrameLayout root;

        FrameLayout Root()
        {
            Launch();
            return root = Shared.Application.RootFrameLayout;
        }

        /// <summary>
        /// Yields the view and then all of its descendants depth first, so buttons inside the
        /// spinner overlay are found at any depth.
        /// </summary>
        static IEnumerable<Android.Views.View> Descendants(Android.Views.View view) =>
            new[] { view }.Concat(view is Android.Views.ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Descendants(group.GetChildAt(i))) : new Android.Views.View[0]);

        void TapOn(Android.Views.View view)
        {
            var location = new int[2];
            view.GetLocationOnScreen(location);
            Tap(root, location[0] + 1, location[1] + 1);
        }

        [Fact]
        public void RowSwipesOpenAndCloseItsButtonStrips()
        {
            Root();
            var row = new RowLayout();
            root.AddView(row.AndroidView, new FrameLayout.LayoutParams(1000, 100) { TopMargin = 200 });
            row.Width = 1000;
            row.Height = 100;
            int taps = 0;
            row.MouseUpEventHandler += (sender, e) => taps++;
            row.AddRightView(new Shared.Button());
            Phone.RunUntilIdle();
            var frame = (Android.Views.ViewGroup)row.AndroidView;
            // Child 2 is the content whose left margin moves. The asserts below show child 0 as
            // the left strip, child 1 as the right strip and child 3 as the line.
            var content = (FrameLayout.LayoutParams)frame.GetChildAt(2).LayoutParameters;

            // There are no left views yet, so a rightward swipe leaves the content in place.
            Swipe(root, 200, 250, 500, 250);
            Assert.Equal(0, content.LeftMargin);

            row.AddLeftView(new Shared.Button());
            row.AddLeftView(new Shared.Button());
            Swipe(root, 800, 250, 500, 250);
            // A leftward swipe opens the one-button right strip by Dip2Px(100). Further down, the
            // two-button left strip opens by Dip2Px(200), which is 100 dip per button.
            Assert.Equal(-DensityUtil.Dip2Px(100), content.LeftMargin);
            Assert.Equal(1, frame.GetChildAt(1).Alpha);
            // Swiping back closes the strip and sets its alpha to 0 again.
            Swipe(root, 500, 250, 800, 250);
            Assert.Equal(0, content.LeftMargin);
            Assert.Equal(0, frame.GetChildAt(1).Alpha);
            Swipe(root, 200, 250, 500, 250);
            Assert.Equal(DensityUtil.Dip2Px(200), content.LeftMargin);
            Assert.Equal(1, frame.GetChildAt(0).Alpha);
            // None of the swipes counted as a tap for MouseUpEventHandler.
            Assert.Equal(0, taps);

            // A plain tap raises MouseUpEventHandler exactly once.
            Tap(root, 600, 250);
            Assert.Equal(1, taps);

            row.LineColor = 0xFF102030;
            // LineColor takes an ARGB value: 0xFF102030 is alpha 0xFF, red 0x10, green 0x20 and
            // blue 0x30.
            Assert.Equal(Android.Graphics.Color.Argb(0xFF, 0x10, 0x20, 0x30), ((ColorDrawable)frame.GetChildAt(3).Background).Color);
        }

        [Fact]
        public void SpinnerShowsItsOptionsAndTakesAPick()
        {
            Root();
            var picks = new List<int>();
            var spinner = new Spinner { AdapterStr = new[] { "A", "B", "C" } };
            spinner.SelectedItemChanged = (view, row) => picks.Add(view == spinner ? row : -1);
            root.AddView(spinner.AndroidView, new FrameLayout.LayoutParams(300, 80) { TopMargin = 100 });
            Phone.RunUntilIdle();

            // The spinner has a top of 100 and a height of 80, so y 140 is its middle. Tapping
            // there adds its option overlay as a second child of the root.
            Tap(root, 150, 140);
            Assert.Equal(2, root.ChildCount);
            var overlay = root.GetChildAt(1);
            var buttons = Descendants(overlay).OfType<Android.Widget.Button>().ToList();
            Assert.Equal(new[] { "A", "B", "C" }, buttons.Select(b => b.Text));
            // Picking B reports row 1 with the spinner as sender, updates Text and CurrentRow, and
            // removes the overlay.
            TapOn(buttons[1]);
            Assert.Equal(new[] { 1 }, picks);
            Assert.Equal("B", spinner.Text);
            Assert.Equal(1, spinner.CurrentRow);
            Assert.Equal(1, root.ChildCount);

            Tap(root, 150, 140);
            // A tap away from the option buttons closes the overlay and reports no pick.
            Tap(root, 500, 10);
            Assert.Equal(1, root.ChildCount);
            Assert.Equal(new[] { 1 }, picks);

            spinner.CurrentRow = 2;
            Assert.Equal("C", spinner.Text);
            // Row 7 is beyond the three options and leaves Text at C. Refresh then shows A.
            spinner.CurrentRow = 7;
            Assert.Equal("C", spinner.Text);
            spinner.Refresh();
            Assert.Equal("A", spinner.Text);

            // With no handler set, a pick still updates Text and CurrentRow.
            spinner.SelectedItemChanged = null;
            Tap(root, 150, 140);
            TapOn(Descendants(root.GetChildAt(1)).OfType<Android.Widget.Button>().Last());
            Assert.Equal("C", spinner.Text);
            Assert.Equal(2, spinner.CurrentRow);

            // With no options, a tap opens no overlay.
            spinner.AdapterStr = null;
            Tap(root, 150, 140);
            Assert.Equal(1, root.ChildCount);
        }

        [Fact]
        public void VerticalListScrollsWithinItsContent()
        {
            Root();
            var parent = new InterceptingFrame(Activity);
            root.AddView(parent, new FrameLayout.LayoutParams(400, 400));
            var list = new VerticalScrolViewLayout();
            parent.AddView(list.AndroidView, new FrameLayout.LayoutParams(400, 400));
            list.Width = 400;
            list.Height = 400;
            for (int i = 0; i < 10; i++)
            {
                var child = new Shared.Button();
                list.AddView(child);
                // Ten buttons 100 pixels high in a 400-pixel list give 1000 pixels of content, so
                // ScrollY can reach 600 at most.
                child.Height = 100;
            }
            Phone.RunUntilIdle();
            var scroll = (ScrollView)list.AndroidView;

            // A 250-pixel upward drag scrolls by 250. The next 380-pixel drag would reach 630 but
            // stops at the 600 limit.
            Swipe(root, 200, 350, 200, 100);
            Assert.Equal(250, scroll.ScrollY);
            Swipe(root, 200, 390, 200, 10);
            Assert.Equal(600, scroll.ScrollY);
            // While it was scrolling within its content, the list kept the parent from
            // intercepting.
            Assert.False(parent.Intercepted);

            // With scrolling turned off, the drag moves nothing.
            list.ScrollEnabled = false;
            Swipe(root, 200, 100, 200, 350);
            Assert.Equal(600, scroll.ScrollY);

            list.ScrollEnabled = true;
            scroll.ScrollTo(0, 0);
            // At the top, a downward drag has nothing to scroll, and the parent's intercept check
            // then sees the move.
            Swipe(root, 200, 100, 200, 350);
            Assert.Equal(0, scroll.ScrollY);
            Assert.True(parent.Intercepted);
        }

        [Fact]
        public void PagesSnapToTheNextOrPreviousPage()
        {
            Root();
            var pages = new PageLayout();
            root.AddView(pages.AndroidView, new FrameLayout.LayoutParams(720, 400));
            pages.Width = 720;
            pages.Height = 400;
            for (int i = 0; i < 3; i++) pages.AddView(new Shared.Button());
            var flow = (ViewFlow)pages.AndroidView;
            var listener = new SwitchListener();
            flow.setOnViewSwitchListener(listener);
            Phone.RunUntilIdle();

            // A 100-pixel drag on a 720-pixel page is too short to leave page 0, and no switch is
            // reported.
            Swipe(root, 400, 200, 300, 200);
            Assert.Equal(0, flow.ScrollX);
            Assert.Empty(listener.Switches);

            // A 500-pixel drag moves to page 1 at ScrollX 720 and reports child 1 once.
            Swipe(root, 600, 200, 100, 200);
            Assert.Equal(720, flow.ScrollX);
            Assert.Equal((flow.GetChildAt(1), 1), Assert.Single(listener.Switches));

            flow.SetSelection(0);
            // Given the last two Swipe arguments, the same 100-pixel drag now does move on to page
            // 1, unlike the first one.
            Swipe(root, 400, 200, 300, 200, 5, 10);
            Assert.Equal(720, flow.ScrollX);
            Assert.Equal(1, listener.Switches.Last().Item2);

            // SetSelection(2) scrolls to 2 × 720 = 1440 and reports page 2. Index 9 is out of
            // range and changes neither the position nor the reports.
            flow.SetSelection(2);
            Phone.RunUntilIdle();
            Assert.Equal(1440, flow.ScrollX);
            Assert.Equal((flow.GetChildAt(2), 2), listener.Switches.Last());
            int heard = listener.Switches.Count;
            flow.SetSelection(9);
            Phone.RunUntilIdle();
            Assert.Equal(1440, flow.ScrollX);
            Assert.Equal(heard, listener.Switches.Count);

            // A slow drag across two pages snaps two pages on.
            flow.SetSelection(0);
            // From x 700 to -500 is 1200 pixels, more than one and a half 720-pixel pages, and the
            // flow ends at page 2 with ScrollX 1440.
            Swipe(root, 700, 200, -500, 200, 40, 100);
            Assert.Equal(1440, flow.ScrollX);
            Assert.Equal((flow.GetChildAt(2), 2), listener.Switches.Last());
        }
    }
}
