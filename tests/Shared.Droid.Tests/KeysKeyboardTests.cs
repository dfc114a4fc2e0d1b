/*
 * Checks the activity's back-key handling, bringing the task to the front, keyboard avoidance and
 * hidden navigation buttons. Dispose resets VerifyDateTime to now and clears BackKeyAction,
 * because both are static on BaseActivity and these tests change them.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Shared;
using StandIn;
using Xunit;

namespace Shared.Droid.Tests
{
    public class KeysKeyboardTests : PhoneTest
    {
        public override void Dispose()
        {
            base.Dispose();
            BaseActivity.VerifyDateTime = DateTime.Now;
            BaseActivity.BackKeyAction = null;
        }

        [Fact]
        public void BackCallsTheHookAndSendsTheTaskBackOnce()
        {
            int backs = 0;
            BaseActivity.BackKeyAction = () => backs++;
            Launch();
            // While VerifyDateTime has not been changed, Back runs the hook and the app stays in
            // the foreground.
            Phone.PressKey(Activity, Keycode.Back);
            Assert.Equal(1, backs);
            Assert.True(Phone.InForeground);

            // With VerifyDateTime at MaxValue, Back sends the task to the background and resets it
            // to MinValue, so the next Back keeps the app in front. The hook runs on every press,
            // three in all.
            BaseActivity.VerifyDateTime = DateTime.MaxValue;
            Phone.PressKey(Activity, Keycode.Back);
            Assert.False(Phone.InForeground);
            Assert.Equal(DateTime.MinValue, BaseActivity.VerifyDateTime);

            Phone.InForeground = true;
            Phone.PressKey(Activity, Keycode.Back);
            Assert.True(Phone.InForeground);
            Assert.Equal(3, backs);
        }

        [Fact]
        public void OtherKeysKeepTheirDefaultHandling()
        {
            var volumes = new List<int>();
            Launch();
            com.renveto.on.Volume.VolumeChange = volumes.Add;
            Phone.PressKey(Activity, Keycode.VolumeUp);
            Phone.RunUntilIdle();
            // Volume up keeps its default handling and raises the music volume to 6, and
            // Volume.VolumeChange then reports 40.
            Assert.Equal(6, Phone.MusicVolume);
            Assert.Equal(new[] { 40 }, volumes);
        }

        [Fact]
        public void MoveToFrontBringsTheTaskBackOnlyFromTheBackground()
        {
            Launch();
            // In the foreground MoveToFront does nothing. After MoveTaskToBack it brings the task
            // back once.
            Activity.MoveToFront();
            Assert.Equal(0, Phone.TaskMovesToFront);
            Activity.MoveTaskToBack(false);
            Activity.MoveToFront();
            Assert.True(Phone.InForeground);
            Assert.Equal(1, Phone.TaskMovesToFront);
        }

        [Theory]
        [InlineData(1360, 40 - 310)]
        [InlineData(1000, 40)]
        public void TheKeyboardPushesTheFocusedFieldUp(int fieldTop, int frameY)
        {
            BaseActivity.TopMargin = 40;
            Launch();
            var field = new Shared.EditText();
            Shared.Application.RootFrameLayout.AddView(field.AndroidView, new FrameLayout.LayoutParams(500, 100) { TopMargin = fieldTop });
            Phone.RunUntilIdle();
            field.AndroidView.RequestFocus();
            // FocusBottom is the field's bottom on screen: its top, plus its height of 100, plus
            // the top margin of 40.
            Assert.Equal(fieldTop + 140, Shared.EditText.FocusBottom);

            Phone.SetKeyboard(720);
            Phone.RunUntilIdle();
            // With a 720-pixel keyboard, the field at 1360 lifts the frame 310 above its top of
            // 40, while the field at 1000 leaves it in place. Hiding the keyboard puts the frame
            // back at 40.
            Assert.Equal(frameY, Shared.Application.RootFrameLayout.GetY());
            Phone.SetKeyboard(0);
            Phone.RunUntilIdle();
            Assert.Equal(40, Shared.Application.RootFrameLayout.GetY());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HiddenNavigationButtonsStayHidden(bool hide)
        {
            BaseActivity.IsHideVirualButtons = hide;
            Launch();
            var hidden = SystemUiFlags.HideNavigation | SystemUiFlags.ImmersiveSticky;
            Assert.Equal(hide ? hidden : SystemUiFlags.Visible, Activity.Window.DecorView.SystemUiVisibility);
            // Hiding the navigation buttons gives the app 2040 pixels of height instead of 1920.
            Assert.Equal(hide ? 2040 : 1920, Shared.Application.CurrentHeight);

            // When the bar is shown again, the flags are set back, so hidden buttons stay hidden.
            Phone.ShowNavigationBar();
            Phone.RunUntilIdle();
            Assert.Equal(hide ? hidden : SystemUiFlags.Visible, Activity.Window.DecorView.SystemUiVisibility);
        }
    }
}
