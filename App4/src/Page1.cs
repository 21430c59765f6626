/*
 * Joins the menu to the detail area. Tapping a menu entry creates that entry's page, pushes it
 * onto the detail navigation stack and closes the menu.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace App4
{
    public partial class Page1 : MasterDetailPage
    {
        public Page1()
        {
            InitializeComponent();
            masterPage.ListView.ItemSelected += OnItemSelected;
            if (Device.OS == TargetPlatform.Windows)
            {
                Master.Icon = "icon.png";
            }
        }

        /// <summary>
        /// Clearing SelectedItem raises this event again with a null item. The as-cast and the null
        /// check ignore that second call. Resetting the selection lets the same entry be tapped
        /// again, and setting IsPresented to false hides the menu.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MasterPageItem;
            if (item != null)
            {
                Detail.Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetType));
                masterPage.ListView.SelectedItem = null;
                IsPresented = false;
            }
        }
    }


    public class MasterPageItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}
