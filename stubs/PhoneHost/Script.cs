// Stand-in for the phone's user, for this project's start: the script's lines, one command each,
// run a frame apart (a command that takes time, such as a drag or a wait, spans frames). Commands:
//   tap X Y | hold X Y | drag X1 Y1 X2 Y2 | pinch X Y FROM TO   touches on the screen (pinch: two
//       fingers level about X,Y, their distance going FROM to TO)
//   tap-element NAME | type NAME TEXT | key NAME KEY            the page's elements by x:Name or text
//       (tap-element's NAME is the rest of its line)
//   select NAME INDEX                                           a list's, picker's or pivot's item
//   hold-element NAME [MENU-ITEM]                               a hold; the item of the menu it opens
//   appbar TEXT                                                 app bar button or menu item
//   back | answer OK|Cancel                                     back key; the next message box's answer
//   gps LATITUDE LONGITUDE [ACCURACY] | compass DEGREES         the device's fixes (ACCURACY in metres,
//       horizontal and vertical, 10 when not given) and headings
//   wait MILLISECONDS | screenshot FILE.png | tree              wait; the screen; the page's elements
//   navigate PAGE          the app's NavigationServiceEx.NavigatedToPAGE from the page shown, for a
//       page that nothing in the app opens
// Lines starting with # are comments. A command that can't be done fails the run.
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Rendarix.View.ValdeVex;

namespace PhoneHost
{
    internal sealed class Script
    {
        /// <summary>
        /// Frames a drag or pinch moves, the frames its fingers then rest before leaving (so it
        /// ends without a flick), and the frames a hold lasts.
        /// </summary>
        private const int MoveFrames = 10;
        private const int RestFrames = 3;
        private const int HoldFrames = 45;

        private readonly Phone m_phone;
        private readonly IEnumerator<bool> m_steps;
        private TimeSpan m_now;

        public Script(Phone phone, string[] lines)
        {
            m_phone = phone;
            m_steps = Run(lines).GetEnumerator();
        }

        /// <summary>
        /// Runs the script's next frame; false once it has ended.
        /// </summary>
        public bool Step(TimeSpan now)
        {
            m_now = now;
            return m_steps.MoveNext();
        }

        private IEnumerable<bool> Run(string[] lines)
        {
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                IEnumerable<bool> frames;
                try
                {
                    frames = Command(words, line);
                }
                catch (Exception exception)
                {
                    frames = Fail(exception.Message);
                }
                foreach (bool frame in frames)
                {
                    yield return frame;
                }
                yield return true;
            }
        }

