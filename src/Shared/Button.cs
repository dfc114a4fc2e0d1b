/*
 * Two Android widgets wrapped as Shared views, each made on Application.Activity and stored in
 * androidView. Button keeps its colour, radius and border width, and rebuilds its background
 * whenever one of them changes. EditText records where the focused field ends on the screen.
 */
using Android.Graphics.Drawables;

namespace Shared
{
    /// <summary>
    /// Android button whose touches reach TouchEvent. TextColor is 0xAARRGGBB; Radius and
    /// BorderWidth round and outline its background in the text colour.
    /// </summary>
    public class Button : View
    {
        private Android.Widget.Button button;
        private uint textColor;
        private int radius;
        private uint borderWidth;

        public Button()
        {
            button = new Android.Widget.Button(Application.Activity);
            button.Touch += (sender, e) =>
            {
                TouchEvent(e.Event);
                // False lets the Android button still run its own touch handling, so it keeps its
                // press look and click after TouchEvent has seen the event.
                e.Handled = false;
            };
            androidView = button;
        }

        public string Text
        {
            get
            {
                return button.Text;
            }

            set
            {
                button.Text = value;
            }
        }

        public uint TextColor
        {
            get
            {
                return textColor;
            }

            set
            {
                textColor = value;
                // The cast keeps the bits, so 0xFF0000FF, opaque blue, becomes a negative int that
                // Color reads as ARGB.
                button.SetTextColor(new Android.Graphics.Color((int)textColor));
                applyBackground();
            }
        }

        public int Radius
        {
            get
            {
                return radius;
            }

            set
            {
                radius = value;
                applyBackground();
            }
        }

        public uint BorderWidth
        {
            get
            {
                return borderWidth;
            }

            set
            {
                borderWidth = value;
                applyBackground();
            }
        }

        private void applyBackground()
        {
            // A fresh drawable replaces the background each time, so the three properties can be
            // set in any order; until TextColor is set, the outline uses colour 0, which is
            // transparent.
            GradientDrawable drawable = new GradientDrawable();
            drawable.SetCornerRadius(radius);
            drawable.SetStroke((int)borderWidth, new Android.Graphics.Color((int)textColor));
            button.Background = drawable;
        }
    }

    /// <summary>
    /// Text field; when one gains focus, FocusBottom becomes its bottom on the screen, which
    /// BaseActivity keeps above the soft keyboard.
    /// </summary>
    public class EditText : View
    {
        public static int FocusBottom;

        public EditText()
        {
            Android.Widget.EditText editText = new Android.Widget.EditText(Application.Activity);
            editText.FocusChange += (sender, e) =>
            {
                // Losing focus leaves FocusBottom at the last focused field's value.
                if (!e.HasFocus)
                {
                    return;
                }
                int[] location = new int[2];
                editText.GetLocationOnScreen(location);
                // Screen y of the top plus the height: a field at y 600 that is 80 px tall gives
                // 680.
                FocusBottom = location[1] + editText.Height;
            };
            androidView = editText;
        }
    }
}
