/*
 * These tests drive the component and animation framework frame by frame. Fingers feeds made-up
 * touch collections into a GestureComponent, and ComponentLinker.Connect chains it either to the
 * map's controls or to a Recorder that logs every gesture it receives. The tests check which
 * control events taps raise, the numbers carried by drags, flicks, pinches and double taps, that
 * stepped animations leave the screen at their target, and how compass headings become yaw through
 * AngleTraceComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnodor.LBS.Components.GPS;
using Elnodor.LBS.Components.Trace;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Device.Compass;
using Elnodor.WindowsPhone.Device.Location;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these tests never overlap with
    /// the other "Device" tests that also drive the location service, the compass and the
    /// dispatcher.
    /// </summary>
    [Collection("Device")]
    public class ComponentFrameworkTests
    {
        /// <summary>
        /// 333333 ticks is 33.3333 ms, about 30 frames a second; every simulated frame moves game
        /// time on by this step.
        /// </summary>
        private static readonly TimeSpan FRAME = TimeSpan.FromTicks(333333);

        /// <summary>
        /// Plays fingers on a GestureComponent, one frame at a time.
        /// </summary>
        internal class Fingers
        {
            public readonly GestureComponent Gestures = new GestureComponent();
            /// <summary>
            /// Total game time so far; it starts at zero, so the first frame reports one FRAME.
            /// </summary>
            private TimeSpan m_time;

            /// <summary>
            /// Called with no touches, it sends an empty collection: no finger is down, but time
            /// still passes for hold and double-tap timing.
            /// </summary>
            public void Frame(params TouchLocation[] touches)
            {
                m_time += FRAME;
                Gestures.Update(new TouchCollection(touches), new GameTimerEventArgs(m_time, FRAME));
            }

            /// <summary>
            /// Press and release come on two frames in a row. The following second of empty frames
            /// keeps the next tap from counting as the second half of a double tap.
            /// </summary>
            public void Tap(float x, float y)
            {
                Frame(new TouchLocation(1, TouchLocationState.Pressed, new Vector2(x, y)));
                Frame(new TouchLocation(1, TouchLocationState.Released, new Vector2(x, y)));
                Wait(1);
            }

            /// <summary>
            /// Fingers go from their first to their second positions in the given frames.
            /// </summary>
            public void Move(int frames, params Vector2[] fromTo)
            {
                // The points come in pairs: index 2i is where finger i+1 starts and 2i+1 is where
                // it ends. An odd trailing point is ignored.
                int count = fromTo.Length / 2;
                Frame(Enumerable.Range(0, count).Select(i => new TouchLocation(i + 1, TouchLocationState.Pressed, fromTo[i * 2])).ToArray());
                // The last Moved frame (f == frames) lands exactly on the end point, so the
                // Released frame adds no movement. For example, Move(30, (100,100), (100,250))
                // steps 5 pixels a frame.
                for (int f = 1; f <= frames; f++)
                {
                    Frame(Enumerable.Range(0, count).Select(i => new TouchLocation(i + 1, TouchLocationState.Moved,
                        Vector2.Lerp(fromTo[i * 2], fromTo[i * 2 + 1], f / (float)frames))).ToArray());
                }
                Frame(Enumerable.Range(0, count).Select(i => new TouchLocation(i + 1, TouchLocationState.Released, fromTo[i * 2 + 1])).ToArray());
            }

            public void Wait(double seconds)
            {
                // Counts in steps of 0.0333333 s, so Wait(1) runs 31 empty frames: after 30 steps
                // s is 0.999999, still under 1.
                for (double s = 0; s < seconds; s += FRAME.TotalSeconds)
                {
                    Frame();
                }
            }
        }

        /// <summary>
        /// Appends each gesture's event args in the order they arrive, so the tests can check both
        /// the sequence and the values.
        /// </summary>
        internal class Recorder : GestureBase
        {
            public readonly List<EventArgs> Gestures = new List<EventArgs>();

            protected override void OnSoloDrag(object sender, SoloDragEventArgs e) { Gestures.Add(e); }
            protected override void OnPinch(object sender, PinchEventArgs e) { Gestures.Add(e); }
            protected override void OnFlick(object sender, FlickEventArgs e) { Gestures.Add(e); }
            protected override void OnTap(object sender, TapEventArgs e) { Gestures.Add(e); }
            protected override void OnDoubleTap(object sender, DoubleTapEventArgs e) { Gestures.Add(e); }

            /// <summary>
            /// Covers the whole 480 by 800 portrait screen that every touch coordinate in these
            /// tests lies within.
            /// </summary>
            public override RectangleF ClientRectangle
            {
                get { return new RectangleF(0, 0, 480, 800); }
            }
        }

        /// <summary>
        /// Hands out the Recorder as its gesture controller, so ComponentLinker.Connect can link it
        /// in the place of a map.
        /// </summary>
        internal class RecorderComponent : IGesturable
        {
            public readonly Recorder Recorder = new Recorder();

            public AbstractGesture GetGesturController()
            {
                return Recorder;
            }
        }

        [Fact]
        public void TapsReachTheMapControlUnderThem()
        {
            // The map's buttons linked as MapPanel links them for gestures.
            Map map = new Map(new Screen());
            Fingers fingers = new Fingers();
            MapControlComponent zoom = new MapControlComponent(map) { ButtonRegion = new Rectangle(380, 300, 100, 50) };
            BackForwardComponent backForward = new BackForwardComponent(map) { ButtonRegion = new Rectangle(0, 300, 100, 50), Enabled = true };
            MapAngleComponent angle = new MapAngleComponent(map);
            LocationService gps = new LocationService();
            // Approves the consent prompt at once, so a tap on the GPS button can switch location
            // on without an answer from a user.
            gps.LocationServiceApplyAlert += (o, e) => e.Apply = true;
            AngleTraceComponent compass = new AngleTraceComponent(map);
            Mode5ControlComponent gpsButton = new Mode5ControlComponent(map.Screen, gps, new LocationTraceComponent(), compass)
            {
                ButtonRegion = new Rectangle(10, 600, 64, 64)
            };
            // Links the chain gestures → zoom → back/forward → angle → GPS button. A tap should
            // reach only the control whose ButtonRegion holds it.
            ComponentLinker.Connect(fingers.Gestures, zoom);
            ComponentLinker.Connect(zoom, backForward);
            ComponentLinker.Connect(backForward, angle);
            ComponentLinker.Connect(angle, gpsButton);
            var raised = new List<string>();
            zoom.ZoomIn += (o, e) => raised.Add("in");
            zoom.ZoomOut += (o, e) => raised.Add("out");
            backForward.GoneBackward += (o, e) => raised.Add("back");
            backForward.GoneForward += (o, e) => raised.Add("forward");

            // 450,320 lies in zoom's 380–480 by 300–350 region and gives "in". 20,320 lies in the
            // back/forward 0–100 region and gives "back". 240,100 lies in no region and raises
            // nothing.
            fingers.Tap(450, 320);
            fingers.Tap(20, 320);
            fingers.Tap(240, 100);
            Assert.Equal(new[] { "in", "back" }, raised);

            // The GPS button starts location; the GPS coming on turns the compass to heading up.
            Assert.Equal(TraceCompassMode.None, gpsButton.TraceAngleMode);
            // 40,630 lies inside the GPS button's 10–74 by 600–664 region.
            fingers.Tap(40, 630);
            // The location watcher reports its status through the dispatcher, so queued work has
            // to run before GPSEnabled turns true.
            System.Windows.Deployment.Current.Dispatcher.Pump();
            Assert.True(gps.GPSEnabled);
            Assert.Equal(TraceCompassMode.Head, gpsButton.TraceAngleMode);
            // Switches location off again, so later tests in the collection start with it off.
            gps.UnuseLocationService();

            // A finger held on zoom in zooms at once and on every second Holding, and lifts
            // without a tap.
            raised.Clear();
            fingers.Frame(new TouchLocation(1, TouchLocationState.Pressed, new Vector2(450, 320)));
            // One press, 48 Moved frames and a release make 50 frames, about 1.67 s. That is one
            // zoom on the press and one more after a second of holding.
            for (int i = 0; i < 48; i++)
            {
                fingers.Frame(new TouchLocation(1, TouchLocationState.Moved, new Vector2(450, 320)));
            }
            fingers.Frame(new TouchLocation(1, TouchLocationState.Released, new Vector2(450, 320)));
            Assert.Equal(new[] { "in", "in" }, raised);
        }

        [Fact]
        public void FingersMovingBecomeDragsPinchesAndFlicks()
        {
            Fingers fingers = new Fingers();
            RecorderComponent map = new RecorderComponent();
            ComponentLinker.Connect(fingers.Gestures, map);
            List<EventArgs> gestures = map.Recorder.Gestures;

            // A slow drag moves by the finger's way from where it touched down; no flick.
            fingers.Move(30, new Vector2(100, 100), new Vector2(100, 250));
            // Every drag reports the touch-down point as its origin, and the deltas add up to the
            // finger's whole 150-pixel path.
            Assert.All(gestures, g => Assert.Equal(new Vector2(100, 100), ((SoloDragEventArgs)g).OriginPosition));
            Assert.Equal(new Vector2(0, 150), gestures.Cast<SoloDragEventArgs>().Aggregate(Vector2.Zero, (sum, g) => sum + g.Delta));

            // A fast one ends in a flick at the finger's speed.
            gestures.Clear();
            fingers.Move(3, new Vector2(100, 100), new Vector2(400, 100));
            FlickEventArgs flick = Assert.IsType<FlickEventArgs>(gestures.Last());
            // Three frames over 300 pixels is 100 pixels a frame, which is 100 / 0.0333333 ≈ 3000
            // pixels a second, checked to whole units.
            Assert.Equal(100 / FRAME.TotalSeconds, flick.Velocity.X, 0);

            // Two fingers spreading from 100 to 300 pixels apart pinch by 3 in all.
            gestures.Clear();
            // Finger 1 goes from 200 to 100 and finger 2 from 300 to 400, so the gap grows from
            // 100 to 300. The scales of the pinch events multiply to 3.
            fingers.Move(4, new Vector2(200, 400), new Vector2(100, 400), new Vector2(300, 400), new Vector2(400, 400));
            Assert.All(gestures, g => Assert.IsType<PinchEventArgs>(g));
            Assert.Equal(3f, gestures.Cast<PinchEventArgs>().Aggregate(1f, (product, g) => product * g.Scale), 3);

            // Two quick taps at one place are a tap and a double tap.
            gestures.Clear();
            // This first tap has no Wait after it. The second tap, 5 pixels away, follows within
            // the double-tap window.
            fingers.Frame(new TouchLocation(1, TouchLocationState.Pressed, new Vector2(50, 50)));
            fingers.Frame(new TouchLocation(1, TouchLocationState.Released, new Vector2(50, 50)));
            fingers.Tap(55, 50);
            Assert.IsType<TapEventArgs>(gestures[0]);
            Assert.IsType<DoubleTapEventArgs>(gestures[1]);
        }

        [Fact]
        public void AnimationsEndWithTheScreenAtTheirTarget()
        {
            // The players as MapAnimationComponent sets them up.
            Map map = new Map(new Screen());
            // The outer player updates all of its registered members together. The mutex player
            // keeps a single current animation among jump and transplant.
            TogetherAnimationPlayer main = new TogetherAnimationPlayer();
            MutexAnimationPlayer transplantMutex = new MutexAnimationPlayer();
            JumpAnimation jump = new JumpAnimation();
            TransplantAnimation transplant = new TransplantAnimation();
            LerpRotateAnimation rotate = new LerpRotateAnimation();
            transplantMutex.Register(jump);
            transplantMutex.Register(transplant);
            main.Register(transplantMutex);
            main.Register(transplant);
            main.Register(rotate);
            jump.Jump += (o, e) => map.LocateAndZoom(e.Location.X, e.Location.Y, e.Scale);
            transplant.Transplant += (o, e) => map.Locate(e.Location.X, e.Location.Y);
            rotate.AngleChanged += (o, e) => map.SetMapAngle((float)e.Yaw, (float)e.Pitch);
            int completed = 0;
            transplantMutex.Completed += (o, e) => completed++;

            Screen screen = map.Screen;
            DVector2 start = new DVector2(screen.MapCenterLong, screen.MapCenterLat);
            DVector2 end = start + new DVector2(300000, -200000);
            transplant.SetTransform(start, end, new DVector2(30000, -20000), 0.25);
            // Setting the jump after the transplant makes jump the mutex's current animation and
            // leaves the transplant stopped, as the asserts below confirm.
            jump.SetJump(start, end, new DVector2(600000, -400000), 0.25, screen.MapScale, screen.MapScale, 5000);
            Assert.False(transplant.IsRunning);
            Assert.Same(jump, transplantMutex.CurrentAnimation);

            // The target yaw is 330°, which the rotation reaches the short way as -30°. The pitch
            // goes to 0.2.
            rotate.SetRotate(0, 0, MathHelper.ToRadians(330), 0.2f, 300);
            var rolls = new List<float>();
            TimeSpan time = TimeSpan.Zero;
            // The cap of 100 frames (about 3.3 s) turns an animation that never ends into a failed
            // assert instead of an endless loop.
            for (int i = 0; i < 100 && (jump.IsRunning || rotate.IsRunning); i++)
            {
                time += FRAME;
                main.Update(new GameTimerEventArgs(time, FRAME));
                rolls.Add(screen.RollAngle);
            }
            Assert.False(jump.IsRunning || rotate.IsRunning);
            // The mutex reports Completed exactly once for the jump.
            Assert.Equal(1, completed);
            Assert.Equal(end.X, screen.MapCenterLong, 3);
            Assert.Equal(end.Y, screen.MapCenterLat, 3);
            Assert.Equal(5000, screen.MapScale, 3);
            // The map turned the short way, to 30 degrees anticlockwise.
            Assert.All(rolls, r => Assert.InRange(r, MathHelper.ToRadians(-30) - 1e-4, 1e-4));
            Assert.Equal(MathHelper.ToRadians(-30), screen.RollAngle, 4);
            Assert.Equal(0.2f, screen.PitchAngle, 4);
        }

        [Fact]
        public void AngleTraceHandsCompassHeadingsOnAsYaw()
        {
            // Portrait orientation adds no quarter turn to the compass angle.
            GlobalPhoneResource.PageOrientation = PageOrientation.PortraitUp;
            AngleTraceComponent trace = new AngleTraceComponent(new Map(new Screen()));
            CompassService compass = new CompassService();
            // As MapPanel hands them on: degrees the map turns against the heading, in radians.
            compass.CompassAngleChanged += (o, e) => trace.SetCompassRadians(MathHelper.ToRadians(e.Angle));
            var yaws = new List<double>();
            trace.YawAngleChanged += (o, e) => yaws.Add(e.Yaw);
            trace.Mode = TraceCompassMode.Head;
            trace.SetCompassAngleSource();
            compass.Start();
            try
            {
                Compass.FeedHeading(30);
                // A heading of 30° becomes a yaw of 360 − 30 = 330°, in radians.
                Assert.Equal(MathHelper.ToRadians(330), yaws.Last(), 4);

                // Locked, a heading is kept for the release.
                trace.LockAngle();
                int count = yaws.Count;
                Compass.FeedHeading(90);
                Assert.Equal(count, yaws.Count);
                trace.ReleaseAngle();
                // While locked, the 90° heading raised no yaw. On release it comes out as 360 − 90
                // = 270°.
                Assert.Equal(MathHelper.ToRadians(270), yaws.Last(), 4);

                // North up turns the map back, and headings no longer turn it.
                trace.Mode = TraceCompassMode.North;
                // Switching to north-up sets the yaw straight back to 0.
                Assert.Equal(0, yaws.Last());
                count = yaws.Count;
                Compass.FeedHeading(180);
                Assert.Equal(count, yaws.Count);
            }
            finally
            {
                // Stopping in finally keeps the shared compass from feeding later tests even when
                // an assert fails.
                compass.Stop();
            }
        }
    }
}
