/*
 * Persists virtual-warehouse rows in the Gy_VirtualWarehouse table from the public oModel. AddNew
 * and ModifyByID each build one statement and run it inside an oCn transaction. ModifyByID also
 * renumbers through h_p_Gy_UpdateNumber using HOldNumber. Both end by setting HEndflag=0 on the
 * parent row and roll back on any exception. HavParentCode finds another row with a given number.
 * UPDateSPFlag sets HSPFlag on a single row outside any transaction.
 */
using System;
using System.Data;
using SQLHelper;
using Pub_Class;
using Model;
using DBUtility;

namespace DAL
{

	public class ClsGy_VirtualWarehouse_Ctl : ClsGy_Base_Ctl
	{
		#region 初始化

        public ClsGy_VirtualWarehouse_Model oModel = new ClsGy_VirtualWarehouse_Model();
        ClsCN oCn = new ClsCN();
        /// <summary>
        /// Passed by ModifyByID to the renumbering procedure as the previous number; null is turned
        /// into an empty string by SqlText.
        /// </summary>
        public string HOldNumber;

        public ClsGy_VirtualWarehouse_Ctl()
		{
			MvarItemKey="Gy_VirtualWarehouse";
			MvarReportTitle="虚仓仓库设置";
			oModel=new ClsGy_VirtualWarehouse_Model();

		}
		#endregion

        /// <summary>
        /// Doubles single quotes for embedding in a quoted SQL literal, so A'B becomes A''B; null
        /// becomes an empty string.
        /// </summary>
        private static string SqlText(object oValue)
        {
            return oValue == null ? "" : oValue.ToString().Replace("'", "''");
        }

		/// <summary>
		/// Inserts one row and marks its parent non-leaf in a single transaction.
		/// </summary>
		public override bool AddNew()
		{
			try
			{
				oCn.BeginTran();
				// Values follow the column list in order. HUseFlag and HMakeEmp go in as quoted
				// text, HEmpID and HVirtualSPGroupID go in unquoted, and HEndFlag, HStopflag and
				// HSPFlag each become 1 or 0.
				oCn.RunProc("Insert into " + MvarItemKey+"  (HNumber,HName,HShortNumber,HParentID,HLevel,HEndFlag,HStopflag,HRemark,HHelpCode,HUseFlag,HMakeEmp,HEmpID,HAddress,HPhone,HSPFlag,HVirtualSPGroupID)  Values('" 
									+ SqlText(oModel.HNumber) + "','"
                                    + SqlText(oModel.HName) + "','"
                                    + SqlText(oModel.HShortNumber) + "'," 
									+ oModel.HParentID.ToString() + ","
									+ oModel.HLevel.ToString() + ","
									+ Convert.ToString(oModel.HEndFlag ? 1 : 0) + ","
									+ Convert.ToString(oModel.HStopflag ? 1 : 0) + ",'" 					
									+ SqlText(oModel.HRemark) + "','"
                                    + SqlText(oModel.HHelpCode) + "','"
                                    + SqlText(oModel.HUseFlag) + "','"
                                    + SqlText(oModel.HMakeEmp) + "',"
                                    + oModel.HEmpID.ToString() + ",'"
                                    + SqlText(oModel.HAddress) + "','"
                                    + SqlText(oModel.HPhone) + "',"
                                    + Convert.ToString(oModel.HSPFlag ? 1 : 0) + ","
									+ oModel.HVirtualSPGroupID.ToString() + ")", ref ClsPub.sExeReturnInfo);	

                //上级代码设为非末级代码
				
				oCn.RunProc("Update "+ MvarItemKey+ " set HEndflag=0 where HItemID=" + oModel.HParentID, ref ClsPub.sExeReturnInfo);

				// Commit runs only after both statements succeeded; a parent ID matching no row
				// leaves the second update with nothing to change.
				oCn.Commit();
				return true;

			}
			catch(Exception ex)
			{
				// Undoes the partial insert and parent update, then rethrows.
				oCn.RollBack();				
				throw ex;
			}
		}

