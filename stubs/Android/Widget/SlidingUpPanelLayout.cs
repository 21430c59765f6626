// Stand-in for the SlidingUpPanel library's layout: a panel whose state the app or the host's drag sets, told to listeners as the real one does (through Dragging).
using System;
using Android.Content;
using Android.Views;

namespace Com.Sothree.Slidinguppanel
{
    public class SlidingUpPanelLayout : ViewGroup
    {
        PanelState state = PanelState.Collapsed;

        public SlidingUpPanelLayout(Context context) : base(context) { }

        public float AnchorPoint { get; set; } = 1f;

        public event EventHandler<PanelStateChangedEventArgs> PanelStateChanged;

        public PanelState GetPanelState() => state;

        /// <summary>The panel slides to the new state: listeners hear the move start (Dragging) and end.</summary>
        public void SetPanelState(PanelState newState)
        {
            if (newState == state || newState == PanelState.Dragging) return;
            Change(PanelState.Dragging);
            Change(newState);
        }

        void Change(PanelState to)
        {
            var from = state;
            state = to;
            PanelStateChanged?.Invoke(this, new PanelStateChangedEventArgs(this, from, to));
        }

        public sealed class PanelState : Java.Lang.Object
        {
            readonly string name;

            PanelState(string name) { this.name = name; }

            public static readonly PanelState Expanded = new PanelState("EXPANDED"), Collapsed = new PanelState("COLLAPSED"),
                Anchored = new PanelState("ANCHORED"), Hidden = new PanelState("HIDDEN"), Dragging = new PanelState("DRAGGING");

            public override string ToString() => name;
        }

        public class PanelStateChangedEventArgs : EventArgs
        {
            public PanelStateChangedEventArgs(View p0, PanelState p1, PanelState p2) { P0 = p0; P1 = p1; P2 = p2; }

            public View P0 { get; }
            public PanelState P1 { get; }
            public PanelState P2 { get; }
        }
    }
}
