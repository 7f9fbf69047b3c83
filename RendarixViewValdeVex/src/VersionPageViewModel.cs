/*
 * Exposes the version page's text as read-only properties for binding. Each property returns one
 * AppStrings entry on every read, with no caching and no state. The parameterless constructor does
 * nothing, so an instance can be created anywhere, including from XAML.
 */
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public class VersionPageViewModel
    {
        public VersionPageViewModel()
        {
        }

        /// <summary>
        /// Several property names differ from the AppStrings entry they return. VersionHeader reads
        /// AboutHeader, PrivacyClause reads PrivacyPolicy and ServiceAegisKey reads
        /// ServiceAgreement, so search by the AppStrings name when tracing a label.
        /// </summary>
        public string VersionHeader
        {
			get { return AppStrings.AboutHeader; }
        }
       
        public string SupportHeader
        {
            get { return AppStrings.SupportHeader; }
        }

        public string VersionInfo
        {
            get { return AppStrings.AboutVersionInfo; }
        }

        /// <summary>
        /// Most items come as pairs, such as VersionInfo with VersionKey and WebAd with WebAdKey.
        /// Each member of a pair is backed by its own AppStrings entry.
        /// </summary>
        public string VersionKey
        {
            get { return AppStrings.AboutVersionInfoKey; }
        }

        public string Copyright
        {
            get { return AppStrings.AboutCopyright; }
        }

        public string CoNameKey
        {
            get { return AppStrings.AboutCoNameKey; }
        }

        public string WebAd
        {
            get { return AppStrings.AboutWebAd; }
        }

        public string WebAdKey
        {
            get { return AppStrings.AboutWebAdKey; }
        }
        public string Web
        {
            get { return AppStrings.AboutWeb; }
        }

        public string WebKey
        {
            get { return AppStrings.AboutWebKey; }
        }

        public string DataApplier
        {
            get { return AppStrings.AboutDataApplier; }
        }

        public string DataApplierKey
        {
            get { return AppStrings.AboutDataApplierKey; }
        }

        public string UseStatement
        {
            get { return AppStrings.AboutUseStatement; }
        }

        public string UseStatementKey
        {
            get { return AppStrings.AboutUseStatementKey; }
        }

        /// <summary>
        /// The clause names and the joining word are separate strings. The link targets come from
        /// PrivacyLink, ServiceLink and ServiceAegisLink further down, which return the Link
        /// entries of AppStrings.
        /// </summary>
        public string PrivacyClause
        {
            get { return AppStrings.PrivacyPolicy;}
        }

        public string ServiceClause
        {
            get { return AppStrings.ServiceClause; }
        }

        public string AndWord
        {
            get { return AppStrings.AndWord; }
        }

        public string ServiceAegis
        {
            get { return AppStrings.ServiceAegis; }
        }

        public string ServiceAegisKey
        {
            get { return AppStrings.ServiceAgreement; }
        }

        public string FeedbackButton
        {
            get { return AppStrings.AboutFeedBackButton; }
        }

        public string CommendToFriend
        {
            get { return AppStrings.AboutCommendToFriend; }
        }

        public string QQInfo
        {
            get { return AppStrings.AboutQQInfo; }
        }

        public string QQKey
        {
            get { return AppStrings.AboutQQKey; }
        }

        /// <summary>
        /// These only return link strings; this class opens nothing itself.
        /// </summary>
        public string PrivacyLink
        {
            get { return AppStrings.LinkPrivacyPolicy; }
        }

        public string ServiceLink
        {
            get { return AppStrings.LinkServiceClause; }
        }

        public string ServiceAegisLink
        {
            get { return AppStrings.LinkServiceAegis; }
        }

        public string UUWbLink
        {
            get { return AppStrings.LinkUUWb; }
        }

        /// <summary>
        /// These texts belong to the recommend-to-friend section. The SMS sent from MainMapPage is
        /// composed with its own inline text, not with SendToFriendInfo.
        /// </summary>
        public string SendToFriendInfo
        {
            get { return AppStrings.AboutSendToFriendInfo; }
        }

        public string CommendHeader
        {
            get { return AppStrings.AboutCommendHeader; }
        }

        public string LoveAppText
        {
            get { return AppStrings.AboutLoveAppText; }
        }

        public string ExpectText
        {
            get { return AppStrings.AboutExpectText; }
        }

        public string CommendOneTitle
        {
            get { return AppStrings.AboutCommendOneTitle; }
        }

        public string CommendTwoTitle
        {
            get { return AppStrings.AboutCommendTwoTitle; }
        }

        /// <summary>
        /// Contact values and their Key labels are passed through from AppStrings unchanged, like
        /// every other property here.
        /// </summary>
        public string TMQQ
        {
            get { return AppStrings.AboutTMQQ; }
        }

        public string BusinessQQ
        {
            get { return AppStrings.AboutBusinessQQ; }
        }

        public string BusinessQQKey
        {
            get { return AppStrings.AboutBusinessQQKey; }
        }

        public string BusinessEmail
        {
            get { return AppStrings.AboutBusinessEmail; }
        }

        public string BusinessEmailKey
        {
            get { return AppStrings.AboutBusinessEmailKey; }
        }
    }
}
