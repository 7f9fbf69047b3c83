/*
 * Lets the map view answer a tap with a popup bubble for the nearest visible mark icon. The bubble
 * controller reads the mark layers that the drawer collected during its last draw. It tests each
 * icon against a geographic box around the tap and keeps the closest hit. It then builds a bubble
 * whose anchor is raised slightly and hands it to the base selector's Prepare. BubbleButtonStyle
 * and GetBubblator only expose that controller.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Phone.Controls;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Text;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;

namespace Elnodor.LBS.View
{
	public partial class ViewComponent
	{
		/// <summary>
		/// Controller behind BubbleButtonStyle and GetBubblator; both dereference it, so it must be
		/// assigned before either is used.
		/// </summary>
		private _AbstractBubblator m_bubblator;

        public IBubbleButtonStyle BubbleButtonStyle
        {
            get{ return m_bubblator.BubbleButtonStyle; }
            set{ m_bubblator.BubbleButtonStyle = value; }
        }

		public AbstractBubbleSelector GetBubblator()
		{
			return m_bubblator;
		}

		/// <summary>
		/// _Bubble内部类，用于创建泡泡
		/// </summary>
		private class _Bubble : BubbleBase
		{
			public _Bubble(double longitude, double latitude, string text, ButtonBubbleShape buttonBubble, Screen screen)
				: base(longitude, latitude, text, buttonBubble, screen)
			{}

			/// <summary>
			/// Subtracts 8 from the base anchor's Y so the bubble sits above the icon point instead
			/// of on it.
			/// </summary>
			protected override Vector2 GeneratePosition()
			{
				var p = base.GeneratePosition();
				var offset = new Vector2(0, -8);
				return p + offset;
			}
		}

		/// <summary>
		/// _AbstractBubblator内部类，泡泡控制器
		/// </summary>
		private class _AbstractBubblator : BubbleSelectorBase
		{
			#region Fields

			private ViewComponent m_host;
			private Map m_map;
			private RegularCameristBase m_camerist;			
			private MarkTextDataItem m_text;

			#endregion

			#region Properties

			public string ContentText { get; private set; }
			public double ContentLongitude { get; private set; }
			public double ContentLatitude { get; private set; }
			public MarkTextDataItem MarkTextDataItem{ get{ return m_text; } }
			public MarkIconDataItem MarkIconDataItem { get; private set; }

			#endregion

			#region Methods

			/// <summary>
			/// Copies the host's map, screen and camerist, so the host must have these set before
			/// the controller is built; the controller starts enabled.
			/// </summary>
			public _AbstractBubblator(ViewComponent host, TextBlockTextGenerator textGenerator) : base(textGenerator)
			{
				m_host = host;
				m_map = host.m_map;
				this.Screen = host.m_map.Screen;
				m_camerist = host.m_camerist;
				this.Enabled = true;
			}

			/// <summary>
			/// Returns true and prepares a bubble only when an icon is hit; on a miss the Content
			/// properties, MarkTextDataItem and MarkIconDataItem keep whatever the last hit stored.
			/// </summary>
			public override bool HitSelect(Vector2 position)
			{
				if(!this.Enabled)
				{
					return false;
				}
				
				// 点击偏移系数
				int hitOffset = this.HitScreenDistance + 10;

				// 点击周边矩形范围
				double top, left, bottom, right;
				// The tap box is 2 × hitOffset pixels wide: with HitScreenDistance 20 the offset
				// is 30, so the corners of a 60 by 60 pixel square are converted to geographic
				// values.
				this.Screen.ConvertScreen2DToGeoCoordinate(position.X - hitOffset, position.Y - hitOffset, out left, out top);
				this.Screen.ConvertScreen2DToGeoCoordinate(position.X + hitOffset, position.Y + hitOffset, out right, out bottom);
				// Corners are sorted into min and max because screen Y and latitude may run in
				// opposite directions; the box is then truncated to whole geographic units.
				double minLong = double.MaxValue;
				double minLat = double.MaxValue;
				double maxLong = double.MinValue;
				double maxLat = double.MinValue;
				if(left < minLong) minLong = left;
				if(left > maxLong) maxLong = left;
				if(top < minLat) minLat = top;
				if(top > maxLat) maxLat = top;
				if(right < minLong) minLong = right;
				if(right > maxLong) maxLong = right;
				if(bottom < minLat) minLat = bottom;
				if(bottom > maxLat) maxLat = bottom;
				Rectangle rect = new Rectangle((int)minLong, (int)minLat, (int)(maxLong - minLong), (int)(maxLat - minLat));
				
				int cameraLevel = m_camerist.Level;
				LevelInfo levelInfo = TeleRule.Levels[ cameraLevel ];
				int blockWidth = levelInfo.LongBlockWidth;
				int blockHeight = levelInfo.LatBlockWidth;
				float distance = float.MaxValue;
				bool gotIt = false;
				// Icons carry a bit mask of display scales: with display scale 3 the mask is 8,
				// and an icon qualifies only if bit 3 of its IconScale is set.
				byte displayScale = ViewExtension.GetDisplayScale(Screen.MapScale);
				int displayScaleIndex = 1 << displayScale;

				// The drawer refills this list for each layer number it draws, so it holds the
				// mark layers of the last layer drawn; the foreach casts each entry to MarkData.
				foreach(MarkData markData in m_host.m_drawer.m_markLayerList)
				{
					ViewData vd = markData.Host;
					int blockX = vd.BlockId.X;
					int blockY = vd.BlockId.Y;
					
					int leftX = 0, topY = 0;
					LevelHelper.LocateBlock(blockX, blockY, levelInfo, ref leftX, ref topY);

					Rectangle blockRect = new Rectangle(leftX, topY, blockWidth, blockHeight);
					// Blocks whose extent misses the tap box are skipped before any icon position
					// is worked out.
					if(rect.Intersects(blockRect))
					{
						Point p = new Point();
						for(int i = 0; i < markData.MarkIconDatas.Length; i++)
						{
							MarkIconDataItem markIconDataItem = markData.MarkIconDatas[i];
							if((markIconDataItem.IconScale & displayScaleIndex) != 0)
							{
								LevelHelper.LocateUnitPos(blockX, blockY, levelInfo, 
									markIconDataItem.IconPosition.X, markIconDataItem.IconPosition.Y, 
									(longValue, latValue)=>{ p.X = (int)longValue; p.Y = (int)latValue; });

								if(rect.Contains(p))
								{
									Vector2 v = new Vector2();
									Screen.ConvertGeoCoordinateToScreen2DXY(p.X, p.Y, ref v.X, ref v.Y, false);
									// Squared screen distance is enough to rank candidates; the
									// text item is taken at the same index as its icon.
									float dis = (position - v).LengthSquared();
									if(dis < distance)
									{
										distance = dis;
										ContentLongitude = p.X;
										ContentLatitude = p.Y;
										m_text = markData.MarkTextDatas[i];
										this.MarkIconDataItem = markIconDataItem;
										gotIt = true;
									} 
								}
							}
						}
					}
				}
				
				if(gotIt)
				{
					// The bubble is built from the best hit stored above, and ContentText takes
					// the bubble's own text content rather than the raw mark text.
					_Bubble bubble = new _Bubble(ContentLongitude, ContentLatitude, m_text.Text, this.ButtonBubble, this.Screen);
					this.ContentText = bubble.TextContent;
					base.Prepare(bubble);
					return true;
				}
				
				return false;
			}

			#endregion

		}
	}
}
