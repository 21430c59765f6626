/*
 * Defines a placeholder page that shows one label, plus nested data classes used by the other
 * pages. MyClass backs the Explore menu. Depts backs the department list. Clubs and GroupedClubs
 * back the grouped club list.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;


namespace App4
{
	public class Collection : ContentPage
	{
		public Collection()
		{
			var stackLayoutleft = new StackLayout();
			stackLayoutleft.Children.Add(new Label { Text = "Hello Page" });
			Content = stackLayoutleft;
		}
		public class MyClass
		{
			public string Img { get; set; }
			/// <summary>
			/// Holds a page type that Explore creates with Activator, so it needs a public
			/// parameterless constructor.
			/// </summary>
			public Type Go { get; set; }
			public string Txt { get; set; }
		}
		public class Depts
		{
			public string Txt { get; set; }
			public string Hod { get; set; }
			public Type Open { get; set; }
		}
		public class Clubs
		{
			public string Name { get; set; }
			public string Dept { get; set; }
			public string Details { get; set; }
			public bool IsTechnical { get; set; }
		}
		/// <summary>
		/// Inherits ObservableCollection so one object serves as both a ListView group and its
		/// header, with the header data in the extra properties.
		/// </summary>
		public class GroupedClubs : ObservableCollection<Clubs>
		{
			public string LongName { get; set; }
			public string ShortName { get; set; }
			public string Img { get; set; }
		}
	}
}
