/*
 * Gives the Ece page's View1 the HTML text of the embedded resource App4.ece.html, read once
 * during construction.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace App4
{
	public partial class Ece : ContentPage
	{
		HtmlWebViewSource LoadEceFileFromResource()
		{
			var htmlSource = new HtmlWebViewSource();

			var assembly = typeof(Page1).GetTypeInfo().Assembly;
			Stream stream = assembly.GetManifestResourceStream("App4.ece.html");

			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			// The reader disposes the stream; a missing resource throws before this point.
			using (var reader = new StreamReader(stream))
			{
				htmlSource.Html = reader.ReadToEnd();
			}

			return htmlSource;
		}
		public Ece()
		{
			InitializeComponent();
			View1.Source = LoadEceFileFromResource();
		}
	}
}
