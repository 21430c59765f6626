/*
 * Lists seven departments in ListViewCo, each pairing a name, a head-of-department line and a page
 * type. Tapping an entry creates a page of that type, gives it the department name as its title
 * and pushes it onto the navigation stack. Selection is cleared immediately, so rows never stay
 * highlighted.
 */
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System;

namespace App4
{
	public partial class Departments:ContentPage
	{
		/// <summary>
		/// Public field holding the bound list; changes to it after binding show up in the view
		/// because it is observable.
		/// </summary>
		public  ObservableCollection<Collection.Depts> GCollection;
		public Departments()
		{
			var Mylist = new ObservableCollection<Collection.Depts>
			{
				new Collection.Depts{ Txt = "Department of Computer Science and Engineering",Hod="HOD-Ms.A.Example",Open= typeof(Cse)},
				new Collection.Depts{ Txt = "Department of Information Technology",Hod="HOD-Dr.B.Sample",Open= typeof(It)},
				new Collection.Depts{ Txt = "Department of Electronics and Communication Engineering",Hod="HOD-Ms.C.Person",Open= typeof(Ece)},
				new Collection.Depts{ Txt = "Department of Electrical and Electronic Engineering",Hod="HOD-Mr.D.Doe",Open= typeof(Eee)},
				new Collection.Depts{ Txt = "Department of Mechanical Engineering",Hod="HOD-Mr.E.Roe",Open= typeof(Mech)},
				new Collection.Depts{ Txt = "Department of Civil Engineering",Hod="HOD-Mr.F.Smith",Open= typeof(Civil)},
				new Collection.Depts{ Txt = "Department of Bio Technology",Hod="HOD-Dr.G.Jones",Open= typeof(Bio)}
			};
			GCollection = Mylist;
			// The list is built first, but it can only be bound after InitializeComponent has
			// created ListViewCo.
			InitializeComponent();
			ListViewCo.ItemsSource =GCollection;
			ListViewCo.ItemSelected += (sender, e) => {
				var listView = (ListView)sender;
				listView.SelectedItem = null;
			};
		}
		/// <summary>
		/// Handles a tap on a row. For example, tapping the third row creates an Ece page titled
		/// with the electronics department text.
		/// </summary>
		void ListViewCo_OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			var element = e.Item as Collection.Depts;
			if (element != null)
			{
				// Activator needs a public parameterless constructor on the stored type, and the
				// cast throws if that type is not a Page.
				var duties = (Page)Activator.CreateInstance(element.Open);
				duties.Title = element.Txt;
				Navigation.PushAsync(duties);
			}
		}
	}
}
