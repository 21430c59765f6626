/*
 * Builds the Explore menu: eight entries, each with an icon, a caption and a page type, shown in
 * ListViewCo. A tap creates a page of the entry's type, titles it with the caption and pushes it
 * onto the navigation stack. Selection is cleared at once, so a row does not stay highlighted.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace App4
{
	public partial class Explore : ContentPage
	{
		/// <summary>
		/// Kept in a public field so the bound list stays reachable from outside the page.
		/// </summary>
		public ObservableCollection<Collection.MyClass> GCollection;
		public Explore()
		{
			var Mylist = new ObservableCollection<Collection.MyClass>
			{
				new Collection.MyClass{ Img = "depts.png",Go=typeof(Departments),Txt="Departments"},
				new Collection.MyClass { Img = "clubs.png" ,Go=typeof(Clubs),Txt="Clubs"},
				new Collection.MyClass { Img = "rd.png" ,Go=typeof(RndPage),Txt="Research & Development"},
				new Collection.MyClass { Img = "edcs.png", Go=typeof(EdcPage),Txt="EDCell" },
				new Collection.MyClass { Img = "livepro.png",Go=typeof(LivePage) ,Txt="Live Projects"},
				new Collection.MyClass { Img = "pb.png",Go=typeof(ProfPage),Txt="Professional Bodies" },
				new Collection.MyClass { Img = "ct.png" ,Go=typeof(UnderConstruction),Txt="Campus Tour"},
				new Collection.MyClass { Img = "mou.png" ,Go=typeof(MousPage),Txt="MoU's & Collaborations"}
			};
			GCollection = Mylist;
			// ListViewCo exists only after InitializeComponent, so the binding comes after it.
			InitializeComponent();
			ListViewCo.ItemsSource = GCollection;
			ListViewCo.ItemSelected += (sender, e) => {
				var listView = (ListView)sender;
				listView.SelectedItem = null;
			};
		}
		/// <summary>
		/// Non-MyClass items are ignored. Tapping "Clubs" constructs a Clubs page titled "Clubs".
		/// </summary>
		void ListViewCo_OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			var element = e.Item as Collection.MyClass;
			if (element != null)
			{
				// The type needs a public parameterless constructor, and the cast fails if it is
				// not a Page.
				var duties = (Page)Activator.CreateInstance(element.Go);
				duties.Title = element.Txt;
				Navigation.PushAsync(duties);
			}
		}
	}
}
