/*
 * Shows the EDC page by reading the embedded resource App4.edc.html into View1 as inline HTML.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class EdcPage : ContentPage
	{
		/// <summary>
		/// The name refers to Civil, but this method loads edc.html; the resource must exist in
		/// Page1's assembly, or construction throws.
		/// </summary>
		HtmlWebViewSource LoadCivilFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			Stream stream = assembly.GetManifestResourceStream("App4.edc.html");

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
		public EdcPage()
		{
			InitializeComponent();
			View1.Source = LoadCivilFileFromResource();
		}
	}
}
