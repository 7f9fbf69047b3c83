using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 程序的起始页面（清单中的 NavigationPage），也是各页面从墓碑状态恢复时回到的页面：直接进入
    /// 主地图页面，主地图页面清除返回堆栈。
    /// </summary>
    public partial class MainPage : PhoneApplicationPage
    {
        // 构造函数
        public MainPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
        }
    }
}
