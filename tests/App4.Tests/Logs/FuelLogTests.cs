// Tests of the fuel log screens on the device stand-in against the service stand-in.
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.StandIn;
using App4.Screens;
using Xunit;

namespace App4.Tests.Logs
{
    /// <summary>
    /// Runs the fuel log list and form against the service store, checking screen text, dialogs and
    /// the stored fuel entries and vehicles.
    /// </summary>
    public class FuelLogTests : LogsTest
    {
        [Fact]
        public void ListShowsTheRefuelsAndSearchNarrowsThem()
        {
            Start<FuelLogList>();
            WaitForText("Reading at 45010.4 km");
            Assert.Contains("Reading at 44790 km", Screen);
            // The search keeps only the refuel whose reading matches 45010.
            Do("search 45010");
            Assert.DoesNotContain("44790", Screen);
            Do("row 1");
            var edit = WaitFor<FuelLogAdd>();
            Assert.Equal("38.2", Text(Resource.Id.edt_liters_text));
            // An existing entry opens with its litres filled and a Delete item in its menu.
            Assert.Equal("[Delete]", edit.OptionsMenu.ToString());
            Do("type edt_amount_text 3914");
            Do("type edt_odometer_text 45010.4");
            Do("click submitbtn");
            WaitForDialog();
            // Answering No to the dialog still saves the edit, and the entry's amount becomes
            // 3914.
            Do("dialog No");
            WaitFor<FuelLogList>();
            WaitForText(System.DateTime.Today.AddDays(-2).ToString("dddd, dd", System.Globalization.CultureInfo.InvariantCulture) + " | Reading at 45010.4 km @ Rs 103 per Litre | 38 Litre");
            Assert.Equal(3914, (double)Store.All("fuelEntries").Single(f => (double)f["odometer"] == 45010.4)["amount"]);
        }

        [Fact]
        public void SubmitStoresTheEntryWithItsBillAndUpdatesTheOdometer()
        {
            Start<FuelLogAdd>();
            var day = System.DateTime.Today.AddDays(-1);
            Do("click edt_odometer_date_text");
            Do("date " + day.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
            Do("click edt_odometer_time_text");
            Do("time 9:30");
            Do("dialog OK");
            // Picking 9:30 shows as "09:30 AM".
            Assert.Equal("09:30 AM", Text(Resource.Id.edt_odometer_time_text));
            Do("type edt_liters_text 40");
            Do("type edt_price_liter_text 100");
            Do("type edt_odometer_text 45300");
            // The amount is filled in as 40 litres × 100 per litre = 4000.
            Assert.Equal("4000", Text(Resource.Id.edt_amount_text));
            // The first click asks for permission; once it is allowed, the second click offers the
            // photo sources.
            Do("click img_bill");
            Do("allow");
            Do("click img_bill");
            Do("dialog Take photo");
            Do("picture " + Picture());
            Assert.Contains("img_bill ImageView [picture", Screen);
            Do("click submitbtn");
            // The confirmation dialog names the vehicle's current reading of 45210.5.
            Assert.Contains("current reading of 45210.5", WaitForDialog());
            Do("dialog Yes");
            WaitFor<FuelLogList>();
            WaitForText("Reading at 45300 km");
            var vehicle = Store.All("vehicles").First(v => (long)v["vehicleID"] == 101);
            // Answering Yes updates the vehicle's odometer to the new reading.
            Assert.Equal(45300, (double)vehicle["odometer"]);
            Assert.Single(Store.All("fuelEntries").Last()["bills"].AsArray());
            // The stored bill is the photo, wider than the bill size and scaled into it.
            var bill = System.Convert.FromBase64String((string)Store.All("fuelEntries").Last()["bills"][0]);
            var image = BitmapFactory.DecodeByteArray(bill, 0, bill.Length);
            // The red channel of the middle pixel stays near the 230 it was painted with, within
            // JPEG's small changes.
            Assert.InRange((image.GetPixel(image.Width / 2, image.Height / 2) >> 16) & 0xFF, 220, 240);
            // The stored time is the chosen day plus 9.5 hours, which is 9:30.
            Assert.Equal(day.AddHours(9.5), AvlServer.Store.At(Store.All("fuelEntries").Last()));
            Do("row 1");
            WaitFor<FuelLogAdd>();
            WaitForText("img_bill ImageView [picture");
        }

        [Fact]
        public void MissingOrMistypedFieldLeavesTheFormToCorrect()
        {
            Start<FuelLogAdd>();
            Do("type edt_liters_text 40");
            Do("click submitbtn");
            Assert.Contains(S(Resource.String.err_missing_amount), WaitForDialog());
            Do("dialog OK");
            // A doubled decimal point doesn't read as a number, and the save's progress goes.
            Start<FuelLogAdd>();
            Do("type edt_liters_text 40..5");
            Do("type edt_price_liter_text 100");
            Do("type edt_amount_text 4000");
            Do("type edt_odometer_text 45300");
            Do("click submitbtn");
            // After the failed save no dialog is left open, the progress dialog included.
            Assert.True(Host.RunUntil(() => !Host.Dialogs.Any(), System.TimeSpan.FromSeconds(5)), AndroidHost.Program.Show());
        }

        [Fact]
        public void DeleteAfterConfirmationRemovesTheEntry()
        {
            Start<FuelLogList>();
            WaitForText("Reading at 45010.4 km");
            Do("row 1");
            WaitFor<FuelLogAdd>();
            Do("menu Delete");
            Assert.Contains(S(Resource.String.msg_remove_fuellog), WaitForDialog());
            Do("dialog Yes");
            WaitFor<FuelLogList>();
            WaitForText("Reading at 44790 km");
            Assert.DoesNotContain("45010.4", Screen);
        }

        [Fact]
        public void BillSavedToThePhoneIsAJpegInThePicturesFolder()
        {
            Start<FuelLogAdd>();
            Do("click img_bill");
            Do("allow");
            Do("click img_bill");
            Do("dialog Choose from gallery");
            Do("picture " + Picture());
            Do("click img_bill");
            Do("hold viewPager");
            var folder = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).Path, "FuelBills");
            // Lists the files already present so the newly saved one can be told apart.
            var before = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            Do("click layout_save");
            var saved = Directory.GetFiles(folder).Except(before).Single();
            Assert.NotNull(BitmapFactory.DecodeFile(saved));
            // Removes the saved picture so it does not carry over into later runs.
            File.Delete(saved);
            Assert.Contains(S(Resource.String.text_downloadto_phone), Host.Toasts);
        }

