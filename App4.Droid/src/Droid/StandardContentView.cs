/*
 * Base view with its own UI FrameDispatch queue, which UiUpdate pumps before forcing a layout
 * pass; ViewDidLoad just runs one such update.
 */
using System;

using Xamarin.Forms;
using TinyIoC;

using Millipede.Core;

namespace App4.Droid
{
    public abstract class StandardContentView : ContentView, IDisposable
    {  
        protected TinyIoCContainer Ioc 
        { 
            get; private set;
        }

        protected FrameDispatch UiDispatch
        {
            get; private set;
        }
        
        protected StandardContentView()
		{
            Ioc = TinyIoCContainer.Current;
            UiDispatch = new FrameDispatch();
		}

        public virtual void ViewDidLoad()
        {
            UiUpdate();
        }

        /// <summary>
        /// After disposal, UiUpdate skips the queue but still calls ForceLayout.
        /// </summary>
        public virtual void Dispose()
        {            
            if(UiDispatch != null)
            {
                UiDispatch.Dispose();
                UiDispatch = null; 
            }
        }
        
        public virtual void UiUpdate() 
        {   
            if(UiDispatch != null)
            {
                UiDispatch.Update();
            }
            // Layout is forced after the queue runs, so changes made by queued work are laid out
            // in the same update.
            ForceLayout();
        }
    }
}
