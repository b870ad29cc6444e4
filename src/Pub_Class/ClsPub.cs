using System;
using System.Data;
using System.Globalization;
using SQLHelper;

namespace Pub_Class
{
    /// <summary>
    /// Shared helpers of the library: the logged-in user, the last execution message, value
    /// conversions that never throw, the server date and the local bill-ID sequence.
    /// </summary>
    public class ClsPub
    {
        /// <summary>
        /// The status a bill is checked in: a new bill, or one being changed.
        /// </summary>
        public enum Enum_BillStatus
        {
            BillStatus_AddNew = 1,
            BillStatus_Modify = 2
        }

        /// <summary>
        /// How a lookup dialog was closed; the default means not confirmed.
        /// </summary>
        public enum Enum_OKTag
        {
            OKNotShow = 0,
            OkShow = 1
        }

        public static string CurUserName = "";
        public static string sExeReturnInfo = "";

        private static bool TryNumber(object oValue, out decimal dValue)
        {
            dValue = 0;
            if (oValue == null || oValue is DBNull)
            {
                return false;
            }
            if (oValue is bool)
            {
                dValue = (bool)oValue ? 1 : 0;
                return true;
            }
            if (oValue is IConvertible && !(oValue is string) && !(oValue is DateTime))
            {
                try
                {
                    dValue = Convert.ToDecimal(oValue, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            string sValue = oValue.ToString().Trim();
            return decimal.TryParse(sValue, NumberStyles.Any, CultureInfo.CurrentCulture, out dValue)
                || decimal.TryParse(sValue, NumberStyles.Any, CultureInfo.InvariantCulture, out dValue);
        }

        public static long isLong(object oValue)
        {
            decimal dValue;
            return TryNumber(oValue, out dValue) ? (long)decimal.Truncate(dValue) : 0;
        }

        public static int isInt(object oValue)
        {
            decimal dValue;
            return TryNumber(oValue, out dValue) ? (int)decimal.Truncate(dValue) : 0;
        }

        public static double isDoule(object oValue)
        {
            decimal dValue;
            return TryNumber(oValue, out dValue) ? (double)dValue : 0;
        }

        public static float isSingle(object oValue)
        {
            decimal dValue;
            return TryNumber(oValue, out dValue) ? (float)dValue : 0;
        }

        public static bool isBool(object oValue)
        {
            decimal dValue;
            if (oValue is string)
            {
                bool bValue;
                if (bool.TryParse(((string)oValue).Trim(), out bValue))
                {
                    return bValue;
                }
            }
            return TryNumber(oValue, out dValue) && dValue != 0;
        }

        /// <summary>
        /// A date, or 1900-01-01 (the date SQL Server gives an empty value) when there is none.
        /// </summary>
        public static DateTime isDate(object oValue)
        {
            DateTime dDate = new DateTime(1900, 1, 1);
            if (oValue is DateTime)
            {
                return (DateTime)oValue;
            }
            if (oValue == null || oValue is DBNull)
            {
                return dDate;
            }
            string sValue = oValue.ToString().Trim();
            if (DateTime.TryParse(sValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out dDate)
                || DateTime.TryParse(sValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dDate))
            {
                return dDate;
            }
            return new DateTime(1900, 1, 1);
        }

        public static string isStrNull(object oValue)
        {
            return oValue == null || oValue is DBNull ? "" : oValue.ToString();
        }

        public static string BoolToString(bool bValue)
        {
            return bValue ? "1" : "0";
        }

        /// <summary>
        /// The current date and time of the Local database server, as text.
        /// </summary>
        public static string GetServerDate(long iType)
        {
            DataSet ds = new ClsCN().RunProcReturn("select getdate()", "GetServerDate");
            return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// Hands out the next local HInterID of the bill type, in a transaction of its own.
        /// </summary>
        public static long CreateBillID(string sBillType, ref string sReturn)
        {
            ClsCN oCn = new ClsCN();
            try
            {
                oCn.BeginTran();
                oCn.RunProcReturn("update Xt_BillID set HMaxID=HMaxID+1 where HBillType=@p0", "Xt_BillID", sBillType);
                oCn.RunProcReturn("insert into Xt_BillID (HBillType,HMaxID) select @p0,1 where not exists (select HBillType from Xt_BillID where HBillType=@p0)", "Xt_BillID", sBillType);
                DataSet ds = oCn.RunProcReturn("select HMaxID from Xt_BillID where HBillType=@p0", "Xt_BillID", sBillType);
                oCn.Commit();
                return isLong(ds.Tables[0].Rows[0][0]);
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oCn.RollBack();
                throw;
            }
        }
    }
}
