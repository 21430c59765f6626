/*
 * Base page that resolves services from the shared TinyIoC container, owns render and UI
 * FrameDispatch queues, and tracks the StandardContentView descendants of its content while it is
 * on screen. UiUpdate pumps the UI queue and then updates each tracked view; RenderUpdate pumps
 * only the render queue. Views are collected on appearing and forgotten on disappearing. Dispose
 * drops both queues so later updates skip them.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using TinyIoC;

using Millipede.Core;

namespace App4.Droid
{
    public abstract class StandardContentPage : ContentPage, IDisposable
    {  
        protected TinyIoCContainer Ioc 
        { 
            get; private set;
        }

        protected FrameDispatch RenderDispatch
        {
            get; private set;
        }

        protected FrameDispatch UiDispatch
        {
            get; private set;
        }

        /// <summary>
        /// A set, so a view that is reached twice or added again through AddView is updated once
        /// per UiUpdate.
        /// </summary>
        private readonly HashSet<StandardContentView> childViews = new HashSet<StandardContentView>();
        private readonly Logger logger = new Logger("StandardContentPage");
        
        protected StandardContentPage()
		{
            logger.V("", "constructing...");
            Ioc = TinyIoCContainer.Current;

            RenderDispatch = new FrameDispatch();
            UiDispatch = new FrameDispatch();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing() 
        {
            logger.V("#OnAppearing", "Appearing...");
            base.OnAppearing();

            // Only content that is a layout gets searched; any other content leaves the set empty.
            if(Content is ILayoutController layout) 
            {
                RecursiveAddChildViews(layout);
            }
        }

        protected override void OnDisappearing() 
        {
            logger.V("#OnDisappearing", "Disappearing...");
            childViews.Clear();
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Back is consumed by default; subclasses that want ContentPage's handling call
            // BaseOnBackButtonPressed.
            return true;
        }

        protected bool BaseOnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        public virtual void Dispose()
        {
            logger.V("#Dispose", "!!! -------------------------------- Disposing!");
            // Nulling each queue means a repeated Dispose skips it and later RenderUpdate and
            // UiUpdate calls no longer pump it. Child views keep being updated.
            if(RenderDispatch != null) 
            {
                RenderDispatch.Dispose();
                RenderDispatch = null;
            }

            if(UiDispatch != null)
            {
                UiDispatch.Dispose();
                UiDispatch = null; 
            }
            
            Ioc = null;
        }

        public virtual void RenderUpdate()
        {
            if(RenderDispatch != null)
            {
                RenderDispatch.Update();
            }
        }

        public virtual void UiUpdate() 
        {   
            if(UiDispatch != null)
            {
                UiDispatch.Update();
            }

            // Child views must not be added or removed during this loop, because changing a
            // HashSet while enumerating it throws.
            foreach (var view in childViews)
            {
                view.UiUpdate();
            }
        }

        public void AddView(StandardContentView view) 
        {
            logger.D("#AddView", "Adding {0}", view);
            childViews.Add(view);
        }

        public void RemoveView(StandardContentView view) 
        {
            logger.D("#RemoveView", "Removing {0}", view);    
            childViews.Remove(view);
        }

        public void SimpleAlert(string title, string message) 
        {
            DisplayAlert(title, message, "Ok");
        }

        private void RecursiveAddChildViews(ILayoutController layout)
        {
            foreach(var view in layout.Children)
            {
                // A view can match both checks, in which case it is registered and its own
                // children are searched too.
                if(view is StandardContentView sView)
                {
                    AddView(sView);
                }

                if(view is ILayoutController sLayout)
                {
                    RecursiveAddChildViews(sLayout);
                }
            }
        }
	}	
}
