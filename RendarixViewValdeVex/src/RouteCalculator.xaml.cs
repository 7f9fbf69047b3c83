/*
 * A user control with start-point and destination buttons. Two bool dependency properties push
 * their values into the buttons' IsEnabled, and each button click is re-raised as a public event
 * for the hosting page. The nested RGModel supplies fixed texts and image paths and becomes the
 * control's DataContext once it is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 路线规划计算控件
    /// </summary>
    public partial class RouteCalculator : UserControl
    {
        #region 附加属性

        /// <summary>
        /// 起始点按钮是否可用
        /// </summary>
        public static readonly DependencyProperty StartButtonEnabledProperty = DependencyProperty.Register(
            "StartButtonEnabled",
            typeof(bool),
            typeof(RouteCalculator),
            new PropertyMetadata(OnStartButtonEnabledChanged));

        /// <summary>
        /// 终点按钮是否可用
        /// </summary>
        public static readonly DependencyProperty DestinationButtonEnabledProperty = DependencyProperty.Register(
            "DestinationButtonEnabled",
            typeof(bool),
            typeof(RouteCalculator),
            new PropertyMetadata(OnDestinationButtonEnabledChanged));
        #endregion

        #region 域

        #region 底层

        /// <summary>
        /// 模型
        /// </summary>
        private RGModel Model { get; set; }

        #endregion

        #endregion

        #region 构造

        /// <summary>
        /// 路线规划初始化新实例
        /// </summary>
        public RouteCalculator()
        {
            // Initialize runs after InitializeComponent, so the model exists before any Loaded
            // event.
            InitializeComponent();
            
            Initialize();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
            // One model per control; Loaded can fire again when the control re-enters the visual
            // tree, and each time it reuses this instance.
            Model = new RGModel();
            
            //基本事件
            Loaded += OnLoaded;
        }

        #endregion

        #region 接口

        #region 起始点按钮是否可用

        /// <summary>
        /// 起始点按钮是否可用属性值改变方法
        /// </summary>
        /// <param name="d">依赖对象</param>
        /// <param name="e">附加信息</param>
        private static void OnStartButtonEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Registered only on RouteCalculator, so d is always one. The callback fires only when
            // the value changes, so until the property is first set to a different value the
            // button keeps its IsEnabled from the markup.
            RouteCalculator rc = d as RouteCalculator;
            Control c = rc.StartPointButton as Control;
            c.IsEnabled = (bool)e.NewValue;
        }

        /// <summary>
        /// 起始点按钮是否可用
        /// </summary>
        public bool StartButtonEnabled
        {
            get
            {
                // Backed by the dependency property, so bindings and styles can set it and trigger
                // the change callback.
                return (bool)GetValue(StartButtonEnabledProperty);
            }
            set
            {
                SetValue(StartButtonEnabledProperty, value);
            }
        }

        #endregion

        #region 终点按钮是否可用

        /// <summary>
        /// 终点按钮是否可用属性值改变方法
        /// </summary>
        /// <param name="d">依赖对象</param>
        /// <param name="e">附加信息</param>
        private static void OnDestinationButtonEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same forwarding as OnStartButtonEnabledChanged, for the destination button.
            RouteCalculator rc = d as RouteCalculator;
            Control c = rc.DestinationPointButton as Control;
            c.IsEnabled = (bool)e.NewValue;
        }

        /// <summary>
        /// 终点按钮是否可用
        /// </summary>
        public bool DestinationButtonEnabled
        {
            get
            {
                return (bool)GetValue(DestinationButtonEnabledProperty);
            }
            set
            {
                SetValue(DestinationButtonEnabledProperty, value);
            }
        }

        #endregion

        #endregion

        #region 事件

        #region 基本事件

        /// <summary>
        /// 路线规划加载完成
        /// </summary>
        /// <param name="sender">发生对象</param>
        /// <param name="e">附加信息</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Setting DataContext locally replaces the one the parent would pass down, so bindings
            // inside the control resolve against RGModel and not the host's data.
            DataContext = Model;
        }

        /// <summary>
        /// 路线规划“起始点”按钮单击事件
        /// </summary>
        /// <param name="sender">发生对象</param>
        /// <param name="e">附加信息</param>
        private void OnStartPointButtonClick(object sender, RoutedEventArgs e)
        {
            // The click handlers only forward to the event raisers below.
            OnStartButtonClick();
        }

        /// <summary>
        /// 路线规划“目的地”按钮单击事件
        /// </summary>
        /// <param name="sender">发生对象</param>
        /// <param name="e">附加信息</param>
        private void OnDestinationPointButtonClick(object sender, RoutedEventArgs e)
        {
            OnDestinationButtonClick();
        }

        #endregion

        #region 起始点按钮单击

        /// <summary>
        /// 路线规划“起始点”按钮单击
        /// </summary>
        public event EventHandler SetStartFlagButtonClick;

        /// <summary>
        /// 路线规划“起始点”按钮单击事件
        /// </summary>
        private void OnStartButtonClick()
        {
            // With no subscriber the click does nothing; the event carries no data, so a handler
            // tells the buttons apart by which event it subscribed to.
            if (SetStartFlagButtonClick != null)
            {
                SetStartFlagButtonClick(this, EventArgs.Empty);
            }
        }

        #endregion

        #region 终点按钮单击

        /// <summary>
        /// 路线规划“终点”按钮单击
        /// </summary>
        public event EventHandler SetDestinationFlagButtonClick;

        /// <summary>
        /// 路线规划“终点”按钮单击事件
        /// </summary>
        private void OnDestinationButtonClick()
        {
            // Raised like SetStartFlagButtonClick, with empty arguments and nothing happening when
            // unsubscribed.
            if (SetDestinationFlagButtonClick != null)
            {
                SetDestinationFlagButtonClick(this, EventArgs.Empty);
            }
        }

        #endregion

        #endregion

        #region 页面模型

        /// <summary>
        /// 路线规划页面模型
        /// </summary>
        public class RGModel
        {
            #region 标题

            /// <summary>
            /// 路线规划项标题
            /// </summary>
            public string ItemHeader
            {
                // RGModel's values are constants and it raises no change notifications, which
                // nothing here needs.
                get
                {
                    return "规划路线";
                }
            }

            #endregion

            #region 按钮

            #region 设定按钮图片路径

            /// <summary>
            /// 目的地按钮图片路径
            /// </summary>
            public string DestinationImageUrl
            {
                get
                {
                    // These paths resolve inside the Rendarix.View.ValdeVex assembly, so the images
                    // must stay under Images/Route there.
                    return "/Rendarix.View.ValdeVex;component/Images/Route/click_DestPos.png";
                }
            }

            /// <summary>
            /// 起始点按钮图片路径
            /// </summary>
            public string StartImageUrl
            {
                get
                {
                    return "/Rendarix.View.ValdeVex;component/Images/Route/click_StarPos.png";
                }
            }

            #endregion

            #region 设定按钮文本内容

            /// <summary>
            /// 设为目的地按钮文本内容
            /// </summary>
            public string DestinationPointText
            {
                get
                {
                    return "设为目的地";
                }
            }

            /// <summary>
            /// 设为起始点按钮文本内容
            /// </summary>
            public string StartPointText
            {
                get
                {
                    return "设为起始点";
                }
            }

            #endregion

            #endregion
        }

        #endregion
    }
}