        private IEnumerable<bool> Command(string[] w, string line)
        {
            switch (w[0])
            {
                case "tap":
                    return Touches(new[] { Point(w, 1) }, new[] { Point(w, 1) }, 1, 0);
                case "hold":
                    return Touches(new[] { Point(w, 1) }, new[] { Point(w, 1) }, 1, HoldFrames);
                case "drag":
                    return Touches(new[] { Point(w, 1) }, new[] { Point(w, 3) }, MoveFrames, RestFrames);
                case "pinch":
                    Vector2 centre = Point(w, 1);
                    float from = Number(w[3]) / 2, to = Number(w[4]) / 2;
                    return Touches(new[] { centre - new Vector2(from, 0), centre + new Vector2(from, 0) },
                        new[] { centre - new Vector2(to, 0), centre + new Vector2(to, 0) }, MoveFrames, RestFrames);
                case "tap-element":
                    Element(line.Substring(w[0].Length).Trim()).PerformTap();
                    break;
                case "type":
                    var box = (TextBox)Element(w[1]);
                    box.PerformTap();
                    string text = line.Substring(line.IndexOf(w[1], w[0].Length, StringComparison.Ordinal) + w[1].Length).Trim();
                    foreach (char c in text)
                    {
                        box.Text += c;
                    }
                    break;
                case "select":
                    ((System.Windows.Controls.Primitives.Selector)Element(w[1])).SelectedIndex = int.Parse(w[2]);
                    break;
                case "hold-element":
                    UIElement held = Element(w[1]);
                    held.PerformHold();
                    ContextMenu menu = null;
                    for (DependencyObject e = held; w.Length > 2 && e != null && menu == null; e = VisualTreeHelper.GetParent(e))
                    {
                        menu = ContextMenuService.GetContextMenu(e);
                    }
                    if (w.Length > 2)
                    {
                        // No context menu above the element fails the script here.
                        menu.Items.OfType<MenuItem>().First(i => i.Header as string == w[2]).PerformTap();
                    }
                    break;
                case "key":
                    Element(w[1]).PerformKey((Key)Enum.Parse(typeof(Key), w[2]));
                    break;
                case "appbar":
                    AppBarItem(line.Substring(w[0].Length).Trim()).PerformClick();
                    break;
                case "back":
                    if (!m_phone.App.RootFrame.PerformBackKey())
                    {
                        m_phone.Close();
                    }
                    break;
                case "answer":
                    lock (MessageBox.Answers)
                    {
                        MessageBox.Answers.Enqueue((MessageBoxResult)Enum.Parse(typeof(MessageBoxResult), w[1]));
                    }
                    break;
                case "gps":
                    float accuracy = w.Length > 3 ? Number(w[3]) : 10;
                    GeoCoordinateWatcher.FeedPosition(new GeoCoordinate(Number(w[1]), Number(w[2]))
                    {
                        HorizontalAccuracy = accuracy,
                        VerticalAccuracy = accuracy,
                    });
                    break;
                case "compass":
                    Compass.FeedHeading(Number(w[1]));
                    break;
                case "wait":
                    return Wait(TimeSpan.FromMilliseconds(Number(w[1])));
                case "screenshot":
                    m_phone.SaveScreen(w[1]);
                    break;
                case "navigate":
                    typeof(NavigationServiceEx).GetMethod("NavigatedTo" + w[1]).Invoke(null, new object[] { Page.NavigationService });
                    break;
                case "tree":
                    var tree = new StringBuilder();
                    Print(tree, m_phone.App.RootFrame, 0);
                    Console.Write(tree.ToString());
                    break;
                default:
                    throw new InvalidOperationException("unknown command " + w[0]);
            }
            return new bool[0];
        }

        #region Touches
        /// <summary>
        /// Fingers press at their starts, move to their ends over the frames given, stay, and leave.
        /// </summary>
        private IEnumerable<bool> Touches(Vector2[] starts, Vector2[] ends, int moveFrames, int stayFrames)
        {
            for (int i = 0; i < starts.Length; i++)
            {
                Phone.Touch(i + 1, TouchLocationState.Pressed, starts[i]);
            }
            yield return true;
            for (int frame = 1; frame <= moveFrames; frame++)
            {
                if (starts.SequenceEqual(ends))
                {
                    break;
                }
                for (int i = 0; i < starts.Length; i++)
                {
                    Phone.Touch(i + 1, TouchLocationState.Moved, Vector2.Lerp(starts[i], ends[i], frame / (float)moveFrames));
                }
                yield return true;
            }
            for (int frame = 0; frame < stayFrames; frame++)
            {
                yield return true;
            }
            for (int i = 0; i < starts.Length; i++)
            {
                Phone.Touch(i + 1, TouchLocationState.Released, ends[i]);
            }
        }

        private IEnumerable<bool> Wait(TimeSpan time)
        {
            TimeSpan end = m_now + time;
            while (m_now < end)
            {
                yield return true;
            }
        }

        private IEnumerable<bool> Fail(string message)
        {
            Console.Error.WriteLine("phone: the script failed: " + message);
            m_phone.Failed = true;
            m_phone.Close();
            yield break;
        }

