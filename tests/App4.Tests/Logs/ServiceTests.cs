// Tests of the service log, service reminder and renewal reminder screens on the device stand-in against the service stand-in.
using System.Linq;
using App4.Screens;
using Xunit;

namespace App4.Tests.Logs
{
    public class ServiceTests : LogsTest
    {
        [Fact]
        public void ServiceLogStoresPickedTypesAndDeleteRemovesIt()
        {
            // Row 0 is checked not to open another screen, while row 1 further down opens the
            // record just added in ServiceLogAdd.
            Start<ServiceLogList>();
            WaitForText("Tyre rotation");
            Do("row 0");
            Assert.IsType<ServiceLogList>(Android.StandIn.Host.Current);
            Do("click fab");
            WaitFor<ServiceLogAdd>();
            Do("click edServType");
            WaitFor<ServiceTypeList_mul>();
            // Rows 2 and 3 of the multi-select list are ticked; they come back in edServType
            // joined by a bare comma, and the list below shows them joined by ", ".
            Do("tick 2");
            Do("tick 3");
            Do("click btnSubmit");
            WaitFor<ServiceLogAdd>();
            Assert.Equal("Brake inspection,Air filter", Text(Resource.Id.edServType));
            // The odometer value has a decimal part, so the typed field has to take a decimal
            // point.
            Do("type txtServOdo_text 45210.5");
            Do("type txtServAmount_text 800");
            Do("click btnSubmit");
            WaitFor<ServiceLogList>();
            WaitForText("Brake inspection, Air filter | Serviced on");
            // The record count is taken after the add, so that the edit below can be shown to
            // change the record in place and not add a second one.
            int services = Store.All("services").Count();
            Do("row 1");
            WaitFor<ServiceLogAdd>();
            Do("type txtServAmount_text 900");
            Do("click btnSubmit");
            WaitFor<ServiceLogList>();
            WaitForText("Brake inspection, Air filter | Serviced on");
            Assert.Equal(services, Store.All("services").Count());
            // Single both finds the edited record and proves it is the only one whose serviceIds
            // is "3,4", the ids that ticked rows 2 and 3 were stored under; its amount must now be
            // the edited 900.
            Assert.Equal(900, (double)Store.All("services").Single(s => (string)s["serviceIds"] == "3,4")["amount"]);
            Do("row 1");
            WaitFor<ServiceLogAdd>();
            // Delete from the editor's menu asks first; the record is removed only after Yes, and
            // the list then shows only the other entry.
            Do("menu Delete");
            WaitForDialog();
            Do("dialog Yes");
            WaitFor<ServiceLogList>();
            WaitForText("Tyre rotation");
            Assert.DoesNotContain("Brake inspection", Screen);
        }

        [Fact]
        public void RemindersShowOverdueOnesAndAddAndDeleteOne()
        {
            Start<ServiceReminderList>();
            WaitForText("Overdue since");
            // Screen lines are trimmed, and the one beginning "row 0" must begin with the overdue
            // heading string, so the overdue section is listed first.
            Assert.StartsWith("row 0: " + S(Resource.String.alert_status_overdue), Screen.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("row 0")));
            Do("click fabServRemList");
            WaitFor<ServiceReminderAdd>();
            Do("click txtServType_text");
            WaitFor<ServiceTypeList>();
            // Row 1 of the single-pick type list is the reminder's service (stored as serviceId
            // "2"), and picking it fills the due odometer field, expected here as 65210.5.
            Do("row 1");
            WaitFor<ServiceReminderAdd>();
            Assert.Equal("65210.5", Text(Resource.Id.txtodometer_text));
            // Turning the SMS switch on is what makes the saved record carry sms "S".
            Do("click schSms");
            Do("click btnSubmit");
            WaitFor<ServiceReminderList>();
            WaitForText("Tyre rotation");
            // Not overdue: an overdue reminder is listed twice, under Overdue and under its month.
            Assert.Single(Screen.Split('\n'), l => l.Contains("Tyre rotation"));
            var added = Store.All("reminders").Single(m => (string)m["serviceId"] == "2");
            Assert.Equal(65210.5, (double)added["dueMileage"]);
            Assert.Equal("S", (string)added["sms"]);
            // The row index is cut from the trimmed line: "row 5: Tyre rotation ..." splits at ':'
            // to "row 5", and Substring(4) leaves "5".
            Do("row " + Screen.Split('\n').Select(l => l.Trim()).First(l => l.Contains("Tyre rotation")).Split(':')[0].Substring(4));
            WaitFor<ServiceReminderAdd>();
            Do("menu Delete");
            WaitForDialog();
            Do("dialog Yes");
            WaitFor<ServiceReminderList>();
            WaitForText("Oil change");
            Assert.DoesNotContain("Tyre rotation", Screen);
        }

