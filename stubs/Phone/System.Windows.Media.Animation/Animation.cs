// Stand-in for Silverlight's storyboards and double animations, for this project's phone host: a
// storyboard takes no time: it completes on the host loop's next turn after Begin, each animation
// leaving its target property at its final value, and Completed is raised.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Each child's end value is written through SetFinalValue, which takes the property from the
    /// PropertyPath or else looks it up by name on the target's type, and skips the write when no
    /// value, target or property is found.
    /// </summary>
    public enum ClockState
    {
        Active = 0,
        Filling = 1,
        Stopped = 2,
    }

    public enum EasingMode
    {
        EaseOut = 0,
        EaseIn = 1,
        EaseInOut = 2,
    }

    public interface IEasingFunction
    {
        double Ease(double normalizedTime);
    }

    public abstract class EasingFunctionBase : DependencyObject, IEasingFunction
    {
        public EasingMode EasingMode { get; set; }

        /// <summary>
        /// The time is returned unchanged for every EasingMode, so no curve is applied, whereas
        /// Silverlight's easing functions reshape it according to the mode.
        /// </summary>
        public double Ease(double normalizedTime)
        {
            return normalizedTime;
        }
    }

    public sealed class QuadraticEase : EasingFunctionBase
    {
    }

    public abstract class Timeline : DependencyObject
    {
        private DependencyObject m_target;

        private PropertyPath m_targetProperty;

        protected Timeline()
        {
            this.SpeedRatio = 1.0;
        }

        public double SpeedRatio { get; set; }

        public Duration Duration { get; set; }

        public event EventHandler Completed;

        internal DependencyObject Target
        {
            get { return m_target; }
            set { m_target = value; }
        }

        internal PropertyPath TargetProperty
        {
            get { return m_targetProperty; }
            set { m_targetProperty = value; }
        }

        /// <summary>
        /// Runs the timeline to its end at once.
        /// </summary>
        internal virtual void Complete()
        {
            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets the target property to the animation's final value.
        /// </summary>
        internal void SetFinalValue(double? value)
        {
            if (!value.HasValue || m_target == null || m_targetProperty == null)
            {
                return;
            }
            DependencyProperty property = m_targetProperty.Property ?? DependencyProperty.Lookup(m_target.GetType(), m_targetProperty.Path);
            if (property != null)
            {
                m_target.SetValue(property, value.Value);
            }
        }
    }

    public sealed class TimelineCollection : Collection<Timeline>
    {
    }

    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        private readonly TimelineCollection m_children = new TimelineCollection();

        private ClockState m_state = ClockState.Stopped;

        public TimelineCollection Children
        {
            get { return m_children; }
        }

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.TargetProperty = path;
        }

        /// <summary>
        /// Completes on the host loop's next turn: every child at its end, then Completed.
        /// </summary>
        public void Begin()
        {
            m_state = ClockState.Active;
            this.Dispatcher.BeginInvoke(() =>
            {
                if (m_state == ClockState.Active)
                {
                    m_state = ClockState.Filling;
                    Complete();
                }
            });
        }

        internal override void Complete()
        {
            foreach (Timeline child in m_children)
            {
                child.Complete();
            }
            base.Complete();
        }

        /// <summary>
        /// Only the reported state changes here and values already written stay, whereas
        /// Silverlight returns animated properties to their base values when a storyboard stops.
        /// </summary>
        public void Stop()
        {
            m_state = ClockState.Stopped;
        }

        public ClockState GetCurrentState()
        {
            return m_state;
        }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }

        public double? To { get; set; }

        public IEasingFunction EasingFunction { get; set; }

        internal override void Complete()
        {
            // With only From set, this stub leaves the target at From, whereas Silverlight ends a
            // From-only animation at the property's base value.
            SetFinalValue(this.To ?? this.From);
            base.Complete();
        }
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }

        public static implicit operator KeyTime(TimeSpan timeSpan)
        {
            return FromTimeSpan(timeSpan);
        }
    }

    public abstract class DoubleKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }

        public double Value { get; set; }
    }

    public sealed class EasingDoubleKeyFrame : DoubleKeyFrame
    {
        public IEasingFunction EasingFunction { get; set; }
    }

    public sealed class DoubleKeyFrameCollection : Collection<DoubleKeyFrame>
    {
    }

    [ContentProperty("KeyFrames")]
    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        private readonly DoubleKeyFrameCollection m_keyFrames = new DoubleKeyFrameCollection();

        public DoubleKeyFrameCollection KeyFrames
        {
            get { return m_keyFrames; }
        }

        internal override void Complete()
        {
            DoubleKeyFrame last = null;
            foreach (DoubleKeyFrame frame in m_keyFrames)
            {
                if (last == null || frame.KeyTime.TimeSpan >= last.KeyTime.TimeSpan)
                {
                    last = frame;
                }
            }
            SetFinalValue(last != null ? last.Value : (double?)null);
            base.Complete();
        }
    }
}
