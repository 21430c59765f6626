/*
 * Builds the home screen from two fixed lists: six picture-and-text entries shown in a list, and
 * four slides shown in a carousel. The constructor fills both collections and stores them in
 * public fields. It then lets InitializeComponent create the named XAML controls and binds each
 * control to its collection. A button pushes the Explore page onto the current navigation stack.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App4
{
	public partial class HomePage : ContentPage
	{
        public HomePage()
		{
            // Inside HomePage, the name Image refers to the nested class below, not to the
            // Xamarin.Forms Image control. Each entry carries a picture file name, a heading and a
            // body text.
            var images = new ObservableCollection<Image>();
            images.Add(new Image { Img = "clglogo.png", Txt = "Welcome to QEC", Det = "QEC is a self-financed Telugu Minority Institution approved by AICTE, affiliated to Anna University, accredited by NBA and a recipient of ISO certification. The college offers 6 UG courses and 4 PG Courses with an annual intake of 668 students. The over all students strength of the college is 2500." });
            images.Add(new Image { Img = "icon31.png", Txt = "Vision", Det = "To emerge as a premier technical and engineering institution in the country by imparting quality education and thus facilitate our students to blossom in to dynamic professional so that they play a vital role for the progress of the nation and for a peaceful co - existence of our fellow human being." });
            images.Add(new Image { Img = "mission.png", Txt = "Mission", Det = "Solraren Engineering College will strive to emerge as a premier Institution in the country by \n 1. To provide state of art infrastructure facilities \n2. Imparting quality education and training through qualified, experienced and committed members of the faculty\n3. Empowering the youth by providing professional leadership\n4. Developing centres of excellence in frontiers areas of Engineering, Technology and Management\n5. Networking with Industry, Corporate and Research Organizations\n6. Promoting Institute-Industry partnership for the peace and prosperity of the nation" });
            images.Add(new Image { Img = "chairman.jpg", Txt = "Mr. K. SURESH KUMAR, Founder Chairman, QEC", Det = "Some people make business their career, while some make career their business. However it is my humble endeavour to take along a team and dedicate our time, effort, energy and resources to develop the infrastructure and the facilities for the future generation and provide a platform for the students to charter their own course of triumph and leading the nation to a glorious future. I invite to be part of our Family I wish you Godspeed and the very best that life has to offer." });
            images.Add(new Image { Img = "ceo.jpg", Txt = "Smt. P. SOLRAREN, CEO, QEC", Det = "Mrs. P.Solraren, the present Chief Executive Officer of QEC plays a key role in establishing a hall mark for Solraren Engineering College. She is a commerce graduate and finished her masters in Management studies from the prestigious Great Lakes Institute of Management, Chennai. Further she had been well groomed by our Chairman in educational administration." });
            images.Add(new Image { Img = "principal.jpg", Txt = "Dr.ANAND K.V.S, B.Tech, M.Tech, Ph.D ,Principal", Det = "My heartiest welcome to all the young and budding Engineers who have joined Solraren Engineering College (QEC), With the help of well qualified and dedicated staff members, we will be moulding the students to the required outset which will make them industry-ready and employable." });
            Images = images;

            // The Name of each slide is a four-slot position marker. For example, the second slide
            // is ". o . .", with the o in slot two of four.
            var slide = new ObservableCollection<Carousel>();
            slide.Add(new Carousel { ImageUrl = "carousel3.jpg", Name = "o . . ." });
            slide.Add(new Carousel { ImageUrl = "carousel2.jpg", Name = ". o . ." });
            slide.Add(new Carousel { ImageUrl = "carousel1.jpg", Name = ". . o ." });
            slide.Add(new Carousel { ImageUrl = "carousel4.jpg", Name = ". . . o" });
            Slider = slide;

			// The ItemsSource assignments must come after this call, because Carousels and
			// ListViewCo are only set up by InitializeComponent.
			InitializeComponent ();
            Carousels.ItemsSource = Slider;
            ListViewCo.ItemsSource = Images;
            // Clearing the selection at once makes rows act as display-only. The clear raises
            // ItemSelected again with a null item, and setting null a second time changes nothing.
            ListViewCo.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
        }
        /// <summary>
        /// When Page1 opens this page through its Detail navigation, Explore is pushed onto that
        /// same stack, so the back button returns here.
        /// </summary>
        async void Button_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Explore());
        }

        /// <summary>
        /// This is a public field, not a property, and it is assigned once in the constructor.
        /// </summary>
        public ObservableCollection<Image> Images;

        /// <summary>
        /// Holds the data for one list row: Img is a picture file name, Txt is a heading and Det is
        /// the longer text.
        /// </summary>
        public class Image
        {
            public string Img { get; set; }

            public string Txt { get; set; }

            public string Det { get; set; }
        }


        public ObservableCollection<Carousel> Slider;

        /// <summary>
        /// Holds one carousel slide: an image file name plus its position-marker text.
        /// </summary>
        public class Carousel
        {
            public string ImageUrl { get; set; }

            public string Name { get; set; }
        }

    }

}
