/*
 * Loads the embedded resource App4.facility.html into View1 as HTML when the facility page is
 * constructed.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class FacilityPage : ContentPage
	{
		/// <summary>
		/// The name says Eee, but this reads facility.html from Page1's assembly and throws if it
		/// is absent.
		/// </summary>
		HtmlWebViewSource LoadEeeFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			Stream stream = assembly.GetManifestResourceStream("App4.facility.html");

			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			using (var reader = new StreamReader(stream))
			{
				htmlSource.Html = reader.ReadToEnd();
			}

			return htmlSource;
		}
		public FacilityPage()
		{
			InitializeComponent();
			View1.Source = LoadEeeFileFromResource();
		}
	}
}
