/*
 * Helpers that raise an event only when at least one handler is attached, so callers can pass a
 * possibly null delegate without checking it. The EventHandler<EventArgs> overload forwards to the
 * generic one with EventArgs.Empty.
 */
using System;
namespace Rendarix.View.Common {
	internal static class SilverlightSafeRaise {
		public static void Raise(EventHandler eventToRaise, object sender) {
			if (eventToRaise != null) {
				eventToRaise(sender, EventArgs.Empty);
			}
		}

		public static void Raise(EventHandler<EventArgs> eventToRaise, object sender) {
			Raise(eventToRaise, sender, EventArgs.Empty);
		}

		public static void Raise<T>(EventHandler<T> eventToRaise, object sender, T args) where T : EventArgs {
			if (eventToRaise != null) {
				eventToRaise(sender, args);
			}
		}

		/// <summary>
		/// Builds the arguments only when a handler exists.
		/// </summary>
		public static void Raise<T>(EventHandler<T> eventToRaise, object sender, GetEventArgs<T> getEventArgs) where T : EventArgs {
			if (eventToRaise != null) {
				eventToRaise(sender, getEventArgs());
			}
		}

		public delegate T GetEventArgs<T>() where T : EventArgs;
	}
}
