/*
 * Reads the embedded resource App4.it.html, from the assembly that holds Page1, into an
 * HtmlWebViewSource and shows it in View1 when the page is built. A missing resource throws
 * ArgumentNullException.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class It : ContentPage
	{
		HtmlWebViewSource LoadItFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			Stream stream = assembly.GetManifestResourceStream("App4.it.html");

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
		public It()
		{
			InitializeComponent();
			View1.Source = LoadItFileFromResource();
		}
	}
}
