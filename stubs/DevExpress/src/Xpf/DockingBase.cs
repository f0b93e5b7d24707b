// Stand-in for DevExpress.Xpf.Docking.Base: the dock hint and guide names and the event that lets
// a handler hide or disable them while an item is dragged.
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.Docking.Base
{
    public enum DockGuide
    {
        Left,
        Top,
        Right,
        Bottom
    }

    public enum DockHint
    {
        AutoHideLeft,
        AutoHideTop,
        AutoHideRight,
        AutoHideBottom,
        Center,
        CenterLeft,
        CenterTop,
        CenterRight,
        CenterBottom
    }

    public delegate void ShowingDockHintsEventHandler(object sender, ShowingDockHintsEventArgs e);

    public class ShowingDockHintsEventArgs : EventArgs
    {
        public ISet<object> Hidden { get; } = new HashSet<object>();

        public ISet<object> Disabled { get; } = new HashSet<object>();

        public void Hide(DockGuide guide) => Hidden.Add(guide);

        public void Hide(DockHint hint) => Hidden.Add(hint);

        public void Disable(DockHint hint) => Disabled.Add(hint);
    }
}
