/*
 * Turns touch gestures and caller requests into map movement. Gesture events come in from a
 * CtrlAreaProcessor that the nested controller wires up. Drags and pinches move the Map right
 * away, while flicks, double taps, jumps, transplants, rotations and locate-and-zoom calls
 * configure animations. Those animations then call back into the Map through their change events.
 * The animations sit in two mutex players and one together player, and the together player is
 * exposed as AnimationPlayer for the host to drive. MoveAnimationActed is raised when a move
 * starts. MapMoveRested is raised once every finger has lifted and the transplant group has
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Location;
using Elnodor.LBS.View;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone.Component;

namespace Rendarix.View.ValdeVex
{
    public class MapAnimationComponent : IGesturable
    {
        private const float SCALE_ADJUST_RATIO = 1.2195122f;
        CtrlAreaProcessor m_ctrlAreaProcessor;
        ViewComponent m_viewComponent;
        _GesturController m_GesturController;
        Map m_map;
        Screen m_screen;
        /// <summary>
        /// Set to false by a press and back to true by the all-released event; it stops
        /// MapMoveRested from firing while a finger is still down.
        /// </summary>
        bool m_allFingerReleaseFlags = true;
        GestureComponent m_gestrureComponent;
        ZoomAnimation m_zoomAnimation;
        MoveAnimation m_moveAnimation;
        JumpAnimation m_jumpAnimation;

        private void OnTap(object sender, TapEventArgs e)
        {
            // Stops the running animations first, so the tap lands on a still map, then forwards
            // the tap to the child gestures.
            m_mainAnimationPlayer.Stop();
            m_GesturController.RaiseChildrenTap(e);
        }

        private void OnSoloDrag(object sender, SoloDragEventArgs e)
        {

            m_mainAnimationPlayer.Stop();
            RaiseMoveAnimationActed(this);
            // Dragging with one finger shifts the map by the frame delta at once, with no
            // animation.
            m_map.MoveMap(e.Delta.X,
                          e.Delta.Y,
                          e.Position.X,
                          e.Position.Y);

            m_GesturController.RaiseChildrenSoloDrag(e);
        }

        private void OnPinch(object sender, PinchEventArgs e)
        {
            m_mainAnimationPlayer.Stop();
            // Takes the midpoints of the two fingers now and in the previous frame; fingers at
            // (100,200) and (300,400) give (200,300).
            Vector2 curP = (e.CurPosition + e.CurPosition2) * 0.5f;
            Vector2 preP = (e.PrePosition + e.PrePosition2) * 0.5f;
            // Zooming from the previous midpoint to the current one means that moving both fingers
            // together also pans the map.
            m_map.ZoomMap((double)e.Scale,
                          (double)preP.X,
                          (double)preP.Y,
                          (double)curP.X,
                          (double)curP.Y);

            // The sender here is m_transplantAnimation rather than this, so listeners can tell a
            // pinch apart from a drag.
            RaiseMoveAnimationActed(m_transplantAnimation);

            m_GesturController.RaiseChildrenPinch(e);
        }

        private void OnMultDrag(object sender, MultDragEventArgs e)
        {

            m_mainAnimationPlayer.Stop();
            RaiseMoveAnimationActed(this);
            m_map.MoveMap(e.Delta.X,
                          e.Delta.Y,
                          e.Position.X,
                          e.Position.Y);

            m_GesturController.RaiseChildrenMultDrag(e);
        }

        private void OnHold(object sender, HoldEventArgs e)
        {
            m_mainAnimationPlayer.Stop();
            m_GesturController.RaiseChildrenHold(e);
        }

        private void OnFlick(object sender, FlickEventArgs e)
        {
            // A flick does not stop the main player; it gives the move animation a velocity, and
            // OnMoveChanged then applies that velocity frame by frame.
            RaiseMoveAnimationActed(this);
            m_moveAnimation.SetPower(e.Velocity, e.Position);
            m_GesturController.RaiseChildrenFlick(e);
        }

        private void OnDoubleTap(object sender, DoubleTapEventArgs e)
        {
            // Zooms in by a factor of 3.0 about the tapped point. The move notice is raised only
            // when that point differs from the screen centre.
            m_zoomAnimation.ZoomIn(e.Position, m_screen.MapScale, 3.0);
            if (e.Position.X != m_screen.Map2DScreenCenterX 
                || e.Position.Y != m_screen.Map2DScreenCenterY)
            {
                RaiseMoveAnimationActed(m_transplantAnimation);
            }
            m_GesturController.RaiseChildrenDoubleTap(e);
        }

        private void OnPressed(object sender, PressedEventArgs e)
        {

            // Marks a finger as down, so a transplant that finishes during the touch does not
            // report rest.
            m_allFingerReleaseFlags = false;
            m_mainAnimationPlayer.Stop();
            m_GesturController.RaiseChildrenPressed(e);
        }


        private void OnThreeFingersDrag(object sender, ThreeFingersDragEventArgs e)
        {
            // A three-finger drag only reaches the child gestures and does not stop any animation.
            m_GesturController.RaiseChildrenThreeFingersDrag(e);
        }

        private void OnAllReleasedNow(object sender, EventArgs e)
        {

            m_allFingerReleaseFlags = true;
            // If no transplant-group animation is running, the map is at rest now; otherwise
            // OnTransplantAnimationCompleted raises the rest event later.
            if (m_transplantMutexPlayer.CurrentAnimation == null)
            {
                RaiseMapMoveRested(this, EventArgs.Empty);
            }
        }

        public AbstractGesture GetGesturController()
        {
            return m_GesturController;
        }

        /// <summary>
        /// Most gesture handlers stop this player, which also stops the transplant mutex player,
        /// the transplant, rotate and zoom animations registered with it.
        /// </summary>
        TogetherAnimationPlayer m_mainAnimationPlayer = new TogetherAnimationPlayer();
        MutexAnimationPlayer m_transplantMutexPlayer = new MutexAnimationPlayer();
        MutexAnimationPlayer m_scaleMutexPlayer = new MutexAnimationPlayer();
        TransplantAnimation m_transplantAnimation = new TransplantAnimation();
        LerpRotateAnimation m_lerpRotateAnimation = new LerpRotateAnimation();
        LocateAndZoomAnimation m_locateAndZoomAnimation = new LocateAndZoomAnimation();

        /// <summary>
        /// The constructor registers the animations and subscribes to their events before it
        /// creates the gesture controller, and that controller attaches the gesture handlers to
        /// this host.
        /// </summary>
        public MapAnimationComponent(Map map, ViewComponent viewComponent, GestureComponent gestureComponent)
        {
            m_map = map;
            m_screen = map.Screen;
            m_viewComponent = viewComponent;
            m_gestrureComponent = gestureComponent;
            m_moveAnimation = new MoveAnimation();
            m_zoomAnimation = new ZoomAnimation();
            m_jumpAnimation = new JumpAnimation();

            // The jump and locate-and-zoom animations are registered in both mutex players,
            // because each of them moves and scales the map.
            m_transplantMutexPlayer.Register(m_moveAnimation);
            m_transplantMutexPlayer.Register(m_jumpAnimation);
            m_transplantMutexPlayer.Register(m_transplantAnimation);
            m_transplantMutexPlayer.Register(m_locateAndZoomAnimation);
            // Completion of any animation in the transplant group goes through the rest check.
            m_transplantMutexPlayer.Completed += (o, e) => OnTransplantAnimationCompleted(o, e);

            m_scaleMutexPlayer.Register(m_zoomAnimation);
            m_scaleMutexPlayer.Register(m_jumpAnimation);
            m_scaleMutexPlayer.Register(m_locateAndZoomAnimation);

            m_mainAnimationPlayer.Register(m_transplantMutexPlayer);
            m_mainAnimationPlayer.Register(m_transplantAnimation);
            m_mainAnimationPlayer.Register(m_lerpRotateAnimation);
            m_mainAnimationPlayer.Register(m_zoomAnimation);


            m_moveAnimation.MoveChanged += OnMoveChanged;
            m_zoomAnimation.ZoomChanged += OnZoomChanged;
            m_transplantAnimation.Transplant += OnTransplant;
            m_lerpRotateAnimation.AngleChanged += OnAngleChanged;
            m_jumpAnimation.Jump += OnJump;
            m_locateAndZoomAnimation.LocatedAndZoomed += OnLocatedAndZoomed;

            m_GesturController = new _GesturController(this);
        }

        private void OnAngleChanged(object sender, AngleEventArgs e)
        {
            // Each animation callback writes its current frame straight to the Map.
            m_map.SetMapAngle((float)e.Yaw, (float)e.Pitch);
        }

        private void OnJump(object sender, MapEventArgs e)
        {
            m_map.LocateAndZoom(e.Location.X, e.Location.Y, e.Scale);
        }

        private void OnTransplant(object sender, MapEventArgs e)
        {
            m_map.Locate(e.Location.X, e.Location.Y);
        }

        private void OnZoomChanged(object sender, ZoomEventArgs e)
        {
            m_map.ZoomAtPoint((double)e.Scale, (double)e.Position.X, (double)e.Position.Y);
        }

        private void OnMoveChanged(object sender, MovedEventArgs e)
        {
            // The move animation hands over a velocity, and MoveMap applies it as this frame's
            // offset.
            m_map.MoveMap(e.Velocity.X, e.Velocity.Y);
        }

        private void OnLocatedAndZoomed(object sender, MapEventArgs e)
        {
            m_map.LocateAndZoom(e.Location.X, e.Location.Y, e.Scale);
        }

        private void OnTransplantAnimationCompleted(object sender, EventArgs e)
        {
            // Rest requires both the release flag and a finger count of zero from the gesture
            // component.
            if (m_allFingerReleaseFlags && m_gestrureComponent.FingerCount == 0)
            {
                RaiseMapMoveRested(sender, e);
            }
        }

        /// <summary>
        /// The player the host has to drive; animations that are set up but never stepped through
        /// it have no effect.
        /// </summary>
        public IAnimation AnimationPlayer
        {
            get { return m_mainAnimationPlayer; }
        }

        public void ZoomIn()
        {
            // Zooms by 3.0 about the screen centre, for example (240,400) on a 480 by 800 map
            // area.
            m_zoomAnimation.ZoomIn(new Vector2((float)m_screen.MapScreenWidth * 0.5f,
                                               (float)m_screen.MapScreenHeight * 0.5f),
                                   m_screen.MapScale,
                                   3.0);
        }

        public void ZoomOut()
        {
            m_zoomAnimation.ZoomOut(new Vector2((float)m_screen.MapScreenWidth * 0.5f,
                                                (float)m_screen.MapScreenHeight * 0.5f),
                                    m_screen.MapScale,
                                    3.0);
        }

        /// <summary>
        /// Animates a move from the current centre to the target and changes scale on the way.
        /// </summary>
        public void Jump(int longitude, int latitude, object sender)
        {
            // The centre is truncated to int before comparing, so a target within less than one
            // unit of the centre counts as equal and nothing happens.
            int sLong = (int)m_screen.MapCenterLong;
            int sLat = (int)m_screen.MapCenterLat;

            bool isLongLarge = longitude != sLong;
            bool isLatLarge = latitude != sLat;
            if (!isLongLarge && !isLatLarge)
            {
                return;
            }

            // The target scale and the on-screen distance at that scale decide the speed.
            double targetScale = CoordinateSystem.CalculateMapScale(sLong,
                                                                     sLat,
                                                                     longitude,
                                                                     latitude,
                                                                     933f);
            double deltaScreenX = CoordinateSystem.GetScreenXDistance(sLong,
                                                                       longitude,
                                                                       targetScale);
            double deltaScreenY = CoordinateSystem.GetScreenYDistance(sLat,
                                                                       latitude,
                                                                       targetScale);


            double totalScreenDelta = Math.Sqrt(deltaScreenY * deltaScreenY + deltaScreenX * deltaScreenX);
            DVector2 deltaUnit = new DVector2(longitude - sLong,
                                               latitude - sLat);
            // The divisor is 186 when the target scale is at most the current scale, and 466 when
            // it is larger. For example, 372 screen units over a coordinate delta of (1000,0) with
            // the 186 divisor give a length of 0.5 and a velocity of (2000,0).
            double length = targetScale <= m_screen.MapScale ? 186.0 / totalScreenDelta : 466.0 / totalScreenDelta;
            DVector2 velocity = deltaUnit / length;
            DVector2 start = new DVector2(sLong, sLat);
            DVector2 end = new DVector2(longitude, latitude);
            double s = m_screen.MapScale;

            // The jump starts and keeps the current scale in both scale arguments, and targetScale
            // is passed as the final value.
            m_jumpAnimation.SetJump(start, end, velocity, 0.25, s, s, targetScale);
            // The sender passed in by the caller is handed on to MoveAnimationActed listeners.
            RaiseMoveAnimationActed(sender);
        }

        public void Transplant(int longitude, int latitude, object sender)
        {
            // A transplant request is ignored while a jump is running, so a jump cannot be cut
            // short by a pan.
            if (m_jumpAnimation.IsRunning)
            {
                return;
            }
            int sLong = (int)m_screen.MapCenterLong;
            int sLat = (int)m_screen.MapCenterLat;

            bool isLongLarge = longitude != sLong;
            bool isLatLarge = latitude != sLat;
            if (!isLongLarge && !isLatLarge)
            {
                return;
            }

            double s = m_screen.MapScale;
            double deltaScreenX = CoordinateSystem.GetScreenXDistance(sLong,
                                                                       longitude,
                                                                       s);
            double deltaScreenY = CoordinateSystem.GetScreenYDistance(sLat,
                                                                       latitude,
                                                                       s);


            double totalScreenDelta = Math.Sqrt(deltaScreenY * deltaScreenY + deltaScreenX * deltaScreenX);
            DVector2 deltaUnit = new DVector2(longitude - sLong,
                                               latitude - sLat);
            // Uses the current scale and a divisor of 31; a distance of 62 screen units gives a
            // length of 0.5, so the velocity is twice the coordinate delta.
            double length = 31.0 / totalScreenDelta;
            DVector2 velocity = deltaUnit / length;
            DVector2 start = new DVector2(sLong, sLat);
            DVector2 end = new DVector2(longitude, latitude);
            m_transplantAnimation.SetTransform(start, end, velocity, 0.25);
            RaiseMoveAnimationActed(sender);
        }

        public void RotateYawAndPitch(float yaw, float pitch)
        {
            float rollAngle = m_screen.RollAngle;
            float pitchAngle = m_screen.PitchAngle;
            // Interpolates from the screen's current roll and pitch to the requested yaw and
            // pitch, with 300.0 as the duration argument.
            m_lerpRotateAnimation.SetRotate(rollAngle, pitchAngle, yaw, pitch, 300.0);
        }

        public void RotateYaw(float yaw)
        {
            float rollAngle = m_screen.RollAngle;
            float pitchAngle = m_screen.PitchAngle;
            // Only the yaw changes; the target pitch is the current pitch.
            m_lerpRotateAnimation.SetRotate(rollAngle, pitchAngle, yaw, pitchAngle, 300.0);
        }

        public void StopTransplantAnimation()
        {
            m_transplantAnimation.Stop();
        }

        public void Locate(double centerLong, double centerLat, object sender)
        {
            // Moves the centre at once with no animation, but still reports a move.
            m_map.Locate(centerLong, centerLat);
            RaiseMoveAnimationActed(sender);
        }

        public void LocateAndZoom(int minLong, int minLat, int maxLong, int maxLat, double centerLong, double centerLat, object sender)
        {
            // Map works out the target centre and scale, and the animation then moves there, with
            // the scale enlarged by CalculateScaleByLocateAndZoom.
            Screen.ScreenInfo screenInfo = m_map.CalculateLocateAndZoom(minLong, minLat, maxLong, maxLat, centerLong, centerLat, false);
            m_locateAndZoomAnimation.LocateAndZoom(screenInfo.CenterLong, screenInfo.CenterLat, CalculateScaleByLocateAndZoom(screenInfo.MapScale));

            RaiseMoveAnimationActed(sender);
        }

        public void LocateAndZoom(int minLong, int minLat, int maxLong, int maxLat, object sender)
        {
            Screen.ScreenInfo screenInfo = m_map.CalculateLocateAndZoom(minLong, minLat, maxLong, maxLat, false);
            m_locateAndZoomAnimation.LocateAndZoom(screenInfo.CenterLong, screenInfo.CenterLat, CalculateScaleByLocateAndZoom(screenInfo.MapScale));

            RaiseMoveAnimationActed(sender);
        }

        public void ZoomMap(int minLong, int minLat, int maxLong, int maxLat)
        {
            // Keeps the current centre and only animates the scale towards the one that fits the
            // bounding box.
            double newMapScale = m_map.CalculateZoom(minLong, minLat, maxLong, maxLat, false);
            m_locateAndZoomAnimation.LocateAndZoom(
                m_screen.MapCenterLong, m_screen.MapCenterLat, CalculateScaleByLocateAndZoom(newMapScale));
        }

        private double CalculateScaleByLocateAndZoom(double sourceScale)
        {
            // Multiplies the computed scale by a fixed factor, so a source scale of 1000 becomes
            // about 1219.5.
            return sourceScale * 1.2195121951219512;
        }

        /// <summary>
        /// Playing, Completed and Stopped only forward the jump animation's events; other
        /// animations do not raise them.
        /// </summary>
        public event EventHandler Playing
        {
            add
            {
                m_jumpAnimation.Playing += value;
            }
            remove
            {
                m_jumpAnimation.Playing -= value;
            }
        }

        public event EventHandler Completed
        {
            add
            {
                m_jumpAnimation.Completed += value;
            }
            remove
            {
                m_jumpAnimation.Completed -= value;
            }
        }

        public event EventHandler Stopped
        {
            add
            {
                m_jumpAnimation.Stopped += value;
            }
            remove
            {
                m_jumpAnimation.Stopped -= value;
            }
        }

        EventHandler MoveAnimationActedHandler;
        /// <summary>
        /// Subscription is lock-free: the code combines the new handler with a snapshot and swaps
        /// it in with CompareExchange. If another thread changed the field in between, it retries
        /// with the new value.
        /// </summary>
        public event EventHandler MoveAnimationActed
        {
            add
            {
                EventHandler notifyEventHandler = MoveAnimationActedHandler;
                EventHandler comparedNotifyEventHandler;
                EventHandler sum;
                do
                {
                    comparedNotifyEventHandler = notifyEventHandler;
                    sum = (EventHandler)Delegate.Combine(comparedNotifyEventHandler, value);
                    notifyEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref MoveAnimationActedHandler,
                        sum,
                        comparedNotifyEventHandler);
                }
                while (notifyEventHandler != comparedNotifyEventHandler);
            }

            remove
            {
                EventHandler notifyEventHandler = MoveAnimationActedHandler;
                EventHandler comparedNotifyEventHandler;
                EventHandler sum;
                do
                {
                    comparedNotifyEventHandler = notifyEventHandler;
                    sum = (EventHandler)Delegate.Remove(comparedNotifyEventHandler, value);
                    notifyEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref MoveAnimationActedHandler,
                        sum,
                        comparedNotifyEventHandler);
                }
                while (notifyEventHandler != comparedNotifyEventHandler);
            }
        }

        private void RaiseMoveAnimationActed(object sender)
        {
            // Handlers receive the caller-supplied sender, which tells them where a movement came
            // from.
            if (MoveAnimationActedHandler != null)
            {
                MoveAnimationActedHandler(sender, EventArgs.Empty);
            }
        }

        EventHandler MapMoveRestedHandler;
        public event EventHandler MapMoveRested
        {
            add
            {
                EventHandler notifyEventHandler = MapMoveRestedHandler;
                EventHandler comparedNotifyEventHandler;
                EventHandler sum;
                do
                {
                    comparedNotifyEventHandler = notifyEventHandler;
                    sum = (EventHandler)Delegate.Combine(comparedNotifyEventHandler, value);
                    notifyEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref MapMoveRestedHandler,
                        sum,
                        comparedNotifyEventHandler);
                }
                while (notifyEventHandler != comparedNotifyEventHandler);
            }

            remove
            {
                EventHandler notifyEventHandler = MapMoveRestedHandler;
                EventHandler comparedNotifyEventHandler;
                EventHandler sum;
                do
                {
                    comparedNotifyEventHandler = notifyEventHandler;
                    sum = (EventHandler)Delegate.Remove(comparedNotifyEventHandler, value);
                    notifyEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref MapMoveRestedHandler,
                        sum,
                        comparedNotifyEventHandler);
                }
                while (notifyEventHandler != comparedNotifyEventHandler);
            }
        }

        private void RaiseMapMoveRested(object sender, EventArgs e)
        {
            if (MapMoveRestedHandler != null)
            {
                MapMoveRestedHandler(sender, e);
            }
        }

        /// <summary>
        /// Adapts this component to the gesture system. It creates the host's CtrlAreaProcessor,
        /// attaches every gesture handler and limits gestures to the view component's rectangle.
        /// </summary>
        class _GesturController : AbstractGesture
        {
            MapAnimationComponent m_host;

            public _GesturController(MapAnimationComponent view)
            {
                m_host = view;
                m_host.m_ctrlAreaProcessor = new CtrlAreaProcessor(this);
                m_host.m_ctrlAreaProcessor.DoubleTap += m_host.OnDoubleTap;
                m_host.m_ctrlAreaProcessor.Flick += m_host.OnFlick;
                m_host.m_ctrlAreaProcessor.Hold += m_host.OnHold;
                m_host.m_ctrlAreaProcessor.MultDrag += m_host.OnMultDrag;
                m_host.m_ctrlAreaProcessor.Pinch += m_host.OnPinch;
                m_host.m_ctrlAreaProcessor.SoloDrag += m_host.OnSoloDrag;
                m_host.m_ctrlAreaProcessor.Tap += m_host.OnTap;
                m_host.m_ctrlAreaProcessor.Pressed += m_host.OnPressed;
                m_host.m_ctrlAreaProcessor.ThreeFingersDrag += m_host.OnThreeFingersDrag;
                m_host.m_ctrlAreaProcessor.AllReleasedNow += m_host.OnAllReleasedNow;
            }

            public override RectangleF ClientRectangle
            {
                get { return m_host.m_viewComponent.Rectangle; }
            }
        }
    }
}
