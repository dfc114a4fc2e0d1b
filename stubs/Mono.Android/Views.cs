// Stand-in for Xamarin.Android's Mono.Android: Android's views, widgets and graphics. A tree that
// holds layout params, children, scroll, alpha, translation, focus and listeners; a frame of the
// main thread lays it out the plain way and touches are dispatched as Android dispatches them.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.Animations;
using StandIn;

namespace Android.Views
{
    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManagerImpl : IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>The display less the navigation bar.</summary>
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = Phone.DisplayWidth;
            outMetrics.HeightPixels = Phone.DisplayHeight;
            outMetrics.Density = Phone.Density;
        }

        /// <summary>The whole display, with the navigation bar.</summary>
        public void GetRealMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            GetMetrics(outMetrics);
            outMetrics.HeightPixels += Phone.NavigationBarHeight;
        }
    }

    public class Window : Java.Lang.Object
    {
        internal readonly Android.Widget.FrameLayout Decor;
        internal Window(Context context) { Decor = new Android.Widget.FrameLayout(context); }
        public View DecorView => Decor;
    }

    [Flags]
    public enum SystemUiFlags { Visible = 0, HideNavigation = 2, ImmersiveSticky = 0x1000 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80 }

    public enum Keycode { Back = 4, VolumeUp = 24 }

    public enum KeyEventActions { Down = 0, Up = 1 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        float x, y;
        MotionEvent() { }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, x = x, y = y, RawX = x, RawY = y };

        internal MotionEvent Copy(float dx, float dy, MotionEventActions action) =>
            new MotionEvent { DownTime = DownTime, EventTime = EventTime, Action = action, x = x + dx, y = y + dy, RawX = RawX, RawY = RawY };

        public MotionEventActions Action { get; private set; }
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public float RawX { get; private set; }
        public float RawY { get; private set; }
        public float GetX() => x;
        public float GetY() => y;
    }

    public sealed class VelocityTracker : Java.Lang.Object
    {
        readonly List<(long Time, float X, float Y)> points = new List<(long, float, float)>();
        VelocityTracker() { }
        public static VelocityTracker Obtain() => new VelocityTracker();
        public float XVelocity { get; private set; }
        public float YVelocity { get; private set; }

        public void AddMovement(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down) points.Clear();
            points.Add((e.EventTime, e.GetX(), e.GetY()));
        }

        /// <summary>The speed over the last 100 ms of movement, in pixels per <paramref name="units"/> ms.</summary>
        public void ComputeCurrentVelocity(int units, float maxVelocity)
        {
            XVelocity = YVelocity = 0;
            if (points.Count < 2) return;
            var last = points[points.Count - 1];
            var first = points.First(p => last.Time - p.Time <= 100);
            if (last.Time == first.Time) return;
            // Velocity here is a straight line from the oldest point within 100 ms of the newest
            // point to the newest point. Android's VelocityTracker instead fits a curve through
            // the recent points, so a bending or slowing drag gives different numbers. For
            // example, points at 0 ms y=0, 50 ms y=40 and 120 ms y=100, with units 1000, use only
            // the last two: 60 px over 70 ms, about 857 px/s.
            XVelocity = Math.Clamp((last.X - first.X) * units / (last.Time - first.Time), -maxVelocity, maxVelocity);
            YVelocity = Math.Clamp((last.Y - first.Y) * units / (last.Time - first.Time), -maxVelocity, maxVelocity);
        }

        public void Recycle() => points.Clear();
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        ViewConfiguration() { }
        public static ViewConfiguration Get(Context context) => new ViewConfiguration();
        public int ScaledTouchSlop => (int)(8 * Phone.Density);
        public int ScaledMaximumFlingVelocity => (int)(8000 * Phone.Density);
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        public interface IOnGlobalLayoutListener
        {
            void OnGlobalLayout();
        }

        readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => listeners.Add(listener);
        internal void DispatchOnGlobalLayout()
        {
            foreach (var listener in listeners.ToList()) listener.OnGlobalLayout();
        }
    }

    public class View : Java.Lang.Object
    {
        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        ViewGroup.LayoutParams layoutParameters;
        ViewTreeObserver observer;
        EventHandler click;
        bool pressed;

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters
        {
            get { return layoutParameters; }
            set { layoutParameters = value; RequestLayout(); }
        }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }
        /// <summary>
        /// Padding is fixed at 0 here and has no setter, while Android takes it from the view's
        /// style or SetPadding. Measure and Layout in this stub never read padding.
        /// </summary>
        public int PaddingRight { get; } = 0;
        public int PaddingTop { get; } = 0;
        public int PaddingBottom { get; } = 0;
        public int HorizontalFadingEdgeLength { get; } = 0;
        public float Alpha { get; set; } = 1;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public bool KeepScreenOn { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool Clickable { get; set; }
        public bool IsFocused { get; private set; }
        public Java.Lang.Object Tag { get; set; }
        public Animation Animation { get; set; }
        public Drawable Background { get; set; }
        public SystemUiFlags SystemUiVisibility { get; set; }

        public View RootView => Parent is View parent ? parent.RootView : this;
        public ViewTreeObserver ViewTreeObserver => RootView.observer ?? (RootView.observer = new ViewTreeObserver());

        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler Click
        {
            add { click += value; Clickable = true; }
            remove { click -= value; }
        }

        public float GetY() => Top + TranslationY;
        public void SetY(float y) => TranslationY = y - Top;
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public bool Post(Action action)
        {
            MainThread.Post(action);
            return true;
        }

        public void Invalidate() => MainThread.RequestFrame(this);
        public void PostInvalidate() => MainThread.RequestFrame(this);
        public void RequestLayout() => MainThread.RequestLayout();
        public virtual void ComputeScroll() { }

        public void ScrollTo(int x, int y)
        {
            if (x == ScrollX && y == ScrollY) return;
            int oldX = ScrollX, oldY = ScrollY;
            ScrollX = x;
            ScrollY = y;
            OnScrollChanged(x, y, oldX, oldY);
            Invalidate();
        }

        public void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
        protected virtual void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY) { }

        public void BringToFront() => (Parent as ViewGroup)?.BringChildToFront(this);

        public bool RequestFocus()
        {
            // Any view gets focus here and the call always returns true. Android refuses focus to
            // a view that is not focusable or not visible, and then returns false.
            var focused = RootView.Descendants().FirstOrDefault(v => v.IsFocused);
            if (focused == this) return true;
            if (focused != null)
            {
                focused.IsFocused = false;
                focused.FocusChange?.Invoke(focused, new FocusChangeEventArgs(false));
            }
            IsFocused = true;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void GetLocationOnScreen(int[] location)
        {
            float x = Left + TranslationX, y = Top + TranslationY;
            for (var p = Parent as View; p != null; p = p.Parent as View)
            {
                x += p.Left + p.TranslationX - p.ScrollX;
                y += p.Top + p.TranslationY - p.ScrollY;
            }
            location[0] = (int)x;
            location[1] = (int)y;
        }

        /// <summary>The window less the soft keyboard, when it shows.</summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect) => outRect.Set(0, 0, Phone.DisplayWidth, Phone.DisplayHeight - Phone.KeyboardHeight);

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        /// <summary>A clickable view takes the gesture and is clicked when the finger lifts on it.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // Here a press survives the finger moving off the view, so an Up anywhere still
            // clicks. Android drops the press when a Move leaves the view's bounds, and the later
            // Up gives no click.
            if (!Clickable) return false;
            if (e.Action == MotionEventActions.Down) pressed = true;
            else if (e.Action == MotionEventActions.Cancel) pressed = false;
            else if (e.Action == MotionEventActions.Up && pressed)
            {
                pressed = false;
                PerformClick();
            }
            return true;
        }

        public bool PerformClick()
        {
            click?.Invoke(this, EventArgs.Empty);
            return click != null;
        }

        internal virtual IEnumerable<View> Descendants() { yield return this; }

        /// <summary>Sizes the view from its layout params: an exact size, the space given, or its content.</summary>
        internal void Measure(int availableWidth, int availableHeight, bool contentHeight = false)
        {
            var lp = LayoutParameters as ViewGroup.MarginLayoutParams;
            int width = LayoutParameters?.Width ?? ViewGroup.LayoutParams.MatchParent;
            int height = LayoutParameters?.Height ?? ViewGroup.LayoutParams.MatchParent;
            int w = width >= 0 ? width : availableWidth - (lp?.LeftMargin ?? 0) - (lp?.RightMargin ?? 0);
            int h = height >= 0 ? height : availableHeight - (lp?.TopMargin ?? 0) - (lp?.BottomMargin ?? 0);
            var content = MeasureContent(w, h);
            MeasuredWidth = width == ViewGroup.LayoutParams.WrapContent ? content.Width : w;
            MeasuredHeight = height == ViewGroup.LayoutParams.WrapContent || contentHeight ? content.Height : h;
        }

        internal virtual (int Width, int Height) MeasureContent(int width, int height) => (0, 0);

        internal void Layout(int left, int top)
        {
            Left = left;
            Top = top;
            Right = left + MeasuredWidth;
            Bottom = top + MeasuredHeight;
            OnLayoutChildren();
        }

        internal virtual void OnLayoutChildren() { }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source.Width, source.Height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }

        readonly List<View> children = new List<View>();
        bool disallowIntercept;
        View touchTarget;

        protected ViewGroup(Context context) : base(context) { }

        IViewParent IViewParent.Parent => Parent;
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public void AddView(View child) => AddView(child, child.LayoutParameters ?? GenerateDefaultLayoutParams());

        public void AddView(View child, LayoutParams layoutParams)
        {
            // Android reports this case with Java.Lang.IllegalStateException. This stub throws
            // InvalidOperationException, so a catch written for one does not catch the other.
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            child.Parent = this;
            child.LayoutParameters = GenerateLayoutParams(layoutParams);
            children.Add(child);
        }

        public void RemoveView(View view)
        {
            if (!children.Remove(view)) return;
            view.Parent = null;
            if (touchTarget == view) touchTarget = null;
            RequestLayout();
        }

        internal void BringChildToFront(View child)
        {
            if (children.Remove(child)) children.Add(child);
            RequestLayout();
        }

        internal virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        internal virtual LayoutParams GenerateLayoutParams(LayoutParams p) => p as MarginLayoutParams ?? new MarginLayoutParams(p);

        internal override IEnumerable<View> Descendants() => new[] { (View)this }.Concat(children.ToList().SelectMany(c => c.Descendants()));

        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            if (this.disallowIntercept == disallowIntercept) return;
            this.disallowIntercept = disallowIntercept;
            Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>Android's dispatch: intercept unless disallowed, else the child under the finger, else this view.</summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                touchTarget = null;
                disallowIntercept = false;
            }
            bool intercepted = e.Action == MotionEventActions.Down || touchTarget != null
                ? !disallowIntercept && OnInterceptTouchEvent(e)
                : true;
            if (!intercepted && e.Action == MotionEventActions.Down)
            {
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    var child = children[i];
                    float x = e.GetX() + ScrollX - child.Left - child.TranslationX, y = e.GetY() + ScrollY - child.Top - child.TranslationY;
                    if (x < 0 || y < 0 || x >= child.Width || y >= child.Height) continue;
                    if (child.DispatchTouchEvent(ToChild(e, child, e.Action)))
                    {
                        touchTarget = child;
                        return true;
                    }
                }
            }
            bool handled;
            if (touchTarget == null) handled = base.DispatchTouchEvent(e);
            else if (intercepted)
            {
                touchTarget.DispatchTouchEvent(ToChild(e, touchTarget, MotionEventActions.Cancel));
                touchTarget = null;
                handled = true;
            }
            else handled = touchTarget.DispatchTouchEvent(ToChild(e, touchTarget, e.Action));
            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel) touchTarget = null;
            return handled;
        }

        MotionEvent ToChild(MotionEvent e, View child, MotionEventActions action) =>
            e.Copy(ScrollX - child.Left - child.TranslationX, ScrollY - child.Top - child.TranslationY, action);

        internal IReadOnlyList<View> Children => children;
        /// <summary>Whether the children are as tall as their content, whatever their layout params say.</summary>
        internal virtual bool ChildrenTakeContentHeight => false;

        internal override (int Width, int Height) MeasureContent(int width, int height)
        {
            int w = 0, h = 0;
            foreach (var child in children)
            {
                child.Measure(width, height, ChildrenTakeContentHeight);
                var lp = child.LayoutParameters as MarginLayoutParams;
                w = Math.Max(w, child.MeasuredWidth + (lp?.LeftMargin ?? 0) + (lp?.RightMargin ?? 0));
                h = Math.Max(h, child.MeasuredHeight + (lp?.TopMargin ?? 0) + (lp?.BottomMargin ?? 0));
            }
            return (w, h);
        }
    }
}

