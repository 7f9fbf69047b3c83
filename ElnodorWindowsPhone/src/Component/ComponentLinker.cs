namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Builds a page's two chains from the roots XNAPageFramework.DrawComponent and
    /// XNAPageFramework.GestureComponent.
    /// </summary>
    public static class ComponentLinker
    {
        /// <summary>
        /// Links child below parent in each chain that parent already belongs to and child does
        /// not: its drawer is drawn after parent's, its gesture controller is offered what parent's
        /// passes on. A component is linked once per chain, so the order of the calls sets both
        /// chains (a page links its drawing first, then its gestures).
        /// </summary>
        public static void Connect(object parent, object child)
        {
            IDrawable drawableParent = parent as IDrawable;
            IDrawable drawableChild = child as IDrawable;
            if (drawableParent != null && drawableChild != null)
            {
                AbstractDrawer parentDrawer = drawableParent.GetDrawer();
                AbstractDrawer childDrawer = drawableChild.GetDrawer();
                if (parentDrawer.Linked && !childDrawer.Linked)
                {
                    parentDrawer.Add(childDrawer);
                }
            }

            IGesturable gesturableParent = parent as IGesturable;
            IGesturable gesturableChild = child as IGesturable;
            if (gesturableParent != null && gesturableChild != null)
            {
                AbstractGesture parentGesture = gesturableParent.GetGesturController();
                AbstractGesture childGesture = gesturableChild.GetGesturController();
                if (parentGesture.Linked && !childGesture.Linked)
                {
                    parentGesture.Add(childGesture);
                }
            }
        }
    }
}