		/// <summary>
		/// Overwrites row sItemID with every model field, including HSPFlag, so a saved true flag
		/// is reset to 0 if the model holds false.
		/// </summary>
		public override bool ModifyByID(Int64 sItemID)
		{
			try
			{
				oCn.BeginTran();
				oCn.RunProc("Update "+ MvarItemKey+ " set  HNumber='" + SqlText(oModel.HNumber)
										+ "',HName='" + SqlText(oModel.HName) 
                                        + "',HShortNumber='" + SqlText(oModel.HShortNumber) 
                                        + "',HLevel=" + oModel.HLevel.ToString() 
										+ ",HParentID=" + oModel.HParentID.ToString() 
										+ ",HEndflag=" + Convert.ToString(oModel.HEndFlag ? 1 : 0) 
										+ ",HStopflag=" + Convert.ToString(oModel.HStopflag ? 1 : 0) 
										+ ",HHelpCode='" + SqlText(oModel.HHelpCode) 
                                        + "',HUseFlag='" + SqlText(oModel.HUseFlag)
                                        + "',HMakeEmp='" + SqlText(oModel.HMakeEmp)
                                        + "',HEmpID=" + oModel.HEmpID.ToString()
                                        + ",HAddress='" + SqlText(oModel.HAddress)
                                        + "',HPhone='" + SqlText(oModel.HPhone)
                                        + "',HSPFlag=" + Convert.ToString(oModel.HSPFlag ? 1 : 0)
                                        + ",HVirtualSPGroupID=" + oModel.HVirtualSPGroupID.ToString()
                                        + ",HRemark= '" + SqlText(oModel.HRemark) + "' Where HItemID=" + sItemID, ref ClsPub.sExeReturnInfo);	

                //修改编号子阶代码
				oCn.RunProc("exec h_p_Gy_UpdateNumber '" + MvarItemKey + "','" + SqlText(oModel.HNumber) + ".','" + SqlText(HOldNumber) + ".'",  ref ClsPub.sExeReturnInfo);	

                //上级代码设为非末级代码
                oCn.RunProc("Update " + MvarItemKey + " set HEndflag=0 where HItemID=" + oModel.HParentID, ref ClsPub.sExeReturnInfo);
				
				// The renumbering step received each number with a trailing dot, so 02.01 was sent
				// as '02.01.'; commit applies it together with the row and parent updates.
				oCn.Commit();
				return true;

			}
			catch(Exception ex)
			{
				// Any failure among the three statements rolls back all of them.
				oCn.RollBack();
				throw ex;
			}
		}

		/// <summary>
		/// Returns true when a row other than sItemID has number sCode and HEndflag=0; rows still
		/// marked as leaf are not matched, and the stop flag is not checked.
		/// </summary>
		public override bool HavParentCode(String sCode,Int64 sItemID)
		{
			DataSet oDs;
			try
			{  
				oDs = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HEndflag=0 and HNumber='" + SqlText(sCode)  + "' and HItemID<>"+ sItemID, MvarItemKey,ref ClsPub.sExeReturnInfo);
                if (oDs.Tables[0].Rows.Count == 0) return false;

                // On a match the found ID replaces oModel.HItemID; the first returned row is used
                // when several match.
                oModel.HItemID = Convert.ToInt64(oDs.Tables[0].Rows[0]["HItemID"]);
                return true;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Sets HSPFlag to 1 for row sItemID only, leaving other columns and the parent untouched.
        /// It runs outside BeginTran/Commit, so nothing is rolled back here on failure. It returns
        /// true whenever no exception is thrown, even if no row has that ID.
        /// </summary>
        public bool UPDateSPFlag(Int64 sItemID)
        {
            string cmd = "update " + MvarItemKey + " set HSPFlag=1 Where HItemID=" + sItemID;
            try
            {
                oCn.RunProcReturn(cmd, MvarItemKey, ref ClsPub.sExeReturnInfo);
                return true;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
	}
}
