// Tests of the renewal reminder screens on the device stand-in against the service stand-in.
using System.Linq;
using App4.Screens;
using Xunit;

namespace App4.Tests.Logs
{
    public class RenewalTests : LogsTest
    {
        [Fact]
        public void AddEditAndDeleteARenewal()
        {
            Start<RenewalReminderList>();
            WaitForText("Not set | Registration");
            // Row 1 is the Registration renewal, which the store records under serviceId "12".
            Do("row 1");
            WaitFor<RenewalReminderAdd>();
            Do("click txtrenrem_valid_f_text");
            // A date command fills the picker opened by the click just before it.
            Do("date 2026-12-01");
            Do("click txt_renrem_valid_text");
            Do("date 2027-12-01");
            Do("type txt_renrem_cost_text 2500");
            Do("click btnSubmit");
            WaitFor<RenewalReminderList>();
            WaitForText("Renew by 01-Dec-2027");
            Do("row 1");
            WaitFor<RenewalReminderAdd>();
            // The form shows the date as "MMM dd, yyyy", the list as "dd-MMM-yyyy".
            Assert.Equal("Dec 01, 2027", Text(Resource.Id.txt_renrem_valid_text));
            Do("type txt_renrem_cost_text 3000");
            Do("click btnSubmit");
            WaitFor<RenewalReminderList>();
            WaitForText("Renew by 01-Dec-2027");
            // Single throws if there are two records, so the edit updated the existing renewal
            // rather than adding one.
            Assert.Equal(3000, (double)Store.All("renewals").Single(n => (string)n["serviceId"] == "12")["cost"]);
            Do("row 1");
            WaitFor<RenewalReminderAdd>();
            Do("menu Delete");
            WaitForDialog();
            Do("dialog " + S(Resource.String.confirm));
            WaitFor<RenewalReminderList>();
            WaitForText("Not set | Registration");
        }

        [Fact]
        public void ValidUntilBeforeValidFromGetsItsMessage()
        {
            Start<RenewalReminderList>();
            WaitForText("Not set | Registration");
            Do("row 1");
            WaitFor<RenewalReminderAdd>();
            Do("click txtrenrem_valid_f_text");
            Do("date 2027-01-01");
            Do("click txt_renrem_valid_text");
            // Valid-until before valid-from: submit shows the failed_update dialog and nothing
            // reaches the store.
            Do("date 2026-12-01");
            Do("click btnSubmit");
            Assert.Contains(S(Resource.String.failed_update), WaitForDialog());
            Assert.DoesNotContain(Store.All("renewals"), n => (string)n["serviceId"] == "12");
        }
    }
}
