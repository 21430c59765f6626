/*
 * Shows the Bio page by reading the embedded resource App4.bio.html and giving its text to View1
 * as an HTML source.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class Bio : ContentPage
	{
		HtmlWebViewSource LoadBioFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			// The resource name must match the embedded name exactly; otherwise the stream is null
			// and construction throws.
			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			Stream stream = assembly.GetManifestResourceStream("App4.bio.html");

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
		public Bio()
		{
			InitializeComponent();
			View1.Source = LoadBioFileFromResource();
		}
	}
}
