/*
 * Writes service-network rows to the Gy_SecNet table from the public oModel, which the caller
 * fills before AddNew or ModifyByID. Each write runs in one oCn transaction. AddNew inserts the
 * row and then marks the parent non-leaf. ModifyByID updates the row, runs h_p_Gy_UpdateNumber
 * with the new HNumber and HOldNumber, and then marks the parent. Any exception rolls back every
 * step and is rethrown. HavParentCode finds another active row with a given number and stores its
 * ID back into oModel.
 */
using System;
using System.Data;
using SQLHelper;
using Pub_Class;
using Model;
using DBUtility;

namespace DAL
{

	public class ClsGy_SecNet_Ctl : ClsGy_Base_Ctl
	{
		#region 初始化
        public ClsGy_SecNet_Model oModel = new ClsGy_SecNet_Model();
        ClsCN oCn = new ClsCN();
        /// <summary>
        /// Read only by ModifyByID, which passes it to the renumbering procedure as the previous
        /// number; if never assigned it is null, SqlText makes it empty, and only "." is sent.
        /// </summary>
        public string HOldNumber;

        public ClsGy_SecNet_Ctl()
		{
			MvarItemKey="Gy_SecNet";
			MvarReportTitle="服务网点设置";
			oModel=new ClsGy_SecNet_Model();

		}
		#endregion

        /// <summary>
        /// Doubles each single quote so the value fits in a quoted SQL literal, so it's becomes
        /// it''s; null becomes an empty string.
        /// </summary>
        private static string SqlText(object oValue)
        {
            return oValue == null ? "" : oValue.ToString().Replace("'", "''");
        }
                
		public override bool AddNew()
		{
			try
			{
				oCn.BeginTran();
				// Text columns pass through SqlText and are quoted, numeric columns go in
				// unquoted, and each flag is written as 1 or 0, so HEndFlag true with HStopflag
				// false writes 1,0.
				oCn.RunProc("Insert into " + MvarItemKey+"  (HNumber,HName,HHelpCode,HShortNumber,HParentID,HLevel,HEndFlag,HStopflag,HRemark,HOfficeID)  Values('" 
									+ SqlText(oModel.HNumber) + "','"
                                    + SqlText(oModel.HName) + "','"
                                    + SqlText(oModel.HHelpCode) + "','"
                                    + SqlText(oModel.HShortNumber) + "'," 
									+ oModel.HParentID.ToString() + ","
									+ oModel.HLevel.ToString() + ","
									+ Convert.ToString(oModel.HEndFlag ? 1 : 0) + ","
									+ Convert.ToString(oModel.HStopflag ? 1 : 0) + ",'" 					
									+ SqlText(oModel.HRemark) + "',"
                                    + oModel.HOfficeID.ToString() + ")", ref ClsPub.sExeReturnInfo);	

                //上级代码设为非末级代码
				
				oCn.RunProc("Update "+ MvarItemKey+ " set HEndflag=0 where HItemID=" + oModel.HParentID, ref ClsPub.sExeReturnInfo);

				// Commit is reached only when both statements succeeded; if HParentID matches no
				// HItemID the parent update changes no row and the commit still proceeds.
				oCn.Commit();
				return true;

			}
			catch(Exception ex)
			{
				// Undoes the insert and any parent update already run, then rethrows the exception
				// to the caller.
				oCn.RollBack();				
				throw ex;
			}
		}

		/// <summary>
		/// Overwrites row sItemID, not oModel.HItemID, so the caller picks the target row. The new
		/// and old numbers each get a trailing dot before they reach the procedure, so number 01.02
		/// is sent as '01.02.'.
		/// </summary>
		public override bool ModifyByID(Int64 sItemID)
		{
			try
			{
				oCn.BeginTran();
				oCn.RunProc("Update "+ MvarItemKey+ " set  HNumber='" + SqlText(oModel.HNumber)
									+ "',HName='" + SqlText(oModel.HName) 
                                    + "',HShortNumber='" + SqlText(oModel.HShortNumber) 
									+ "',HHelpCode='" + SqlText(oModel.HHelpCode)
									+ "',HLevel=" + oModel.HLevel.ToString() 
									+ ",HParentID=" + oModel.HParentID.ToString() 
									+ ",HEndflag=" + Convert.ToString(oModel.HEndFlag ? 1 : 0) 
									+ ",HStopflag=" + Convert.ToString(oModel.HStopflag ? 1 : 0) 
									+ ",HOfficeID=" + oModel.HOfficeID.ToString()
									+ ",HRemark= '" + SqlText(oModel.HRemark) + "' Where HItemID=" + sItemID, ref ClsPub.sExeReturnInfo);	

                //修改编号子阶代码
				oCn.RunProc("exec h_p_Gy_UpdateNumber '" + MvarItemKey + "','" + SqlText(oModel.HNumber) + ".','" + SqlText(HOldNumber) + ".'",  ref ClsPub.sExeReturnInfo);	

                //上级代码设为非末级代码
                oCn.RunProc("Update " + MvarItemKey + " set HEndflag=0 where HItemID=" + oModel.HParentID, ref ClsPub.sExeReturnInfo);

				oCn.Commit();
				return true;

			}
			catch(Exception ex)
			{
				// Rolls back the row update, the renumbering and the parent update together, so
				// none of them persists after a failure.
				oCn.RollBack();
				throw ex;
			}
		}

        /// <summary>
        /// Returns true when a row other than sItemID has HStopflag=0 and number sCode; passing the
        /// record's own ID keeps it from matching itself.
        /// </summary>
        public override bool HavParentCode(String sCode, Int64 sItemID)
        {
            DataSet oDs;
            try
            {
                oDs = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HStopflag=0 and HNumber='" + SqlText(sCode) + "' and HItemID<>" + sItemID, MvarItemKey, ref ClsPub.sExeReturnInfo);

                if (oDs.Tables[0].Rows.Count == 0) return false;

                // On a match the found row's ID overwrites oModel.HItemID; if several rows match,
                // the first returned is used.
                oModel.HItemID = Convert.ToInt64(oDs.Tables[0].Rows[0]["HItemID"]);
                return true;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
	}
}
