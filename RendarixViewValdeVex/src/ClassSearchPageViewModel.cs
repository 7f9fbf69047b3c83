/*
 * Backs a nearby-POI search page. Each search method hands its request and callbacks to a
 * ClassSearchViewModel built from the POIComponent and screen. This class keeps the last searched
 * text, the search history held by the InputProvider, and the history entries that match typed
 * text. Name and code searches store their text in ClassSearchCode and add it to the history when
 * it is not already there; activity and class searches only forward. Success and failure reach the
 * caller through the callbacks passed in. Dispose drops the match list and then disposes the inner
 * view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Rendarix.View.Common;
using System.Collections.ObjectModel;
using Elnodor.LBS;
using Elnodor.LBS.Components;
using Elnodor.LBS.View;
namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 类搜索ViewModel  该ViewModel提供按类别搜索POI数据。
    /// </summary>
    public class ClassSearchPageViewModel : INotifyPropertyChanged, IDisposable
    {
        #region fields
        /// <summary>
        /// Last text that a name or code search was started with; it stays null until one of those
        /// runs.
        /// </summary>
        private string m_classSearchCode;
        /// <summary>
        /// Created empty so a bound list exists before any typing; UpdateHistoryList refills this
        /// same instance rather than replacing it.
        /// </summary>
        private ObservableCollection<string> m_matchList = new ObservableCollection<string>();
        #endregion fields

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="component">POIComponent的实例对象。</param>
        /// <param name="inputProvider">输入提供器。</param>
        /// <param name="screen">屏幕对象。</param>
        public ClassSearchPageViewModel(POIComponent component,InputProvider inputProvider, Elnodor.WindowsPhone.Screen screen)
        {
            this.InputProvider = inputProvider;
            // The inner view model owns the requests; every Begin method and Abort ends up there,
            // and ClassCodes reads its Codes.
            this.ClassResult = new ClassSearchViewModel(component, screen);
        }

        #region props
        /// <summary>
        /// 获取或设置输入提供器。
        /// </summary>
        public InputProvider InputProvider { get; set; }

        /// <summary>
        /// 获取或设置发起检索的类型或名称。该属性支持通知，当后台运行模型有映射到他的时候，可以获取到他的更新。
        /// </summary>
        public string ClassSearchCode
        {
            get { return m_classSearchCode; }
            set
            {
                m_classSearchCode = value;
                // Notifies on every assignment, even when the new value equals the old one.
                RaisePropertyChanged("ClassSearchCode");
            }
        }

        /// <summary>
        /// 获取后台运行的ViewModel对象。该属性支持通知，当后台运行模型有映射到他的时候，可以获取到他的更新。
        /// </summary>
        public ClassSearchViewModel ClassResult { get; private set; }

        /// <summary>
        /// 获取分类代码列表。该属性支持通知，当后台运行模型有映射到他的时候，可以获取到他的更新。
        /// </summary>
        public IList<POITypeItemForUI> ClassCodes { get { return ClassResult.Codes; } }

        /// <summary>
        /// 获取根据关键字匹配的结果。
        /// </summary>
        public ObservableCollection<string> POIMatchList
        {
            get { return m_matchList; }
            set
            {
                // Assigning the same instance raises nothing; a new instance, or the null set by
                // Dispose, notifies bindings.
                if (m_matchList == value) return;
                m_matchList = value;
                RaisePropertyChanged("POIMatchList");
            }
        }
        #endregion props

        #region methods
        /// <summary>
        ///查询输入的结果。
        /// </summary>
        /// <param name="text">要查询的内容。</param>
        public void UpdateHistoryList(string text)
        {
            // With an empty history the current matches are left as they are rather than cleared.
            if (this.InputProvider.AroundSearchInput.Count > 0)
            {
                this.POIMatchList.Clear();
                foreach (string item in InputProvider.AroundSearchInput)
                {
                    // Prefix match in history order: a history of bank, bakery, park with text
                    // "ba" leaves bank then bakery in the list.
                    if (item.StartsWith(text))
                    {
                        this.POIMatchList.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// 查询个性化活动的处理。
        /// </summary>
        /// <param name="activityCode">个性化活动代码。</param>
        /// <param name="longitude">查询点经度信息。</param>
        /// <param name="latitude">查询点纬度信息。</param>
        /// <param name="completeProcess">执行成功的Action。</param>
        /// <param name="failProcess">执行失败的Action。</param>
        public void BeginSearchByActivity(string activityCode, int longitude, int latitude, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Only forwards the request; the activity code is not stored in ClassSearchCode and is
            // not added to the history.
            this.ClassResult.BeginRequestByActivity(activityCode, longitude, latitude, completeProcess, failProcess);
        }

        /// <summary>
        /// 按名称查询的处理。
        /// </summary>
        /// <param name="poiName">名称代码。</param>
        /// <param name="longitude">查询点经度信息。</param>
        /// <param name="latitude">查询点纬度信息。</param>
        /// <param name="completeProcess">执行成功的Action。</param>
        /// <param name="failProcess">执行失败的Action。</param>
        public void BeginSearchByName(string poiName, int longitude, int latitude, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // The searched name is recorded before the request is started.
            this.ClassSearchCode = poiName;
            this.ClassResult.BeginRequestByName(poiName, longitude, latitude, completeProcess, failProcess);

            // The name is added only when absent, so repeating a search does not add it again from
            // here.
            if (!InputProvider.AroundSearchInput.Contains(poiName))
            {
                InputProvider.Add(poiName, InputType.周边检索);
            }
            // Refills the match list with the searched name as prefix, so it shows the history
            // entries that begin with that name.
            this.UpdateHistoryList(poiName);
        }

        /// <summary>
        /// 按分类查询的处理。
        /// </summary>
        /// <param name="poiTypeCode">POI类型代码。</param>
        /// <param name="longitude">查询点经度信息。</param>
        /// <param name="latitude">查询点纬度信息。</param>
        /// <param name="completeProcess">执行成功的Action。</param>
        /// <param name="failProcess">执行失败的Action。</param>
        public void BeginSearchByClass(string poiTypeCode, int longitude, int latitude, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Like the activity search, this neither updates ClassSearchCode nor touches the
            // history.
            this.ClassResult.BeginRequestByClass(poiTypeCode, longitude, latitude, completeProcess, failProcess);
        }

        /// <summary>
        /// 查询周边结果POI。
        /// </summary>
        /// <param name="classCode">发起查询的对象，该对象可以是POI的类型信息，也可以是POI的名称信息。</param>
        /// <param name="completeProcess">执行成功的Action。</param>
        /// <param name="failProcess">执行失败的Action。</param>
        public void BeginSearchClassResult(string classCode, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Stores the code and records it in history like a name search, but without a position
            // and without refreshing POIMatchList.
            this.ClassSearchCode = classCode;
            this.ClassResult.BeginRequest(classCode, completeProcess, failProcess);
            if (!InputProvider.AroundSearchInput.Contains(classCode))
            {
                InputProvider.Add(classCode, InputType.周边检索);
            }
        }

        /// <summary>
        /// 终止查询活动。
        /// </summary>
        public void Abort()
        {
            // The inner view model owns the running request, so aborting is delegated to it.
            this.ClassResult.Abort();
        }

        /// <summary>
        /// 释放物理资源接口。
        /// </summary>
        public void Dispose()
        {
            // Setting null goes through the setter, so listeners get a POIMatchList change before
            // the inner view model is disposed.
            POIMatchList = null;
            ClassResult.Dispose();
        }

        #endregion methods

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变化处理。
        /// </summary>
        /// <param name="propertyName">发生变化的属性名称。</param>
        private void RaisePropertyChanged(string propertyName)
        {
            // A local copy means a handler removed between the null check and the call cannot
            // cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        #region resource
        /// <summary>
        /// 空间标题文字信息。
        /// </summary>
        public string SearchTitleText { get { return Rendarix.View.ValdeVex.TextResource.AroundSearch; } }
        /// <summary>
        /// 个性化活动标题文字信息。
        /// </summary>
        public string ActivityHeaderText { get { return Rendarix.View.ValdeVex.TextResource.ByActivity; } }
        /// <summary>
        /// 类别标题文字信息。
        /// </summary>
        public string ClassHeaderText { get { return Rendarix.View.ValdeVex.TextResource.ByClass; } }
        /// <summary>
        /// 名称标题文字信息。
        /// </summary>
        public string NameHeaderText { get { return Rendarix.View.ValdeVex.TextResource.ByName; } }
        /// <summary>
        /// 执行检索图标。
        /// </summary>
        public string PerformSearchIcon { get { return Rendarix.View.ValdeVex.IconResource.Search; } }

        /// <summary>
        /// 名称检索缺省显示字符串。
        /// </summary>
        public string NameSearchDefaultText { get { return TextResource.InputName; } }

        /// <summary>
        /// 个性化活动提示信息。
        /// </summary>
        public string AroundMark { get { return TextResource.AroundMark; } }

        /// <summary>
        /// 吃饭。
        /// </summary>
        public string EatText { get { return TextResource.Eat; } }
        /// <summary>
        /// 上厕所。
        /// </summary>
        public string LavText { get { return TextResource.Lav; } }
        /// <summary>
        /// 取钱。
        /// </summary>
        public string MoneyText { get { return TextResource.Money; } }
        /// <summary>
        /// 购物。
        /// </summary>
        public string ShoppingText { get { return TextResource.Shopping; } }

        /// <summary>
        /// 停车.
        /// </summary>
        public string ParkText { get { return TextResource.Park; } }

        /// <summary>
        /// 看病
        /// </summary>
        public string SickText { get { return TextResource.Sick; } }
        /// <summary>
        /// 买药
        /// </summary>
        public string DrugText { get { return TextResource.Drug; } }
        /// <summary>
        /// 室内
        /// </summary>
        public string IndoorText { get { return TextResource.Indoor; } }
        /// <summary>
        /// 休闲
        /// </summary>
        public string FreeText { get { return TextResource.Free; } }
        /// <summary>
        /// 室外
        /// </summary>
        public string OutdoorText { get { return TextResource.Outdoor; } }
        /// <summary>
        /// 游玩
        /// </summary>
        public string PlayText { get { return TextResource.Play; } }
        /// <summary>
        /// 餐饮
        /// </summary>
        public string ClassEatText { get { return TextResource.ClassEat; } }
        /// <summary>
        /// 超市
        /// </summary>
        public string ClassShopText { get { return TextResource.ClassShop; } }
        /// <summary>
        /// 娱乐
        /// </summary>
        public string ClassPlayText { get { return TextResource.ClassPlay; } }
        /// <summary>
        /// 宾馆
        /// </summary>
        public string ClassHotelText { get { return TextResource.ClassHotel; } }
        /// <summary>
        /// 加油站
        /// </summary>
        public string ClassGasText { get { return TextResource.ClassGas; } }
        /// <summary>
        /// 停车场
        /// </summary>
        public string ClassParkText { get { return TextResource.ClassPark; } }
        /// <summary>
        /// 银行
        /// </summary>
        public string ClassBlankText { get { return TextResource.ClassBlank; } }
        /// <summary>
        /// ATM 
        /// </summary>
        public string ClassATMText { get { return TextResource.ClassATM; } }
        /// <summary>
        /// 医疗
        /// </summary>
        public string ClassHospitalText { get { return TextResource.ClassHospital; } }
        /// <summary>
        /// 公厕
        /// </summary>
        public string ClassLavText { get { return TextResource.ClassLav; } }
        /// <summary>
        /// 全部
        /// </summary>
        public string ClassAllText { get { return TextResource.ClassAll; } }
        /// <summary>
        /// 其他分类。
        /// </summary>
        public string ClassOtherText { get { return TextResource.ClassOther; } }

        #endregion resource
    }
}
