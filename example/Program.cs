/*
 * Runs one save-and-reload round trip for a customer credit-rating change bill. Main checks the
 * four arguments and fills a new bill's omodel, then calls AddBill. It then loads whatever
 * HInterID that omodel holds afterwards into a second instance through ShowBill and prints it.
 * Exit code 1 means bad arguments or a failed reload.
 */
using System;
using System.Globalization;
using DAL;
using Pub_Class;

namespace Example
{
    /// <summary>
    /// Saves a customer credit-rating change from the command line, loads it back by its new
    /// HInterID and prints it. The databases are the SQL Server stand-in's files (App.config).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            double dOldRating, dNewRating;
            // Ratings use NumberStyles.Float with the invariant culture, so "1500.5" parses on any
            // machine. "1,500" fails, because Float allows no group separators, and the run ends
            // with the usage line and 1.
            if (args.Length != 4
                || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dOldRating)
                || !double.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dNewRating))
            {
                Console.WriteLine("usage: Example.exe <customer id> <old rating> <new rating> <reason>   (ratings are credit amounts)");
                return 1;
            }
            string sReturn = "";
            // ClsPub.CurUserName is static state, so it is set once before any bill call.
            ClsPub.CurUserName = "example";

            ClsXs_CusRatingChangeBill oBill = new ClsXs_CusRatingChangeBill();
            // The bill number is "CR" plus 12 digits of local time down to the second.
            oBill.omodel.HBillNo = "CR" + DateTime.Now.ToString("yyMMddHHmmss");
            oBill.omodel.HDate = DateTime.Today;
            oBill.omodel.HYear = DateTime.Today.Year;
            oBill.omodel.HPeriod = DateTime.Today.Month;
            oBill.omodel.HCusID = ClsPub.isLong(args[0]);
            oBill.omodel.HOldRating = dOldRating;
            oBill.omodel.HNewRating = dNewRating;
            oBill.omodel.HReason = args[3];
            oBill.AddBill(ref sReturn);
            Console.WriteLine("Saved as HInterID " + oBill.omodel.HInterID);

            // A fresh instance, so the printed values come from ShowBill's load and not from the
            // model filled in above.
            ClsXs_CusRatingChangeBill oShown = new ClsXs_CusRatingChangeBill();
            if (!oShown.ShowBill(oBill.omodel.HInterID, ref sReturn))
            {
                Console.WriteLine(sReturn);
                return 1;
            }
            Console.WriteLine("Bill " + oShown.omodel.HBillNo + " of " + oShown.omodel.HDate.ToString("yyyy-MM-dd") + " by " + oShown.omodel.HMaker);
            // The ratings are printed with the current culture, so the decimal separator may
            // differ from the invariant one required on input.
            Console.WriteLine("Customer " + oShown.omodel.HCusID + ": rating " + oShown.omodel.HOldRating + " -> " + oShown.omodel.HNewRating);
            Console.WriteLine("Reason: " + oShown.omodel.HReason);
            return 0;
        }
    }
}