        [Fact]
        public void LitresPriceAndAmountFillEachOtherWhenAFieldIsLeft()
        {
            string Leave(string liters, string price, string amount)
            {
                Start<FuelLogAdd>();
                Do("type edt_liters_text " + liters);
                Do("type edt_price_liter_text " + price);
                Do("type edt_amount_text " + amount);
                Do("type edt_odometer_text 45300");
                return Text(Resource.Id.edt_liters_text) + " " + Text(Resource.Id.edt_price_liter_text) + " " + Text(Resource.Id.edt_amount_text);
            }
            // With the price left empty it comes out as 4100 / 40 = 102.5.
            Assert.Equal("40 102.5 4100", Leave("40", "", "4100"));
            // With the litres left empty they come out as 5000 / 125 = 40.
            Assert.Equal("40 125 5000", Leave("", "125", "5000"));
            // Even when filled, the litres are recomputed as 1000 / 3 and shown as 333.33.
            Assert.Equal("333.33 3 1000", Leave("1", "3", "1000"));
            // 200000 / 100 would give 2000 litres, but the field shows 999.99 and an error dialog
            // follows.
            Assert.Equal("999.99 100 200000", Leave("", "100", "200000"));
            Assert.Contains(S(Resource.String.err_overallfuelprice), WaitForDialog());
        }

        /// <summary>A camera's JPEG picture of a bill.</summary>
        static string Picture()
        {
            // A 640 × 480 picture filled with a single light colour, so the stored bill's pixels
            // can be checked.
            var bill = Bitmap.CreateBitmap(640, 480, Bitmap.Config.Argb8888);
            new Canvas(bill).DrawARGB(255, 230, 230, 210);
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bill.jpg");
            // Written as a JPEG at quality 90 to the same temp file, overwriting it on each call.
            using (var file = File.Create(path)) bill.Compress(Bitmap.CompressFormat.Jpeg, 90, file);
            return path;
        }
    }
}
