/*
 * Checks permission requests and location. Each request method on BaseActivity calls back once
 * with the answer. Location fixes reach Application.LocationAction only once location permission
 * is granted. GPS being off leads to a toast and the location settings screen. Ask calls a request
 * method by name through reflection, with a callback that collects the answers, and runs the phone
 * until idle only when an answer is expected.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Shared;
using StandIn;
using Xunit;
using Permission = Android.Manifest.Permission;

namespace Shared.Droid.Tests
{
    public class PermissionLocationTests : PhoneTest
    {
        /// <summary>
        /// Pairs each BaseActivity request method with the permission its answer depends on.
        /// </summary>
        public static IEnumerable<object[]> Requests => new[]
        {
            new object[] { "SetImagePermission", Permission.WriteExternalStorage },
            new object[] { "SetCamera", Permission.Camera },
            new object[] { "SetPhoneState", Permission.ReadPhoneState },
            new object[] { "ReadWriteContact", Permission.ReadContacts },
            new object[] { "AudioRecord", Permission.RecordAudio },
        };

        List<bool> Ask(string method, bool answered = true)
        {
            var answers = new List<bool>();
            typeof(BaseActivity).GetMethod(method).Invoke(Activity, new object[] { (Action<bool>)answers.Add });
            if (answered) Phone.RunUntilIdle();
            return answers;
        }

        [Theory]
        [MemberData(nameof(Requests))]
        public void EachPermissionCallsBackOnceWithTheAnswer(string method, string permission)
        {
            // IsEnnableGPS is false, so launch shows no GPS prompt.
            BaseActivity.IsEnnableGPS = false;
            Launch();
            // With no answers set, the request is refused and reports false.
            Assert.Equal(new[] { false }, Ask(method));

            // Grants the permission under test together with the others that some of these methods
            // ask for at the same time.
            foreach (var p in new[] { permission, Permission.ReadExternalStorage, Permission.CallPhone, Permission.ReadCallLog, Permission.WriteCallLog,
                Permission.AddVoicemail, Permission.UseSip, Permission.ProcessOutgoingCalls, Permission.WriteContacts, Permission.GetAccounts })
                Phone.PermissionAnswers[p] = true;
            Assert.Equal(new[] { true }, Ask(method));

            Phone.PermissionAnswers.Clear();
            // Once the permission is granted, a later request reports true without running the
            // phone.
            Assert.Equal(new[] { true }, Ask(method, answered: false));
        }

        [Fact]
        public void FixesReachLocationActionOnceGranted()
        {
            var fixes = new List<(double, double)>();
            Shared.Application.LocationAction = (longitude, latitude) => fixes.Add((longitude, latitude));
            Phone.Granted.Add(Permission.AccessFineLocation);
            Phone.Granted.Add(Permission.AccessCoarseLocation);
            Launch();
            // With permission granted beforehand, both fixes reach LocationAction in order as
            // longitude and latitude.
            Phone.GiveLocation(121.47, 31.23);
            Phone.GiveLocation(121.48, 31.24);
            Phone.RunUntilIdle();
            Assert.Equal(new[] { (121.47, 31.23), (121.48, 31.24) }, fixes);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LocationPermissionIsAskedFirst(bool granted)
        {
            var fixes = new List<(double, double)>();
            Shared.Application.LocationAction = (longitude, latitude) => fixes.Add((longitude, latitude));
            Phone.PermissionAnswers[Permission.AccessFineLocation] = granted;
            Launch();
            // Launch asks for fine location. A refused answer leaves it ungranted, and fixes then
            // do not reach LocationAction.
            Assert.Equal(granted, Phone.Granted.Contains(Permission.AccessFineLocation));
            Phone.GiveLocation(121.47, 31.23);
            Phone.RunUntilIdle();
            Assert.Equal(granted ? 1 : 0, fixes.Count);
        }

        [Theory]
        [InlineData("en", "Please open GPS...", true, 1)]
        [InlineData("zh", "请打开GPS...", false, 0)]
        public void GpsOffOpensTheLocationSettings(string language, string toast, bool switchedOn, int fixCount)
        {
            var fixes = new List<(double, double)>();
            Shared.Application.LocationAction = (longitude, latitude) => fixes.Add((longitude, latitude));
            Phone.Language = language;
            Phone.GpsEnabled = false;
            Phone.PermissionAnswers[Permission.AccessFineLocation] = true;
            Launch();
            // The toast text follows the phone's language.
            Assert.Equal(new[] { toast }, Phone.Toasts);
            Assert.Equal(Android.Provider.Settings.ActionLocationSourceSettings, Assert.Single(Phone.StartedActivities).Action);

            // The location settings screen comes back Canceled, whether or not GPS was switched on there.
            Phone.GpsEnabled = switchedOn;
            Phone.ReturnFromActivity(Activity, Result.Canceled);
            Phone.RunUntilIdle();
            // The grant after returning follows whether GPS is now on, not the result code, and no
            // second settings screen is started.
            Assert.Equal(switchedOn, Phone.Granted.Contains(Permission.AccessFineLocation));
            Assert.Single(Phone.StartedActivities);
            Phone.GiveLocation(121.47, 31.23);
            Phone.RunUntilIdle();
            Assert.Equal(fixCount, fixes.Count);
        }

        [Fact]
        public void NoGpsWhenDisabled()
        {
            BaseActivity.IsEnnableGPS = false;
            Phone.GpsEnabled = false;
            Launch();
            Assert.Empty(Phone.Toasts);
            Assert.Empty(Phone.StartedActivities);
        }
    }
}
