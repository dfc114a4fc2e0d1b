using System;
using Android.Views;

namespace Shared
{
    /// <summary>
    /// Base of the Shared controls: wraps an Android view, keeps its size and takes the touches
    /// that the Android view hands on. Width and Height reach the Android view's layout params
    /// once it is in a parent.
    /// </summary>
    public class View
    {
        protected Android.Views.View androidView;
        private int width = Android.Views.ViewGroup.LayoutParams.MatchParent;
        private int height = Android.Views.ViewGroup.LayoutParams.MatchParent;

        public virtual Android.Views.View AndroidView
        {
            get
            {
                return androidView;
            }
        }

        public ViewGroup Parent { get; set; }

        public bool IsCanRefresh
        {
            get
            {
                return AndroidView.Parent != null;
            }
        }

        /// <summary>
        /// Raised when the finger lifts from the view.
        /// </summary>
        public event EventHandler MouseUpEventHandler;

        public virtual int Width
        {
            get
            {
                return width;
            }

            set
            {
                width = value;
                applySize();
            }
        }

        public virtual int Height
        {
            get
            {
                return height;
            }

            set
            {
                height = value;
                applySize();
            }
        }

        public virtual void TouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up)
            {
                MouseUpEventHandler?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Applies the view's properties to its Android view.
        /// </summary>
        public virtual void Refresh()
        {
            applySize();
        }

        private void applySize()
        {
            if (!IsCanRefresh)
            {
                return;
            }
            var layoutParams = AndroidView.LayoutParameters;
            layoutParams.Width = width;
            layoutParams.Height = height;
            AndroidView.LayoutParameters = layoutParams;
        }
    }

    /// <summary>
    /// A Shared view that holds others: viewGroup is its outer Android view, realViewGroup the one
    /// its children go in.
    /// </summary>
    public class ViewGroup : View
    {
        protected Android.Views.ViewGroup viewGroup;
        protected Android.Views.ViewGroup realViewGroup;

        public override Android.Views.View AndroidView
        {
            get
            {
                return viewGroup;
            }
        }

        public virtual void AddView(View view)
        {
            realViewGroup.AddView(view.AndroidView);
            view.Parent = this;
            view.Refresh();
        }
    }

    /// <summary>
    /// LinearLayout that hands its touches to the Shared.View it belongs to.
    /// </summary>
    public class AndroidLinearLayout : Android.Widget.LinearLayout
    {
        View _view;

        public AndroidLinearLayout(Android.Content.Context context, View view) : base(context)
        {
            _view = view;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            _view.TouchEvent(e);
            return true;
        }
    }

    /// <summary>
    /// Pages side by side in a ViewFlow, each as wide as the layout; a swipe moves to the next or
    /// previous page. Width must be set before pages are added.
    /// </summary>
    public class PageLayout : ViewGroup
    {
        public PageLayout()
        {
            viewGroup = realViewGroup = new ViewFlow(Application.Activity, this);
        }

        public override void AddView(View view)
        {
            base.AddView(view);
            ((Android.Widget.FrameLayout.LayoutParams)view.AndroidView.LayoutParameters).LeftMargin = (realViewGroup.ChildCount - 1) * Width;
            view.Width = Width;
        }
    }
}
