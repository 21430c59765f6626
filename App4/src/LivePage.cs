/*
 * Shows a web view whose HTML is read from the embedded resource App4.live.html while the page is
 * being constructed.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reflection;

namespace App4
{
	public partial class LivePage : ContentPage
	{
		public LivePage ()
		{
			InitializeComponent ();

            View1.Source = LoadCivilFileFromResource();
        }

        /// <summary>
        /// Looks up the resource in the assembly that contains Page1. The name must match the
        /// manifest name exactly. If the resource is not found, an ArgumentNullException is thrown,
        /// so constructing the page fails.
        /// </summary>
        HtmlWebViewSource LoadCivilFileFromResource()
        {
            var htmlSource = new HtmlWebViewSource();

            var assembly = typeof(Page1).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream("App4.live.html");
            string text = "";
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            using (StreamReader reader = new StreamReader(stream))
            {
                text = reader.ReadToEnd();
            }
            htmlSource.Html = text;
            return htmlSource;
        }


    }
}
