/*
 * A vertical scrolling container: AndroidScrolView is the outer view and holds a vertical
 * AndroidLinearLayout as its content, whose layout size follows Width and Height. AndroidScrolView
 * decides per gesture whether to scroll itself or let an ancestor take the touches. It keeps
 * vertical drags while it can still scroll, and hands the gesture on at the top, at the bottom, or
 * for horizontal drags. ScrollEnabled switches its own interception off.
 */
using System;
using Android.Views;
using Android.Widget;

namespace Shared
{

    public class VerticalScrolViewLayout : ViewGroup
    {

        public VerticalScrolViewLayout() : base()
        {
            // No wrapped view is passed here, so the scroll view's OnTouchEvent forwards touches
            // to nothing.
            viewGroup = new AndroidScrolView(Application.Activity, null);
            realViewGroup = new AndroidLinearLayout(Application.Activity, this);
            (realViewGroup as AndroidLinearLayout).Orientation = Android.Widget.Orientation.Vertical;
            viewGroup.AddView(realViewGroup);
        }

        public override int Width
        {
            get
            {
                return base.Width;
            }

            set
            {
                base.Width = value;
                // Until IsCanRefresh is true, only the base value is stored; after that, the
                // content layout's width follows it.
                if (!IsCanRefresh)
                {
                    return;
                }
                var layoutParams = realViewGroup.LayoutParameters;
                layoutParams.Width = Width;
                realViewGroup.LayoutParameters = layoutParams;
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
                // As with Width, the content layout's height follows only once IsCanRefresh is
                // true.
                base.Height = value;
                if (!IsCanRefresh)
                {
                    return;
                }
                var layoutParams = realViewGroup.LayoutParameters;
                layoutParams.Height = Height;
                realViewGroup.LayoutParameters = layoutParams;

            }
        }
        public bool ScrollEnabled
        {
            get
            {
                return (viewGroup as AndroidScrolView).ScrollEnable;
            }
            set
            {
                (viewGroup as AndroidScrolView).ScrollEnable = value;
            }
        }
        public bool Decelerating
        {
            get
            {
                // Always reports false.
                return false;
            }
        }
    }

    class AndroidScrolView : ScrollView
    {
        View _view;
        /// <summary>
        /// When false, OnInterceptTouchEvent returns false at once, so this view never takes a
        /// gesture from its children.
        /// </summary>
        public bool ScrollEnable = true;
        public AndroidScrolView(Android.Content.Context context, View view) : base(context)
        {
            _view = view;
            this.VerticalScrollBarEnabled = true;
        }
        
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            Console.WriteLine($"{GetType()} Height->{Height} Width->{Width} DispatchTouchEvent->{e.Action}");

            if (e.Action == MotionEventActions.Down)
            {
                // Clears any earlier child request at the start of each gesture, in this view and
                // in its ancestors.
                RequestDisallowInterceptTouchEvent(false);
            }
            return base.DispatchTouchEvent(e);
        }
        /// <summary>
        /// Set on Down only, so dx and dy are measured from where the gesture began.
        /// </summary>
        float mLastX, mLastY;
        /// <summary>
        /// Last value passed to RequestDisallowInterceptTouchEvent; while it is true, children keep
        /// their touches.
        /// </summary>
        bool disallowIntercept;
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            Console.WriteLine($"{GetType()} Height->{Height} Width->{Width} OnInterceptTouchEvent->{ev.Action}");
            if (!ScrollEnable || disallowIntercept)
                return false;
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    mLastX = ev.RawX;
                    mLastY = ev.RawY;
                    // Ancestors are asked not to intercept until this view has judged the
                    // direction of the drag.
                    Parent?.RequestDisallowInterceptTouchEvent(true);

                    break;
                case MotionEventActions.Move:
                    var mLastestX = ev.RawX;
                    var mLastestY = ev.RawY;

                    var dx = mLastestX - mLastX;
                    var dy = mLastestY - mLastY;
                    if (Math.Abs(dx) < Math.Abs(dy))
                    {

                        // Pulling down while already at the top cannot scroll, so ancestors may
                        // take the gesture and this view declines it.
                        if (dy > 0 && ScrollY == 0)
                        {
                            Parent?.RequestDisallowInterceptTouchEvent(false);
                            return false;
                        }
                        int childHeight = 0;
                        if (0 < ChildCount)
                        {
                            // The last child's bottom serves as the content height, and it stays 0
                            // with no children. For example, a bottom of 3000, ScrollY 1200 and
                            // Height 1800 leave 1800, which counts as the bottom.
                            childHeight = GetChildAt(ChildCount - 1).Bottom;
                        }
                        var leftSpace = childHeight - ScrollY; //判断是否已经到底了
                        // An upward drag at the bottom also goes to the parent. "At the bottom"
                        // means the content that remains fits in the visible height.
                        if (dy < 0 && leftSpace <= Height)
                        {
                            Parent?.RequestDisallowInterceptTouchEvent(false);
                            return false;
                        }
                    }
                    else if (4 < Math.Abs(dx))
                    {
                        // A horizontal move of more than 4 px is released to ancestors, such as a
                        // swipeable row.
                        Parent?.RequestDisallowInterceptTouchEvent(false);
                    }
                    break;
                default:
                    break;
            }
            // In the remaining cases, the ScrollView's own logic decides whether to intercept.
            return base.OnInterceptTouchEvent(ev);

        }


        public override bool OnTouchEvent(MotionEvent e)
        {
            Console.WriteLine($"{GetType()} Height->{Height} Width->{Width} OnInterceptTouchEvent->{e.Action}");
            // The wrapped view sees each touch before the scroll view handles it, and returning
            // true keeps the gesture here.
            _view?.TouchEvent(e);
            base.OnTouchEvent(e);
            return true;
        }
        public override void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            // Stored for OnInterceptTouchEvent and also passed up to the parent.
            this.disallowIntercept = disallowIntercept;
            Console.WriteLine($"{this.GetType()} Height->{Height} RequestDisallowInterceptTouchEvent->{disallowIntercept}");

            base.RequestDisallowInterceptTouchEvent(disallowIntercept);
            Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }
    }
}
