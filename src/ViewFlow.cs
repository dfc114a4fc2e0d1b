/*
 * A FrameLayout that treats its content as pages one view-width wide, lets the user drag
 * horizontally between them and settles on a whole page on release. DispatchTouchEvent runs first,
 * resetting per-gesture flags and negotiating interception with any ViewFlow ancestor.
 * OnInterceptTouchEvent and OnTouchEvent then share one drag state machine. A snap starts a
 * Scroller animation that ComputeScroll drives frame by frame; when it ends, the pending target
 * becomes mCurrentScreen and postViewSwitched updates Position and notifies the listener.
 * SetSelection jumps to a page without animating.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Shared;

/// <summary>  
/// 自定义控件-> ViwFlow的拓展，可横向切换拓展静态控件  
/// 
/// <p>  
/// Referencs with gallery, we want to encapsulation a custom control of ViewFlow,Let it as   
/// Gallery can switch horizontally, but it has a more extension of function: can embed a ListView or   
/// GridView or other components, each View of these components populate with common View or   
/// components. They are the combination of relations.  
/// </p>   
/// </summary>
public class ViewFlow : FrameLayout
{
    private int position;
    public int Position
    {
        get { return position; }
    }
    public bool ScrollEnabled = true;
    Scroller scroller;
    Android.Views.VelocityTracker mVelocityTracker;
    private float lastMotionX;
    private float lastMotionY;
    /// <summary>
    /// A release must exceed this fling speed, in pixels per second as set by
    /// ComputeCurrentVelocity(1000, ...), to move one page instead of settling on the nearest page.
    /// </summary>
    private const int snapVelocity = 1000;
    private int mTouchSlop;
    private int mMaximumVelocity;
    /// <summary>
    /// The page the scroll is aligned to, changed only when a snap finishes or setVisibleView runs.
    /// It is kept separate from position, which is what listeners see.
    /// </summary>
    private int mCurrentScreen;
    private int touchState = touchStateRest;
    ViewSwitchListener mViewSwitchListener;
    private int mLastScrollDirection;
    private static int invalidScreen = -1;
    /// <summary>
    /// Target page of a running snap, or invalidScreen (-1) when none is pending; ComputeScroll
    /// uses it to tell a finished snap from an idle scroller.
    /// </summary>
    private int mNextScreen = invalidScreen;
    private static int touchStateRest = 0;
    private static int touchStateScrolling = 1;

    /// <summary>
    /// Callback for page changes made through SetSelection or a finished snap, called only when the
    /// page index actually changed.
    /// </summary>
    public interface ViewSwitchListener
    {
        void onSwitched(Android.Views.View view, int position);
    }
    PageLayout pageLayout;
    public ViewFlow(Context context, PageLayout view) : base(context)
    {
        pageLayout = view;
        init();
    }

    private void init()
    {
        scroller = new Scroller(Context);
        ViewConfiguration configuration = ViewConfiguration.Get(Context);
        // Both values are scaled to screen density. The slop is how far a finger must move before
        // a drag counts, and the velocity caps the fling speeds measured.
        mTouchSlop = configuration.ScaledTouchSlop;
        mMaximumVelocity = configuration.ScaledMaximumFlingVelocity;
    }

    private ViewFlow childViewFlow 
    {
        get
        {
            var count = ChildCount;
            if (0 < count)
            {
                GetChildAt(count - 1);
            }
            return null;
        }
    }

    private bool isScrolledToTop = true;
    public override void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
    {
        // Keeps a copy of the flag because both touch handlers refuse the gesture while a child
        // has asked this view not to intercept.
        base.RequestDisallowInterceptTouchEvent(disallowIntercept);
        disallowInterceptTouchEvent = disallowIntercept;
    }

    private bool disallowInterceptTouchEvent;
    /// <summary>
    /// DispatchTouchEvent sets this on each Down. The first move past the slop only clears it, so
    /// dragging starts on the second qualifying move.
    /// </summary>
    private bool isFirst = false;
    /// <summary>
    /// Public switch that makes both touch handlers decline events; DispatchTouchEvent resets it to
    /// false on every Down.
    /// </summary>
    public bool IsDelay = false;
    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
        if (disallowInterceptTouchEvent || IsDelay) return false;
        System.Console.WriteLine($"PageLayout->OnInterceptTouchEvent:{Height}   {ev.Action}");
        if (ChildCount == 0)
            return false;
        else if (!ScrollEnabled)
            return false;
        
        if (mVelocityTracker == null)
            mVelocityTracker = Android.Views.VelocityTracker.Obtain();
        mVelocityTracker.AddMovement(ev);

        float x = ev.GetX();
        float y = ev.GetY();
        MotionEventActions action = ev.Action;
        switch (action)
        {
            case  MotionEventActions.Down:
                {
                    // Touching during an animation stops it and settles on the nearest page with a
                    // zero-length scroll. touchState is then scrolling whenever the scroller still
                    // reports unfinished, so the new gesture can drag at once.
                    if (!scroller.IsFinished)
                    {
                        scroller.AbortAnimation();
                        snapToDestination(false);
                    }
                    lastMotionX = x;
                    lastMotionY = y;
                    touchState = scroller.IsFinished ? touchStateRest : touchStateScrolling;
                    break;
                }

            case  MotionEventActions.Move:
                {
                    // deltaX is positive when the finger moved left, which scrolls toward later
                    // pages. lastMotionY is set only on Down, so yDiff is measured from the
                    // gesture's start.
                    int deltaX = (int)(lastMotionX - x);
                    int yDiffY = (int)(lastMotionY - y);
                    var xDiff = Math.Abs(deltaX);
                    var yDiff = Math.Abs(yDiffY);

                    // A move counts as a horizontal drag only when it exceeds the slop and is more
                    // horizontal than vertical, e.g. 30 px across and 10 px down with a slop of
                    // 16.
                    if (xDiff > mTouchSlop && yDiff < xDiff)
                    {
                        if (!isFirst)
                            touchState = touchStateScrolling;
                        isFirst = false;
                    }

                    if (touchState == touchStateScrolling)
                    {
                        lastMotionX = x;
                        var scrollX = ScrollX;
                        // A leftward scroll is capped at ScrollX so it never goes below 0: with
                        // ScrollX 40 and deltaX -100, the view scrolls by -40.
                        if (deltaX < 0)
                        {
                            if (scrollX > 0)
                            {
                                ScrollBy(Math.Max(-scrollX, deltaX), 0);
                            }
                        }
                        else if (deltaX > 0)
                        {
                            // Rightward room is what remains before the last child's right edge,
                            // less padding and fading edge. A last child Right of 3240, width 1080
                            // and ScrollX 2000 give 160, so a deltaX of 300 scrolls only 160.
                            int availableToScroll = GetChildAt(ChildCount - 1).Right
                                - PaddingRight - HorizontalFadingEdgeLength - scrollX - Width;
                            if (availableToScroll > 0)
                            {
                                ScrollBy(Math.Min(availableToScroll, deltaX), 0);
                            }
                        }
                        // Returning true takes the rest of the gesture from the children once a
                        // drag is under way.
                        return true;
                    }
                    break;
                }
            case  MotionEventActions.Up:
                {
                    if (touchState == touchStateScrolling)
                    {
                        mVelocityTracker.ComputeCurrentVelocity(1000, mMaximumVelocity);
                        float velocityX = mVelocityTracker.XVelocity;
                        // A positive X velocity means the finger moved right, so a fast enough
                        // flick goes back one page and a fast leftward one goes forward one.
                        // Anything slower, or a flick past either end, settles on the nearest
                        // page.
                        if (velocityX > snapVelocity
                                && mCurrentScreen > 0)
                        {
                            snapToScreen(mCurrentScreen - 1, true);
                        }
                        else if (velocityX < -snapVelocity
                                && mCurrentScreen < ChildCount - 1)
                        {
                            snapToScreen(mCurrentScreen + 1, true);
                        }
                        else
                        {
                            snapToDestination(true);
                        }
                        if (mVelocityTracker != null)
                        {
                            mVelocityTracker.Recycle();
                            mVelocityTracker = null;
                        }
                    }
                    touchState = touchStateRest;
                    break;
                }
            case  MotionEventActions.Cancel:
                touchState = touchStateRest;
                break;
        }
        // Down, Cancel, Up and non-dragging moves return false so children still get the event.
        return false;
    }

    /// <summary>
    /// Repeats the intercept logic for events this view handles itself, with three differences:
    /// room is measured against the measured width, Cancel settles on a page, and it returns true
    /// so later events of the gesture keep arriving here.
    /// </summary>
    public override bool OnTouchEvent(MotionEvent e)
    {
        if (IsDelay || disallowInterceptTouchEvent ) return false;
        System.Console.WriteLine($"PageLayout->OnTouchEvent:{Height}   {e.Action}");
        if (ChildCount == 0)
            return false;
        else if (!ScrollEnabled) 
            return false;
         
        if (mVelocityTracker == null)
            mVelocityTracker = Android.Views.VelocityTracker.Obtain();
        mVelocityTracker.AddMovement(e);

        float x = e.GetX();
        float y = e.GetY();
        MotionEventActions action = e.Action;
        switch (action)
        {
            case  MotionEventActions.Down:
                {
                    if (!scroller.IsFinished)
                    {
                        scroller.AbortAnimation();
                        snapToDestination(false);
                    }
                    lastMotionX = x;
                    lastMotionY = y;
                    touchState = scroller.IsFinished ? touchStateRest : touchStateScrolling;
                    break;
                }

            case  MotionEventActions.Move:
                {
                    int deltaX = (int)(lastMotionX - x);
                    int yDiffY = (int)(lastMotionY - y);
                    var xDiff = Math.Abs(deltaX);
                    var yDiff = Math.Abs(yDiffY);
                    if (xDiff > mTouchSlop && yDiff < xDiff)
                    {
                        if (!isFirst)
                            touchState = touchStateScrolling;
                        isFirst = false;
                    }
                    if (touchState == touchStateScrolling)
                    {
                        lastMotionX = x;
                        var scrollX = ScrollX;
                        if (deltaX < 0)
                        {
                            if (scrollX > 0)
                            {
                                ScrollBy(Math.Max(-scrollX, deltaX), 0);
                            }
                        }
                        else if (deltaX > 0)
                        {
                            int availableToScroll = GetChildAt(ChildCount - 1).Right
                                - PaddingRight - HorizontalFadingEdgeLength - scrollX - screenWidth;
                            if (availableToScroll > 0)
                            {
                                ScrollBy(Math.Min(availableToScroll, deltaX), 0);
                            }
                        }
                        return true;
                    }
                    break;
                }
            case  MotionEventActions.Up:
                {
                    if (touchState == touchStateScrolling)
                    {
                        mVelocityTracker.ComputeCurrentVelocity(1000, mMaximumVelocity);
                        float velocityX = mVelocityTracker.XVelocity;
                        if (velocityX > snapVelocity
                                && mCurrentScreen > 0)
                        {
                            snapToScreen(mCurrentScreen - 1, true);
                        }
                        else if (velocityX < -snapVelocity
                                && mCurrentScreen < ChildCount - 1)
                        {
                            snapToScreen(mCurrentScreen + 1, true);
                        }
                        else
                        {
                            snapToDestination(true);
                        }
                        if (mVelocityTracker != null)
                        {
                            mVelocityTracker.Recycle();
                            mVelocityTracker = null;
                        }
                    }
                    touchState = touchStateRest;
                    break;
                }
            case MotionEventActions.Cancel:
                snapToDestination(true);
                touchState = touchStateRest;
                break;
        }
        return true;
    }

    private int screenWidth
    {
        get{ return MeasuredWidth;}
    }

    private void snapToDestination(bool isDelay=true)
    {
        var screenWidth = this.screenWidth;
        // Rounds to the nearest page by adding half a page: width 1080 and ScrollX 1700 give (1700
        // + 540) / 1080 = 2, while ScrollX 1600 gives 1. The measured width must be nonzero before
        // this runs.
        int whichScreen = (ScrollX + (screenWidth / 2)) / screenWidth;
        snapToScreen(whichScreen, isDelay);
    }

    private void snapToScreen(int whichScreen, bool isDelay=true)
    {
        // postViewSwitched moves position by this many pages.
        mLastScrollDirection = whichScreen - mCurrentScreen;
        // A request made while an animation runs is dropped, apart from the direction recorded
        // above.
        if (!scroller.IsFinished)
            return;
        whichScreen = Math.Max(0, Math.Min(whichScreen, ChildCount - 1));
        System.Console.WriteLine($"snapToScreen:{whichScreen}");
        mNextScreen = whichScreen;
        var screenWidth = this.screenWidth;
        int newX = whichScreen * screenWidth;
        int delta = newX - ScrollX;
        // An animated snap lasts two milliseconds per pixel, e.g. 500 px takes 1000 ms. With
        // isDelay false the duration is zero, so the move completes on the next ComputeScroll.
        scroller.StartScroll( ScrollX, 0, delta, 0, isDelay ? Math.Abs(delta) * 2 : 0);
        Invalidate();
    }

    public override void ComputeScroll()
    {
        // While the animation runs, each frame scrolls to its current point and schedules another.
        // Once it finishes, a pending target is committed and reported once, because mNextScreen
        // is cleared straight away.
        if (scroller.ComputeScrollOffset())
        {
            ScrollTo(scroller.CurrX, scroller.CurrY);
            PostInvalidate();
        }
        else if (mNextScreen != invalidScreen)
        {
            mCurrentScreen = Math.Max(0, Math.Min(mNextScreen, ChildCount - 1));
            mNextScreen = invalidScreen;
            postViewSwitched(mLastScrollDirection);
        }
    }

    private void setVisibleView(int indexInBuffer, bool uiThread)
    {
        mCurrentScreen = Math.Max(0, Math.Min(indexInBuffer, ChildCount - 1));
        // Starts a zero-duration scroll from the scroller's current X onto the page. When no
        // movement is needed, OnScrollChanged is called directly so scroll-change handling still
        // runs.
        int dx = mCurrentScreen * screenWidth - scroller.CurrX;
        scroller.StartScroll(scroller.CurrX, scroller.CurrY, dx, 0, 0);
        if (dx == 0)
        {
            OnScrollChanged(scroller.CurrX + dx, scroller.CurrY, scroller.CurrX + dx, scroller.CurrY);
        }
        if (uiThread)
        {
            Invalidate();
        }
        else
        {
            PostInvalidate();
        }
    }

    public void setOnViewSwitchListener(ViewSwitchListener l)
    {
        mViewSwitchListener = l;
    }

    public void SetSelection(int position)
    {
        // Any pending snap is cancelled and the scroller stopped, so ComputeScroll will not later
        // commit an older target over this selection.
        mNextScreen = invalidScreen;
        scroller.ForceFinished(true);
        int lastPosition = this.position;
        // Clamps to the pages present. With no children the value ends at -1 and the call returns
        // after only cancelling the scroll.
        position = Math.Max(position, 0);
        position = Math.Min(position, ChildCount - 1);
        if (position < 0)
            return;
        Android.Views.View view = GetChildAt(position);
        this.position = position;
        setVisibleView(this.position, true);
        RequestLayout();
        if (mViewSwitchListener != null && lastPosition != this.position)
        {
            mViewSwitchListener.onSwitched(view, this.position);
        }
    }

    /// <summary>
    /// Direction 0 reports nothing. Otherwise position moves by direction pages, clamped to the
    /// ends, and scroll and mCurrentScreen are realigned to it.
    /// </summary>
    private void postViewSwitched(int direction)
    {
        if (direction == 0)
            return;
        int lastPosition = position;
        if (direction > 0)
        {
            position = position + direction;
            position = Math.Min(position, ChildCount - 1);
        }
        else
        {
            position = position + direction;
            position = Math.Max(position, 0);
        }
        setVisibleView(position, true);
        RequestLayout();
        // The listener hears of the switch only when clamping left the position changed, so not
        // when moving forward from the last page.
        if (mViewSwitchListener != null && lastPosition != position)
        {
            mViewSwitchListener.onSwitched(GetChildAt(position), position);
        }
    }

    private bool isHaveSameTypeParent
    {
        get
        {
            var parent = Parent;
            while (parent != null)
            {
                if (parent is ViewFlow)
                {
                    return true;
                }
                parent = parent.Parent;
            }
            return false; 
        }
    }

    private bool isScrolledToBottom;

    public override bool DispatchTouchEvent(Android.Views.MotionEvent e)
    {
        // Each Down clears state left by the previous gesture: the child's no-intercept request,
        // the first-move flag and IsDelay.
        if (e.Action == MotionEventActions.Down)
        {
            RequestDisallowInterceptTouchEvent(false); 
            this.isFirst = true;
            IsDelay = false;
        }
        // A nested ViewFlow keeps its parent from intercepting until it reports being scrolled to
        // the bottom. After that the flag is cleared and the parent may intercept again.
        if (isHaveSameTypeParent && !isScrolledToBottom)
        {
            Parent.RequestDisallowInterceptTouchEvent(true); 
        }
        else
        {
            isScrolledToBottom = false;
            Parent.RequestDisallowInterceptTouchEvent(false); 
        }
        return base.DispatchTouchEvent(e);
    }

    protected override void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY)
    {
        base.OnOverScrolled(scrollX, scrollY, clampedX, clampedY);
        // scrollY 0 means at the top, with clampedY telling whether it was pinned there. Any other
        // value means not at the top, and at the bottom only when clamped.
        if (scrollY == 0)
        {
            isScrolledToTop = clampedY;
            isScrolledToBottom = false;
        }
        else
        {
            isScrolledToTop = false;
            isScrolledToBottom = clampedY;
        }
    }

    protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
    {
        base.OnScrollChanged(l, t, oldl, oldt);
        // Below Gingerbread the top and bottom flags are worked out here from ScrollY, comparing
        // the visible height with the first child's height, or this view's own when it has none.
        // From Gingerbread on, only OnOverScrolled sets them.
        if (Build.VERSION.SdkInt < BuildVersionCodes.Gingerbread)
        {
            if (ScrollY == 0)
            {
                isScrolledToTop = true;
                isScrolledToBottom = false;
            }
            else if (ScrollY + Height - PaddingTop - PaddingBottom == (ChildCount > 0 ? GetChildAt(0).Height : Height))
            {
                isScrolledToBottom = true;
                isScrolledToTop = false;
            }
            else
            {
                isScrolledToTop = false;
                isScrolledToBottom = false;
            }
        }
    }
}
