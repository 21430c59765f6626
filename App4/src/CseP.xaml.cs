/*
 * Loads the embedded resource App4.cse.html as HTML text into View1 when the Cse page is
 * constructed.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class Cse : ContentPage
	{
		HtmlWebViewSource LoadCseFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			// The lookup uses Page1's assembly, so the resource must be embedded in that same
			// assembly.
			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			Stream stream = assembly.GetManifestResourceStream("App4.cse.html");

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
		public Cse()
		{
			InitializeComponent();
			View1.Source = LoadCseFileFromResource();
		}
	}
}
