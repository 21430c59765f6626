/*
 * Fills the Civil page's View1 with the HTML text of the embedded resource App4.civil.html, loaded
 * when the page is built.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class Civil : ContentPage
	{
		HtmlWebViewSource LoadCivilFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			Stream stream = assembly.GetManifestResourceStream("App4.civil.html");

			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			// The reader disposes the stream, and the whole document is held in memory as one
			// string.
			using (var reader = new StreamReader(stream))
			{
				htmlSource.Html = reader.ReadToEnd();
			}

			return htmlSource;
		}
		public Civil()
		{
			InitializeComponent();
			View1.Source = LoadCivilFileFromResource();
		}
	}
}
