/*
 * A bill image is wrapped in FuelBills, and FuelBillCatalog serves a fixed set of them by index,
 * with a count for callers that loop over the set.
 */
using Android.OS;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Content.PM;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Graphics;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Data;
using App4.ModelAdapter;
using System.Net.Http.Headers;
using System.Net.Http;

namespace App4.Screens
{
    public class FuelBills
    {
        public Bitmap imageId;

        public Bitmap ImageID
        {
            get { return imageId; }
        }
    }

    public class FuelBillCatalog
    {
        FuelBills[] fuelBills;
        /// <summary>
        /// The built-in set holds three entries, all with null bitmaps, so ImageID returns null for
        /// each until imageId is assigned.
        /// </summary>
        public FuelBills[] FuelBillBuiltInCatalog = { 
            new FuelBills { imageId = null },
            new FuelBills { imageId = null },
            new FuelBills { imageId = null }
        };


        public FuelBillCatalog()
        {
            fuelBills = FuelBillBuiltInCatalog;
        }

        /// <summary>
        /// Reading an index outside 0 to NumHelp - 1 throws IndexOutOfRangeException from the
        /// array.
        /// </summary>
        public FuelBills this[int i]
        {
            get { return fuelBills[i]; }
        }

        public int NumHelp
        {
            get { return fuelBills.Length; }
        }
    }
}
