/*
 * Builds a two-section club list at construction time and binds it to lstView. The sections are a
 * technical group with 21 clubs and a non-technical group with 5 clubs. Each section is a
 * Collection.GroupedClubs, so it is both the list of its clubs and the carrier of its own header
 * data (LongName, ShortName, Img). The ListView therefore gets a collection of collections. A
 * handler clears any selection as soon as it is made. Nothing loads from outside; all entries are
 * fixed here.
 */
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace App4
{
	public partial class Clubs : ContentPage
	{
		/// <summary>
		/// Outer list of sections; the order in which groups are added here is the order in which
		/// the sections appear.
		/// </summary>
		ObservableCollection<Collection.GroupedClubs> Grouped1 { get; set; }
		public Clubs()
		{
			InitializeComponent();
			Grouped1 = new ObservableCollection<Collection.GroupedClubs>();
			// Header data for the first section; the image name is resolved by the platform, not
			// by this code.
			var group1 = new Collection.GroupedClubs
			{
				LongName = "Technical Clubs",
				ShortName = "v",
				Img="techclubs.jpg"
			};
			var group2 = new Collection.GroupedClubs
			{
				LongName = "Non-Technical Clubs",
				ShortName = "f",
				Img="nontechclubs.jpg"
			};
			// Adding to group1 puts a club into that section. Order of adds is display order
			// within the section.
			group1.Add(new Collection.Clubs
			{
				Name = "Programming Language Clubs",
				Dept="CSE & IT",
				Details="C/C++/JAVA/PYTHON/SCALA",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "Gaming Clubs",
				Dept="CSE & IT",
				Details="C/C++/JAVA/PYTHON/SCALA",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "Web App Clubs",
				Dept="CSE & IT",
				Details="HTML/CSS/JS/PHP",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "FOSS Club",
				Dept="CSE & IT & ECE",
				Details="HTML/CSS/JS/PHP",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "Mobile App Clubs",
				Dept="CSE & IT",
				Details="ANDROID/iOS/Windows"
			});
			group1.Add(new Collection.Clubs
			{
				Name = "Big Data & Cloud Clubs",
				Dept="CSE & IT",
				Details="HADOOP/R-TOOL",
				IsTechnical=true
			});
			// Clubs from here on set no Details, so that property stays null for them.
			group1.Add(new Collection.Clubs
			{
				Name = "NI Lab VIEW",
				Dept="ECE & EEE",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "Robotics & Embedded Systems",
				Dept="ECE & EEE",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "MAT LAB",
				Dept="ECE & EEE",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "VLSI",
				Dept="ECE",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "Networks",
				Dept="ECE",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "Antenna",
				Dept="ECE",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "ETAB",
				Dept="EEE",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "DIALux",
				Dept="EEE",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "Bio-Informatics",
				Dept="BIO-TECH",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "CATIA/DELMIA",
				Dept="MECHANICAL",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "ANSYS",
				Dept="MECHANICAL",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "CNC",
				Dept="MECHANICAL",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "AUTOCAD",
				Dept="MECHANICAL & CIVIL",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "REVIT",
				Dept="CIVIL",
				IsTechnical=true
			});
			group1.Add(new Collection.Clubs
			{
				Name = "STADPRO",
				Dept="CIVIL",
				IsTechnical=true
			});
			// Non-technical clubs all use Dept "ALL" and set IsTechnical to false explicitly.
			group2.Add(new Collection.Clubs
			{
				Name = "PHOTOGRATHY",
				Dept="ALL",
				IsTechnical=false
			});
			group2.Add(new Collection.Clubs
			{
				Name = "MUSIC",
				Dept="ALL",
				IsTechnical=false
			});
			group2.Add(new Collection.Clubs
			{
				Name = "DANCE",
				Dept="ALL",
				IsTechnical=false
			});
			group2.Add(new Collection.Clubs
			{
				Name = "SPORTS",
				Dept="ALL",
				IsTechnical=false
			});
			group2.Add(new Collection.Clubs
			{
				Name = "LANGUAGE",
				Dept="ALL",
				IsTechnical=false
			});

			// Sections are added only after they are filled; because the groups are observable,
			// later adds would still reach the bound list.
			Grouped1.Add(group1);
			Grouped1.Add(group2);

			// lstView comes from the XAML, so this binding must follow InitializeComponent.
			lstView.ItemsSource = Grouped1;
			// Setting SelectedItem to null right after a selection leaves no row highlighted, so
			// the same row can fire selection again on the next tap.
			lstView.ItemSelected += (sender, e) => {
				var listView = (ListView)sender;
				listView.SelectedItem = null;
			};
		}
	}
}
