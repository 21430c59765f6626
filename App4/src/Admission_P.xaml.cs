/*
 * Builds the admission page by loading the embedded resource App4.admis.html into the web view
 * View1 as raw HTML.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class Admission : ContentPage
	{
		/// <summary>
		/// Reads from the assembly that contains Page1; if the resource name is not found, this
		/// throws ArgumentNullException during construction.
		/// </summary>
		HtmlWebViewSource LoadMechFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			Stream stream = assembly.GetManifestResourceStream("App4.admis.html");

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
		public Admission()
		{
			InitializeComponent();
			View1.Source = LoadMechFileFromResource();
		}
	}
}