        [Fact]
        public void RemindersOverdueByDateOrDistanceAreListedFirst()
        {
            // With dueMileage lowered to 45000, the oil change reminder must count as overdue by
            // distance even though its row still reads Due on.
            Store.All("reminders").First(m => (string)m["serviceId"] == "1")["dueMileage"] = 45000.0;
            Start<ServiceReminderList>();
            WaitForText("Oil change");
            // Keeps only list rows and strips their "row N:" prefix, so "row 2: Oil change | Due
            // on ..." becomes "Oil change | Due on ...".
            var rows = Screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("row ")).Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).ToList();
            // Rows before the first month heading form the overdue section; if no "December" row
            // is found, FindIndex gives -1, Take(-1) yields nothing and both Contains checks below
            // fail.
            int firstMonth = rows.FindIndex(r => r.StartsWith("December"));
            Assert.Equal(S(Resource.String.alert_status_overdue), rows[0]);
            Assert.Contains(rows.Take(firstMonth), r => r.StartsWith("Oil change") && r.Contains("Due on"));
            Assert.Contains(rows.Take(firstMonth), r => r.StartsWith("Brake inspection") && r.Contains("Overdue since"));
            // Two Oil change rows show that the reminder stays under its month as well as under
            // the overdue heading.
            Assert.Equal(2, rows.Count(r => r.StartsWith("Oil change")));
        }

        [Fact]
        public void AReminderWithoutADateShowsItsDistance()
        {
            // With its due date cleared, the reminder's row has to fall back to the distance text,
            // "Due in" after the next label.
            Store.All("reminders").First(m => (string)m["serviceId"] == "1")["due"] = null;
            Start<ServiceReminderList>();
            WaitForText("Oil change");
            Assert.Contains(Screen.Split('\n'), l => l.Contains("Oil change") && l.Contains(S(Resource.String.next) + " : Due in"));
        }

        [Fact]
        public void EditingAReminderKeepsItsIntervalsDueValuesAndFlag()
        {
            var oil = Store.All("reminders").First(m => (string)m["serviceId"] == "1");
            // The due date is kept from before the edits, so both passes can check that saving
            // leaves it unchanged.
            string due = (string)oil["due"];
            for (int pass = 0; pass < 2; pass++)
            {
                Start<ServiceReminderList>();
                WaitForText("Oil change");
                // Last picks the final matching row when the reminder is listed more than once,
                // and its index is cut from the "row N:" prefix as above.
                Do("row " + Screen.Split('\n').Select(l => l.Trim()).Last(l => l.Contains("Oil change")).Split(':')[0].Substring(4));
                WaitFor<ServiceReminderAdd>();
                // The second time the due panel is opened first, which sets the reminder manually.
                if (pass == 1) Do("click llDueArrow");
                Do("click btnSubmit");
                WaitFor<ServiceReminderList>();
                WaitForText("Oil change");
                // The record is looked up again after each save rather than read from the earlier
                // reference.
                oil = Store.All("reminders").First(m => (string)m["serviceId"] == "1");
                // Both passes must leave the intervals at 6 months, 10000 distance and 250 engine
                // hours, so neither a plain save nor the opened due panel changes them.
                Assert.Equal(("6", "M", "10000", "250"), ((string)oil["timeInterval"], (string)oil["timeUnit"], (string)oil["distanceInterval"], (string)oil["engineHrInterval"]));
                Assert.Equal(pass == 1 ? "Y" : "N", (string)oil["manuallySetNextReminder"]);
                Assert.Equal((due, 49800.0), ((string)oil["due"], (double)oil["dueMileage"]));
            }
        }

        [Fact]
        public void MarkingAReminderDoneStoresTheServiceAndTheOdometer()
        {
            int services = Store.All("services").Count();
            Start<ServiceReminderList>();
            WaitForText("Overdue since");
            // A long press on row 1 of lvServRemndr opens the context menu, whose Done item leads
            // to ServiceReminderDone.
            Do("hold lvServRemndr 1");
            Do("menu Done");
            WaitFor<ServiceReminderDone>();
            Do("type txtInput_Serv_Done_Odometer_text 45500");
            Do("type txtInput_Serv_Done_ServiceAmount_text 300");
            Do("click txtInput_Serv_Done_NextApplyOn_text");
            Do("date 2027-06-01");
            Do("click btnSubmitPayment");
            WaitForDialog();
            // Choosing the update-odometer button in the dialog is what also writes 45500 onto
            // vehicle 101, as checked below.
            Do("dialog " + S(Resource.String.label_update_odometer));
            WaitFor<ServiceReminderList>();
            WaitForText("Brake inspection");
            Assert.DoesNotContain("Overdue since", Screen);
            // The new service record has serviceIds "3" and the typed odometer, and the count
            // check below shows exactly one record was added.
            Assert.Contains(Store.All("services"), s => (string)s["serviceIds"] == "3" && (double)s["odometer"] == 45500);
            Assert.Equal(45500, (double)Store.All("vehicles").First(v => (long)v["vehicleID"] == 101)["odometer"]);
            Assert.Equal(services + 1, Store.All("services").Count());
            Start<ServiceLogList>();
            WaitForText("Tyre rotation | Serviced on");
        }
    }
}
