/*
 * Fills the Eee page's View1 with the text of the embedded resource App4.eee.html, loaded in the
 * constructor.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class Eee : ContentPage
	{
		HtmlWebViewSource LoadEeeFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			// A null stream means no resource has that exact name; the check turns this into an
			// ArgumentNullException.
			Stream stream = assembly.GetManifestResourceStream("App4.eee.html");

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
		public Eee()
		{
			InitializeComponent();
			View1.Source = LoadEeeFileFromResource();
		}
	}
}
