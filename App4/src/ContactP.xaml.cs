/*
 * Builds the contact page, whose View1 shows the HTML read from the embedded resource
 * App4.loo.html.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class ContactPage : ContentPage
	{
		HtmlWebViewSource LoadMechFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			// The whole resource is read as text; if the name does not match, the stream is null
			// and the constructor throws.
			Stream stream = assembly.GetManifestResourceStream("App4.loo.html");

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
		public ContactPage()
		{
			InitializeComponent();
			View1.Source = LoadMechFileFromResource();
		}
	}
}
