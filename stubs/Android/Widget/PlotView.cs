// Stand-in for OxyPlot's Android view (OxyPlot.Xamarin.Android.PlotView): it holds the chart's model (real OxyPlot.Core).
using Android.Content;
using Android.Views;

namespace OxyPlot.Xamarin.Android
{
    public class PlotView : View
    {
        public PlotView(Context context) : base(context) { }

        public PlotModel Model { get; set; }
    }
}