        private static Vector2 Point(string[] w, int index)
        {
            return new Vector2(Number(w[index]), Number(w[index + 1]));
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
        #endregion

        #region The page
        private PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)m_phone.App.RootFrame.Content; }
        }

        /// <summary>
        /// The page's element of that x:Name, else of that text (also in popups and list items),
        /// the first found.
        /// </summary>
        private UIElement Element(string name)
        {
            UIElement found = Find(m_phone.App.RootFrame, e => e is FrameworkElement && ((FrameworkElement)e).Name == name)
                ?? Find(m_phone.App.RootFrame, e => Texts(e).Contains(name));
            if (found == null)
            {
                throw new InvalidOperationException("no element " + name + " on " + Page.GetType().Name);
            }
            return found;
        }

        /// <summary>
        /// The first element that matches, or the innermost match in it (a list item's text block,
        /// where a finger on the item lands).
        /// </summary>
        private static UIElement Find(DependencyObject element, Func<DependencyObject, bool> match)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                UIElement found = Find(VisualTreeHelper.GetChild(element, i), match);
                if (found != null)
                {
                    return found;
                }
            }
            return match(element) ? (UIElement)element : null;
        }

        /// <summary>
        /// The texts an element shows: its Text, Content, Header or Hint that is not an element.
        /// </summary>
        private static IEnumerable<string> Texts(DependencyObject element)
        {
            foreach (string property in new[] { "Text", "Content", "Header", "Hint" })
            {
                PropertyInfo info = element.GetType().GetProperty(property);
                object value = info != null && info.GetIndexParameters().Length == 0 ? info.GetValue(element, null) : null;
                if (value != null && !(value is UIElement) && value.ToString().Length > 0)
                {
                    yield return value.ToString();
                }
            }
        }

        /// <summary>
        /// The shown app bar's button or menu item of that text.
        /// </summary>
        private ApplicationBarMenuItem AppBarItem(string text)
        {
            IApplicationBar bar = Page.ApplicationBar;
            if (bar == null || !bar.IsVisible)
            {
                throw new InvalidOperationException("no app bar shown on " + Page.GetType().Name);
            }
            ApplicationBarMenuItem item = bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>())
                .FirstOrDefault(i => i.Text == text);
            if (item == null)
            {
                throw new InvalidOperationException("no app bar item " + text);
            }
            return item;
        }

        /// <summary>
        /// One line per element: type, name, texts and state; the page's app bar after it.
        /// </summary>
        private static void Print(StringBuilder tree, DependencyObject element, int depth)
        {
            tree.Append(' ', depth * 2).Append(element.GetType().Name);
            var framework = element as FrameworkElement;
            if (framework != null && !string.IsNullOrEmpty(framework.Name))
            {
                tree.Append(" #").Append(framework.Name);
            }
            foreach (string text in Texts(element))
            {
                tree.Append(" \"").Append(text).Append('"');
            }
            var ui = element as UIElement;
            if (ui != null && ui.Visibility == Visibility.Collapsed)
            {
                tree.Append(" (collapsed)");
            }
            var selector = element as System.Windows.Controls.Primitives.Selector;
            if (selector != null && selector.SelectedIndex >= 0)
            {
                tree.Append(" (selected ").Append(selector.SelectedIndex).Append(')');
            }
            var popup = element as System.Windows.Controls.Primitives.Popup;
            if (popup != null)
            {
                tree.Append(popup.IsOpen ? " (open)" : " (closed)");
            }
            tree.AppendLine();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Print(tree, VisualTreeHelper.GetChild(element, i), depth + 1);
            }
            var page = element as PhoneApplicationPage;
            if (page != null && page.ApplicationBar != null)
            {
                IApplicationBar bar = page.ApplicationBar;
                tree.Append(' ', depth * 2 + 2).Append("ApplicationBar").Append(bar.IsVisible ? "" : " (hidden)");
                foreach (IApplicationBarMenuItem item in bar.Buttons.Cast<IApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<IApplicationBarMenuItem>()))
                {
                    tree.Append(" [").Append(item.Text).Append(']');
                }
                tree.AppendLine();
            }
        }
        #endregion
    }
}
