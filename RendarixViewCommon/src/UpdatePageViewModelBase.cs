/*
 * Supplies the texts for an update prompt, with defaults that subclasses can override, and routes
 * creation through a replaceable static ICreator.
 */
namespace Rendarix.View.Common
{
    public class UpdatePageViewModelBase
    {
        private bool m_autoFlag;

        public UpdatePageViewModelBase(bool autoFlag)
        {
            this.m_autoFlag = autoFlag;
        }

        public bool AutoFlag
        {
            get { return m_autoFlag; }
        }
        public virtual string Title
        {
            get
            {
                return "发现新版本";
            }
        }

        public virtual string Message
        {
            get
            {
                return "暂无";
            }
        }

        public virtual string UpdateUrl
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual string CommandText
        {
            get
            {
                return "进入卖场";
            }
        }

        /// <summary>
        /// Returns whatever the current Creator builds, so replacing the public static Creator
        /// changes the result for all callers.
        /// </summary>
        public static UpdatePageViewModelBase Create()
        {
            return Creator.Create();
        }

        public static ICreator Creator = new DefaultViewModel();

        /// <summary>
        /// 默认创建器
        /// </summary>
        class DefaultViewModel : UpdatePageViewModelBase.ICreator
        {
            public UpdatePageViewModelBase Create()
            {
                // The default creator passes its own AutoFlag into the base constructor. Setting
                // Creator.AutoFlag before calling Create therefore decides the new object's
                // AutoFlag.
                return new UpdatePageViewModelBase(this.AutoFlag);
            }

            public bool AutoFlag { get; set; }
        }

        /// <summary>
        /// 对象创建器
        /// </summary>
        public interface ICreator
        {
            UpdatePageViewModelBase Create();
            bool AutoFlag { get; set; }
        }
    }
}
