using System.Collections.Generic;
using System.Linq;
using Android.StandIn;
using App4;
using Xamarin.Forms;
using Xunit;

namespace App4.Tests.College
{
    /// <summary>The college guide, started from its launcher and driven by the host's typed commands.</summary>
    public class CollegeGuideTests
    {
        readonly Page1 root;

        public CollegeGuideTests()
        {
            // The host is static and shared, so it is reset first; the program is registered
            // before Start, and root is only read after Start has put Page1 in place.
            Host.Reset();
            AndroidHost.Program.Register();
            Host.Start("App4.CollegeActivity");
            root = (Page1)Application.Current.MainPage;
        }

        /// <summary>
        /// The detail is expected to be a NavigationPage; CurrentPage is the page last pushed, so
        /// after a row command it is the opened page and after "back" the one before.
        /// </summary>
        Page Top => ((NavigationPage)root.Detail).CurrentPage;

        /// <summary>
        /// A command counts as done only when Execute returns null; any other value fails the
        /// assertion and is shown in its message.
        /// </summary>
        static void Run(string command) => Assert.Null(AndroidHost.Program.Execute(command));

        /// <summary>
        /// Cast throws if an item is not a T, so the row type named by a test is checked as well.
        /// </summary>
        static List<T> Rows<T>(ListView list) => list.ItemsSource.Cast<T>().ToList();

        [Fact]
        public void StartShowsTheHomePageWithItsSlidesAndCards()
        {
            var home = Assert.IsType<HomePage>(Top);
            Assert.Equal(4, home.Slider.Count);
            Assert.Equal(new[] { "Welcome to QEC", "Vision", "Mission" }, home.Images.Take(3).Select(i => i.Txt));
            var screen = AndroidHost.Program.Show();
            // The screen dump reports the carousel and the home list with their counts, matching
            // the 4 slides above.
            Assert.Contains("Carousels: 4 items", screen);
            Assert.Contains("ListViewCo: 6 rows", screen);
        }

        [Fact]
        public void ExploreListsItsRowsAndOpensEachWithTheRowTitle()
        {
            Run("tap Explore");
            var explore = Assert.IsType<Explore>(Top);
            var list = explore.FindByName<ListView>("ListViewCo");
            Assert.Equal(8, Rows<Collection.MyClass>(list).Count);

            Run("row ListViewCo 5");
            var page = Assert.IsType<ProfPage>(Top);
            Assert.Equal("Professional Bodies", page.Title);
            Assert.Contains("Professional Bodies", ((HtmlWebViewSource)page.FindByName<WebView>("View1").Source).Html);
            // The handler clears the selection after navigating, so the same row can be picked
            // again later.
            Assert.Null(list.SelectedItem);

            Run("back");
            // Row 6 opens the shared UnderConstruction page, titled with the row's text.
            Run("row ListViewCo 6");
            Assert.IsType<UnderConstruction>(Top);
            Assert.Equal("Campus Tour", Top.Title);
        }

        [Fact]
        public void EachMenuItemOpensItsPageAndClosesTheMenu()
        {
            // Index i is menu row i: row 0 opens HomePage, row 6 opens ContactPage, so this order
            // must follow the menu's.
            var types = new[] { typeof(HomePage), typeof(Departments), typeof(Admission), typeof(LivePage), typeof(FacilityPage), typeof(TopRecruiters), typeof(ContactPage) };
            for (int i = 0; i < types.Length; i++)
            {
                // Picking a row closes the menu, so it is opened again on each pass.
                Run("flyout");
                Assert.True(root.IsPresented);
                Run("row ListViewCo " + i);
                Assert.IsType(types[i], Top);
                Assert.False(root.IsPresented);
                Assert.Null(root.FindByName<MasterPage>("masterPage").ListView.SelectedItem);
            }
        }

        [Fact]
        public void EachDepartmentShowsItsOwnHtml()
        {
            Run("flyout");
            Run("row ListViewCo 1");
            var departments = Assert.IsType<Departments>(Top);
            var rows = Rows<Collection.Depts>(departments.FindByName<ListView>("ListViewCo"));
            // Each pass opens row i, checks the page type from the row's Open, its title and the
            // heading in its HTML, then goes back so the next row command hits the Departments
            // list again.
            for (int i = 0; i < rows.Count; i++)
            {
                Run("row ListViewCo " + i);
                var page = (ContentPage)Top;
                Assert.IsType(rows[i].Open, page);
                Assert.Equal(rows[i].Txt, page.Title);
                var html = ((HtmlWebViewSource)page.FindByName<WebView>("View1").Source).Html;
                Assert.Contains("<h1>" + rows[i].Txt + "</h1>", html);
                Run("back");
            }
        }

        [Fact]
        public void ClubsShowBothGroupsWithTheirClubs()
        {
            Run("tap Explore");
            Run("row ListViewCo 1");
            var clubs = Assert.IsType<Clubs>(Top);
            var groups = Rows<Collection.GroupedClubs>(clubs.FindByName<ListView>("lstView"));
            Assert.Equal(new[] { "Technical Clubs", "Non-Technical Clubs" }, groups.Select(g => g.LongName));
            // A group's Count is its number of clubs: 21 technical and 5 non-technical.
            Assert.Equal(new[] { 21, 5 }, groups.Select(g => g.Count));
            var screen = AndroidHost.Program.Show();
            Assert.Contains("group 0: Technical Clubs", screen);
            Assert.Contains("group 1: Non-Technical Clubs", screen);
            // The group.row form picks the third club of group 1; no page is pushed, so Clubs
            // stays on top.
            Run("row lstView 1.2");
            Assert.IsType<Clubs>(Top);
        }
    }
}
