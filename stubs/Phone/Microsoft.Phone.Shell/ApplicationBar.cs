// Stand-in for the phone SDK's application bar, for this project's phone host: its buttons and
// menu items with their texts; the host clicks one through PerformClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Media;

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }

        double Opacity { get; set; }

        bool IsMenuEnabled { get; set; }

        Color BackgroundColor { get; set; }

        Color ForegroundColor { get; set; }

        IList Buttons { get; }

        IList MenuItems { get; }
    }

    public interface IApplicationBarMenuItem
    {
        bool IsEnabled { get; set; }

        string Text { get; set; }

        event EventHandler Click;
    }

    [ContentProperty("Buttons")]
    public sealed class ApplicationBar : IApplicationBar
    {
        private readonly ArrayList m_buttons = new ArrayList();

        private readonly ArrayList m_menuItems = new ArrayList();

        public ApplicationBar()
        {
            this.IsVisible = true;
            this.IsMenuEnabled = true;
            this.Opacity = 1.0;
        }

        public bool IsVisible { get; set; }

        public double Opacity { get; set; }

        public bool IsMenuEnabled { get; set; }

        public Color BackgroundColor { get; set; }

        public Color ForegroundColor { get; set; }

        public IList Buttons
        {
            // The list takes any number of buttons in this stub; the phone's ApplicationBar throws
            // when more than four are added.
            get { return m_buttons; }
        }

        public IList MenuItems
        {
            get { return m_menuItems; }
        }
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        public ApplicationBarMenuItem()
        {
            this.IsEnabled = true;
        }

        public bool IsEnabled { get; set; }

        public string Text { get; set; }

        public event EventHandler Click;

        /// <summary>
        /// Host: a tap on this item; raises Click when enabled.
        /// </summary>
        public void PerformClick()
        {
            if (this.IsEnabled && Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }
}
