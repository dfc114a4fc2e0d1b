/*
 * A button that, when released, opens a full-screen list of the AdapterStr entries over the app's
 * root layout and shows the chosen entry as its text. The overlay is a translucent ScrollView
 * holding a vertical layout: an optional blank filler on top, then one button per entry, with 1 dp
 * lines between entries, sliding up from below. Tapping an entry removes the overlay, stores its
 * index in currentRow, raises SelectedItemChanged and sets Text. Releasing a touch on the filler
 * only removes the overlay.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Java.Lang;
using Java.Util;
namespace Shared
{
    public class Spinner : Button
    {

        public Spinner() : base()
        {
            TextColor = 4278221567;
            Radius = 10;
            BorderWidth = (uint)DensityUtil.Dip2Px(1);
            MouseUpEventHandler += (sender, e) =>
            {
                // With no entries, the tap opens nothing.
                if (AdapterStr == null || AdapterStr.Length == 0)
                    return;
                ScrollView tempScrolView = new ScrollView(Application.Activity);
                tempScrolView.VerticalScrollBarEnabled = false;
                Application.RootFrameLayout.AddView(tempScrolView, new Android.Views.ViewGroup.LayoutParams(Application.CurrentWidth, Application.CurrentHeight));
                tempScrolView.BringToFront();
                tempScrolView.Alpha = 0.94f;
                LinearLayout tempLayout = new LinearLayout(Application.Activity);
                tempLayout.Orientation = Orientation.Vertical;
                tempScrolView.AddView(tempLayout, new Android.Views.ViewGroup.LayoutParams(tempScrolView.LayoutParameters.Width, Android.Views.ViewGroup.LayoutParams.WrapContent));

                int height = 40 ;
                // Each entry is budgeted 41 dp, a 40 dp button plus a 1 dp line; for example,
                // three entries where Dip2Px(41) is 82 give 246 px.
                int popViewHeight = AdapterStr.Length * DensityUtil.Dip2Px(height+1);
                // When the list is shorter than the screen, a filler takes the remaining height so
                // the entries sit at the bottom; a taller list gets no filler and scrolls instead.
                if (popViewHeight < tempScrolView.LayoutParameters.Height)
                {
                    TextView backView = new TextView(Application.Activity);
                    backView.Touch += (sender1, e1) =>
                    {
                        if (e1.Event.Action == Android.Views.MotionEventActions.Up)
                        {
                            ((Android.Views.ViewGroup)tempScrolView.Parent).RemoveView(tempScrolView);
                        }
                    };
                    tempLayout.AddView(backView, new Android.Views.ViewGroup.LayoutParams(tempScrolView.LayoutParameters.Width, tempScrolView.LayoutParameters.Height - popViewHeight));
                }
                LinearLayout frameLayout = new LinearLayout(Application.Activity);
                frameLayout.Orientation = Orientation.Vertical;
                tempLayout.AddView(frameLayout, new Android.Views.ViewGroup.LayoutParams(tempLayout.LayoutParameters.Width, Android.Views.ViewGroup.LayoutParams.WrapContent));
                for (int i = 0; i < AdapterStr.Length; i++)
                {
                    Android.Widget.Button button = new Android.Widget.Button(Application.Activity);
                    button.Text = AdapterStr[i];
                    button.SetTextColor(new Android.Graphics.Color(109, 109, 114));
                    button.SetBackgroundColor(Android.Graphics.Color.White);
                    // The index travels in Tag so that the click handler knows which entry was
                    // chosen.
                    button.Tag = i;
                    button.Click += (sender1, e1) =>
                    {
                        ((Android.Views.ViewGroup)tempScrolView.Parent).RemoveView(tempScrolView);
                        // A tap selects the row and shows its text, with or without a
                        // SelectedItemChanged handler.
                        currentRow = (int)button.Tag;
                        if (SelectedItemChanged != null)
                        {
                            SelectedItemChanged(this, (int)button.Tag);
                        }
                        Text = AdapterStr[(int)button.Tag];

                    };
                    frameLayout.AddView(button, new Android.Views.ViewGroup.LayoutParams(frameLayout.LayoutParameters.Width, DensityUtil.Dip2Px(height)));
                    // Lines go between entries only, with none after the last.
                    if (i != AdapterStr.Length - 1)
                    {
                        TextView textView = new TextView(Application.Activity);
                        textView.SetBackgroundColor(new Android.Graphics.Color(221, 221, 221));
                        frameLayout.AddView(textView, new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, DensityUtil.Dip2Px(1)));
                    }

                }
                // The overlay starts one full height of the scroll view below its place and slides
                // up into place over 500 ms.
                tempScrolView.Animation = new Android.Views.Animations.TranslateAnimation(Android.Views.Animations.Dimension.RelativeToSelf, 0.0f, Android.Views.Animations.Dimension.RelativeToSelf, 0.0f, Android.Views.Animations.Dimension.RelativeToSelf, 1, Android.Views.Animations.Dimension.RelativeToSelf, 0.0f);

                tempScrolView.Animation.Duration = 500;
                tempScrolView.Animation.StartNow();
            };

        }

        public int CurrentRow
        {
            get
            {
                return currentRow;
            }

            set
            {
                // Out-of-range values and a missing AdapterStr are ignored, leaving both
                // currentRow and Text unchanged.
                if (AdapterStr == null || value < 0 || AdapterStr.Length <= value)
                    return;
                currentRow = value;
                Text = AdapterStr[value];
            }
        }
        private int currentRow;
        public string[] AdapterStr { get; set; }
        /// <summary>
        /// Receives the spinner and the chosen index; the click handler checks it for null before
        /// calling it.
        /// </summary>
        public System.Action<View, int> SelectedItemChanged;

        public override void Refresh()
        {
            base.Refresh();
            // Selects the first entry, which only takes effect when AdapterStr has at least one
            // entry.
            CurrentRow = 0;
        }
    }

}
