// Stand-in for the phone SDK's launchers (SMS, phone call, web browser), for this project's phone
// host: Show reports what the phone would launch (System.Windows.PhoneReport).
using System;
using System.Windows;

namespace Microsoft.Phone.Tasks
{
    public sealed class SmsComposeTask
    {
        public string To { get; set; }

        public string Body { get; set; }

        public void Show()
        {
            PhoneReport.Write("SmsComposeTask To=" + this.To + " Body=" + this.Body);
        }
    }

    public sealed class PhoneCallTask
    {
        public string PhoneNumber { get; set; }

        public string DisplayName { get; set; }

        public void Show()
        {
            PhoneReport.Write("PhoneCallTask PhoneNumber=" + this.PhoneNumber + " DisplayName=" + this.DisplayName);
        }
    }

    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            PhoneReport.Write("WebBrowserTask Uri=" + (this.Uri != null ? this.Uri.OriginalString : null));
        }
    }
}
