/*
 * Builds the side menu: a fixed list of seven entries, each with a title, an icon and the page
 * type it opens. The list is exposed to Page1, which handles taps on the entries.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App4
{
	public partial class MasterPage : ContentPage
	{
        /// <summary>
        /// Lets Page1 subscribe to ItemSelected on the XAML-created list without reaching into this
        /// page's generated fields.
        /// </summary>
        public ListView ListView { get { return ListViewCo; } }

        public MasterPage()
		{
			InitializeComponent ();
            PLabel.Text = " Solraren \nEngineering College";
            // Hides the navigation bar for this page only.
            NavigationPage.SetHasNavigationBar(this, false);

            // The order in which items are added is the order shown in the menu. Each TargetType
            // must be a Page with a public parameterless constructor, because Page1 creates it
            // through Activator.CreateInstance and casts it to Page.
            var masterPageItems = new List<MasterPageItem>();
            masterPageItems.Add(new MasterPageItem
            {
                Title = "Home Page",
                IconSource = "icon19.png",
                TargetType = typeof(HomePage)
            });
            masterPageItems.Add(new MasterPageItem
            {
                Title = "Departments",
                IconSource = "dep.png",
                TargetType = typeof(Departments)
            });
            masterPageItems.Add(new MasterPageItem
            {
                Title = "Admission",
                IconSource = "icon26.png",
                TargetType = typeof(Admission)
            });
            masterPageItems.Add(new MasterPageItem
            {
                Title = "Live Projects",
                IconSource = "icon33.png",
                TargetType = typeof(LivePage)
            });
            masterPageItems.Add(new MasterPageItem
            {
                Title = "Facilities",
                IconSource = "fac.png",
                TargetType = typeof(FacilityPage)
            });

            masterPageItems.Add(new MasterPageItem
            {
                Title = "Recruiters",
                IconSource = "rec.png",
                TargetType = typeof(TopRecruiters)
            });

            masterPageItems.Add(new MasterPageItem
            {
                Title = "Contact Us",
                IconSource = "cons.png",
                TargetType = typeof(ContactPage)
            });
            ListViewCo.ItemsSource = masterPageItems;
        }
    }
}
