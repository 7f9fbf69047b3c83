/*
 * Holds one favorite item and a nearby-search view model that is created from a POI component. It
 * starts and cancels that search at the favorite's coordinates, builds a plain-text summary of the
 * favorite, and exposes fixed Chinese label strings for the detail, nearby and share sections.
 * Dispose releases the favorite and disposes the nearby-search model, so requests and message
 * building are meant to happen before it.
 */
namespace Rendarix.View.ValdeVex
{
    using System;
    using System.Text;
    using Rendarix.View.Common;
    using Elnodor.LBS;
    using Elnodor.LBS.Favorites;

    /// <summary>
    /// FavoriteDetailPage's ViewModel
    /// </summary>
    public class FavoriteDetailPageViewModel : IDisposable
    {
        /// <summary>
        /// 收藏点
        /// </summary>
        private FavoriteItem m_favorite;

        /// <summary>
        /// Initializes a new instance of the FavoriteDetailPageViewModel class.
        /// </summary>
        /// <param name="item">FavoritesItem</param>
        /// <param name="poiComponent">POIComponent</param>
        public FavoriteDetailPageViewModel(FavoriteItem item, POIComponent poiComponent)
        {
            this.m_favorite = item;
            // Each instance owns its own AroundFuncViewModel, which is built on the POI component
            // passed in and disposed in Dispose.
            this.AroundResult = new AroundFuncViewModel(poiComponent);
        }

        /// <summary>
        /// Gets FavoriteItem
        /// </summary>
        public FavoriteItem FavoriteItem
        {
            get
            {
                return this.m_favorite;
            }
        }


        /// <summary>
        /// Gets or sets MapBubblePageViewModel
        /// </summary>
        public AroundFuncViewModel AroundResult { get; set; }

        /// <summary>
        /// 开始进行周边预搜索请求
        /// </summary>
        /// <param name="completeProcess">完成响应</param>
        /// <param name="failProcess">失败响应</param>
        public void BeginRequest(Action completeProcess, Action<object,RequestExceptionEventArgs> failProcess)
        {
            // Longitude is passed before latitude. The callbacks go straight to the nearby-search
            // model.
            AroundResult.BeginRequest(this.m_favorite.Longitude, this.m_favorite.Latitude, completeProcess,failProcess);
        }


        /// <summary>
        /// 取消请求
        /// </summary>
        public void Abort()
        {
            // Cancels only the nearby search that this view model owns.
            this.AroundResult.Abort();
        }

        /// <summary>
        /// 组合信息内容
        /// </summary>
        /// <returns>string</returns>
        public string GetMessage()
        {
            // A null favorite yields an empty string, and blank or whitespace-only fields are
            // skipped. For example, Content "A", a blank Address and PhoneNumber "1" give two
            // lines, "名称:A" and "电话:1", each ending in Environment.NewLine.
            StringBuilder builder = new StringBuilder();
            if (this.m_favorite != null)
			{
                if (!string.IsNullOrWhiteSpace(m_favorite.Content))
			    {
			        builder.AppendLine("名称:" + this.m_favorite.Content);
                }

                if (!string.IsNullOrWhiteSpace(m_favorite.Address))
			    {
			        builder.AppendLine("地址:" + this.m_favorite.Address);
			    }

                if (!string.IsNullOrWhiteSpace(m_favorite.PhoneNumber))
			    {
			        builder.AppendLine("电话:" + this.m_favorite.PhoneNumber);
			    }
			}

            return builder.ToString();
        }

        /// <summary>
        /// Gets DetailHeader
        /// </summary>
        public string DetailHeader
        {
            get
            {
                // The section labels are fixed strings: "详情" means detail, "周边" means nearby, and
                // "分享" means share.
                return "详情";
            }
        }

        /// <summary>
        /// Gets AroundHeader
        /// </summary>
        public string AroundHeader
        {
            get
            {
                return "周边";
            }
        }
        /// <summary>
        /// Gets ShareHeader
        /// </summary>
        public string ShareHeader
        {
            get
            {
                return "分享";
            }
        }
        /// <summary>
        /// Gets DetailAddressText
        /// </summary>
        public string DetailAddressText
        {
            get
            {
                return "地址";
            }
        }

        /// <summary>
        /// Gets DetailTelephoneText
        /// </summary>
        public string DetailTelephoneText
        {
            get
            {
                return "电话";
            }
        }

        /// <summary>
        /// Gets DetailRemark
        /// </summary>
        public string DetailRemark
        {
            get
            {
                return "备注";
            }
        }

        /// <summary>
        /// Gets DetailCreateTime
        /// </summary>
        public string DetailCreateTime
        {
            get
            {
                return "创建时间";
            }
        }



        /// <summary>
        /// Dispose()
        /// </summary>
        public void Dispose()
        {
            // After this, GetMessage returns an empty string and BeginRequest must not be called,
            // because it reads the favorite's coordinates.
            this.m_favorite = null;
            this.AroundResult.Dispose();
        }
    }
}
