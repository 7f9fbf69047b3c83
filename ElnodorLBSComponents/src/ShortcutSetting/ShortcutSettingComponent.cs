/*
 * Draws a collapsible settings panel over the map with two on/off switches, one for dark map
 * colors and one for track recording, and handles touches on it. The outer component holds the
 * switch states and the press markers. _AbstractDrawer renders from that state, and
 * _AbstractGesture hit-tests touches against rectangles the drawer computed, then flips the
 * states; the property setters raise OnMapColorSettingChange or OnTrackRecordSettingChange.
 * Content must be loaded before OnDeviceAndRenderTargetUpdated can lay anything out, because the
 * layout reads texture sizes. Touches the panel does not claim are handed on to child handlers or
 * the base gesture class.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Windows;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Text;
using Point = Microsoft.Xna.Framework.Point;

namespace Elnodor.LBS.Components.ShortcutSetting
{
    /// <summary>
    /// Exposes one drawer and one gesture controller, both created in the constructor and bound
    /// back to this instance, so they read and write the same state.
    /// </summary>
    public class ShortcutSettingComponent
        : IDrawable,
          IGesturable
    {
        /// <summary>
        /// Master switch: while false nothing is drawn and the region checks in the gesture
        /// handlers are skipped, so touches pass through. The panel-closing branches test only
        /// SettingOn.
        /// </summary>
        bool m_enable = true;

        public bool Enable
        {
            get { return m_enable; }
            set { m_enable = value; }
        }

        //动力设置开关
        bool m_settingon;
        /// <summary>
        /// True while the panel is expanded; false shows only the small expand strip. Taps on the
        /// strips flip it, and taps, holds, drags or flicks outside the open panel clear it.
        /// Setting it raises no event.
        /// </summary>
        public bool SettingOn
        {
            get { return m_settingon; }
            set { m_settingon = value; }
        }

        //地图颜色开关
        bool m_mapColorOn = true;
        /// <summary>
        /// The setter raises OnMapColorSettingChange on every assignment, including one that stores
        /// the value it already had, and handlers run before the setter returns.
        /// </summary>
        public bool MapColorOn
        {
            get { return m_mapColorOn; }
            set
            {
                m_mapColorOn = value;
                RaiseMapColorSettingChange();
            }
        }

        //是否记录足迹的开关
        bool m_trackRecordOn;
        /// <summary>
        /// Same pattern as MapColorOn: every assignment raises OnTrackRecordSettingChange with the
        /// stored value.
        /// </summary>
        public bool TrackRecordOn
        {
            get { return m_trackRecordOn; }
            set
            {
                m_trackRecordOn = value;
                RaiseTrackRecordSettingChange();
            }
        }

        /// <summary>
        /// Created once in the constructor and returned by GetDrawer and GetGesturController; the
        /// gesture object reads the drawer's hit rectangles through m_host.m_drawer.
        /// </summary>
        _AbstractDrawer m_drawer;
        _AbstractGesture m_getsture;
        TextBlockTextGenerator m_textBlockTextGenerator;

        /// <summary>
        /// The drawer and gesture objects are created before Map is assigned.
        /// </summary>
        public ShortcutSettingComponent(Map map, TextBlockTextGenerator textGenerator)
        {
            m_textBlockTextGenerator = textGenerator;
            m_drawer = new _AbstractDrawer(this);
            m_getsture = new _AbstractGesture(this);
            Map = map;
            // The handler captures the map parameter, not the Map property, so it keeps reading
            // this map even if Map is later replaced. The drawer chooses its layout from
            // GlobalPhoneResource.PageOrientation, not from these flags.
            Map.Orientated += (o, e) =>
                              {
                                  LandScape = map.IsPhoneHorizontal;
                                  OrientationChanged = true;
                              };
        }

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        /// <summary>
        /// Renders one unwrapped line of text into a texture through the shared text generator,
        /// passing 800 as the width limit. Null or empty text throws ArgumentException before the
        /// generator is called.
        /// </summary>
        public Texture2D GenerateTexture(string text, int fontsize)
        {
            if (string.IsNullOrEmpty(text)) throw new ArgumentException("GenerateTexture");
            var tb = m_textBlockTextGenerator.GenerateTexture(text, fontsize, 800, TextWrapping.NoWrap);

            return tb.Texture2D;
        }
        
        ///<summary>
        /// 地图模式日间模式、夜间模式
        /// </summary>
        public event EventHandler<SwitchEventArgs> OnMapColorSettingChange;
        public event EventHandler<SwitchEventArgs> OnTrackRecordSettingChange;

        /// <summary>
        /// The null check skips raising when no handler is attached; the argument carries the value
        /// just stored.
        /// </summary>
        private void RaiseMapColorSettingChange()
        {
            if(OnMapColorSettingChange != null)
            {
                OnMapColorSettingChange(this, new SwitchEventArgs(MapColorOn));
            }
        }

        private void RaiseTrackRecordSettingChange()
        {
            if (OnTrackRecordSettingChange != null)
            {
                OnTrackRecordSettingChange(this, new SwitchEventArgs(TrackRecordOn));
            }
        }

        public AbstractGesture GetGesturController()
        {
            return m_getsture;
        }


        public Map Map { get; set; }
        bool LandScape { get; set; }
        bool OrientationChanged { get; set; }
        /// <summary>
        /// Press markers that OnPressed sets and OnReleased clears; OnPressed leaves at most one of
        /// them true. Only HoldFrul and HoldExtend change what is drawn (the strip's press color).
        /// The others only record that a press began on one of this component's regions.
        /// </summary>
        bool HoldFrul;
        bool HoldExtend;
        bool HoldMapColorSet;
        bool HoldTrackRecord;
        bool HoldBack;

        /// <summary>
        /// Holds the textures and the per-orientation layout. The gesture class reads the region
        /// properties, so hit areas follow whatever was last laid out here.
        /// </summary>
        class _AbstractDrawer : AbstractDrawer
        {
            ShortcutSettingComponent m_host;
            // 文字贴图
            Texture2D m_textureMapColorSetting;//hui
            Texture2D m_textureTrackRecordSetting;//hui
            Texture2D m_textureSwitchOnText;
            Texture2D m_textureSwitchOffText;//白色
            Texture2D m_textureShortcutSetting;//白色
           
            //开关按钮贴图
            Texture2D m_textureSwitchOn;
            Texture2D m_textureSwitchOff;

            //三角形
            Texture2D m_textureTriangleLeft;
            Texture2D m_textureTriangleRight;

            //背景区域
            int BackGroundPos_X_Portrait;
            /// <summary>
            /// Fixed panel geometry in pixels for each orientation. The X fields keep their default
            /// 0, so the panel sits at the left edge unless the landscape-right layout shifts it.
            /// </summary>
            int BackGroundPos_Y_Portrait = 275;
            int backGroundWidth_Portrait = 332;
            int BackGroundHeight_Portrait = 222;
            int BackGroundPos_X_LandScape;
            int BackGroundPos_Y_LandScape = 157;
            int backGroundWidth_LandScape = 332;
            int BackGroundHeight_LandScape = 222;
            /// <summary>
            /// Font sizes passed to GenerateTexture in OnLoadContent; DistanceTextToLeftBorder is
            /// the left inset for every text line.
            /// </summary>
            int MainTitleFontSize = 25;
            int TitleFontSize = 20;
            int SwitchFontSize = 35;
            int DistanceTextToLeftBorder = 15;
            string On = "开";
            string Off = "关";
            string ShortcutSetting = "快捷方式";
            string MapColorSetting = "地图使用暗色";
            string TrackRecordSetting = "记录我的足迹";
            Rectangle m_backGroundRegion;//背景区域

            Vector2 m_titlePos;//标题位置
            Vector2 m_mapColorSettingTitlePos;
            Vector2 m_mapColorSettingSwitchTextPos;
            Vector2 m_mapColorSettingSwitchPos;
            Rectangle m_mapColorSwitchRegion;
            Vector2 m_trackRecordSettingTitlePos;
            Vector2 m_trackRecordSettingSwitchTextPos;
            Vector2 m_trackRecordSettingSwitchPos;
            Rectangle m_trackRecordSwitchRegion;
            Texture2D m_1x1WhiteTexture;
            Rectangle m_extendRegion;
            Rectangle m_frulRegion;
            Vector2 m_frulTranglePos;
            Vector2 m_extendTranglePos;
            /// <summary>
            /// Fill colors for the expand and collapse strips, set in OnLoadContent.
            /// </summary>
            Color m_extendFrulPressColor;
            Color m_extendFrulUnpressColor;

            public Rectangle ExtendButtonRegion
            {
                get { return m_extendRegion; }
            }

            public Rectangle FrulButtonRegion
            {
                get { return m_frulRegion; }
            }

            public Rectangle MapColorSetSwitchRegion
            {
                get { return m_mapColorSwitchRegion;}
            }

            public Rectangle TrackRecordSetSwitchRegion
            {
                get { return m_trackRecordSwitchRegion; }
            }

            public Rectangle SettingBackRegion
            {
                get { return m_backGroundRegion; }
            }

            public _AbstractDrawer(ShortcutSettingComponent component)
            {
                m_host = component;
            }

            /// <summary>
            /// Draws only while Enable is true: the full panel when SettingOn is set, otherwise
            /// just the expand strip. Positions come from the last layout call.
            /// </summary>
            public override void OnDraw(Microsoft.Xna.Framework.GameTimerEventArgs e)
            {
                if (m_host.Enable)
                {
                    if (m_host.SettingOn)
                    {
                        // Stretching the 1x1 white texture over the rectangle and tinting it black
                        // gives a solid background.
                        SpriteBatch.Draw(m_1x1WhiteTexture, m_backGroundRegion, Color.Black);
                        SpriteBatch.Draw(m_textureShortcutSetting, m_titlePos, Color.White);
                        SpriteBatch.Draw(m_textureMapColorSetting, m_mapColorSettingTitlePos, Color.Gray);
                        SpriteBatch.Draw(m_textureTrackRecordSetting, m_trackRecordSettingTitlePos, Color.Gray);
                        // Each setting shows its on or off caption under its title, with the
                        // matching switch image at the right of its row.
                        if (m_host.MapColorOn)
                        {
                            SpriteBatch.Draw(m_textureSwitchOnText, m_mapColorSettingSwitchTextPos, Color.White);
                            SpriteBatch.Draw(m_textureSwitchOn, m_mapColorSettingSwitchPos, Color.White);
                        }
                        else
                        {
                            SpriteBatch.Draw(m_textureSwitchOffText, m_mapColorSettingSwitchTextPos, Color.White);
                            SpriteBatch.Draw(m_textureSwitchOff, m_mapColorSettingSwitchPos, Color.White);
                        }
                        if (m_host.TrackRecordOn)
                        {
                            SpriteBatch.Draw(m_textureSwitchOnText, m_trackRecordSettingSwitchTextPos, Color.White);
                            SpriteBatch.Draw(m_textureSwitchOn, m_trackRecordSettingSwitchPos, Color.White);
                        }
                        else
                        {
                            SpriteBatch.Draw(m_textureSwitchOffText, m_trackRecordSettingSwitchTextPos, Color.White);
                            SpriteBatch.Draw(m_textureSwitchOff, m_trackRecordSettingSwitchPos, Color.White);
                        }
                        // The collapse strip draws the same triangle in both states; only the fill
                        // changes to the press color while HoldFrul is set.
                        if (!m_host.HoldFrul)
                        {
                            SpriteBatch.Draw(m_1x1WhiteTexture, m_frulRegion, m_extendFrulUnpressColor);
                            SpriteBatch.Draw(m_textureTriangleLeft, m_frulTranglePos, Color.White);
                        }
                        else
                        {
                            SpriteBatch.Draw(m_1x1WhiteTexture, m_frulRegion, m_extendFrulPressColor);
                            SpriteBatch.Draw(m_textureTriangleLeft, m_frulTranglePos, Color.White);
                        }
                    }
                    else
                    {
                        // Collapsed state: only the expand strip is drawn, turning to the press
                        // color while HoldExtend is set.
                        if (!m_host.HoldExtend)
                        {
                            SpriteBatch.Draw(m_1x1WhiteTexture, m_extendRegion, m_extendFrulUnpressColor);
                            SpriteBatch.Draw(m_textureTriangleRight, m_extendTranglePos, Color.White);
                        }
                        else
                        {
                            SpriteBatch.Draw(m_1x1WhiteTexture, m_extendRegion, m_extendFrulPressColor);
                            SpriteBatch.Draw(m_textureTriangleRight, m_extendTranglePos, Color.White);
                        }
                    }
                }
                // Runs whether or not anything was drawn above.
                base.OnDraw(e);
            }

            /// <summary>
            /// Builds the five text textures through GenerateTexture and loads the four images. The
            /// layout step later depends on m_textureSwitchOn being non-null after this.
            /// </summary>
            public override void OnLoadContent(EventArgs e)
            {
                m_textureShortcutSetting = m_host.GenerateTexture(ShortcutSetting, MainTitleFontSize);
                m_textureTrackRecordSetting = m_host.GenerateTexture(TrackRecordSetting, TitleFontSize);
                m_textureMapColorSetting = m_host.GenerateTexture(MapColorSetting, TitleFontSize);
                m_textureSwitchOnText = m_host.GenerateTexture(On, SwitchFontSize);
                m_textureSwitchOffText = m_host.GenerateTexture(Off, SwitchFontSize);
                m_textureSwitchOn = Content.Load<Texture2D>("Control/ShortcutSetting/SwitchOn");
                m_textureSwitchOff = Content.Load<Texture2D>("Control/ShortcutSetting/SwitchOff");
                m_textureTriangleLeft = Content.Load<Texture2D>("Control/ShortcutSetting/triangle_left");
                m_textureTriangleRight = Content.Load<Texture2D>("Control/ShortcutSetting/triangle_right");
                // Shared 1x1 white texture, tinted at draw time to fill the background and the
                // strips.
                m_1x1WhiteTexture = DrawComponent.Point1x1White;
                // The pressed fill is opaque RGB (27,161,226). The unpressed fill is black at
                // alpha 178 of 255, about 70% opacity, given non-premultiplied.
                m_extendFrulPressColor = new Color(27, 161, 226);
                m_extendFrulUnpressColor = Color.FromNonPremultiplied(0, 0, 0, 178);
                base.OnLoadContent(e);
            }

            /// <summary>
            /// Returns true unconditionally, so the drawer keeps no dirty state of its own.
            /// </summary>
            protected override bool NeedRedraw()
            {
                return true;
            }

            /// <summary>
            /// Recomputes every position and hit rectangle for the current page orientation.
            /// </summary>
            public override void OnDeviceAndRenderTargetUpdated()
            {
                // Layout reads texture sizes, so it is skipped until OnLoadContent has run. Until
                // a layout runs, every region is an empty rectangle, and XNA's Contains returns
                // false for those, so no region check matches.
                if (m_textureSwitchOn == null) // not initiated, not callable
                    return;

                // Only these three orientations are handled; any other value leaves the previous
                // layout in place.
                switch (Elnodor.WindowsPhone.GlobalPhoneResource.PageOrientation)
                {
                    case Microsoft.Phone.Controls.PageOrientation.PortraitUp:
                        SetPortraitPos();
                        break;
                    case Microsoft.Phone.Controls.PageOrientation.LandscapeLeft:
                        SetLandscapeLeftPos();
                        break;
                    case Microsoft.Phone.Controls.PageOrientation.LandscapeRight:
                        SetLandscapeRightPos();
                        break;
                }
            }

            /// <summary>
            /// Lays out a 332x222 panel at (0,275): a 30-pixel header for the title, then the
            /// remaining height split into two equal rows, one per setting.
            /// </summary>
            void SetPortraitPos()
            {
                m_backGroundRegion = new Rectangle(BackGroundPos_X_Portrait, BackGroundPos_Y_Portrait, backGroundWidth_Portrait, BackGroundHeight_Portrait);
                m_titlePos = new Vector2(m_backGroundRegion.X + DistanceTextToLeftBorder, m_backGroundRegion.Y + 5);
                // Example: 222 - 30 = 192, so each row is 96 pixels tall; the first row starts at
                // y 305 and the second at y 401.
                var SpaceHeight = m_backGroundRegion.Height - 30;
                var TwoTextHeight = m_textureMapColorSetting.Height + m_textureSwitchOnText.Height;
                // Vertical margin that centres the title-plus-caption pair in its row, using
                // integer division. If the pair is 60 pixels tall, (96 - 60) / 2 = 18, putting the
                // map color title at y 323 and the track record title at y 419. A pair taller than
                // 96 pixels makes the margin negative and pushes the text above its row.
                var height = (SpaceHeight / 2 - TwoTextHeight) / 2;//一边的空档
                m_mapColorSettingTitlePos = new Vector2(m_backGroundRegion.X + DistanceTextToLeftBorder, m_backGroundRegion.Y + 30 + height);
                // The caption starts directly below its title, offset by the title texture's
                // height.
                m_mapColorSettingSwitchTextPos = new Vector2(
                    m_mapColorSettingTitlePos.X, m_textureMapColorSetting.Height + m_mapColorSettingTitlePos.Y);
                m_trackRecordSettingTitlePos = new Vector2(
                    m_backGroundRegion.X + DistanceTextToLeftBorder, m_backGroundRegion.Y + 30 + SpaceHeight / 2 + height);
                m_trackRecordSettingSwitchTextPos = new Vector2(
                    m_trackRecordSettingTitlePos.X, m_textureTrackRecordSetting.Height + m_trackRecordSettingTitlePos.Y);

                // Switch images are right-aligned 30 pixels inside the panel edge and centred
                // vertically in their row; X = 0 + 332 - switchWidth - 30.
                m_mapColorSettingSwitchPos = new Vector2(
                    m_backGroundRegion.X + m_backGroundRegion.Width - m_textureSwitchOn.Width - 30,
                    m_backGroundRegion.Y + 30 + (SpaceHeight / 2 - m_textureSwitchOn.Height) / 2);
                m_trackRecordSettingSwitchPos = new Vector2(
                    m_backGroundRegion.X + m_backGroundRegion.Width - m_textureSwitchOn.Width - 30,
                    m_backGroundRegion.Y + 30 + SpaceHeight / 2 + (SpaceHeight / 2 - m_textureSwitchOn.Height) / 2);
                // Hit rectangles use the on-texture size for both states, with positions truncated
                // to int.
                m_mapColorSwitchRegion = new Rectangle(
                    (int)m_mapColorSettingSwitchPos.X, (int)m_mapColorSettingSwitchPos.Y,
                    m_textureSwitchOn.Width, m_textureSwitchOn.Height);
                m_trackRecordSwitchRegion = new Rectangle(
                    (int)m_trackRecordSettingSwitchPos.X, (int)m_trackRecordSettingSwitchPos.Y,
                    m_textureSwitchOn.Width, m_textureSwitchOn.Height);

                // Both strips are 26x68 and centred vertically on the panel: y = 275 + (222 - 68)
                // / 2 = 352 in portrait.
                int extendFrulWidth = 26;
                int extendFrulHeight = 68;
                // The expand strip sits at screen x 0. The collapse strip starts at the panel's
                // right edge, x 332, just outside the background rectangle, which spans x 0 to
                // 331.
                m_extendRegion = new Rectangle(0, m_backGroundRegion.Y + (m_backGroundRegion.Height - extendFrulHeight) / 2, extendFrulWidth, extendFrulHeight);
                // Both triangles are centred using the left triangle's size.
                m_extendTranglePos = new Vector2(m_extendRegion.X + (m_extendRegion.Width - m_textureTriangleLeft.Width) / 2,
                        m_extendRegion.Y + (m_extendRegion.Height - m_textureTriangleLeft.Height) / 2);
                m_frulRegion = new Rectangle((int)(m_backGroundRegion.X + m_backGroundRegion.Width), m_backGroundRegion.Y + (m_backGroundRegion.Height - extendFrulHeight) / 2, extendFrulWidth, extendFrulHeight);
                m_frulTranglePos = new Vector2(m_frulRegion.X + (m_frulRegion.Width - m_textureTriangleLeft.Width) / 2,
                    m_frulRegion.Y + (m_frulRegion.Height - m_textureTriangleLeft.Height) / 2);
            }

            /// <summary>
            /// Same layout as portrait, built from the landscape constants with the panel at
            /// (0,157). The strips land at y 157 + 77 = 234, and the expand strip takes the panel's
            /// X instead of a fixed 0.
            /// </summary>
            void SetLandscapeLeftPos()
            {
                m_backGroundRegion = new Rectangle(BackGroundPos_X_LandScape, BackGroundPos_Y_LandScape, backGroundWidth_LandScape, BackGroundHeight_LandScape);
                m_titlePos = new Vector2(m_backGroundRegion.X + DistanceTextToLeftBorder, m_backGroundRegion.Y + 5);
                var SpaceHeight = m_backGroundRegion.Height - 30;
                var TwoTextHeight = m_textureMapColorSetting.Height + m_textureSwitchOnText.Height;
                var height = (SpaceHeight / 2 - TwoTextHeight) / 2;//一边的空档
                m_mapColorSettingTitlePos = new Vector2(m_backGroundRegion.X + DistanceTextToLeftBorder, m_backGroundRegion.Y + 30 + height);
                m_mapColorSettingSwitchTextPos = new Vector2(
                    m_mapColorSettingTitlePos.X, m_textureMapColorSetting.Height + m_mapColorSettingTitlePos.Y);
                m_trackRecordSettingTitlePos = new Vector2(
                    m_backGroundRegion.X + DistanceTextToLeftBorder, m_backGroundRegion.Y + 30 + SpaceHeight / 2 + height);
                m_trackRecordSettingSwitchTextPos = new Vector2(
                    m_trackRecordSettingTitlePos.X, m_textureTrackRecordSetting.Height + m_trackRecordSettingTitlePos.Y);

                m_mapColorSettingSwitchPos = new Vector2(
                    m_backGroundRegion.X + m_backGroundRegion.Width - m_textureSwitchOn.Width - 30,
                    m_backGroundRegion.Y + 30 + (SpaceHeight / 2 - m_textureSwitchOn.Height) / 2);
                m_trackRecordSettingSwitchPos = new Vector2(
                    m_backGroundRegion.X + m_backGroundRegion.Width - m_textureSwitchOn.Width - 30,
                    m_backGroundRegion.Y + 30 + SpaceHeight / 2 + (SpaceHeight / 2 - m_textureSwitchOn.Height) / 2);
                m_mapColorSwitchRegion = new Rectangle(
                    (int)m_mapColorSettingSwitchPos.X, (int)m_mapColorSettingSwitchPos.Y,
                    m_textureSwitchOn.Width, m_textureSwitchOn.Height);
                m_trackRecordSwitchRegion = new Rectangle(
                    (int)m_trackRecordSettingSwitchPos.X, (int)m_trackRecordSettingSwitchPos.Y,
                    m_textureSwitchOn.Width, m_textureSwitchOn.Height);

                int extendFrulWidth = 26;
                int extendFrulHeight = 68;
                m_extendRegion = new Rectangle(m_backGroundRegion.X, m_backGroundRegion.Y + (m_backGroundRegion.Height - extendFrulHeight) / 2, extendFrulWidth, extendFrulHeight);
                m_extendTranglePos = new Vector2(m_extendRegion.X + (m_extendRegion.Width - m_textureTriangleLeft.Width) / 2,
                        m_extendRegion.Y + (m_extendRegion.Height - m_textureTriangleLeft.Height) / 2);
                m_frulRegion = new Rectangle((int)(m_backGroundRegion.X + m_backGroundRegion.Width), m_backGroundRegion.Y + (m_backGroundRegion.Height - extendFrulHeight) / 2, extendFrulWidth, extendFrulHeight);
                m_frulTranglePos = new Vector2(m_frulRegion.X + (m_frulRegion.Width - m_textureTriangleLeft.Width) / 2,
                    m_frulRegion.Y + (m_frulRegion.Height - m_textureTriangleLeft.Height) / 2);
            }

            /// <summary>
            /// Landscape layout moved right: after the 72-pixel shift the panel spans x 72 to 403.
            /// The collapse strip starts at 404 and the expand strip moves with the panel to x 72.
            /// </summary>
            void SetLandscapeRightPos()
            {
                m_backGroundRegion = new Rectangle(BackGroundPos_X_LandScape, BackGroundPos_Y_LandScape, backGroundWidth_LandScape, BackGroundHeight_LandScape);
                m_backGroundRegion.X += 72;
                m_titlePos = new Vector2(m_backGroundRegion.X + DistanceTextToLeftBorder, m_backGroundRegion.Y + 5);
                var SpaceHeight = m_backGroundRegion.Height - 30;
                var TwoTextHeight = m_textureMapColorSetting.Height + m_textureSwitchOnText.Height;
                var height = (SpaceHeight / 2 - TwoTextHeight) / 2;//一边的空档
                m_mapColorSettingTitlePos = new Vector2(m_backGroundRegion.X + DistanceTextToLeftBorder, m_backGroundRegion.Y + 30 + height);
                m_mapColorSettingSwitchTextPos = new Vector2(
                    m_mapColorSettingTitlePos.X, m_textureMapColorSetting.Height + m_mapColorSettingTitlePos.Y);
                m_trackRecordSettingTitlePos = new Vector2(
                    m_backGroundRegion.X + DistanceTextToLeftBorder, m_backGroundRegion.Y + 30 + SpaceHeight / 2 + height);
                m_trackRecordSettingSwitchTextPos = new Vector2(
                    m_trackRecordSettingTitlePos.X, m_textureTrackRecordSetting.Height + m_trackRecordSettingTitlePos.Y);

                m_mapColorSettingSwitchPos = new Vector2(
                    m_backGroundRegion.X + m_backGroundRegion.Width - m_textureSwitchOn.Width - 30,
                    m_backGroundRegion.Y + 30 + (SpaceHeight / 2 - m_textureSwitchOn.Height) / 2);
                m_trackRecordSettingSwitchPos = new Vector2(
                    m_backGroundRegion.X + m_backGroundRegion.Width - m_textureSwitchOn.Width - 30,
                    m_backGroundRegion.Y + 30 + SpaceHeight / 2 + (SpaceHeight / 2 - m_textureSwitchOn.Height) / 2);
                m_mapColorSwitchRegion = new Rectangle(
                    (int)m_mapColorSettingSwitchPos.X, (int)m_mapColorSettingSwitchPos.Y,
                    m_textureSwitchOn.Width, m_textureSwitchOn.Height);
                m_trackRecordSwitchRegion = new Rectangle(
                    (int)m_trackRecordSettingSwitchPos.X, (int)m_trackRecordSettingSwitchPos.Y,
                    m_textureSwitchOn.Width, m_textureSwitchOn.Height);

                int extendFrulWidth = 26;
                int extendFrulHeight = 68;
                m_extendRegion = new Rectangle(m_backGroundRegion.X, m_backGroundRegion.Y + (m_backGroundRegion.Height - extendFrulHeight) / 2, extendFrulWidth, extendFrulHeight);
                m_extendTranglePos = new Vector2(m_extendRegion.X + (m_extendRegion.Width - m_textureTriangleLeft.Width) / 2,
                        m_extendRegion.Y + (m_extendRegion.Height - m_textureTriangleLeft.Height) / 2);
                m_frulRegion = new Rectangle((int)(m_backGroundRegion.X + m_backGroundRegion.Width), m_backGroundRegion.Y + (m_backGroundRegion.Height - extendFrulHeight) / 2, extendFrulWidth, extendFrulHeight);
                m_frulTranglePos = new Vector2(m_frulRegion.X + (m_frulRegion.Width - m_textureTriangleLeft.Width) / 2,
                    m_frulRegion.Y + (m_frulRegion.Height - m_textureTriangleLeft.Height) / 2);
            }
        }

        /// <summary>
        /// Routes touch events. Each handler checks the drawer's rectangles in a fixed order, acts
        /// on the first match and returns. Only input no region claims reaches the children or the
        /// base handlers.
        /// </summary>
        class _AbstractGesture : GestureBase
        {
            ShortcutSettingComponent m_host;

            public _AbstractGesture(ShortcutSettingComponent component)
            {
                m_host = component;
            }

            /// <summary>
            /// Records which region the press started on, so the drawer can show the press color
            /// and OnReleased can decide whether to pass the release on.
            /// </summary>
            protected override void OnPressed(object sender, PressedEventArgs e)
            {
                var p = new Point((int)e.Position.X, (int)e.Position.Y);
                // Every marker is cleared first, so at most one is set when this returns.
                m_host.HoldFrul = false;
                m_host.HoldExtend = false;
                m_host.HoldMapColorSet = false;
                m_host.HoldTrackRecord = false;
                m_host.HoldBack = false;
                // Collapse strip, tested only while the panel is open.
                if (m_host.Enable && m_host.SettingOn)//按下缩进按钮
                {
                    Rectangle drawFrulRect = m_host.m_drawer.FrulButtonRegion;
                    if (drawFrulRect.Contains(p))
                    {
                        m_host.HoldFrul = true;
                        return;
                    }
                }
                // Expand strip, tested only while the panel is collapsed.
                if (m_host.Enable && !m_host.SettingOn)//按下展开按钮
                {
                    Rectangle drawExtendRect = m_host.m_drawer.ExtendButtonRegion;
                    if (drawExtendRect.Contains(p))
                    {

                        m_host.HoldExtend = true;
                        return;
                    }
                }
                // The switches lie inside the background rectangle, so they must be tested before
                // the background check below, which would otherwise claim them.
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawMapColorSetRect = m_host.m_drawer.MapColorSetSwitchRegion;
                    if (drawMapColorSetRect.Contains(p))
                    {
                        m_host.HoldMapColorSet = true;
                        return;
                    }
                }
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawTrackRecordSetRect = m_host.m_drawer.TrackRecordSetSwitchRegion;
                    if (drawTrackRecordSetRect.Contains(p))
                    {
                        m_host.HoldTrackRecord = true;
                        return;
                    }
                }
                // A press anywhere else on the open panel is claimed, so it does not reach the
                // children.
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawBackRect = m_host.m_drawer.SettingBackRegion;
                    if(drawBackRect.Contains(p))
                    {
                        m_host.HoldBack = true;//如果按住了背景，则屏蔽掉其它不可见部分
                        return;
                    }
                }
                // No region of this component was hit, so the press goes on to the children.
                RaiseChildrenPressed(e);
            }

            /// <summary>
            /// Tap does the actual toggling, checking regions in the same order as OnPressed. The
            /// press markers are not consulted, so a tap acts on where it lands.
            /// </summary>
            protected override void OnTap(object sender, TapEventArgs e)
            {
                var p = new Point((int)e.Position.X, (int)e.Position.Y);
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawFrulRect = m_host.m_drawer.FrulButtonRegion;
                    if (drawFrulRect.Contains(p))
                    {
                        // This branch requires SettingOn to be true, so it always collapses the
                        // panel; the expand branch below always opens it.
                        m_host.SettingOn = !m_host.SettingOn;
                        return;
                    }
                }
                if (m_host.Enable && !m_host.SettingOn)
                {
                    Rectangle drawExtendRect = m_host.m_drawer.ExtendButtonRegion;
                    if (drawExtendRect.Contains(p))
                    {
                        m_host.SettingOn = !m_host.SettingOn;
                        return;
                    }
                }
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawMapColorSetRect = m_host.m_drawer.MapColorSetSwitchRegion;
                    if (drawMapColorSetRect.Contains(p))
                    {
                        // Goes through the property setter, so OnMapColorSettingChange fires with
                        // the new value.
                        m_host.MapColorOn = !m_host.MapColorOn;
                        return;
                    }
                }
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawTrackRecordSetRect = m_host.m_drawer.TrackRecordSetSwitchRegion;
                    if(drawTrackRecordSetRect.Contains(p))
                    {
                        // Through the setter, so OnTrackRecordSettingChange fires.
                        m_host.TrackRecordOn = !m_host.TrackRecordOn;
                        return;
                    }
                }
                // A tap elsewhere on the open panel is swallowed and changes nothing.
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawBackRect = m_host.m_drawer.SettingBackRegion;
                    if (drawBackRect.Contains(p))
                    {
                        return;//如果滑动了背景，则屏蔽掉其它不可见部分
                    }
                }
                // A tap outside the open panel only closes it and is not passed on. Enable is not
                // tested here, so this also happens while disabled.
                if (m_host.SettingOn)
                {
                    m_host.SettingOn = false;
                    return;
                }
                // Reached only when the panel is closed and no strip was hit.
                RaiseChildrenTap(e);
            }

            /// <summary>
            /// Double taps are swallowed on the expand strip, whether the panel is open or not, and
            /// on the open panel's background; any other double tap goes to the children.
            /// </summary>
            protected override void OnDoubleTap(object sender, DoubleTapEventArgs e)
            {
                if (m_host.Enable)
                {
                    var p = new Point((int)e.Position.X, (int)e.Position.Y);
                    Rectangle drawButtonRect = m_host.m_drawer.ExtendButtonRegion;
                    if (drawButtonRect.Contains(p))
                    {
                        return;//如果按了按钮，则屏蔽掉以下的双击事件
                    }
                    if (m_host.SettingOn)
                    {
                        Rectangle drawBackRect = m_host.m_drawer.SettingBackRegion;
                        if (drawBackRect.Contains(p))
                        {
                            return;//如果滑动了背景，则屏蔽掉其它的操作
                        }
                    }
                }
                RaiseChildrenDoubleTap(e);
            }
            
            /// <summary>
            /// A hold on the open panel is swallowed; a hold outside it closes the panel.
            /// </summary>
            protected override void OnHold(object sender, HoldEventArgs e)
            {
                var p = new Point((int)e.Position.X, (int)e.Position.Y);
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawBackRect = m_host.m_drawer.SettingBackRegion;
                    if (drawBackRect.Contains(p))
                    {
                        return;//如果滑动了背景，则屏蔽掉其它不可见部分
                    }
                }
                if (m_host.SettingOn)
                {
                    m_host.SettingOn = false;
                    return;
                }
                // An unclaimed hold goes to GestureBase's own OnHold rather than to a
                // RaiseChildren call.
                base.OnHold(sender, e);
            }

            /// <summary>
            /// Same rule as hold, applied to single-finger drags.
            /// </summary>
            protected override void OnSoloDrag(object sender, SoloDragEventArgs e)
            {
                // Uses the drag's origin, so a drag that starts on the open panel is swallowed
                // even if it ends outside it, and one that starts outside closes the panel.
                var p = new Point((int)e.OriginPosition.X, (int)e.OriginPosition.Y);
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawBackRect = m_host.m_drawer.SettingBackRegion;
                    if (drawBackRect.Contains(p))
                    {
                        return;//如果滑动了背景，则屏蔽掉其它不可见部分
                    }
                }
                if (m_host.SettingOn)
                {
                    m_host.SettingOn = false;
                    return;
                }
                base.OnSoloDrag(sender, e);
            }

            /// <summary>
            /// If the matching press was claimed here, the release is withheld from the base
            /// handler when it also ends on one of this component's regions, so a press and release
            /// on a button is not seen by the base handler.
            /// </summary>
            protected override void OnReleased(object sender, ReleasedEventArgs e)
            {
                // Any marker set means OnPressed claimed the press. Clearing them returns the
                // strips to the unpressed color on the next draw.
                if (m_host.HoldFrul || m_host.HoldExtend || m_host.HoldMapColorSet || m_host.HoldTrackRecord || m_host.HoldBack)
                {
                    m_host.HoldFrul = false;
                    m_host.HoldExtend = false;
                    m_host.HoldMapColorSet = false;
                    m_host.HoldTrackRecord = false;
                    m_host.HoldBack = false;
                    var p = new Point((int)e.Position.X, (int)e.Position.Y);
                    if (m_host.Enable)
                    {
                        // Open panel: the release goes to the base only if it lands outside the
                        // collapse strip, the expand strip, the background and both switches.
                        if (m_host.SettingOn)
                        {
                            Rectangle drawFrulRect = m_host.m_drawer.FrulButtonRegion;
                            if (!drawFrulRect.Contains(p))
                            {
                                Rectangle drawExtendRect = m_host.m_drawer.ExtendButtonRegion;
                                if (!drawExtendRect.Contains(p))
                                {
                                    Rectangle drawBackRect = m_host.m_drawer.SettingBackRegion;
                                    if (!drawBackRect.Contains(p))
                                    {
                                        Rectangle drawMapColorSetRect = m_host.m_drawer.MapColorSetSwitchRegion;
                                        if (!drawMapColorSetRect.Contains(p))
                                        {
                                            Rectangle drawTrackRecordSetRect = m_host.m_drawer.TrackRecordSetSwitchRegion;
                                            if (!drawTrackRecordSetRect.Contains(p))
                                            {
                                                base.OnReleased(sender, e);
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Collapsed: only the expand strip withholds the release.
                            Rectangle drawExtendRect = m_host.m_drawer.ExtendButtonRegion;
                            if (!drawExtendRect.Contains(p))
                            {
                                base.OnReleased(sender, e);
                            }
                        }
                    }
                    else
                    {
                        // Disabled: the release is always passed on.
                        base.OnReleased(sender, e);
                    }
                    return;
                }
                // No marker is set, so the press was not claimed here and the release always goes
                // on.
                base.OnReleased(sender, e);
            }

            /// <summary>
            /// Same rule as hold and drag, tested at the flick's reported position: swallowed on
            /// the open panel, closes the panel elsewhere, otherwise passed to the base handler.
            /// </summary>
            protected override void OnFlick(object sender, FlickEventArgs e)
            {
                var p = new Point((int)e.Position.X, (int)e.Position.Y);
                if (m_host.Enable && m_host.SettingOn)
                {
                    Rectangle drawBackRect = m_host.m_drawer.SettingBackRegion;
                    if (drawBackRect.Contains(p))
                    {
                        return;//如果滑动了背景，则屏蔽掉其它不可见部分
                    }
                }
                if (m_host.SettingOn)
                {
                    m_host.SettingOn = false;
                    return;
                }
                base.OnFlick(sender, e);
            }
        }


    }
}
