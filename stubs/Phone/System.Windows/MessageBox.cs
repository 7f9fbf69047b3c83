// Stand-in for Silverlight's MessageBox, for this project's phone host: the message is reported to
// the host (PhoneReport), and the answer is the next one the host queued in MessageBox.Answers
// (OK when none is queued).
using System;
using System.Collections.Generic;

namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }

    public static class MessageBox
    {
        /// <summary>
        /// Host: the answers to give to the next message boxes, in order.
        /// </summary>
        public static readonly Queue<MessageBoxResult> Answers = new Queue<MessageBoxResult>();

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            MessageBoxResult result;
            lock (Answers)
            {
                result = Answers.Count > 0 ? Answers.Dequeue() : MessageBoxResult.OK;
            }
            PhoneReport.Write("MessageBox [" + caption + "] " + messageBoxText + " (" + button + ") -> " + result);
            return result;
        }
    }

    /// <summary>
    /// Stand-in only: what the app asked of the phone's shell (message boxes, launchers), for the
    /// host to print and tests to read.
    /// </summary>
    public static class PhoneReport
    {
        public static event Action<string> Reported;

        internal static void Write(string text)
        {
            Action<string> reported = Reported;
            if (reported != null)
            {
                reported(text);
            }
        }
    }
}
