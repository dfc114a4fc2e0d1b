/*
 * Builds a swipeable row in which a FrameLayout stacks a hidden left panel, a hidden right panel,
 * the row view that realViewGroup points to, and a 1 dp bottom divider. The inner AndroidRowLayout
 * watches touches. On a mostly horizontal drag past the touch slop it calls openRightMenu or
 * openLeftMenu, at most once per gesture. Opening a panel shifts the row view by the panel's width
 * through its left margin and makes the panel opaque. A swipe the other way while a panel is open
 * only closes it. Panels are filled through AddLeftView and AddRightView, one subViewWidth cell
 * per view.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace Shared
{
    public class RowLayout : ViewGroup
    {
        public RowLayout()
        {
            viewGroup = new FrameLayout(Application.Activity);
            androidRowLayout = new AndroidRowLayout(Application.Activity,this);
            // A right-to-left swipe reveals the right panel and a left-to-right swipe reveals the
            // left one; the lambdas defer to the private methods below.
            androidRowLayout.RightToLeftAction = () => openRightMenu();
            androidRowLayout.LeftToRightAction = () => openLeftMenu();
            realViewGroup = androidRowLayout;
            // Both panels start fully transparent, so they stay invisible beneath the row until a
            // swipe sets Alpha to 1.
            leftLinarLayout = new LinearLayout(Application.Activity) { Orientation = Android.Widget.Orientation.Horizontal, Alpha = 0 };
            rightLinarLayout = new LinearLayout(Application.Activity) { Orientation = Android.Widget.Orientation.Horizontal, Alpha = 0 };
            lineLinearLayout = new LinearLayout(Application.Activity);
            // Assigning through the setter gives the divider its starting color, so this line must
            // come after lineLinearLayout is created.
            LineColor = lineColor;

            // A FrameLayout draws later children on top, so this order puts both panels under the
            // row view and the divider above everything, pinned to the bottom edge.
            viewGroup.AddView(leftLinarLayout, new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.MatchParent));
            viewGroup.AddView(rightLinarLayout, new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.MatchParent));
            viewGroup.AddView(androidRowLayout, new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent));
            viewGroup.AddView(lineLinearLayout, new FrameLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, DensityUtil.Dip2Px(1), GravityFlags.Bottom));

        }
        private uint lineColor = 0x62818181;
        public virtual uint LineColor
        {
            get
            {
                return lineColor;
            }
            set
            {
                lineColor = value;
                // Each channel is one byte of the packed ARGB value: the shift moves it to the low
                // byte and % 256 drops the rest, so 0x80FF0000 yields A 128, R 255, G 0, B 0.
                byte R = (byte)((lineColor >> 16) % (1 << 8));
                byte G = (byte)((lineColor >> 8) % (1 << 8));
                byte B = (byte)((lineColor >> 0) % (1 << 8));
                byte A = (byte)((lineColor >> 24) % (1 << 8));
                lineLinearLayout.SetBackgroundColor(Android.Graphics.Color.Argb(A,R, G, B));
            }
        }
        /// <summary>
        /// Width of each panel cell in dp, converted to pixels by Dip2Px wherever it is used.
        /// </summary>
        private int subViewWidth = 100;

        /// <summary>
        /// Runs on a left-to-right swipe. If the right panel is open, this swipe only closes it.
        /// With no left cells it does nothing. Otherwise the row slides right by the left panel's
        /// width, so two cells move it 2 × Dip2Px(100) pixels.
        /// </summary>
        private void openLeftMenu()
        {
            if (androidRowLayout.isShowRight)
            {
                hideRightMenu();
            }
            else if (leftLinarLayout.ChildCount == 0)
                return;
            else
            {
                // openRightMenu reads this flag, so the opposite swipe closes this panel instead
                // of opening the other one.
                androidRowLayout.isShowLeft = true;
                // The layout parameters are assigned back after editing so that the view lays
                // itself out again with the new margin.
                FrameLayout.LayoutParams layoutParams = (FrameLayout.LayoutParams)androidRowLayout.LayoutParameters;
                layoutParams.LeftMargin = leftLinarLayout.LayoutParameters.Width;
                androidRowLayout.LayoutParameters = layoutParams;
                leftLinarLayout.Alpha = 1;
                // The animation is created once and then reused; it starts the panel offset by a
                // tenth of its own width and slides it into place over 200 ms.
                if (leftLinarLayout.Animation == null)
                {
                    leftLinarLayout.Animation = new Android.Views.Animations.TranslateAnimation(Android.Views.Animations.Dimension.RelativeToSelf, 0.1f, Android.Views.Animations.Dimension.RelativeToSelf, 0.0f, Android.Views.Animations.Dimension.RelativeToSelf, -0.0f, Android.Views.Animations.Dimension.RelativeToSelf, 0.0f);
                    leftLinarLayout.Animation.Duration = 200;
                }
                leftLinarLayout.Animation.Reset();
                leftLinarLayout.Animation.StartNow();
            }
        }
        /// <summary>
        /// Undoes openLeftMenu: it clears the flag, puts the row back at margin 0 and makes the
        /// panel transparent again, with no animation.
        /// </summary>
        private void hideLeftMenu()
        {
            androidRowLayout.isShowLeft = false;
            FrameLayout.LayoutParams layoutParams = (FrameLayout.LayoutParams)androidRowLayout.LayoutParameters;
            layoutParams.LeftMargin = 0;
            androidRowLayout.LayoutParameters = layoutParams;
            leftLinarLayout.Alpha = 0;

        }
        private void openRightMenu()
        {
            if (androidRowLayout.isShowLeft)
            {
                hideLeftMenu();
            }
            else if (rightLinarLayout.ChildCount == 0)
                return;
            else
            {
                androidRowLayout.isShowRight = true;
                FrameLayout.LayoutParams layoutParams = (FrameLayout.LayoutParams)androidRowLayout.LayoutParameters;
                // A negative margin moves the row left, so the right panel, which sits against the
                // right edge, shows through.
                layoutParams.LeftMargin = -rightLinarLayout.LayoutParameters.Width;
                androidRowLayout.LayoutParameters = layoutParams;
                this.rightLinarLayout.Alpha = 1;
                if (rightLinarLayout.Animation == null)
                {
                    // Mirror of the left animation: it starts a tenth of the panel's width to the
                    // left.
                    rightLinarLayout.Animation = new Android.Views.Animations.TranslateAnimation(Android.Views.Animations.Dimension.RelativeToSelf, -0.1f, Android.Views.Animations.Dimension.RelativeToSelf, 0.0f, Android.Views.Animations.Dimension.RelativeToSelf, -0.0f, Android.Views.Animations.Dimension.RelativeToSelf, 0.0f);
                    rightLinarLayout.Animation.Duration = 200;
                }
                rightLinarLayout.Animation.Reset();
                rightLinarLayout.Animation.StartNow();
            }
        }
        private void hideRightMenu()
        {
            androidRowLayout.isShowRight = false;
            FrameLayout.LayoutParams layoutParams = (FrameLayout.LayoutParams)androidRowLayout.LayoutParameters;
            layoutParams.LeftMargin = 0;
            androidRowLayout.LayoutParameters = layoutParams;
            rightLinarLayout.Alpha = 0;

        }

        private LinearLayout leftLinarLayout, rightLinarLayout, lineLinearLayout;
        private AndroidRowLayout androidRowLayout;
        public override int Width
        {
            get
            {
                return base.Width;
            }

            set
            {
                base.Width = value;
                // Until IsCanRefresh is true, only the base value is stored; after that, the inner
                // row view's layout width follows it.
                if (!IsCanRefresh)
                {
                    return;
                }
                var layoutParams = androidRowLayout.LayoutParameters;
                layoutParams.Width = Width;
                androidRowLayout.LayoutParameters = layoutParams;
            }
        }
        public override int Height
        {
            get
            {
                return base.Height;
            }

            set
            {
                base.Height = value;
                // Same rule as Width: the inner row view's height follows only once IsCanRefresh
                // is true.
                if (!IsCanRefresh)
                {
                    return;
                }
                var layoutParams = androidRowLayout.LayoutParameters;
                layoutParams.Height = Height;
                androidRowLayout.LayoutParameters = layoutParams;
            }
        }
        /// <summary>
        /// Appends a cell to the left panel that is subViewWidth dp wide and as tall as the row's
        /// layout height at this moment. It then widens the panel to cells × cell width, so that
        /// openLeftMenu shifts the row by exactly the panel's width.
        /// </summary>
        public void AddLeftView(View view)
        {
            leftLinarLayout.AddView(view.AndroidView, new Android.Views.ViewGroup.LayoutParams(DensityUtil.Dip2Px(subViewWidth), androidRowLayout.LayoutParameters.Height));
            leftLinarLayout.LayoutParameters.Width = leftLinarLayout.ChildCount * DensityUtil.Dip2Px(subViewWidth);
            // The wrapped view's Parent, Width and Height are set to match the Android cell just
            // added.
            view.Parent = this;
            view.Width = DensityUtil.Dip2Px(subViewWidth);
            view.Height = androidRowLayout.LayoutParameters.Height;
        }
        public void AddRightView(View view)
        {
            rightLinarLayout.AddView(view.AndroidView, new Android.Views.ViewGroup.LayoutParams(DensityUtil.Dip2Px(subViewWidth), androidRowLayout.LayoutParameters.Height));
            // The panel grows with each cell, and its left margin then pins its right edge to the
            // row's right edge: a 1080 px row with one 300 px cell gives a margin of 780. The
            // margin uses the row's width at the time of this call.
            rightLinarLayout.LayoutParameters.Width = rightLinarLayout.ChildCount * DensityUtil.Dip2Px(subViewWidth);
            ((FrameLayout.LayoutParams)rightLinarLayout.LayoutParameters).LeftMargin = androidRowLayout.LayoutParameters.Width - rightLinarLayout.LayoutParameters.Width;
            view.Parent = this;
            view.Width = DensityUtil.Dip2Px(subViewWidth);
            view.Height = androidRowLayout.LayoutParameters.Height;
        }
        /// <summary>
        /// Row view that decides whether a drag is a swipe. dx and dy are measured from the Down
        /// position, because mLastX and mLastY are set only on Down.
        /// </summary>
        class AndroidRowLayout : FrameLayout
        {
            View _view;
            float mLastX, mLastY;
            /// <summary>
            /// Recomputed on each read from the view's context.
            /// </summary>
            private int mTouchSlop => ViewConfiguration.Get(Context).ScaledTouchSlop;
            /// <summary>
            /// Set by the enclosing class to say which panel is open; openLeftMenu and
            /// openRightMenu read it to choose between opening and closing.
            /// </summary>
            internal bool isShowLeft, isShowRight;
            public AndroidRowLayout(Android.Content.Context context, View view) : base(context)
            {
                _view = view;
            }
            public Action RightToLeftAction;
            public Action LeftToRightAction;
            /// <summary>
            /// isActioned makes a swipe fire at most once per gesture and stops forwarding touches
            /// to _view after that. disallowIntercept records the last request from a child.
            /// </summary>
            bool isActioned;
            bool disallowIntercept;
            /// <summary>
            /// Used by both interception and touch handling. It returns true only for a Move that
            /// is more horizontal than vertical, which is the signal to take over the gesture.
            /// </summary>
            private bool action(MotionEvent e)
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        mLastX = e.RawX;
                        mLastY = e.RawY;
                        // Ancestors are asked not to intercept yet, so that the row gets to see
                        // the first moves.
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                        break;
                    case MotionEventActions.Move:
                        var mLastestX = e.RawX;
                        var mLastestY = e.RawY;

                        var dx = mLastestX - mLastX;
                        var dy = mLastestY - mLastY;
                        if (Math.Abs(dy) < Math.Abs(dx))
                        {
                            if (!isActioned)
                            {
                                // Beyond the slop in either direction the matching action runs;
                                // within it nothing fires, but the horizontal move is still
                                // claimed.
                                if (dx < -mTouchSlop)
                                {
                                    isActioned = true;
                                    RightToLeftAction?.Invoke();
                                }
                                if (mTouchSlop < dx)
                                {
                                    isActioned = true;
                                    LeftToRightAction?.Invoke();
                                }
                            }
                            return true;
                        }
                        else if (4 < Math.Abs(dy))
                        {
                            // A vertical move of more than 4 px hands the gesture back to
                            // ancestors, such as a scrolling list.
                            Parent?.RequestDisallowInterceptTouchEvent(false);
                        }
                        break;
                    default:
                        break;
                }
                return false;
            }
            public override bool DispatchTouchEvent(MotionEvent e)
            {
                Console.WriteLine($"{GetType()} Height->{Height} Width->{Width} DispatchTouchEvent->{e.Action}");
                // Each gesture starts fresh: the swipe flag is cleared and interception is allowed
                // again, both here and, through the override below, in every ancestor.
                if (e.Action == MotionEventActions.Down)
                {
                    isActioned = false;
                    RequestDisallowInterceptTouchEvent(false);
                }
                return base.DispatchTouchEvent(e);
            }
            public override bool OnInterceptTouchEvent(MotionEvent e)
            {
                Console.WriteLine($"{GetType()} Height->{Height} Width->{Width} OnInterceptTouchEvent->{e.Action}");

                // A child that asked not to be intercepted keeps its touches.
                if (disallowIntercept)
                    return false;
                if (action(e))
                    return true;
                return base.OnInterceptTouchEvent(e);
            }


            public override bool OnTouchEvent(MotionEvent e)
            {
                Console.WriteLine($"{this.GetType()} Height->{Height} Width->{Width} OnTouchEvent->{e.Action}");

                // Touches go to the wrapped view until a swipe fires. action still runs, so a
                // gesture that started on the row itself can be recognised.
                if (!isActioned)
                    _view.TouchEvent(e);
                action(e);
                // Returning true keeps the rest of the gesture coming to this view.
                return true;
            }
            public override void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
            {
                // The flag is stored for OnInterceptTouchEvent, and the request is passed to the
                // parent as well as to the base class.
                this.disallowIntercept = disallowIntercept;
                Console.WriteLine($"{this.GetType()} Height->{Height} RequestDisallowInterceptTouchEvent->{disallowIntercept}");

                base.RequestDisallowInterceptTouchEvent(disallowIntercept);
                Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
            }
        }
    }
}
