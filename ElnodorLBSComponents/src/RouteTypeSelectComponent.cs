/*
 * Groups three route-choice buttons into one component that both draws and takes touch input. The
 * constructor creates the three items, then collects each item's drawer and gesture controller
 * into lists. The nested drawer passes load, update and draw calls on to those drawers. The nested
 * gesture handler passes a touch to every item controller when the point lies inside any button
 * rectangle, and to its own base behaviour otherwise. OnPhoneOrientated rebuilds the rectangles at
 * construction and on each map Orientated event. The public Enabled flag gates both drawing and
 * hit testing.
 */
namespace Elnodor.LBS.Components
{
    using Microsoft.Phone.Controls;
    using Microsoft.Xna.Framework;
    using Elnodor.WindowsPhone;
    using Elnodor.WindowsPhone.Component;
    using Elnodor.WindowsPhone.Text;
    using System;
    using System.Collections.Generic;
    using System.Windows;

    public class RouteTypeSelectComponent : Elnodor.WindowsPhone.Component.IDrawable, IGesturable
    {
        /// <summary>
        /// Composite drawer handed out by GetDrawer; it iterates m_lstDrawer.
        /// </summary>
        private RouteTypeSelectComponent._AbstractDrawer m_drawer;
        /// <summary>
        /// Item drawers in the order FirstItem, SecondItem, ThirdItem, filled once in the
        /// constructor.
        /// </summary>
        private List<AbstractDrawer> m_lstDrawer = new List<AbstractDrawer>();
        /// <summary>
        /// Item gesture controllers. The constructor casts each one to
        /// SimpleDGComponent._AbstractGesture, so an item whose controller is another type throws
        /// InvalidCastException there.
        /// </summary>
        private List<SimpleDGComponent._AbstractGesture> m_lstGesture = new List<SimpleDGComponent._AbstractGesture>();
        /// <summary>
        /// Hit rectangles for the three buttons, rebuilt by OnPhoneOrientated and read by
        /// CheckRectangle.
        /// </summary>
        private List<Microsoft.Xna.Framework.Rectangle> m_lstRectangle = new List<Microsoft.Xna.Framework.Rectangle>(3);
        private Map m_map;
        private RouteTypeSelectComponent._AbstractGesture m_gesture;
        /// <summary>
        /// Starts false, so nothing is drawn and no touch is claimed until a caller sets it.
        /// </summary>
        public bool Enabled;
        public RGSwitchItem FirstItem;
        public RGSwitchItem SecondItem;
        public RGSwitchItem ThirdItem;

        public RouteTypeSelectComponent(TextBlockTextGenerator textGenerator, Map map)
        {
            this.m_map = map;
            Color color = Color.FromNonPremultiplied(5, 0x91, 50, 0xff);
            Color color2 = Color.FromNonPremultiplied(8, 0x2d, 0xb8, 0xff);
            Color color3 = Color.FromNonPremultiplied(250, 0x58, 0x60, 0xff);
            // Each label string here is the same one SetColor compares against, so the two must
            // change together.
            this.FirstItem = new RGSwitchItem("推荐路线", color3, textGenerator);
            this.SecondItem = new RGSwitchItem("少走高速", color2, textGenerator);
            this.ThirdItem = new RGSwitchItem("距离优先", color, textGenerator);
            this.m_drawer = new RouteTypeSelectComponent._AbstractDrawer(this);
            this.m_gesture = new RouteTypeSelectComponent._AbstractGesture(this);
            this.m_lstDrawer.Add(this.FirstItem.GetDrawer());
            this.m_lstDrawer.Add(this.SecondItem.GetDrawer());
            this.m_lstDrawer.Add(this.ThirdItem.GetDrawer());
            this.m_lstGesture.Add((SimpleDGComponent._AbstractGesture)this.FirstItem.GetGesturController());
            this.m_lstGesture.Add((SimpleDGComponent._AbstractGesture)this.SecondItem.GetGesturController());
            this.m_lstGesture.Add((SimpleDGComponent._AbstractGesture)this.ThirdItem.GetGesturController());
            // Keeps the button layout in step with orientation changes. The direct call below
            // builds the first layout, so the rectangles exist before any gesture arrives.
            this.m_map.Orientated += (o, e) =>
            {
                this.OnPhoneOrientated();
            };
            this.OnPhoneOrientated();
        }

