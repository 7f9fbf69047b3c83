/*
 * Supplies the update page's title, message and download address from NavigationParameter. A
 * nested creator lets UpdatePageViewModelBase build this view model.
 */
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public class UpdatePageViewModel : UpdatePageViewModelBase
    {
        public UpdatePageViewModel(bool autoFlag):base(autoFlag)
        {
        }

        public override string Title
        {
            get { return NavigationParameter.UpdateTitle; }
        }

        public override string Message
        {
            get { return NavigationParameter.UpdateContent; }
        }

        public override string UpdateUrl
        {
            get { return NavigationParameter.UpdateURL; }
        }

        /// <summary>
        /// MainMapPage registers an instance as UpdatePageViewModelBase.Creator. AutoFlag defaults
        /// to false, and its current value is passed to each new view model.
        /// </summary>
        public class UpdatePageViewModelCreator : UpdatePageViewModelBase.ICreator
        {
            public UpdatePageViewModelCreator()
            {
            }

            public Rendarix.View.Common.UpdatePageViewModelBase Create()
            {
                return new UpdatePageViewModel(AutoFlag);
            }

            public bool AutoFlag { get; set; }
        }
    }
}
