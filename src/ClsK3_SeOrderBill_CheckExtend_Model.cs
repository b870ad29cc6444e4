/*
 * Holds one record of check data for an order bill, as plain public fields: the bill and customer
 * identifiers, who reversed it and when, five checker/date/note groups, the current and next
 * checker, and a status. The constructor does no work, so every field starts at its type's
 * default.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using SQLHelper;
using Pub_Control;
using Pub_Class;
using DBUtility;
using Model;


namespace DAL
{
    public class ClsK3_SeOrderBill_CheckExtend_Model
    {
        public Int64 HItemID;
        public Int64 HInterID;
        public string HBillNo;
        public string HCusNumber;
        public Int64 HCusID;
        public string HBacker;
        public DateTime HBackDate;
        public string HDataChecker;
        /// <summary>
        /// The check dates in all five groups are strings, unlike HBackDate, which is a DateTime,
        /// so any formatting or parsing happens wherever the values are written or read.
        /// </summary>
        public string HDataCheckDate;
        public string HDataCheckNote;
        public string HOverRateChecker;
        public string HOverRateCheckDate;
        public string HOverRateCheckNote;
        public string HProdAbilityChecker;
        public string HProdAbilityCheckDate;
        public string HProdAbilityCheckNote;
        public string HCostChecker;
        public string HCostCheckDate;
        public string HCostCheckNote;
        public string HAccAgeChecker;
        public string HAccAgeCheckDate;
        public string HAccAgeCheckNote;

        public string HNowChecker;
        public string HNextChecker;
        public Int64 HStatus;

        public ClsK3_SeOrderBill_CheckExtend_Model()
        {

        }
    }

}
