/*
 * Segmented control that turns a click on segment 0 into its Selected event, then deselects both
 * segments. Returning false without calling the base class means no target-action message is sent.
 */
using System;
using AppKit;
using Foundation;

namespace Updates
{
    public class TrialSegmentControl : NSSegmentedControl
    {
        private event Action Selected;

        public void AddSelectedHandler( Action _handler )
        {
            Selected += _handler;
        }

        public void RemoveSelectedHandler( Action _handler )
        {
            Selected -= _handler;
        }

        public TrialSegmentControl()
        {

        }


        public override bool SendAction( ObjCRuntime.Selector theAction, NSObject theTarget )
        {

            if ( SelectedSegment == 0 )
            {
                Selected();
            }

            SetSelected( false, 0 );
            SetSelected( false, 1 );
            return false;
        }
    }
}
