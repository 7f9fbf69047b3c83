/*
 * Drives a favorites menu control. Setting IsOpen to true shows the menu panel and plays a
 * two-stage scale animation on the background border, first widening it and then stretching it
 * downward; after that the edit and delete buttons appear and IsOpening clears. Setting IsOpen to
 * false hides the panel, border and buttons at once. The private handlers for button taps, item
 * taps and holds turn those inputs into the public events. Taps close the menu and holds do not.
 */
namespace Rendarix.View.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    using Microsoft.Phone.Controls;
    using System.Windows.Input;
    using Elnodor.LBS.View;

	public partial class FavoriteMenu : UserControl
	{
        public FavoriteMenu()
        {    
			// Required to initialize variables
			InitializeComponent();

            // Starts with the panel, both buttons and the background hidden, so the first open
            // shows them only through the animation.
            Initialize();
        }

        private void Initialize()
        {
            this.MenuPanel.Visibility = System.Windows.Visibility.Collapsed;

            this.EditButton.Visibility = System.Windows.Visibility.Collapsed;
            this.DeleteButton.Visibility = System.Windows.Visibility.Collapsed;
            this.BackGroundBorder.Visibility = System.Windows.Visibility.Collapsed;

            // Each button gets its label text, edit and delete, as its DataContext.
            this.EditButton.DataContext = "编辑";
            this.DeleteButton.DataContext = "删除";
        }

        #region 外部接口属性（使用此控件，都请参照以下属性和接口）

        /// <summary>
        /// 面板是否已打开
        /// </summary>
        public bool IsOpen
        {
            // Reports open purely from the panel's visibility, so hiding MenuPanel by other means
            // also reads as closed.
            get
            {
                return this.MenuPanel.Visibility == System.Windows.Visibility.Visible ? true : false;
            }
            set
            {
                this.MenuPanel.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed;

                // Opening sets IsOpening before the animation starts. The animation's final stage
                // clears it and reveals the buttons, so IsOpening stays true until the buttons
                // appear. FavoriteMenuOpened fires right away, not when the animation ends.
                if (value == true)
                {
                    this.IsOpening = true;
                    OpenAnimation();
                    OnFavoriteMenuOpened();
                }
                else
                {
                    // Closing also hides the buttons and background, so a later open shows them
                    // again only once its animation finishes.
                    this.EditButton.Visibility = System.Windows.Visibility.Collapsed;
                    this.DeleteButton.Visibility = System.Windows.Visibility.Collapsed;
                    this.BackGroundBorder.Visibility = System.Windows.Visibility.Collapsed;
                    this.MenuPanel.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 面板是否完全打开
        /// </summary>
        public bool IsOpening { get; set; }

        /// <summary>
        /// 改名点击事件
        /// </summary>
        public event EventHandler EditButtonClick;
        /// <summary>
        /// Each of these helpers raises its event with this control as sender and empty args, and
        /// does nothing when no handler is attached.
        /// </summary>
        private void OnEditButtonClicked()
        {
            if (this.EditButtonClick != null)
            {
                this.EditButtonClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 删除点击事件
        /// </summary>
        public event EventHandler DeleteButtonClick;
        private void OnDeleteButtonClicked()
        {
            if (this.DeleteButtonClick != null)
            {
                this.DeleteButtonClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///  收藏Item点击事件
        /// </summary>
        public event EventHandler FavoriteItemClick;
        private void OnFavoriteItemClicked()
        {
            if (this.FavoriteItemClick != null)
            {
                this.FavoriteItemClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 收藏菜单打开事件
        /// </summary>
        public event EventHandler FavoriteMenuOpened;
        private void OnFavoriteMenuOpened()
        {
            if (this.FavoriteMenuOpened != null)
            {
                this.FavoriteMenuOpened(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// 收藏菜单按住事件
        /// </summary>
        public event EventHandler FavoriteItemHold;
        private void OnFavoriteItemHold()
        {
            if (this.FavoriteItemHold != null)
            {
                this.FavoriteItemHold(this, EventArgs.Empty);
            }
        }
        #endregion

        #region 界面动画和触发
        /// <summary>
        /// Builds new storyboards on every open and chains them. The Completed handler of
        /// storyboard1 starts extendYEffect, and the Completed handler of extendYEffect shows the
        /// buttons and clears IsOpening.
        /// </summary>
        private void OpenAnimation()
        {
            #region 第一阶段动画
            // A new transform on each open restarts the border as a thin strip at ScaleY 0.05.
            // CenterX 240 makes the width grow outward from x = 240, and CenterY 0 makes the
            // height grow downward from the top edge.
            this.BackGroundBorder.RenderTransform = new ScaleTransform()
            {
                ScaleX = 1,
                ScaleY = 0.05,
                CenterX = 240,
                CenterY = 0
            };

            IEasingFunction powerEase1 = new QuadraticEase() { EasingMode = EasingMode.EaseOut };

            Storyboard storyboard1 = new Storyboard();
            // A speed ratio of 1.8 shortens the 0.3 s ScaleX animation, which runs from 0 to 1, to
            // about 0.17 s.
            storyboard1.SpeedRatio = 1.8;
            DoubleAnimation doubleAnimation1 = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromSeconds(0.3),
                EasingFunction = powerEase1
            };
            Storyboard.SetTarget(doubleAnimation1, this.BackGroundBorder.RenderTransform);
            Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath(ScaleTransform.ScaleXProperty));
            storyboard1.Children.Add(doubleAnimation1);

            #endregion

            Storyboard extendYEffect = new Storyboard();
            // At a speed ratio of 4.2, the 0.5 s ScaleY animation from 0.05 to 2 runs in about
            // 0.12 s and ends at twice the border's laid-out height.
            extendYEffect.SpeedRatio = 4.2;
            {
                DoubleAnimation doubleAnimation2 = new DoubleAnimation()
                {
                    From = 0.05,
                    To = 2,
                    Duration = TimeSpan.FromSeconds(0.5),
                    EasingFunction = powerEase1
                };
                Storyboard.SetTarget(doubleAnimation2, this.BackGroundBorder.RenderTransform);
                Storyboard.SetTargetProperty(doubleAnimation2, new PropertyPath(ScaleTransform.ScaleYProperty));
                extendYEffect.Children.Add(doubleAnimation2);

                // The height stage starts only when the width stage completes, so the border
                // finishes widening before it grows downward.
                storyboard1.Completed += (o, e) => { extendYEffect.Begin(); };
                extendYEffect.Completed += (o, e) =>
                {
                    this.EditButton.Visibility = System.Windows.Visibility.Visible;
                    this.DeleteButton.Visibility = System.Windows.Visibility.Visible;
                    this.IsOpening = false;
                };

                storyboard1.Begin();
                this.BackGroundBorder.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Edit and delete raise their event first and then close the menu.
        /// </summary>
        private void OnEditButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            OnEditButtonClicked();
            this.IsOpen = false;
        }

        private void OnDeleteButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            OnDeleteButtonClicked();
            this.IsOpen = false;
        }

        /// <summary>
        /// A hold only raises FavoriteItemHold and leaves IsOpen unchanged.
        /// </summary>
        private void OnFavoriteMenuHold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            OnFavoriteItemHold();
        }

        /// <summary>
        /// An item tap closes the menu before it raises FavoriteItemClick, the reverse of the edit
        /// and delete order, so handlers already see IsOpen as false.
        /// </summary>
        private void OnFavoriteItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.IsOpen = false;
            OnFavoriteItemClicked();
        }
        #endregion
    }
}
