/*
 * Lays out characters in a grid of fixed-size cells, wrapping to a new row when the next cell
 * would pass MaxWidth, and keeps the text with line breaks plus the total width and height
 * covered. Each CreateWordTexture call returns the cell rectangle for one character, so callers
 * can position each character within an area of ActualWidth by ActualHeight.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS.View
{
    public class TextBuilder
    {
        const int DEFAULT_MAX_WIDTH = 480;
        const int DEFAULT_MAX_HEIGHT = 800;

        StringBuilder m_Text;
        int m_CurRowWidth = 0;
        int m_CurHeight = 0;
        int m_WordWidth = 20;
        int m_WordHeight = 24;

        public TextBuilder()
        {
            Initialize();
        }
        public TextBuilder(int wordWidth,int wordHeight)
        {
            this.m_WordWidth = wordWidth;
            this.m_WordHeight = wordHeight;
            Initialize();
        }

        void Initialize()
        {
            // The first row is counted from the start, so an empty builder already reports one
            // cell of width and one row of height.
            m_CurHeight = m_WordHeight;
            this.ActualWidth = m_WordWidth;
            this.ActualHeight += m_WordHeight;

            m_Text = new StringBuilder();
            this.MaxWidth = DEFAULT_MAX_WIDTH;
            this.MaxHeight = DEFAULT_MAX_HEIGHT;
        }
        /// <summary>
        /// 最大宽度
        /// </summary>
        public int MaxWidth
        {
            get;
            set;
        }
        /// <summary>
        /// 最大高度
        /// </summary>
        public int MaxHeight
        {
            get;
            set;
        }

        public int WordWidth
        {
            // Changing the cell size after construction affects only later CreateWordTexture
            // calls; values set by Initialize are not recomputed.
            set
            {
                m_WordWidth = value;
            }
            get
            {
                return m_WordWidth;
            }
        }
        public int WordHeight
        {
            set
            {
                m_WordHeight = value;
            }
            get
            {
                return m_WordHeight;
            }
        }

        public int ActualWidth
        {
            get;
            set;
        }

        public int ActualHeight
        {
            get;
            set;
        }

        public string Text
        {
            get
            {
                return m_Text.ToString();
            }
        }

        public Rectangle CreateWordTexture(char word)
        {
            // Example with 20 by 24 cells and MaxWidth 480: the 24th character fills the row to
            // exactly 480, so the 25th wraps, making the height 48 and returning the rectangle (0,
            // 24, 20, 24).
            if (m_CurRowWidth + m_WordWidth > MaxWidth)
            {
                this.ActualWidth = m_CurRowWidth;
                m_CurHeight += m_WordHeight;
                this.ActualHeight += m_WordHeight;
                m_CurRowWidth = m_WordWidth;
                // The line break keeps Text in step with the row layout.
                m_Text.Append(Environment.NewLine);
            }
            else
            {
                this.m_CurRowWidth += m_WordWidth;
                this.ActualWidth = this.ActualWidth > m_CurRowWidth ? this.ActualWidth : this.m_CurRowWidth; 
            }
            m_Text.Append(word);
            return new Rectangle(m_CurRowWidth - m_WordWidth, m_CurHeight - m_WordHeight, m_WordWidth, m_WordHeight);
        }

    }
}
