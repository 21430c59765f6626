/*
 * Shows a web view whose HTML is loaded, when the page is constructed, from the embedded resource
 * App4.mou.html.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reflection;

namespace App4
{
	public partial class MousPage : ContentPage
	{
		public MousPage ()
		{
			InitializeComponent ();
            View1.Source = LoadCivilFileFromResource();
        }

        /// <summary>
        /// Searches Page1's assembly for the exact manifest name. If the name is not found,
        /// ArgumentNullException is thrown from the constructor.
        /// </summary>
        HtmlWebViewSource LoadCivilFileFromResource()
        {
            var htmlSource = new HtmlWebViewSource();

            var assembly = typeof(Page1).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream("App4.mou.html");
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
