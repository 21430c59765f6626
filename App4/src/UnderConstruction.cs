using Xamarin.Forms;

namespace App4
{
	/// <summary>
	/// Stands for a section whose page is not written yet, such as the campus tour.
	/// </summary>
	public class UnderConstruction : ContentPage
	{
		public UnderConstruction()
		{
			Content = new Label { Text = "Under construction" };
		}
	}
}
