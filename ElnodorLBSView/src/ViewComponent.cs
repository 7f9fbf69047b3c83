/*
 * Draws map background layers for each visible block and wires a map view component to its drawer,
 * text textures, tap bubbles and network data. MapLandDrawer fills each needed block with a flat
 * quad in the scheme's clear color. CloudDrawer lays a textured, alpha-blended quad slightly
 * larger than the block over it. Both read the screen, map, camera and block list from the
 * ViewComponent's _AbstractDrawer. ViewProtocol turns block ids into a request URL and starts an
 * asynchronous GET. ViewComponent creates the drawer and bubblator, keeps the view rectangle in
 * step with orientation, turns queued text items into textures, and re-raises bubble taps as its
 * own events.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Draw;
using Elnodor.WindowsPhone.Net;
using Microsoft.Phone.Controls;
using Elnodor.WindowsPhone.Text;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// Paints the land background: one solid quad per needed block, colored with the day or night
    /// header ClearColor.
    /// </summary>
    internal class MapLandDrawer : DrawableComponent
    {
        private ViewComponent._AbstractDrawer m_viewDrawer;

        private BasicEffect m_effect;
        private Screen m_screen;
        private Map m_map;
        private RegularCameristBase m_camerist;
        private Vector3 m_dayColor;
        private Vector3 m_nightColor;

        /// <summary>
        /// Holds the color chosen by SetStyleMode; it is pushed into the effect at the start of
        /// every Draw.
        /// </summary>
        private Vector3 m_diffuseColor;

        private VertexPosition[] m_vertexMapLand = new VertexPosition[6];

        /// <summary>
        /// Reads m_screen, m_map and m_camerist from the owning drawer, so those must already be
        /// set when this is constructed.
        /// </summary>
        public MapLandDrawer(ViewComponent._AbstractDrawer viewDrawer)
        {
            m_viewDrawer = viewDrawer;
            m_screen = m_viewDrawer.m_screen;
            m_map = m_viewDrawer.m_map;
            m_camerist = m_viewDrawer.m_camerist;

            // Both colors are taken once here, so switching style later only swaps between these
            // two cached vectors.
            m_dayColor = ColorSchemes.DaySchemes.Header.ClearColor.ToVector3();
            m_nightColor = ColorSchemes.NightSchemes.Header.ClearColor.ToVector3();

            m_diffuseColor = m_dayColor;
        }

        /// <summary>
        /// Only Day and Night are accepted; any other value throws, and the current color is kept.
        /// </summary>
        public void SetStyleMode(StyleMode styleMode)
        {
            switch (styleMode)
            {
                case StyleMode.Day:
                    m_diffuseColor = m_dayColor;
                    break;

                case StyleMode.Night:
                    m_diffuseColor = m_nightColor;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("styleMode");
            }
        }

        /// <summary>
        /// m_effect is created in LoadContent, so LoadContent must run before the first Draw.
        /// </summary>
        public override void Draw(GameTimerEventArgs e)
        {
            m_effect.DiffuseColor = m_diffuseColor;

            #region 绘制2D

            GraphicsDevice graphicsDevice = GraphicsDevice;

            List<BlockId> neededBlockIdList = m_viewDrawer.m_neededBlockIdList;

            // The same six vertices are drawn for every block; only the view matrix from the
            // camera moves the quad to that block's place.
            for (int i = 0; i < neededBlockIdList.Count; i++)
            {
                //设置观察矩阵
                m_effect.View = m_camerist.GetViewMatrix(neededBlockIdList[i].X, neededBlockIdList[i].Y);
                // The pass must be applied after View is set, so each block draws with its own
                // matrix.
                m_effect.Techniques[0].Passes[0].Apply();
                // Two triangles from six vertices make one rectangle.
                graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, m_vertexMapLand, 0, 2);
            }

            #endregion
        }

        public override void LoadContent()
        {
            //初始化BaseEffect
            m_effect = new BasicEffect(GraphicsDevice);
            // This starting view is replaced for each block in Draw; it only gives the effect a
            // valid matrix before the first frame.
            m_effect.View = Matrix.CreateLookAt(new Vector3(0, 0, GraphicsDevice.Viewport.Height / 2), Vector3.Zero, Vector3.Up);
            // Field of view is 90 degrees, and the near and far planes are spread wide so that any
            // camera height stays inside the frustum.
            m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, m_screen.AspectRatio, 1e-6f, 1e6f);
            m_effect.World = Matrix.Identity;

            m_effect.DiffuseColor = ColorSchemes.DaySchemes.Header.ClearColor.ToVector3();

            // The quad covers this width and height in block units and must match the cloud quad
            // below, which uses the same values.
            float width = 255f;
            float height = 221.16188f;

            // The two triangles share the diagonal from (0,0) to (width,height).
            m_vertexMapLand[0].Position = new Vector3(0, 0, 0);
            m_vertexMapLand[1].Position = new Vector3(0, height, 0);
            m_vertexMapLand[2].Position = new Vector3(width, height, 0);
            m_vertexMapLand[3].Position = new Vector3(0, 0, 0);
            m_vertexMapLand[4].Position = new Vector3(width, height, 0);
            m_vertexMapLand[5].Position = new Vector3(width, 0, 0);

            // The aspect ratio changes on rotation and resize, so the projection is rebuilt on
            // each of these events.
            m_map.Orientated += (o, e) =>
                {
                    m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, m_screen.AspectRatio, 1e-6f, 1e6f);
                };
            m_map.Screen.ScreenSizeChanged += (o, e) =>
                {
                    m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, m_screen.AspectRatio, 1e-6f, 1e6f);
                };

            base.LoadContent();
        }
    }

    /// <summary>
    /// Draws the cloud texture once per needed block, over a quad 10 units larger than the land
    /// quad on every side, with alpha blending.
    /// </summary>
    internal class CloudDrawer : DrawableComponent
    {
        private ViewComponent._AbstractDrawer m_viewDrawer;

        private BasicEffect m_effect;
        private Screen m_screen;
        private Map m_map;
        private RegularCameristBase m_camerist;
        private Texture2D m_cloudTexture;

        private VertexPositionTexture[] m_vertexCloud = new VertexPositionTexture[6];

        public CloudDrawer(ViewComponent._AbstractDrawer viewDrawer)
        {
            m_viewDrawer = viewDrawer;
            m_screen = m_viewDrawer.m_screen;
            m_map = m_viewDrawer.m_map;
            m_camerist = viewDrawer.m_camerist;
        }

        public override void Draw(GameTimerEventArgs e)
        {
            //为什么要 emd 再 begin ? 因为DrawableComponent中默认向画布中所有绘制都是在spriteBatch.begin()到end()画的，而CloudDrawer要用自带的
            SpriteBatch.End();
            SpriteBatch.Begin();

            GraphicsDevice graphicsDevice = GraphicsDevice;
            List<BlockId> neededBlockist = m_viewDrawer.m_neededBlockIdList;

            // Alpha blending lets the transparent parts of the cloud texture show what was drawn
            // before it.
            GraphicsDevice.BlendState = BlendState.AlphaBlend;
            // The sampler in slot 0 is saved here and restored after the loop, so later drawing
            // keeps its own sampling.
            SamplerState stateTemp = GraphicsDevice.SamplerStates[0];
            // PointClamp stops the texture from wrapping or being filtered at the quad's edges.
            GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;

            for (int i = 0; i < neededBlockist.Count; i++)
            {
                m_effect.View = m_camerist.GetViewMatrix(neededBlockist[i].X, neededBlockist[i].Y);
                m_effect.Techniques[0].Passes[0].Apply();
                graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, m_vertexCloud, 0, 2);
            }

            GraphicsDevice.SamplerStates[0] = stateTemp;
            // Blending is reset to Opaque rather than to whatever it was before this Draw.
            GraphicsDevice.BlendState = BlendState.Opaque;
        }

        public override void LoadContent()
        {
            //初始化BaseEffect
            m_effect = new BasicEffect(GraphicsDevice);
            m_effect.View = Matrix.CreateLookAt(new Vector3(0, 0, GraphicsDevice.Viewport.Height / 2), Vector3.Zero, Vector3.Up);
            m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, m_screen.AspectRatio, 1e-6f, 1e6f);
            m_effect.World = Matrix.Identity;

            m_effect.TextureEnabled = true;
            // The texture comes from the content pipeline, so this asset must be in the content
            // project.
            m_cloudTexture = Content.Load<Texture2D>("Land\\EmptyCloud");
            m_effect.Texture = m_cloudTexture;

            float width = 255f;
            float height = 221.16188f;
            // The 10-unit margin makes neighbouring block quads overlap, so no seam shows between
            // blocks.
            int off = 10;
            int xStart = 0 - off;
            int yStart = 0 - off;

            float xEnd = width + off;
            float yEnd = height + off;

            m_vertexCloud[0].Position = new Vector3(xStart, yStart, 0);
            // The v coordinate is flipped: the bottom edge (yStart) samples v = 1 and the top edge
            // (yEnd) samples v = 0, so the image is upright on screen.
            m_vertexCloud[0].TextureCoordinate = new Vector2(0, 1);
            m_vertexCloud[1].Position = new Vector3(xStart, yEnd, 0);
            m_vertexCloud[1].TextureCoordinate = new Vector2(0, 0);
            m_vertexCloud[2].Position = new Vector3(xEnd, yEnd, 0);
            m_vertexCloud[2].TextureCoordinate = new Vector2(1, 0);
            m_vertexCloud[3].Position = new Vector3(xStart, yStart, 0);
            m_vertexCloud[3].TextureCoordinate = new Vector2(0, 1);
            m_vertexCloud[4].Position = new Vector3(xEnd, yEnd, 0);
            m_vertexCloud[4].TextureCoordinate = new Vector2(1, 0);
            m_vertexCloud[5].Position = new Vector3(xEnd, yStart, 0);
            m_vertexCloud[5].TextureCoordinate = new Vector2(1, 1);

            // Rebuilt on rotation and resize for the same reason as in MapLandDrawer.
            m_map.Orientated += (o, e) =>
            {
                m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, m_screen.AspectRatio, 1e-6f, 1e6f);
            };
            m_map.Screen.ScreenSizeChanged += (o, e) =>
            {
                m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, m_screen.AspectRatio, 1e-6f, 1e6f);
            };

            base.LoadContent();
        }
    }

    /// <summary>
    /// 地图网络通讯协议类
    /// </summary>
    public class ViewProtocol : NetProtocol
    {
        /// <summary>
        /// 请求地址格式
        /// </summary>
        public static String RequestFormat = "http://{0}:{1}/bottle_app_quavilor/map/GetTeleMapDataUnite.cgi?blk={2}";

        /// <summary>
        /// 默认请求地址格式
        /// </summary>
        private const String DEFAULT_REQUEST_FORMAT = "http://{0}:{1}/bottle_app_quavilor/map/GetTeleMapDataUnite.cgi?blk={2}";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="domainName">域名</param>
        /// <param name="port">端口</param>
        public ViewProtocol(String domainName, UInt16 port)
            : base(domainName, port)
        {

        }

        /// <summary>
        /// 生成请求地址
        /// </summary>
        /// <param name="blockIds">数据加载块编号</param>
        /// <returns>请求地址</returns>
        private String GenerateRequestURL(BlockId[] blockIds)
        {
            // 0x30 is the view data type, the one each block header of the reply carries.
            String idsString = blockIds.ToViewRequestString(0x30);

            // RequestFormat is a public static field, so a change made at runtime affects every
            // ViewProtocol instance. Its placeholders are filled with the host, the port and the
            // encoded block list.
            return String.Format(RequestFormat, DomainName, Port, idsString);
        }

        /// <summary>
        /// 取得地图数据
        /// </summary>
        /// <param name="blockIds">加载块编号</param>
        /// <param name="callback">回调</param>
        public void AsyncRequest(BlockId[] blockIds, Action<Stream, Exception, Object> callback)
        {
            // blockIds are also handed to AsyncGetRequest next to the callback, which has an
            // Object parameter for such a value.
            AsyncGetRequest(GenerateRequestURL(blockIds), callback, blockIds);
        }
    }

    public partial class ViewComponent : IBubblable, IDrawable
    {
        #region Fields

        private TextBlockTextGenerator m_viewTextGenerator;
        private BorderTextGenerator m_borderTextGenerator;
        private RectangleF m_Rect;
        /// <summary>
        /// These three fields are internal so that _AbstractDrawer and the drawers built from it
        /// can read them.
        /// </summary>
        internal Screen m_screen;
        internal Map m_map;
        internal RegularCameristBase m_camerist;
        private ViewDataAccessor m_viewDataAccessor;
        private _AbstractDrawer m_drawer;

        #endregion

        #region Constructors

        /// <summary>
        /// Only map and viewDataAccessor are checked; camerist and both text generators may be null
        /// here and fail later, when they are used.
        /// </summary>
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
            
            // The rectangle starts at the map's screen size and is handed to the drawer as its
            // view range.
            m_Rect = new RectangleF { Width = (float)m_screen.MapScreenWidth, Height = (float)m_screen.MapScreenHeight };
            // The handler reads m_drawer when it runs, which is after construction, when the
            // drawer has been assigned.
            m_map.Orientated += (o, e)=>
                        {
                            m_Rect.Width = (float)m_screen.MapScreenWidth;
                            m_Rect.Height = (float)m_screen.MapScreenHeight;
                            m_drawer.ViewRange = m_Rect;
                        };

            m_drawer = new _AbstractDrawer(this);
            // Set here as well, since the Orientated handler only covers orientation changes that
            // happen after construction.
            m_drawer.ViewRange = m_Rect;
            m_bubblator = new _AbstractBubblator(this, viewTextGenerator);
            m_bubblator.BubbleHitted += OnBubbleHitted;
            m_bubblator.BubbleLeftButtonHitted += OnBubbleLeftButtonHitted;
            m_bubblator.BubbleRightButtonHitted += OnBubbleRightButtonHitted;
        }

        #endregion
        // 字体模块
        #region Text

        private TextureQueue m_queue = TextureQueue.GetInstance();
        /// <summary>
        /// Drains the shared TextureQueue singleton, generating a texture for each pending item
        /// until the queue is empty.
        /// </summary>
        private void OnTextGenerate()
        {
            TextItemBase item;
            while(m_queue.TryDequeue(out item))
            {
                GenerateProcess(item);
            }
        }

        private void GenerateProcess(TextItemBase item)
        {
            Microsoft.Xna.Framework.Graphics.Texture2D texture;
            // Icon text is drawn with the border generator and the palette brushes for its type;
            // plain text uses the plain generator.
            if (ViewExtension.IsIcon(item.TextIconType))
            {
                var v = FontPalette.Current[item.TextIconType];
                texture = m_borderTextGenerator.GenerateTexture(item.Text, item.FontSize, v.BackGroundBrush, v.FontBrush, v.FrameBrush).Texture2D;
            }
            else
            {
                // Plain text is laid out on one line, up to 800 pixels wide.
                texture= m_viewTextGenerator.GenerateTexture(item.Text, item.FontSize, 800f, System.Windows.TextWrapping.NoWrap).Texture2D;
            }

            // The texture and its size are set before TextureState becomes Ready, so code that
            // checks Ready finds all of them filled in.
            item.Texture = texture;
            item.TextWidth = texture.Width;
            item.TextHeight = texture.Height;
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
            // The cast throws InvalidCastException for any drawer that is not an
            // ExtendedAbstractDrawer.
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

        /// <summary>
        /// All three hit handlers copy the bubblator's current content into new event args;
        /// longitude and latitude are cast to int, which drops any fractional part.
        /// </summary>
        private void OnBubbleHitted(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Background data loading resumes first, and then the drawer resynchronizes its blocks for
        /// the position reached by the jump.
        /// </summary>
        public void OnJumpStopped()
        {
            m_viewDataAccessor.ResumeAsyncProcess();
            m_drawer.ResynchronizationBlock();
        }

        public void OnJumpStarted()
        {
            // Async processing is paused while a jump is in progress; OnJumpStopped resumes it.
            m_viewDataAccessor.SuspendAsyncProcess();
        }

        #endregion

        #region Events

        public event EventHandler<ViewBubbleHittedEventArgs> BubbleHitted;
        public event EventHandler<ViewBubbleHittedEventArgs> BubbleLeftButtonHitted;
        public event EventHandler<ViewBubbleHittedEventArgs> BubbleRightButtonHitted;

        private void RaiseBubbleHitted(ViewBubbleHittedEventArgs e)
        {
            // Copying the delegate first means a handler removed after the null check is still
            // called on the copy, instead of throwing NullReferenceException.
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
