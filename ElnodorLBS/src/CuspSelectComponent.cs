/*
 * Lets the user pick a route start or destination by tapping the map. The nested bubblator turns a
 * tap into geographic coordinates and shows a confirmation bubble, and hitting that bubble hands a
 * JuniorCuspLocation to the RouteCuspComponent. StartOrDest chooses which end is set and rebuilds
 * a one-line banner that names the mode. Taps count only while both Enabled and HitEnabled are
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;

using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Text;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Component.Bubbles.Advance;

namespace Elnodor.LBS {
    public class CuspSelectComponent : IBubblable, IBannerSource {
        #region Members
        private _AbstractBubblator m_bubblator;

        /// <summary>
        /// Never assigned, so it keeps its default of zero; Banner.Key returns it and Enabled
        /// passes it to ClearBanner, so both refer to the same banner entry.
        /// </summary>
        private readonly Int32 m_key;
        private Screen m_screen;
        private RouteCuspComponent m_routeCuspComponent;

        private BannerComponent m_bannerComponent;

        #endregion

        #region IBubblable

        public AbstractBubbleSelector GetBubblator() {
            return m_bubblator;
        }

        #endregion

        /// <summary>
        /// The order of assignments matters: m_screen and TextGenerator must be set before the
        /// bubblator is built because its constructors read them, and m_bannerComponent must be set
        /// before new Banner reads it.
        /// </summary>
        public CuspSelectComponent(RouteCuspComponent routeCuspComponent, RegularCameristBase camerist, TextBlockTextGenerator textGenerator, BannerComponent bannerComponent) {
            m_routeCuspComponent = routeCuspComponent;
            m_screen = camerist.Map.Screen;

            TextGenerator = textGenerator;

            m_bubblator = new _AbstractBubblator(this);
            // Uses the truncated coordinates stored by the last HitSelect, updates the chosen end
            // of the route, raises StartOrDestSet, and only then removes the bubble.
            m_bubblator.BubbleHitted += delegate(Object o, EventArgs e) {
                JuniorCuspLocation location = new JuniorCuspLocation(m_bubblator.LongValue, m_bubblator.LatValue, "图上选择");
                if (StartOrDest)
                    m_routeCuspComponent.SetSource(location);
                else
                    m_routeCuspComponent.SetDestination(location);

                RaiseStartOrDestSet();

                m_bubblator.BreakBubble();
            };

            m_bannerComponent = bannerComponent;
            m_banner = new Banner(this);
        }

        #region StartOrDest

        private bool m_bStartOrDest = false;

        /// <summary>
        /// Every assignment, even of the same value and even while disabled, rebuilds the banner
        /// and pushes it to the banner component.
        /// </summary>
        public Boolean StartOrDest {
            get { return m_bStartOrDest; }
            set {
                m_bStartOrDest = value;

                StringBuilder message = new StringBuilder();
                if (StartOrDest)
                    message.Append("设置起始点");
                else
                    message.Append("设置目的地");

                // One line holding one item holding one white text element;
                // SetBannerLineCollection replaces any earlier lines.
                BannerLine first_line = new BannerLine(1, m_bannerComponent);
                BannerItem first_item = new BannerItem(5, first_line);
                first_item.BannerEleCollection.Add(new TextBannerEle(first_item, TextGenerator, message.ToString(), 24, Color.White));
                first_line.BannerItemCollection.Add(first_item);

                m_banner.SetBannerLineCollection(new List<BannerLine> { first_line });

                m_bannerComponent.SetBanner(m_banner);
            }
        }

        #endregion //StartOrDest

        #region Enabled

        private bool m_enabled = false;

        public Boolean Enabled {
            get { return m_enabled; }
            // Enabling only arms the bubblator and shows no banner, so set StartOrDest afterwards
            // to display the mode text; disabling clears this component's banner by key.
            set {
                m_enabled = value;
                m_bubblator.Enabled = value;

                if (!value)
                    m_bannerComponent.ClearBanner(m_key);
            }
        }

        #endregion //Enabled

        #region HitEnabled

        /// <summary>
        /// Write-only to callers and false by default, so HitSelect ignores taps until it is set to
        /// true.
        /// </summary>
        public Boolean HitEnabled { private get; set; }

        #endregion //HitEnabled

        #region TextGenerator

        private TextBlockTextGenerator TextGenerator { get; set; }

        #endregion //TextGenerator

        #region ABubblator

        private class _AbstractBubblator : ShadowBubblatorBase {
            private const String SOURCE_CONFIRM_PROMPT = "点击设为起始点";
            private const String DEST_CONFIRM_PROMPT = "点击设为目的地";

            private CuspSelectComponent m_host;

            public _AbstractBubblator(CuspSelectComponent host)
                : base(host.TextGenerator) {
                m_host = host;
                Screen = host.m_screen;
            }

            public Int32 LongValue { get; private set; }
            public Int32 LatValue { get; private set; }

            /// <summary>
            /// Returns false with no side effects when disabled. Otherwise it converts the tap,
            /// picks the prompt for the current mode, stores the coordinates and prepares a bubble
            /// there.
            /// </summary>
            public override Boolean HitSelect(Vector2 position) {
                if (!Enabled || !m_host.HitEnabled)
                    return false;

                Double longValue, latValue;
                Screen.ConvertScreen2DToGeoCoordinate(position.X, position.Y,
                    out longValue, out latValue);

                String message;
                if (m_host.StartOrDest)
                    message = SOURCE_CONFIRM_PROMPT;
                else
                    message = DEST_CONFIRM_PROMPT;

                // The casts truncate toward zero, e.g. 1234.9 becomes 1234 and -5.7 becomes -5.
                // The bubble still gets the full double values, so the stored location can differ
                // slightly from where the bubble is drawn.
                LongValue = (Int32)longValue;
                LatValue = (Int32)latValue;

                ShadowBubble bubble = new ShadowBubble(longValue, latValue, message, ButtonBubble, Screen);
                bubble.BubbleOffsetEnabled = false;

                Prepare(bubble);

                return true;
            }
        }

        #endregion //ABubblator

        #region IBannerSource

        #region Banner

        private class Banner : SeniorBannerBase {
            CuspSelectComponent m_host;
            public Banner(CuspSelectComponent host)
                : base(host.m_bannerComponent) {
                m_host = host;
            }
            public override void Hit(Microsoft.Xna.Framework.Vector2 hitPos) {

            }

            public override Int32 Key {
                get { return m_host.m_key; }
            }
        }

        private Banner m_banner;

        #endregion //Banner

        public IBanner GetBanner() {
            return m_banner;
        }
        #endregion //IBannerSource

        #region StartOrDestSet

        private EventHandler m_StartOrDestSet;

        public event EventHandler StartOrDestSet {
            add { m_StartOrDestSet += value; }
            remove { m_StartOrDestSet -= value; }
        }

        private void RaiseStartOrDestSet() {
            // Skips raising when no handler is attached.
            if (m_StartOrDestSet != null)
                m_StartOrDestSet(this, EventArgs.Empty);
        }

        #endregion //StartOrDestSet
    }
}
