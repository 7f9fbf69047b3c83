using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Elnodor.LBS;

namespace Rendarix.View.ValdeVex
{
	/// <summary>
	/// RouteCarDetailPage's ViewModel: the driving route's steps, shown a page at a time. Start and
	/// destination names are read once at construction.
	/// </summary>
	public class RouteCarDetailPageViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Steps on one page of the list.
		/// </summary>
		private const int PER_PAGE_COUNT = 20;

		/// <summary>
		/// The page shown, from 0.
		/// </summary>
		private int m_curPage;

		#region  Constructor
		public RouteCarDetailPageViewModel(DividedRGRoute<RouteData> dividedRGRoute, RouteCuspComponent component)
		{
			this.DividedRGRoute = dividedRGRoute;
			this.StartText = component.GetSourceName();
			this.DestinationText = component.GetDestName();
			this.Links = new ObservableCollection<RGLink>();
			this.ShowPage(0);
		}
		#endregion

		#region Property
		public DividedRGRoute<RouteData> DividedRGRoute
		{
			get;
			private set;
		}

		public string StartText
		{
			get;
			private set;
		}

		public string DestinationText
		{
			get;
			private set;
		}

		/// <summary>
		/// The steps of the page shown.
		/// </summary>
		public ObservableCollection<RGLink> Links
		{
			get;
			private set;
		}

		/// <summary>
		/// Visible while a page comes before the one shown.
		/// </summary>
		public Visibility PerivousVisibility
		{
			get { return m_curPage > 0 ? Visibility.Visible : Visibility.Collapsed; }
		}

		/// <summary>
		/// Visible while a page comes after the one shown.
		/// </summary>
		public Visibility NextVisibility
		{
			get { return (m_curPage + 1) * PER_PAGE_COUNT < this.DividedRGRoute.RGRoute.Links.Length ? Visibility.Visible : Visibility.Collapsed; }
		}
		#endregion

		#region Paging
		/// <summary>
		/// Shows the next page; on the last page nothing changes.
		/// </summary>
		public void ForwardPage()
		{
			if (this.NextVisibility == Visibility.Visible)
			{
				this.ShowPage(m_curPage + 1);
			}
		}

		/// <summary>
		/// Shows the previous page; on the first page nothing changes.
		/// </summary>
		public void BackwardPage()
		{
			if (m_curPage > 0)
			{
				this.ShowPage(m_curPage - 1);
			}
		}

		private void ShowPage(int page)
		{
			m_curPage = page;
			this.Links.Clear();
			foreach (RGLink link in this.DividedRGRoute.RGRoute.Links.Skip(page * PER_PAGE_COUNT).Take(PER_PAGE_COUNT))
			{
				this.Links.Add(link);
			}
			this.RaisePropertyChanged("PerivousVisibility");
			this.RaisePropertyChanged("NextVisibility");
		}
		#endregion

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
