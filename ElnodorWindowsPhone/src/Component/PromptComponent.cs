/*
 * Draws prompters gathered from other components and routes taps to them. Register asks each
 * IPromptable for its prompter and gives it the map's screen. The nested drawer loads, polls and
 * draws the prompters in registration order. The nested gesture controller offers each tap to them
 * in that order, and passes it to the base handling only when none takes it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 提示组件：绘制登记的提示器，并把点击交给它们；没有提示器接受的点击继续传下去。
    /// </summary>
    public class PromptComponent : IDrawable, IGesturable
    {
        /// <summary>
        /// Registration order is both the draw order and the tap priority; a prompter added twice
        /// is drawn and asked twice.
        /// </summary>
        private readonly List<AbstractPrompter> m_prompters = new List<AbstractPrompter>();
        private readonly Map m_map;
        private readonly _AbstractDrawer m_drawer;
        private readonly _AbstractGesture m_gesture;

        public PromptComponent(Map map)
        {
            m_map = map;
            // Made once here, so GetDrawer and GetGesturController hand back the same objects on
            // every call.
            m_drawer = new _AbstractDrawer(this);
            m_gesture = new _AbstractGesture(this);
        }

        /// <summary>
        /// Takes a prompter of the component.
        /// </summary>
        public void Register(IPromptable promptable)
        {
            AbstractPrompter prompter = promptable.GetAbstractPrompter();
            // Prompters place their marks by the map's screen, so it is set before they are ever
            // drawn or hit.
            prompter.Screen = m_map.Screen;
            m_prompters.Add(prompter);
        }

        #region IDrawable

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        private class _AbstractDrawer : AbstractDrawer
        {
            private readonly PromptComponent m_host;

            public _AbstractDrawer(PromptComponent host)
            {
                m_host = host;
            }

            public override void OnLoadContent(EventArgs e)
            {
                // Only prompters registered by the time content loads get LoadContent, so Register
                // belongs before that.
                foreach (AbstractPrompter prompter in m_host.m_prompters)
                {
                    prompter.LoadContent();
                }
            }

            protected override bool NeedRedraw()
            {
                // One prompter that needs a redraw redraws all of them; with none registered this
                // is false.
                return m_host.m_prompters.Exists(p => p.NeedRedraw());
            }

            public override void OnDraw(GameTimerEventArgs e)
            {
                foreach (AbstractPrompter prompter in m_host.m_prompters)
                {
                    prompter.Draw(e);
                }
            }
        }

        #endregion

        #region IGesturable

        public AbstractGesture GetGesturController()
        {
            return m_gesture;
        }

        private class _AbstractGesture : GestureBase
        {
            private readonly PromptComponent m_host;

            public _AbstractGesture(PromptComponent host)
            {
                m_host = host;
            }

            protected override void OnTap(object sender, TapEventArgs e)
            {
                foreach (AbstractPrompter prompter in m_host.m_prompters)
                {
                    // The first prompter that reports a hit takes the tap, and later ones are not
                    // asked.
                    if (prompter.Hit(e.Position))
                    {
                        return;
                    }
                }
                base.OnTap(sender, e);
            }
        }

        #endregion
    }
}
