using System;

using Microsoft.Xna.Framework;
using Microsoft.Phone.Controls;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Text;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;

namespace Elnodor.LBS.View
{
	public partial class ViewComponent : IBubblable, IDrawable
	{
		#region Fields

		private TextBlockTextGenerator m_viewTextGenerator;
		private BorderTextGenerator m_borderTextGenerator;
		private RectangleF m_Rect;
		internal Screen m_screen;
		internal Map m_map;
		internal RegularCameristBase m_camerist;
		private ViewDataAccessor m_viewDataAccessor;
		private _AbstractDrawer m_drawer;

		#endregion

		#region Constructors

		public ViewComponent(Map map, RegularCameristBase camerist, ViewDataAccessor viewDataAccessor, TextBlockTextGenerator viewTextGenerator, BorderTextGenerator borderTextGenerator)
		{
			// 参数异常检查
			if(map == null)
			{
				throw new ArgumentException("map");
			}
			if(viewDataAccessor == null)
			{
				throw new ArgumentException("viewDataAccessor");
			}

			m_screen = map.Screen;
			m_map = map;
			m_camerist = camerist;
			m_viewTextGenerator = viewTextGenerator;
			m_borderTextGenerator = borderTextGenerator;
			m_viewDataAccessor = viewDataAccessor;
			
			m_Rect = new RectangleF { Width = (float)m_screen.MapScreenWidth, Height = (float)m_screen.MapScreenHeight };
			m_map.Orientated += (o, e)=>
						{
							m_Rect.Width = (float)m_screen.MapScreenWidth;
							m_Rect.Height = (float)m_screen.MapScreenHeight;
							// The view range is assigned again after resizing so the drawer gets
							// the new width and height.
							m_drawer.ViewRange = m_Rect;
						};

			m_drawer = new _AbstractDrawer(this);
			m_drawer.ViewRange = m_Rect;
			// Created after the drawer and the map and camera fields, since its constructor and
			// HitSelect read them from this host.
			m_bubblator = new _AbstractBubblator(this, viewTextGenerator);
			m_bubblator.BubbleHitted += OnBubbleHitted;
			m_bubblator.BubbleLeftButtonHitted += OnBubbleLeftButtonHitted;
			m_bubblator.BubbleRightButtonHitted += OnBubbleRightButtonHitted;
		}

		#endregion
		// 字体模块
		#region Text

		private TextureQueue m_queue = TextureQueue.GetInstance();
		private void OnTextGenerate()
		{
			TextItemBase item;
			// Drains the whole queue on each call, so every queued item gets a texture before the
			// frame is drawn.
			while(m_queue.TryDequeue(out item))
			{
				GenerateProcess(item);
			}
		}

		private void GenerateProcess(TextItemBase item)
		{
			Microsoft.Xna.Framework.Graphics.Texture2D texture;
			if (ViewExtension.IsIcon(item.TextIconType))
			{
				var v = FontPalette.Current[item.TextIconType];
				texture = m_borderTextGenerator.GenerateTexture(item.Text, item.FontSize, v.BackGroundBrush, v.FontBrush, v.FrameBrush).Texture2D;
			}
			else
			{
				// Plain labels are rendered on one line with an 800 width limit. Icon labels use
				// the palette brushes of their type instead.
				texture= m_viewTextGenerator.GenerateTexture(item.Text, item.FontSize, 800f, System.Windows.TextWrapping.NoWrap).Texture2D;
			}

			item.Texture = texture;
			item.TextWidth = texture.Width;
			item.TextHeight = texture.Height;
			// Ready is set last, so a reader checking the state finds the texture and its size
			// already filled in.
			item.TextureState = TextureState.Ready;
		}

		#endregion

		// 渲染模块
		#region Drawer

		public AbstractDrawer GetDrawer()
		{
			return m_drawer;
		}

		public void RegisterComponentDrawer(AbstractDrawer drawer)
		{
			m_drawer.RegisterComponentDrawer((ExtendedAbstractDrawer)drawer);
		}

		public void BeforeDraw()
		{
			m_drawer.BeforeDraw();
		}

		public void SetStyleMode(StyleMode styleMode)
		{
			m_drawer.SetStyleMode(styleMode);
		}

		#endregion
		// 点击模块
		#region Bubbles

		/// <summary>
		/// 获取控件是否可用于点击。
		/// </summary>
		public bool TapHitEnabled
		{
			get{ return m_bubblator.Enabled; }
			set{ m_bubblator.Enabled = value; }
		}

		public RectangleF Rectangle
		{
			get{ return m_Rect; }
		}

		private void OnBubbleHitted(object sender, EventArgs e)
		{
			// These values come from the last successful HitSelect. The coordinates are whole
			// numbers there, so the int cast drops nothing.
			RaiseBubbleHitted(new ViewBubbleHittedEventArgs
			{
				Content = m_bubblator.ContentText,
				Longitude = (int)m_bubblator.ContentLongitude,
				Latitude = (int)m_bubblator.ContentLatitude,
				POIType = m_bubblator.MarkIconDataItem.IconKey.ToString()
			});
		}

		private void OnBubbleLeftButtonHitted(object sender, EventArgs e)
		{
			RaiseBubbleLeftButtonHitted(new ViewBubbleHittedEventArgs
			{
				Content = m_bubblator.ContentText,
				Longitude = (int)m_bubblator.ContentLongitude,
				Latitude = (int)m_bubblator.ContentLatitude,
				POIType = m_bubblator.MarkIconDataItem.IconKey.ToString()
			});
		}

		private void OnBubbleRightButtonHitted(object sender, EventArgs e)
		{
			RaiseBubbleRightButtonHitted(new ViewBubbleHittedEventArgs
			{
				Content = m_bubblator.ContentText,
				Longitude = (int)m_bubblator.ContentLongitude,
				Latitude = (int)m_bubblator.ContentLatitude,
				POIType = m_bubblator.MarkIconDataItem.IconKey.ToString()
			});
		}

		#endregion

		// 数据访问
		#region Data Access

		public void SuspendNetworkDataAccess()
		{
		}

		public void ResumeNetworkDataAccess()
		{
		}

		public void OnJumpStopped()
		{
			// Loading resumes, and the drawer is made to re-ask for the blocks at the new camera
			// position.
			m_viewDataAccessor.ResumeAsyncProcess();
			m_drawer.ResynchronizationBlock();
		}

		public void OnJumpStarted()
		{
			// Async loading is paused while the camera jumps.
			m_viewDataAccessor.SuspendAsyncProcess();
		}

		#endregion

		#region Events

		public event EventHandler<ViewBubbleHittedEventArgs> BubbleHitted;
		public event EventHandler<ViewBubbleHittedEventArgs> BubbleLeftButtonHitted;
		public event EventHandler<ViewBubbleHittedEventArgs> BubbleRightButtonHitted;

		private void RaiseBubbleHitted(ViewBubbleHittedEventArgs e)
		{
			// Copying the handler to a local stops an unsubscribe between the check and the call
			// from causing a null call.
			var handler = BubbleHitted;
			if(handler != null)
			{
				handler(this, e);
			}
		}

		private void RaiseBubbleLeftButtonHitted(ViewBubbleHittedEventArgs e)
		{
			var handler = BubbleLeftButtonHitted;
			if(handler != null)
			{
				handler(this, e);
			}
		}

		private void RaiseBubbleRightButtonHitted(ViewBubbleHittedEventArgs e)
		{
			var handler = BubbleRightButtonHitted;
			if(handler != null)
			{
				handler(this, e);
			}
		}

		#endregion
    }
}
