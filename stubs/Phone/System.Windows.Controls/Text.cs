// Stand-in for Silverlight's TextBlock and TextBox, for this project's phone host: the text kept
// (a TextBox raises TextChanged when it changes, and a two-way binding on Text follows it); no
// text is measured or drawn.
using System;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum TextTrimming
    {
        None = 0,
        WordEllipsis = 1,
    }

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

        public TextAlignment TextAlignment { get; set; }

        public TextTrimming TextTrimming { get; set; }

        public double LineHeight { get; set; }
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

        public string SelectedText
        {
            get { return m_text.Substring(this.SelectionStart, Math.Min(this.SelectionLength, m_text.Length - this.SelectionStart)); }
        }

        public bool AcceptsReturn { get; set; }

        public bool IsReadOnly { get; set; }

        public int MaxLength { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public InputScope InputScope { get; set; }

        public event TextChangedEventHandler TextChanged;

        public event RoutedEventHandler SelectionChanged;

        public void Select(int start, int length)
        {
            this.SelectionStart = start;
            this.SelectionLength = length;
        }

        public void SelectAll()
        {
            Select(0, m_text.Length);
        }
    }
}
