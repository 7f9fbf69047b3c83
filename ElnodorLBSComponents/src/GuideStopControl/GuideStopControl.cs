/*
 * Draws a tappable button over the map that ends guidance or simulation, and raises GuideStop when
 * the user presses it and then releases inside it. The nested drawer picks the guide or simulate
 * textures from the flag set by SetGuidOrSimulate, and the pressed or unpressed texture from
 * StopGuideClicked. It places the button by page orientation once its textures are loaded. The
 * nested gesture handler hit-tests against that same region and keeps presses, holds, taps and
 * drags inside it away from child handlers. Any gesture outside the region is forwarded to the
 * children. StopGuideClicked is the state shared between drawing and gestures: a press or hold
 * inside the region sets it, and release clears it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Phone = Microsoft.Phone;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Draw;
namespace Elnodor.LBS.Components.GuideStopControl
{
	public class GuideStopControl:IDrawable,IGesturable
	{
		private _AbstractDrawer m_drawer;
		/// <summary>
		/// Backing delegate for GuideStop. The event accessors change it only through a
		/// compare-exchange loop, and RaiseStopGuide reads it once.
		/// </summary>
		private EventHandler m_guideStopHandler;
		private _AbstractGesture m_gesture;
		public AbstractDrawer GetDrawer()
		{
			return m_drawer;
		}
        /// <summary>
        /// Forwards to the drawer, where true selects the stop-guide textures and false selects the
        /// stop-simulate textures. Until this is called the drawer's flag is false, so the simulate
        /// textures are drawn.
        /// </summary>
        public void SetGuidOrSimulate(bool bGuid)
        {
            m_drawer.SetGuidOrSimulate(bGuid);
        }
        /// <summary>
        /// Enable gates both drawing and hit testing; while false the button is invisible and every
        /// gesture falls through to the children.
        /// </summary>
        public bool Enable { get; set; }
        /// <summary>
        /// Set by a press or hold inside the button region and cleared on release. While it is set
        /// the pressed texture is drawn and single-finger drags are swallowed.
        /// </summary>
        public bool StopGuideClicked { get; set; }
        /// <summary>
        /// Set to true by the map's Orientated handler registered in the constructor; nothing in
        /// this class clears it.
        /// </summary>
        public bool OrientationChanged { get; set; }
        public Map Map { get; private set; }
        public GuideStopControl(Map map)
        {
            this.Enable = false;
            this.StopGuideClicked = false;
            this.Map = map;

            map.Orientated += (o,e) =>
            {
                OrientationChanged = true;
            };

            // The drawer and gesture objects keep a reference back to this instance and read
            // Enable, StopGuideClicked and each other through it.
            this.m_drawer = new _AbstractDrawer(this);
            this.m_gesture = new _AbstractGesture(this);
        }

        public event System.EventHandler GuideStop
        {
            // Lock-free add: combine with the snapshot, then publish only if the field still holds
            // that snapshot. If another thread changed it in between, CompareExchange returns the
            // newer value and the loop retries against it.
            add
            {
                EventHandler mAccuracyCircleUpdated = m_guideStopHandler;
                EventHandler eventHandler;
                do
                {
                    eventHandler = mAccuracyCircleUpdated;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler, value);
                    mAccuracyCircleUpdated = global::System.Threading.Interlocked.CompareExchange(ref m_guideStopHandler, value2, eventHandler);
                }
                while (mAccuracyCircleUpdated != eventHandler);
            }
            // Same compare-exchange retry loop as add, but removing the handler from the snapshot.
            remove
            {
                EventHandler mAccuracyCircleUpdated = m_guideStopHandler;
                EventHandler eventHandler;
                do
                {
                    eventHandler = mAccuracyCircleUpdated;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler, value);
                    mAccuracyCircleUpdated = global::System.Threading.Interlocked.CompareExchange(ref m_guideStopHandler, value2, eventHandler);
                }
                while (mAccuracyCircleUpdated != eventHandler);
            }
        }

        private void RaiseStopGuide()
        {
            // Copying to a local first means a concurrent removal cannot null the field between
            // the check and the call.
            EventHandler handler = this.m_guideStopHandler;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
        public AbstractGesture GetGesturController()
        {
            return this.m_gesture;
        }
        /// <summary>
        /// Renders the stop button and computes its screen rectangle, which the gesture handler
        /// reads through StopGuideRegion.
        /// </summary>
        class _AbstractDrawer : AbstractDrawer
        {
            private GuideStopControl m_host;
            private Texture2D m_textureStopGuideUnPressed;
            private Texture2D m_textureStopGuidePressed;

            private Rectangle m_stopGuideRegion;

            private Texture2D m_textureStopSimulateUnPressed;
            private Texture2D m_textureStopSimulatePressed;

            private bool m_bGuid;
            /// <summary>
            /// Stays an empty default rectangle until OnDeviceAndRenderTargetUpdated runs after the
            /// textures are loaded, so no touch can hit the button before that.
            /// </summary>
            public Rectangle StopGuideRegion
            {
                get { return this.m_stopGuideRegion; }
            }
            public _AbstractDrawer(GuideStopControl gGuideStopControl)
            {
                this.m_host = gGuideStopControl;
            }
            protected override bool NeedRedraw()
            {
                return true;
            }

            /// <summary>
            /// Draws nothing while disabled, but always calls base.OnDraw.
            /// </summary>
            public override void OnDraw(GameTimerEventArgs e)
            {
                if (this.m_host.Enable)
                {
                    if (this.m_host.StopGuideClicked)
                    {
                        this.SpriteBatch.Draw(m_bGuid?m_textureStopGuidePressed:m_textureStopSimulatePressed, m_stopGuideRegion, Color.White);
                    }
                    else
                    {
                        this.SpriteBatch.Draw(m_bGuid ? m_textureStopGuideUnPressed : m_textureStopSimulateUnPressed, m_stopGuideRegion, Color.White);
                    }
                }
                base.OnDraw(e);
            }

            /// <summary>
            /// All four textures are drawn into the same region, which is sized from the unpressed
            /// stop-guide texture alone.
            /// </summary>
            public override void OnLoadContent(EventArgs e)
            {
                this.m_textureStopGuideUnPressed = this.Content.Load<Texture2D>(@"Control/Btn.StopGuide");
                this.m_textureStopGuidePressed = this.Content.Load<Texture2D>(@"Control/Btn.StopGuide.pressed");

                this.m_textureStopSimulateUnPressed = this.Content.Load<Texture2D>(@"Control/Btn.StopSimulate");
                this.m_textureStopSimulatePressed = this.Content.Load<Texture2D>(@"Control/Btn.StopSimulate.pressed");
            }
            public void SetGuidOrSimulate(bool bGuid)
            {
                m_bGuid = bGuid;
            }
            /// <summary>
            /// The null check skips layout until OnLoadContent has loaded the textures.
            /// Orientations not listed below, such as PortraitDown, keep the previous region.
            /// </summary>
            public override void OnDeviceAndRenderTargetUpdated()
            {
                if (this.m_textureStopGuideUnPressed == null)
                {
                    return;
                }
                switch (GlobalPhoneResource.PageOrientation)
                {
                    case Phone.Controls.PageOrientation.PortraitUp:
                        // Anchored 5 pixels from the left, with the bottom edge lifted off an
                        // 800-pixel-tall screen by 5 + 72 + 5. For a 60-pixel-high texture, y =
                        // 800 - 60 - 82 = 658.
                        this.m_stopGuideRegion = new Rectangle
                        (
                        5,
                        800 - this.m_textureStopGuideUnPressed.Height - 5 - 72 - 5,
                        this.m_textureStopGuideUnPressed.Width,
                        this.m_textureStopGuideUnPressed.Height
                        );
                        break;
                    case Phone.Controls.PageOrientation.LandscapeLeft:
                        this.m_stopGuideRegion = new Rectangle
                        (
                        5,
                        480 - this.m_textureStopGuideUnPressed.Height - 5,
                        this.m_textureStopGuideUnPressed.Width,
                        this.m_textureStopGuideUnPressed.Height
                        );
                        break;
                    // Same vertical placement as LandscapeLeft on a 480-pixel-tall screen, but 77
                    // pixels from the left instead of 5.
                    case Phone.Controls.PageOrientation.LandscapeRight:
                        this.m_stopGuideRegion = new Rectangle
                        (
                        77,
                        480 - this.m_textureStopGuideUnPressed.Height - 5,
                        this.m_textureStopGuideUnPressed.Width,
                        this.m_textureStopGuideUnPressed.Height
                        );
                        break;
                }
                return;
            }
        }
		/// <summary>
		/// Routes gestures: anything landing on the enabled button is consumed here, and everything
		/// else is forwarded to child handlers.
		/// </summary>
		class _AbstractGesture:GestureBase
		{
			private GuideStopControl m_host;
			public _AbstractGesture(GuideStopControl guideStopControl)
			{
				this.m_host=guideStopControl;
			}

            /// <summary>
            /// A press inside the region only marks the button as held. GuideStop is raised later,
            /// in OnReleased.
            /// </summary>
            protected override void OnPressed(object sender, Elnodor.WindowsPhone.Component.PressedEventArgs e)
            {
				if(this.m_host.Enable)
				{
					if(this.m_host.m_drawer.StopGuideRegion.Contains((int)e.Position.X, (int)e.Position.Y))
					{
						this.m_host.StopGuideClicked=true;
						return;
					}
				}
				base.RaiseChildrenPressed(e);
			}

            /// <summary>
            /// Taps inside the button are swallowed without action, because the stop action comes
            /// from the press and release pair.
            /// </summary>
            protected override void OnTap(object sender, Elnodor.WindowsPhone.Component.TapEventArgs e)
            {
				if(this.m_host.Enable)
				{
					if(this.m_host.m_drawer.StopGuideRegion.Contains((int)e.Position.X,(int)e.Position.Y))
					{
						return;
					}
				}
                base.RaiseChildrenTap(e);
			}

            protected override void OnDoubleTap(object sender, Elnodor.WindowsPhone.Component.DoubleTapEventArgs e)
            {
				if(this.m_host.Enable)
				{
					if(this.m_host.m_drawer.StopGuideRegion.Contains((int)e.Position.X,(int)e.Position.Y))
					{
						return;
					}
				}
				base.RaiseChildrenDoubleTap(e);
			}

            /// <summary>
            /// A hold inside the region marks the button pressed, just as OnPressed does, so a long
            /// press also ends in OnReleased.
            /// </summary>
            protected override void OnHold(object sender, Elnodor.WindowsPhone.Component.HoldEventArgs e)
            {
                if (this.m_host.Enable)
                {
                    if (this.m_host.m_drawer.StopGuideRegion.Contains((int)e.Position.X, (int)e.Position.Y))
                    {
                        this.m_host.StopGuideClicked = true;
                        return;
                    }
                }
                base.RaiseChildrenHold(e);
            }

            /// <summary>
            /// While the button is held, drags are dropped so the content underneath does not move
            /// along with the finger.
            /// </summary>
            protected override void OnSoloDrag(object sender, Elnodor.WindowsPhone.Component.SoloDragEventArgs e)
            {
                if (this.m_host.StopGuideClicked)
                {
                    return;
                }
                base.OnSoloDrag(sender, e);
            }

            /// <summary>
            /// GuideStop fires only if the finger is still inside the region when lifted, so
            /// sliding off cancels. The flag is cleared either way, and the release is always
            /// passed on to the base handler.
            /// </summary>
            protected override void OnReleased(object sender, Elnodor.WindowsPhone.Component.ReleasedEventArgs e)
            {
                if (this.m_host.StopGuideClicked)
                {
                    if (this.m_host.m_drawer.StopGuideRegion.Contains((int)e.Position.X, (int)e.Position.Y))
                    {
                        m_host.RaiseStopGuide();
                    }
                    this.m_host.StopGuideClicked = false;
                }
                base.OnReleased(sender, e);
            }
        }

	}

}
