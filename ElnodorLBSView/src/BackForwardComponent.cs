/*
 * Draws a two-part back/forward button over the map and turns taps on its halves into GoneBackward
 * and GoneForward events. The nested drawer and gesture controller share state through the host:
 * the gesture sets pressed flags and NeedRedrawFlag on the drawer, the drawer reads those flags to
 * pick one of three textures, and the gesture's hit area comes from the drawer's buttonRegion.
 * ButtonRegion must be set to split that area into two halves. The drawer's content must be loaded
 * before it draws, since that is when it gets its reference to the gesture. Gestures that miss the
 * button, or arrive while it is disabled, are passed on to child handlers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;

namespace Elnodor.LBS.View
{
	/// <summary>
	/// 切换前后组件
	/// </summary>
	public class BackForwardComponent : IDrawable, IGesturable
	{
		_AbstractDrawer m_drawer;
		_AbstractGesture m_gesture;
		Map m_map;
		bool m_enabled;
		int m_iYOffset;

		/// <summary>
		/// 切换到下一张图
		/// </summary>
		public event EventHandler GoneForward;

		/// <summary>
		/// 切换到上一张图
		/// </summary>
		public event EventHandler GoneBackward;

		/// <summary>
		/// 获取绘制器
		/// </summary>
		/// <returns></returns>
		public AbstractDrawer GetDrawer()
		{
			return m_drawer;
		}

		/// <summary>
		/// 获取手势控制器
		/// </summary>
		/// <returns></returns>
		public AbstractGesture GetGesturController()
		{
			return m_gesture;
		}

		/// <summary>
		/// 组件可见状态
		/// </summary>
		public bool Enabled
		{
			get
			{
				return m_enabled;
			}
			set
			{
				// Only a real change touches the drawer and gesture, so setting the same value
				// again does not force a redraw.
				if (m_enabled != value)
				{
					m_gesture.Enabled = value;
					m_drawer.Enabled = value;
					m_drawer.NeedRedrawFlag = true;
					m_enabled = value;
				}
			}
		}

		/// <summary>
		/// 屏幕方向有没有被改变，true表示屏幕从横屏与竖屏切换，反之亦然
		/// </summary>
		public bool OrientationChanged { get; set; }

		/// <summary>
		/// 按钮区域，左半为后退，右半为前进
		/// </summary>
		public Rectangle ButtonRegion
		{

			set
			{
				//横坐标均值设置
				SetBackwardBounds(new RectangleF(value.X, value.Y, value.Width / 2, value.Height));
				// The halves use integer division: for X 0 and Width 201, the backward half spans
				// 0 to 100 and the forward half 100 to 200, so the column at 200 is in neither
				// half.
				SetForwardBounds(new RectangleF(value.X + value.Width / 2, value.Y, value.Width / 2, value.Height));
				//绘制区域设置
				m_drawer.buttonRegion = value;
			}
		}

		/// <summary>
		/// 构造一个切换前后组件
		/// </summary>
		/// <param name="map"></param>
		public BackForwardComponent(Map map)
		{
			// m_map must be set before the gesture is built, because the gesture's constructor
			// reads the map and its Screen through this host.
			m_map = map;
			m_drawer = new _AbstractDrawer(this);
			m_gesture = new _AbstractGesture(this);
			// Each Orientated event on the map sets OrientationChanged to true.
			m_map.Orientated += (o, e) => { OrientationChanged = true; };
		}

		/// <summary>
		/// 设置下一张图区域
		/// </summary>
		/// <param name="forwardBounds"></param>
		public void SetForwardBounds(RectangleF forwardBounds)
		{
			m_gesture.SetForwardBounds(forwardBounds);
		}

		/// <summary>
		/// 设置前一张图区域
		/// </summary>
		/// <param name="backwardBounds"></param>
		public void SetBackwardBounds(RectangleF backwardBounds)
		{
			m_gesture.SetBackwardBounds(backwardBounds);
		}

		public void SetComponentYOffset(int yofffset)
		{
			m_iYOffset = yofffset;
		}

		void RaiseGoForward()
		{
			// With no subscriber nothing happens; otherwise the event is raised with this
			// component as sender.
			if (GoneForward != null)
			{
				GoneForward(this, EventArgs.Empty);
			}
		}

		void RaiseGoBackward()
		{
			if (GoneBackward != null)
			{
				GoneBackward(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// 切换前后图层的绘制器
		/// </summary>
		class _AbstractDrawer : AbstractDrawer
		{
			BackForwardComponent m_host;
			_AbstractGesture m_gesture;
			/// <summary>
			/// The three textures are the idle button, the backward-pressed look and the
			/// forward-pressed look, all loaded in OnLoadContent.
			/// </summary>
			Texture2D m_perNextTexture;
			Texture2D m_perNextPerTexture;
			Texture2D m_perNextNextTexture;
			public Rectangle buttonRegion;

			/// <summary>
			/// 构造切换前后的绘制器
			/// </summary>
			/// <param name="host"></param>
			public _AbstractDrawer(BackForwardComponent host)
			{
				m_host = host;
				// Starts dirty so the first frame draws the button.
				NeedRedrawFlag = true;
			}

			/// <summary>
			/// 组件是否可见
			/// </summary>
			public bool Enabled { get; set; }

			/// <summary>
			/// 是否需要重绘
			/// </summary>
			public bool NeedRedrawFlag { get; set; }

			protected override bool NeedRedraw()
			{
				return NeedRedrawFlag;
			}

			public override void OnLoadContent(EventArgs e)
			{
				m_perNextTexture = Content.Load<Texture2D>("Control/viewbutton.per_next");
				m_perNextPerTexture = Content.Load<Texture2D>("Control/Btn.Pre_Next-Pre");
				m_perNextNextTexture = Content.Load<Texture2D>("Control/Btn.Pre_Next-Next");
				// The gesture reference is taken here, not in the constructor, because the host
				// builds the drawer before the gesture; OnDraw depends on this having run.
				m_gesture = m_host.m_gesture;
			}
			public override void OnDraw(GameTimerEventArgs e)
			{
				if (Enabled)
				{
					// Ends the current sprite batch and begins a fresh one with default settings
					// before drawing the button over the map.
					SpriteBatch.End();
					SpriteBatch.Begin();
					// Backward is checked first; with neither flag set, the idle texture is drawn
					// stretched to buttonRegion.
					if (m_gesture.BackwardPressing)
					{
						SpriteBatch.Draw(m_perNextPerTexture, buttonRegion, Color.White);
					}
					else if (m_gesture.ForwardPressing)
					{
						SpriteBatch.Draw(m_perNextNextTexture, buttonRegion, Color.White);
					}
					else
					{
						SpriteBatch.Draw(m_perNextTexture, buttonRegion, Color.White);
					}
					// Cleared only after an enabled draw, so a disabled component keeps reporting
					// that it needs a redraw until it is drawn while enabled.
					NeedRedrawFlag = false;
				}
			}
		}

		/// <summary>
		/// 切换前后图层的手势控制器
		/// </summary>
		class _AbstractGesture : GestureBase
		{
			BackForwardComponent m_host;
			Map m_map;
			Screen m_screen;
			RectangleF m_forwardBounds;
			RectangleF m_backwardBounds;

			/// <summary>
			/// 构造切换前后手势控制器
			/// </summary>
			/// <param name="host"></param>
			public _AbstractGesture(BackForwardComponent host)
			{
				m_host = host;
				m_map = m_host.m_map;
				m_screen = m_map.Screen;
			}
			/// <summary>
			/// 组件是否可见
			/// </summary>
			public bool Enabled { get; set; }

			/// <summary>
			/// 表示前后组件是否被按下
			/// </summary>
			public bool Pressing { get; private set; }

			/// <summary>
			/// 表示后退按钮是否被按下
			/// </summary>
			public bool BackwardPressing { get; private set; }

			/// <summary>
			/// 表示前进按钮是否被按下
			/// </summary>
			public bool ForwardPressing { get; private set; }

			/// <summary>
			/// Release clears all press flags and requests a redraw even when disabled, so the
			/// button does not stay drawn as pressed; the release is still forwarded to children.
			/// </summary>
			protected override void OnReleased(object sender, ReleasedEventArgs e)
			{
				Pressing = false;
				BackwardPressing = false;
				ForwardPressing = false;
				m_host.m_drawer.NeedRedrawFlag = true;
				RaiseChildrenReleased(e);
			}
			protected override void OnDoubleTap(object sender, DoubleTapEventArgs e)
			{
				if (!Enabled)
				{
					RaiseChildrenDoubleTap(e);
					return;
				}
				Pressing = false;
				BackwardPressing = false;
				ForwardPressing = false;
				// Forward is tested before backward, so a point inside both rectangles goes
				// forward; a hit consumes the gesture instead of passing it to children.
				if (m_forwardBounds.Contains(e.Position))
				{
					GoForward();
					return;
				}
				else if (m_backwardBounds.Contains(e.Position))
				{
					GoBackward();
					return;
				}
				RaiseChildrenDoubleTap(e);
			}
			protected override void OnFlick(object sender, FlickEventArgs e)
			{
				if (!Enabled)
				{
					RaiseChildrenFlick(e);
					return;
				}
				Pressing = false;
				BackwardPressing = false;
				ForwardPressing = false;
				// A flick starting on the button is swallowed; Contains also sets the pressed flag
				// of the half it hits.
				if (Contains(e.Position))
				{
					return;
				}
				RaiseChildrenFlick(e);
			}
			protected override void OnHold(object sender, HoldEventArgs e)
			{
				if (!Enabled)
				{
					RaiseChildrenHold(e);
					return;
				}
				// Holds on either half are consumed and do nothing else.
				if (m_forwardBounds.Contains(e.Position))
				{
					return;
				}
				else if (m_backwardBounds.Contains(e.Position))
				{
					return;
				}
				RaiseChildrenHold(e);
			}
			protected override void OnPressed(object sender, PressedEventArgs e)
			{
				if (!Enabled)
				{
					RaiseChildrenPressed(e);
					return;
				}
				// Contains records which half is under the finger, and Pressing marks for
				// OnSoloDrag that the press began on the button.
				if (Contains(e.Position))
				{
					Pressing = true;
					m_host.m_drawer.NeedRedrawFlag = true;
					return;
				}
				RaiseChildrenPressed(e);
			}
			protected override void OnSoloDrag(object sender, SoloDragEventArgs e)
			{
				if (!Enabled)
				{

					RaiseChildrenSoloDrag(e);
					return;
				}
				// While a press that began on the button is held, drags whose origin is inside it
				// are swallowed; once the origin is outside, all flags drop and the drag goes to
				// children.
				if (Pressing)
				{
					if (!Contains(e.OriginPosition))
					{
						Pressing = false;
						BackwardPressing = false;
						ForwardPressing = false;
					}
					else
					{
						return;
					}
				}
				RaiseChildrenSoloDrag(e);
			}
			protected override void OnTap(object sender, TapEventArgs e)
			{
				if (!Enabled)
				{
					RaiseChildrenTap(e);
					return;
				}
				Pressing = false;
				BackwardPressing = false;
				ForwardPressing = false;
				if (m_forwardBounds.Contains(e.Position))
				{
					GoForward();
					return;
				}
				else if (m_backwardBounds.Contains(e.Position))
				{
					GoBackward();
					return;
				}
				RaiseChildrenTap(e);
			}
			/// <summary>
			/// A hit test with a side effect: it sets ForwardPressing or BackwardPressing to match
			/// the half that is hit, or clears both on a miss.
			/// </summary>
			bool Contains(Vector2 origin)
			{
				if (m_forwardBounds.Contains(origin))
				{
					ForwardPressing = true;
					BackwardPressing = false;
					return true;
				}
				else if (m_backwardBounds.Contains(origin))
				{
					BackwardPressing = true;
					ForwardPressing = false;
					return true;
				}
				BackwardPressing = false;
				ForwardPressing = false;
				return false;
			}
			void GoForward()
			{
				m_host.RaiseGoForward();
			}
			void GoBackward()
			{
				m_host.RaiseGoBackward();
			}

			/// <summary>
			/// 设定下一张图区域
			/// </summary>
			/// <param name="forwardBounds"></param>
			public void SetForwardBounds(RectangleF forwardBounds)
			{
				m_forwardBounds = forwardBounds;
			}
			/// <summary>
			/// 设置前一张图区域
			/// </summary>
			/// <param name="backwardBounds"></param>
			public void SetBackwardBounds(RectangleF backwardBounds)
			{
				m_backwardBounds = backwardBounds;
			}
			/// <summary>
			/// 设置下一张图区域和前一张图区域
			/// </summary>
			/// <param name="forwardBounds"></param>
			/// <param name="backwardBounds"></param>
			public void SetBounds(RectangleF forwardBounds, RectangleF backwardBounds)
			{
				m_forwardBounds = forwardBounds;
				m_backwardBounds = backwardBounds;
			}

			/// <summary>
			/// 按钮所在区域
			/// </summary>
			public override RectangleF ClientRectangle
			{
				get
				{
					// Built from the drawer's buttonRegion on each read, so the hit area matches
					// the drawn area.
					Rectangle region = m_host.m_drawer.buttonRegion;
					return new RectangleF(region.X, region.Y, region.Width, region.Height);
				}
			}
		}
	}
}
