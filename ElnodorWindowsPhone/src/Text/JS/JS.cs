/*
 * Parses a small subset of JavaScript literal syntax: an array of objects whose values are
 * strings, numbers or nested arrays of objects. It is a recursive descent over a char array that
 * shares one position, passed by ref, which each helper moves past what it consumes.
 * ParseKeyValueList and ParseKeyValueGroup reach each other through ParseKeyValue, which is how
 * nesting works. Whitespace is skipped before each punctuation mark, and any unexpected character
 * raises FormatException giving the position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Elnodor.WindowsPhone.Text.JS
{
    /// <summary>
    /// JS对象数组的解析：[{key:"text",key:123,key:[{...}]},...]，键可不加引号，字符串可用单引号或双引号
    /// </summary>
    public static class JS
    {
        /// <summary>
        /// 从<paramref name="pos"/>处解析一个对象数组，结束后<paramref name="pos"/>指向数组之后
        /// </summary>
        /// <param name="js">JS文本</param>
        /// <param name="pos">解析位置</param>
        /// <returns>数组中的对象</returns>
        /// <exception cref="FormatException">文本不是对象数组</exception>
        public static List<KeyValueGroup> ParseKeyValueList(char[] js, ref int pos)
        {
            List<KeyValueGroup> list = new List<KeyValueGroup>();
            Expect(js, ref pos, '[');
            // "[ ]" gives an empty list. Otherwise objects are read while a comma follows, so a
            // trailing comma before ']' fails in ParseKeyValueGroup, which expects '{'.
            if (!TrySkip(js, ref pos, ']'))
            {
                do
                {
                    list.Add(ParseKeyValueGroup(js, ref pos));
                } while (TrySkip(js, ref pos, ','));
                Expect(js, ref pos, ']');
            }
            return list;
        }

        #region Private

        private static KeyValueGroup ParseKeyValueGroup(char[] js, ref int pos)
        {
            KeyValueGroup group = new KeyValueGroup();
            Expect(js, ref pos, '{');
            if (!TrySkip(js, ref pos, '}'))
            {
                do
                {
                    group.Add(ParseKeyValue(js, ref pos));
                } while (TrySkip(js, ref pos, ','));
                Expect(js, ref pos, '}');
            }
            return group;
        }

        private static KeyValue ParseKeyValue(char[] js, ref int pos)
        {
            SkipWhiteSpace(js, ref pos);
            string key;
            // Quoted keys go through ParseString and may hold escapes. Bare keys are runs of
            // letters, digits, '_' and '$', with no rule on the first character.
            if (pos < js.Length && (js[pos] == '"' || js[pos] == '\''))
            {
                key = ParseString(js, ref pos);
            }
            else
            {
                int start = pos;
                while (pos < js.Length && (char.IsLetterOrDigit(js[pos]) || js[pos] == '_' || js[pos] == '$'))
                {
                    pos++;
                }
                if (pos == start)
                {
                    throw new FormatException("JS: key expected at " + pos);
                }
                key = new string(js, start, pos - start);
            }
            Expect(js, ref pos, ':');
            SkipWhiteSpace(js, ref pos);
            if (pos >= js.Length)
            {
                throw new FormatException("JS: value expected at " + pos);
            }
            // The first character picks the kind of value; anything that is not a quote or '[' is
            // read as a number.
            switch (js[pos])
            {
                case '"':
                case '\'':
                    return new TextValue(key, ParseString(js, ref pos));
                case '[':
                    return new GroupListValue(key, ParseKeyValueList(js, ref pos));
                default:
                    int start = pos;
                    // Characters are taken while they may occur in a number, so "1e5" and "-2.5"
                    // parse. A word such as true or null leaves an empty string, and double.Parse
                    // throws FormatException.
                    while (pos < js.Length && "+-.0123456789eE".IndexOf(js[pos]) >= 0)
                    {
                        pos++;
                    }
                    // InvariantCulture makes '.' the decimal point whatever the phone's regional
                    // settings.
                    return new NumberValue(key, double.Parse(new string(js, start, pos - start), CultureInfo.InvariantCulture));
            }
        }

        private static string ParseString(char[] js, ref int pos)
        {
            // pos is on the opening quote. The same character, single or double, closes the
            // string, so the other kind of quote may appear inside without an escape.
            char quote = js[pos++];
            StringBuilder builder = new StringBuilder();
            while (pos < js.Length && js[pos] != quote)
            {
                char ch = js[pos++];
                if (ch == '\\' && pos < js.Length)
                {
                    ch = js[pos++];
                    // Apart from n, t, r and u, an escaped character stands for itself, so \"
                    // gives a quote and \\ a backslash.
                    switch (ch)
                    {
                        case 'n': ch = '\n'; break;
                        case 't': ch = '\t'; break;
                        case 'r': ch = '\r'; break;
                        case 'u':
                            ch = (char)int.Parse(new string(js, pos, 4), NumberStyles.HexNumber);
                            pos += 4;
                            break;
                    }
                }
                builder.Append(ch);
            }
            // Reaching the end of the array without the closing quote is an error; otherwise pos
            // moves past the quote.
            if (pos >= js.Length)
            {
                throw new FormatException("JS: unterminated string");
            }
            pos++;
            return builder.ToString();
        }

        private static void SkipWhiteSpace(char[] js, ref int pos)
        {
            while (pos < js.Length && char.IsWhiteSpace(js[pos]))
            {
                pos++;
            }
        }

        private static bool TrySkip(char[] js, ref int pos, char ch)
        {
            SkipWhiteSpace(js, ref pos);
            // The character is consumed only on a match, so a failed try leaves pos just after any
            // whitespace, ready for the next test.
            if (pos < js.Length && js[pos] == ch)
            {
                pos++;
                return true;
            }
            return false;
        }

        private static void Expect(char[] js, ref int pos, char ch)
        {
            if (!TrySkip(js, ref pos, ch))
            {
                // The reported position is after the skipped whitespace, at the character that did
                // not match.
                throw new FormatException(string.Format("JS: '{0}' expected at {1}", ch, pos));
            }
        }

        #endregion
    }
}