        /// <summary>
        /// Lays the buttons out as a right-aligned column 150 wide, with buttons 76 high and
        /// 8-pixel gaps. Portrait adds a 60-pixel top margin. Horizontal drops that margin and
        /// shifts x by -1 for LandscapeLeft or 71 for LandscapeRight. In portrait with
        /// MapScreenWidth 480, x = 330 and the rows start at y = 168, 252 and 336. Any other
        /// horizontal orientation keeps the shift at 0.
        /// </summary>
        public void OnPhoneOrientated()
        {
            int num = 150;
            int num2 = 8;
            int num3 = 0x4c;
            int num4 = 0;
            int num5 = 60;
            if (this.m_map.IsPhoneHorizontal)
            {
                switch (GlobalPhoneResource.PageOrientation)
                {
                    case PageOrientation.LandscapeLeft:
                        num4 = -1;
                        break;

                    case PageOrientation.LandscapeRight:
                        num4 = 0x47;
                        break;
                }
                num5 = 0;
            }
            // Clearing first stops repeated orientation events from piling up stale rectangles.
            this.m_lstRectangle.Clear();
            int x = (((int)this.m_map.Screen.MapScreenWidth) - num) + num4;
            int y = 100 + num5 + num2;
            Microsoft.Xna.Framework.Rectangle item = new Microsoft.Xna.Framework.Rectangle(x, y, num, num3);
            this.FirstItem.ButtonRegion = item;
            this.m_lstRectangle.Add(item);
            // The second row goes to ThirdItem and the third row to SecondItem, so top to bottom
            // the column reads First, Third, Second.
            item = new Microsoft.Xna.Framework.Rectangle(x, ((y + num3) + num2), num, num3);
            this.ThirdItem.ButtonRegion = item;
            this.m_lstRectangle.Add(item);
            item = new Microsoft.Xna.Framework.Rectangle(x, ((y + num3) + num3) + (num2 + num2), num, num3);
            this.SecondItem.ButtonRegion = item;
            this.m_lstRectangle.Add(item);
        }

        /// <summary>
        /// Unselects every item other than the given one, then selects it. If the argument is none
        /// of the three, all three are unselected and the argument is still selected. A null
        /// argument throws NullReferenceException at the last call.
        /// </summary>
        public void Active(RGSwitchItem item)
        {
            if (this.FirstItem != item)
            {
                this.FirstItem.Unselect();
            }
            if (this.SecondItem != item)
            {
                this.SecondItem.Unselect();
            }
            if (this.ThirdItem != item)
            {
                this.ThirdItem.Unselect();
            }
            item.SetSelected();
        }

        /// <summary>
        /// Returns false while disabled, so gestures fall through to the base handlers. Otherwise
        /// it returns true as soon as any button rectangle contains the point.
        /// </summary>
        private bool CheckRectangle(Microsoft.Xna.Framework.Point point)
        {
            if (!this.Enabled)
            {
                return false;
            }
            bool flag = false;
            foreach (Microsoft.Xna.Framework.Rectangle rectangle in this.m_lstRectangle)
            {
                if (rectangle.Contains(point))
                {
                    return true;
                }
            }
            return flag;
        }

        public AbstractDrawer GetDrawer()
        {
            return this.m_drawer;
        }

        public AbstractGesture GetGesturController()
        {
            return this.m_gesture;
        }

        public void ClearColor()
        {
            this.ThirdItem.ColorEnabled = false;
            this.SecondItem.ColorEnabled = false;
            this.FirstItem.ColorEnabled = false;
        }

        /// <summary>
        /// Turns on colour for the one item whose label matches the name. Null or unknown names
        /// change nothing. The other items keep their flags, so ClearColor is what resets them.
        /// </summary>
        public void SetColor(string name)
        {
            string t = name;
            if (t != null)
            {
                if (t == "距离优先")
                {
                    this.ThirdItem.ColorEnabled = true;
                }
                else if (t == "少走高速")
                {
                    this.SecondItem.ColorEnabled = true;
                }
                else if (t == "推荐路线")
                {
                    this.FirstItem.ColorEnabled = true;
                }
            }
        }

