// Stand-in for Silverlight's TextBlock and TextBox, for this project's phone host: the text kept
// (a TextBox raises TextChanged when it changes, and a two-way binding on Text follows it); no
// text is measured or drawn.
using System;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    [ContentProperty("Text")]
    public class TextBlock : FrameworkElement
    {
        private string m_text = string.Empty;

        public TextBlock()
        {
            this.FontSize = 20.0;
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public Brush Foreground { get; set; }

        public double FontSize { get; set; }

        public FontFamily FontFamily { get; set; }

        public TextWrapping TextWrapping { get; set; }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        private string m_text = string.Empty;

        /// <summary>
        /// Raises TextChanged when the text changes.
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set
            {
                value = value ?? string.Empty;
                if (m_text == value)
                {
                    return;
                }
                m_text = value;
                if (this.SelectionStart > value.Length)
                {
                    this.SelectionStart = value.Length;
                }
                OnTargetPropertyChanged("Text");
                if (TextChanged != null)
                {
                    TextChanged(this, new TextChangedEventArgs { OriginalSource = this });
                }
            }
        }

        public int SelectionStart { get; set; }

        public int SelectionLength { get; set; }

        public bool AcceptsReturn { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public InputScope InputScope { get; set; }

        public event TextChangedEventHandler TextChanged;

        /// <summary>
        /// Takes both values as given; Silverlight's throws for a negative start or length and
        /// keeps the selection within the text.
        /// </summary>
        public void Select(int start, int length)
        {
            this.SelectionStart = start;
            this.SelectionLength = length;
        }
    }
}
