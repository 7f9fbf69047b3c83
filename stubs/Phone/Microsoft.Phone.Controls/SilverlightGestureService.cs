// Stand-in for the phone toolkit's gesture service and listener (GestureService, GestureListener),
// under the names this project's code uses (SilverlightGestureService, SilverlightGestureListener),
// for this project's phone host: one listener per element, kept on the element, with the drag and
// flick events the code subscribes to. The host feeds page elements no drags or flicks, so Start
// and Stop (the listening to the touch panel) have nothing to do and nothing raises the events.
using System;
using System.Windows;

namespace Microsoft.Phone.Controls
{
    public static class SilverlightGestureService
    {
        private static readonly DependencyProperty GestureListenerProperty = DependencyProperty.RegisterAttached("GestureListener", typeof(SilverlightGestureListener), typeof(SilverlightGestureService), new PropertyMetadata(null));

        /// <summary>
        /// The element's listener, made on the first call and the same one after.
        /// </summary>
        public static SilverlightGestureListener GetGestureListener(DependencyObject element)
        {
            var listener = (SilverlightGestureListener)element.GetValue(GestureListenerProperty);
            if (listener == null)
            {
                listener = new SilverlightGestureListener();
                element.SetValue(GestureListenerProperty, listener);
            }
            return listener;
        }
    }

    public class SilverlightGestureListener
    {
        public static void Start()
        {
        }

        public static void Stop()
        {
        }

        public event EventHandler<FlickGestureEventArgs> Flick;

        public event EventHandler<DragStartedGestureEventArgs> DragStarted;

        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;

        public event EventHandler<DragCompletedGestureEventArgs> DragCompleted;
    }
}
