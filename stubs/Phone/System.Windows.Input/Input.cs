// Stand-in for Silverlight's System.Windows.Input (gesture, key, mouse and manipulation event
// arguments, keys, input scopes), for this project's phone host: the arguments the host's input
// raises through UIElement.Perform*.
using System;
using System.Collections.Generic;

namespace System.Windows.Input
{
    /// <summary>
    /// Only these keys are defined, at the same numbers Silverlight gives them; Silverlight's Key
    /// enumeration has many more members.
    /// </summary>
    public enum Key
    {
        None = 0,
        Back = 1,
        Tab = 2,
        Enter = 3,
        Space = 9,
        Unknown = 255,
    }

    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key)
        {
            this.Key = key;
        }

        public Key Key { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseButtonEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class TextCompositionEventArgs : RoutedEventArgs
    {
        public string Text { get; set; }

        public bool Handled { get; set; }
    }

    public delegate void TextCompositionEventHandler(object sender, TextCompositionEventArgs e);

    public class ManipulationStartedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    /// <summary>
    /// The element that has the keyboard focus; Control.Focus moves it.
    /// </summary>
    public static class FocusManager
    {
        /// <summary>
        /// Silverlight's FocusManager lets callers read the focused element through
        /// GetFocusedElement; this stub has no public way to read it.
        /// </summary>
        private static object s_focused;

        internal static void SetFocusedElement(UIElement element)
        {
            var previous = s_focused as UIElement;
            if (previous == element)
            {
                return;
            }
            s_focused = element;
            if (previous != null)
            {
                previous.RaiseLostFocus();
            }
            element.RaiseGotFocus();
        }
    }

    public enum InputScopeNameValue
    {
        Default,
        Url,
        EmailSmtpAddress,
        Number,
        TelephoneNumber,
        Text,
        Search,
    }

    public class InputScopeName
    {
        public InputScopeNameValue NameValue { get; set; }
    }

    public class InputScope
    {
        public InputScope()
        {
            this.Names = new List<InputScopeName>();
        }

        public IList<InputScopeName> Names { get; private set; }
    }
}