namespace Android.Views.Animations
{
    public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

    public abstract class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        /// <summary>The virtual time the animation started, or -1 before it starts.</summary>
        public long StartTime { get; private set; } = -1;
        public void Reset() => StartTime = -1;
        public void StartNow() => StartTime = MainThread.Now;
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(Dimension fromXType, float fromXValue, Dimension toXType, float toXValue,
            Dimension fromYType, float fromYValue, Dimension toYType, float toYValue)
        {
            FromX = (fromXType, fromXValue);
            ToX = (toXType, toXValue);
            FromY = (fromYType, fromYValue);
            ToY = (toYType, toYValue);
        }
        public (Dimension Type, float Value) FromX { get; }
        public (Dimension Type, float Value) ToX { get; }
        public (Dimension Type, float Value) FromY { get; }
        public (Dimension Type, float Value) ToY { get; }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class FrameLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m)
                {
                    LeftMargin = m.LeftMargin; TopMargin = m.TopMargin; RightMargin = m.RightMargin; BottomMargin = m.BottomMargin;
                }
            }
            public GravityFlags Gravity { get; set; }
        }

        public FrameLayout(Context context) : base(context) { }

        internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p as LayoutParams ?? new LayoutParams(p);

        /// <summary>Each child at its margins, or against the side its gravity names.</summary>
        internal override void OnLayoutChildren()
        {
            foreach (var child in Children)
            {
                var lp = (LayoutParams)child.LayoutParameters;
                int left = lp.LeftMargin, top = lp.TopMargin;
                if ((lp.Gravity & GravityFlags.Right) == GravityFlags.Right) left = Width - child.MeasuredWidth - lp.RightMargin;
                else if ((lp.Gravity & GravityFlags.CenterHorizontal) != 0 && (lp.Gravity & GravityFlags.Left) != GravityFlags.Left) left = (Width - child.MeasuredWidth) / 2;
                if ((lp.Gravity & GravityFlags.Bottom) == GravityFlags.Bottom) top = Height - child.MeasuredHeight - lp.BottomMargin;
                else if ((lp.Gravity & GravityFlags.CenterVertical) != 0 && (lp.Gravity & GravityFlags.Top) != GravityFlags.Top) top = (Height - child.MeasuredHeight) / 2;
                child.Layout(left, top);
            }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams() =>
            Orientation == Orientation.Vertical ? new MarginLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) : new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        internal override (int Width, int Height) MeasureContent(int width, int height)
        {
            int along = 0, across = 0;
            foreach (var child in Children)
            {
                child.Measure(width, height);
                var lp = (MarginLayoutParams)child.LayoutParameters;
                if (Orientation == Orientation.Vertical)
                {
                    along += lp.TopMargin + child.MeasuredHeight + lp.BottomMargin;
                    across = Math.Max(across, lp.LeftMargin + child.MeasuredWidth + lp.RightMargin);
                }
                else
                {
                    along += lp.LeftMargin + child.MeasuredWidth + lp.RightMargin;
                    across = Math.Max(across, lp.TopMargin + child.MeasuredHeight + lp.BottomMargin);
                }
            }
            return Orientation == Orientation.Vertical ? (across, along) : (along, across);
        }

        /// <summary>The children one after another.</summary>
        internal override void OnLayoutChildren()
        {
            int offset = 0;
            foreach (var child in Children)
            {
                var lp = (MarginLayoutParams)child.LayoutParameters;
                if (Orientation == Orientation.Vertical)
                {
                    child.Layout(lp.LeftMargin, offset + lp.TopMargin);
                    offset += lp.TopMargin + child.MeasuredHeight + lp.BottomMargin;
                }
                else
                {
                    child.Layout(offset + lp.LeftMargin, lp.TopMargin);
                    offset += lp.LeftMargin + child.MeasuredWidth + lp.RightMargin;
                }
            }
        }
    }

    /// <summary>Its one child is as tall as its content; a vertical drag past the touch slop scrolls by the drag.</summary>
    public class ScrollView : FrameLayout
    {
        float lastY;
        bool dragging;

        public ScrollView(Context context) : base(context) { }

        int MaxScrollY => ChildCount == 0 ? 0 : Math.Max(0, GetChildAt(0).Height - Height);

        internal override bool ChildrenTakeContentHeight => true;

        internal override void OnLayoutChildren()
        {
            base.OnLayoutChildren();
            ScrollTo(ScrollX, Math.Min(ScrollY, MaxScrollY));
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    lastY = ev.GetY();
                    dragging = false;
                    break;
                case MotionEventActions.Move:
                    if (!dragging && Math.Abs(ev.GetY() - lastY) > ViewConfiguration.Get(Context).ScaledTouchSlop) dragging = true;
                    break;
                default:
                    dragging = false;
                    break;
            }
            return dragging;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    lastY = e.GetY();
                    break;
                case MotionEventActions.Move:
                    if (!dragging && Math.Abs(e.GetY() - lastY) > ViewConfiguration.Get(Context).ScaledTouchSlop) dragging = true;
                    if (dragging)
                    {
                        ScrollTo(ScrollX, Math.Clamp(ScrollY + (int)(lastY - e.GetY()), 0, MaxScrollY));
                        lastY = e.GetY();
                    }
                    break;
                // Lifting or cancelling only ends the drag here, with no fling, while Android's
                // ScrollView keeps scrolling with the finger's velocity after Up. This stub also
                // never asks its parents to stop intercepting once a drag starts, which Android's
                // ScrollView does.
                default:
                    dragging = false;
                    break;
            }
            return true;
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; } = "";
        public int CurrentTextColor { get; private set; } = Color.Black.ToArgb();
        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Clickable = true; }
    }

    /// <summary>Scrolls over time on the virtual clock, decelerating.</summary>
    public class Scroller : Java.Lang.Object
    {
        int startX, startY, dx, dy, duration;
        long startTime;

        public Scroller(Context context) { }
        public bool IsFinished { get; private set; } = true;
        public int CurrX { get; private set; }
        public int CurrY { get; private set; }

        public void StartScroll(int startX, int startY, int dx, int dy, int duration)
        {
            this.startX = CurrX = startX;
            this.startY = CurrY = startY;
            this.dx = dx;
            this.dy = dy;
            this.duration = duration;
            startTime = MainThread.Now;
            IsFinished = false;
        }

        public bool ComputeScrollOffset()
        {
            if (IsFinished) return false;
            long elapsed = MainThread.Now - startTime;
            if (elapsed < duration)
            {
                float t = (float)elapsed / duration;
                // This stub eases out with 1 − (1 − t)², while Android's Scroller uses a
                // viscous-fluid curve by default, so CurrX and CurrY differ from a device partway
                // through a scroll. For example, 100 ms into a 200 ms scroll with dx = 100, t =
                // 0.5 becomes 0.75 and CurrX = startX + 75.
                t = 1 - (1 - t) * (1 - t);
                CurrX = startX + (int)Math.Round(t * dx);
                CurrY = startY + (int)Math.Round(t * dy);
            }
            else AbortAnimation();
            return true;
        }

        public void AbortAnimation()
        {
            CurrX = startX + dx;
            CurrY = startY + dy;
            IsFinished = true;
        }

        public void ForceFinished(bool finished) => IsFinished = finished;
    }
}

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public void Set(int left, int top, int right, int bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
    }

    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(Argb(255, r, g, b).argb) { }
        public static Color Argb(int alpha, int red, int green, int blue) => new Color(alpha << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | blue & 0xFF);
        public static Color White => new Color(-1);
        public static Color Black => Argb(255, 0, 0, 0);
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => argb;
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object { }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        public float CornerRadius { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }
    }
}