        /// <summary>
        /// Draws the items only while the host is enabled. Content loading and updates reach the
        /// item drawers even when the host is disabled.
        /// </summary>
        private class _AbstractDrawer : AbstractDrawer
        {
            private RouteTypeSelectComponent m_host;

            public _AbstractDrawer(RouteTypeSelectComponent host)
            {
                this.m_host = host;
            }

            protected override bool NeedRedraw()
            {
                // Always asks for a redraw, so the items are drawn every frame while enabled.
                return true;
            }

            public override void OnDraw(Microsoft.Xna.Framework.GameTimerEventArgs e)
            {
                if (this.m_host.Enabled)
                {
                    foreach (AbstractDrawer drawer in this.m_host.m_lstDrawer)
                    {
                        drawer.OnDraw(e);
                    }
                }
            }

            public override void OnLoadContent(EventArgs e)
            {
                foreach (AbstractDrawer drawer in this.m_host.m_lstDrawer)
                {
                    drawer.OnLoadContent(e);
                }
            }

            public override void OnUpdate(Microsoft.Xna.Framework.GameTimerEventArgs e)
            {
                foreach (AbstractDrawer drawer in this.m_host.m_lstDrawer)
                {
                    drawer.OnUpdate(e);
                }
            }
        }

        /// <summary>
        /// Broadcasts each touch inside the button column to every item controller and lets the
        /// base handle touches elsewhere.
        /// </summary>
        private class _AbstractGesture : GestureBase
        {
            private RouteTypeSelectComponent m_host;

            public _AbstractGesture(RouteTypeSelectComponent host)
            {
                this.m_host = host;
            }

            protected override void OnDoubleTap(object sender, DoubleTapEventArgs e)
            {
                // The touch position is truncated to whole pixels before hit testing.
                Microsoft.Xna.Framework.Point point = new Microsoft.Xna.Framework.Point((int)e.Position.X, (int)e.Position.Y);
                if (this.m_host.CheckRectangle(point))
                {
                    foreach (SimpleDGComponent._AbstractGesture gesture in this.m_host.m_lstGesture)
                    {
                        gesture.DoubleTapButton(sender, e);
                    }
                }
                else
                {
                    base.OnDoubleTap(sender, e);
                }
            }

            protected override void OnHold(object sender, HoldEventArgs e)
            {
                Microsoft.Xna.Framework.Point point = new Microsoft.Xna.Framework.Point((int)e.Position.X, (int)e.Position.Y);
                if (this.m_host.CheckRectangle(point))
                {
                    foreach (SimpleDGComponent._AbstractGesture gesture in this.m_host.m_lstGesture)
                    {
                        gesture.HoldButton(sender, e);
                    }
                }
                else
                {
                    base.OnHold(sender, e);
                }
            }

            protected override void OnPressed(object sender, PressedEventArgs e)
            {
                Microsoft.Xna.Framework.Point point = new Microsoft.Xna.Framework.Point((int)e.Position.X, (int)e.Position.Y);
                if (this.m_host.CheckRectangle(point))
                {
                    foreach (SimpleDGComponent._AbstractGesture gesture in this.m_host.m_lstGesture)
                    {
                        gesture.PressButton(sender, e);
                    }
                }
                else
                {
                    base.OnPressed(sender, e);
                }
            }

            protected override void OnReleased(object sender, ReleasedEventArgs e)
            {
                // A release goes to every item controller and then to the base with no hit test.
                // Lifting a finger anywhere therefore reaches the items, even when the press began
                // on a button.
                foreach (SimpleDGComponent._AbstractGesture gesture in this.m_host.m_lstGesture)
                {
                    gesture.ReleaseButton(sender, e);
                }
                base.OnReleased(sender, e);
            }

            protected override void OnTap(object sender, TapEventArgs e)
            {
                Microsoft.Xna.Framework.Point point = new Microsoft.Xna.Framework.Point((int)e.Position.X, (int)e.Position.Y);
                if (this.m_host.CheckRectangle(point))
                {
                    foreach (SimpleDGComponent._AbstractGesture gesture in this.m_host.m_lstGesture)
                    {
                        gesture.TapButton(sender, e);
                    }
                }
                else
                {
                    base.OnTap(sender, e);
                }
            }
        }
    }
}
