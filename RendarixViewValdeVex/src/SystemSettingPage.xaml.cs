/*
 * Settings page that copies the shared map panel's system settings into its pickers and toggle
 * switches on arrival, then writes the controls back and saves on departure. Each enum value is
 * mapped to a fixed picker index, so both directions must keep the same index order as the XAML
 * item lists. When the app returns from tombstoning, arrival redirects to the main map page and
 * departure clears the flag instead of saving. Checked and unchecked handlers keep each toggle
 * switch's label in step with its state.
 */
using Microsoft.Phone.Controls;
using Elnodor.LBS;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone;
using System.Windows;
using System.Windows.Media;
using System.Windows.Navigation;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public partial class SystemSettingPage : PhoneApplicationPage
    {
        /// <summary>
        /// Labels shown as toggle switch content for the checked and unchecked states.
        /// </summary>
        private const string ON = "开";
        private const string OFF = "关";

        /// <summary>
        /// Assigned in OnNavigatedTo on the normal path and read when saving in OnNavigatedFrom, so
        /// that order of calls is required.
        /// </summary>
        private MapPanel m_mapPanel;
        private SettingModel m_model;

        public SystemSettingPage()
        {
            InitializeComponent();
            m_model = new SettingModel();
            DataContext = m_model;
        }

        /// <summary>
        /// Holds only fixed label strings for the page's XAML bindings.
        /// </summary>
        public class SettingModel
        {
            public string SettingHeader { get { return "设置"; } }
            public string SystemHeader { get { return "系统"; } }
            public string UseMyLocation { get { return "使用我的位置"; } }
            public string MapColor { get { return "地图色"; } }
            public string CarRouteCondition { get { return "路线计算条件"; } }
            public string BusRouteCondition { get { return "公交计算条件"; } }
            public string Mode { get { return "模式"; } }
            public string DisplayZoomControl { get { return "显示缩放控件"; } }
            public string LayerHeader { get { return "图层"; } }
            public string DisplayLocation { get { return "显示标记点"; } }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After tombstoning, the page does not fill its controls; it goes straight to the main
            // map page and skips base.OnNavigatedTo.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(this.NavigationService);
                return;
            }
            else
            {
                m_mapPanel = MapPanel.GetInstance();
                SystemSettingModel systemSetting = m_mapPanel.SystemSettingComponent.SystemSettingModel;
                // A value not listed in one of these switches leaves that control at its current
                // state.
                switch (systemSetting.PresentationMode)
                {
                    case PresentationMode._2D:
                        drawModePicker.SelectedIndex = 0;
                        break;
                    case PresentationMode._3D:
                        drawModePicker.SelectedIndex = 1;
                        break;
                }
                switch (systemSetting.StyleMode)
                {
                    case StyleMode.Day:
                        StylePicker.SelectedIndex = 0;
                        break;
                    case StyleMode.Night:
                        StylePicker.SelectedIndex = 1;
                        break;
                }
                switch (systemSetting.MapControlVisiblity)
                {
                    case Visibility.Visible:
                        toggleSwitchZoom.IsChecked = true;
                        break;
                    case Visibility.Collapsed:
                        toggleSwitchZoom.IsChecked = false;
                        break;
                }
                // The indices 0 to 2 must match RGPicker's items and the reverse switch in
                // OnNavigatedFrom.
                switch (systemSetting.RGType)
                {
                    case RGType.推荐路线:
                        RGPicker.SelectedIndex = 0;
                        break;
                    case RGType.距离优先:
                        RGPicker.SelectedIndex = 1;
                        break;
                    case RGType.少走高速:
                        RGPicker.SelectedIndex = 2;
                        break;
                }
                switch (systemSetting.BusRouteType)
                {
                    // The XAML lists 最佳路线, 最少步行, 最少换乘, so the indices run 0, 1, 2
                    // in that order, not in the order of these cases.
                    case BusRouteType.最少换乘:
                        BusRGTypePicker.SelectedIndex = 2;
                        break;
                    case BusRouteType.最少步行:
                        BusRGTypePicker.SelectedIndex = 1;
                        break;
                    case BusRouteType.最佳路线:
                        BusRGTypePicker.SelectedIndex = 0;
                        break;
                }
                switch (systemSetting.FavoriteVisiblity)
                {
                    case Visibility.Visible:
                        FavoriteToggleSwitch.IsChecked = true;
                        // This switch's content is set here directly, in addition to its handlers.
                        FavoriteToggleSwitch.Content = ON;
                        break;
                    case Visibility.Collapsed:
                        FavoriteToggleSwitch.IsChecked = false;
                        FavoriteToggleSwitch.Content = OFF;
                        break;
                }
                toggleSwitchGPS.IsChecked = systemSetting.LocationServiceEnabled;

                // The check covers a page that defines no application bar.
                if (ApplicationBar != null)
                {
                    ApplicationBar.ForegroundColor = Colors.White;
                    // Opaque dark grey, 0x21 in each colour channel, paired with a white
                    // foreground.
                    ApplicationBar.BackgroundColor = new Color { R = 0x21, G = 0x21, B = 0x21, A = 255 };// 信息板上元素与背景对比度低
                }
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // A named constant provides a constant case label for the switch on the nullable
            // IsChecked; a null value matches neither case and leaves FavoriteVisiblity unchanged.
            const bool Enabled = true;

            if (GlobalPhoneResource.IsTombBack)
            {
                // Clearing the flag makes the next arrival take the normal path; nothing is saved
                // on this departure, and base.OnNavigatedFrom is skipped.
                GlobalPhoneResource.IsTombBack = false;
                return;
            }
            else
            {
                // Reads the same settings object that filled the controls on arrival and
                // overwrites its fields from them.
                SystemSettingModel systemSetting = m_mapPanel.SystemSettingComponent.SystemSettingModel;
                switch (drawModePicker.SelectedIndex)
                {
                    case 0:
                        systemSetting.PresentationMode = PresentationMode._2D;
                        break;
                    case 1:
                        systemSetting.PresentationMode = PresentationMode._3D;
                        break;
                }
                switch (StylePicker.SelectedIndex)
                {
                    case 0:
                        systemSetting.StyleMode = StyleMode.Day;
                        break;
                    case 1:
                        systemSetting.StyleMode = StyleMode.Night;
                        break;
                }
                // Casting the nullable IsChecked throws InvalidOperationException if it is null;
                // checked maps to Visible, anything else to Collapsed.
                systemSetting.MapControlVisiblity = ((bool)toggleSwitchZoom.IsChecked) ? Visibility.Visible : Visibility.Collapsed;
                switch (RGPicker.SelectedIndex)
                {
                    case 0:
                        systemSetting.RGType = RGType.推荐路线;
                        break;
                    case 1:
                        systemSetting.RGType = RGType.距离优先;
                        break;
                    case 2:
                        systemSetting.RGType = RGType.少走高速;
                        break;
                }
                switch (BusRGTypePicker.SelectedIndex)
                {
                    // The cases are listed in reverse, but each index maps to the same type as in
                    // OnNavigatedTo; for example, index 1 gives 最少步行.
                    case 2:
                        systemSetting.BusRouteType = BusRouteType.最少换乘;
                        break;
                    case 1:
                        systemSetting.BusRouteType = BusRouteType.最少步行;
                        break;
                    case 0:
                        systemSetting.BusRouteType = BusRouteType.最佳路线;
                        break;
                }
                switch (FavoriteToggleSwitch.IsChecked)
                {
                    case Enabled:
                        systemSetting.FavoriteVisiblity = Visibility.Visible;
                        break;
                    case false:
                        systemSetting.FavoriteVisiblity = Visibility.Collapsed;
                        break;
                }

                // Uses the same nullable cast as the zoom switch.
                systemSetting.LocationServiceEnabled = (bool)toggleSwitchGPS.IsChecked;

                // Save runs once after every field is set, persisting the whole settings model.
                m_mapPanel.SystemSettingComponent.Save();
            }
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Each handler pair makes a switch show 开 when checked and 关 when unchecked.
        /// </summary>
        private void OnToggleSwitchGPSChecked(object sender, RoutedEventArgs e)
        {
            toggleSwitchGPS.Content = ON;
        }

        private void OnToggleSwitchGPSUnchecked(object sender, RoutedEventArgs e)
        {
            toggleSwitchGPS.Content = OFF;
        }

        private void OnToggleSwitchZoomChecked(object sender, RoutedEventArgs e)
        {
            toggleSwitchZoom.Content = ON;
        }

        private void OnToggleSwitchZoomUnchecked(object sender, RoutedEventArgs e)
        {
            toggleSwitchZoom.Content = OFF;
        }

        private void OnFavoriteToggleSwitchChecked(object sender, RoutedEventArgs e)
        {
            FavoriteToggleSwitch.Content = ON;
        }

        private void OnFavoriteToggleSwitchUnchecked(object sender, RoutedEventArgs e)
        {
            FavoriteToggleSwitch.Content = OFF;
        }
    }
}
