/*
 * Saves personal-buyer rows in the Gy_SingleBuyer table from the public oModel, which holds the
 * tree fields and the contact, identity and address fields. AddNew and ModifyByID build one SQL
 * statement from the model and run it inside a transaction on oCn. ModifyByID then calls
 * h_p_Gy_UpdateNumber with the new HNumber and HOldNumber. Both methods finish by marking the
 * parent row as non-leaf. A failure at any step rolls back the whole transaction and rethrows.
 * HavParentCode finds another active row by number and copies its ID into oModel.HItemID.
 */
using System;
using System.Data;
using SQLHelper;
using Pub_Class;
using Model;
using DBUtility;

namespace DAL
{

	public class ClsGy_SingleBuyer_Ctl : ClsGy_Base_Ctl
	{
		#region 初始化

        public ClsGy_SingleBuyer_Model oModel = new ClsGy_SingleBuyer_Model();
        ClsCN oCn = new ClsCN();
        /// <summary>
        /// Used only in ModifyByID as the previous number sent to the renumbering procedure; if
        /// unset it is null and SqlText turns it into an empty string.
        /// </summary>
        public string HOldNumber;

        public ClsGy_SingleBuyer_Ctl()
		{
			MvarItemKey="Gy_SingleBuyer";
			MvarReportTitle="个人买家设置";
			// Replaces the model created by the field initializer, so a new controller always
			// starts with an empty model.
			oModel=new ClsGy_SingleBuyer_Model();
            
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so each value stays inside its SQL literal, so D'Arcy becomes
        /// D''Arcy; null becomes an empty string.
        /// </summary>
        private static string SqlText(object oValue)
        {
            return oValue == null ? "" : oValue.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Inserts the buyer row and marks its parent non-leaf in one transaction, reading every
        /// value from oModel at the moment of the call.
        /// </summary>
        public override bool AddNew()
		{
			try
			{
				oCn.BeginTran();
				// SqlText takes any object and uses its ToString text, so HBirthDay, HAge and the
				// other contact fields are written as quoted text whatever their model type.
				// HEmpID, HParentID and HLevel are written unquoted, and each flag becomes 1 or 0.
				oCn.RunProc("Insert into " + MvarItemKey+"  (HNumber,HName,HHelpCode,HShortNumber,HParentID,HLevel,HEndFlag,HStopflag,HRemark,HEmpID,HSex,HBirthDay,HAge,HLinkPhone,HEmail,HQQ,HIDCard,HAreaUserID,HBuildingNo,HRoomNo,HAddress)  Values('" 
									+ SqlText(oModel.HNumber) + "','"
                                    + SqlText(oModel.HName) + "','"
                                    + SqlText(oModel.HHelpCode) + "','"
                                    + SqlText(oModel.HShortNumber) + "'," 
									+ oModel.HParentID.ToString() + ","
									+ oModel.HLevel.ToString() + ","
									+ Convert.ToString(oModel.HEndFlag ? 1 : 0) + ","
									+ Convert.ToString(oModel.HStopflag ? 1 : 0) + ",'" 					
									+ SqlText(oModel.HRemark) + "',"
                                    + oModel.HEmpID + ",'"
                                    + SqlText(oModel.HSex) + "','"
                                    + SqlText(oModel.HBirthDay) + "','"
                                    + SqlText(oModel.HAge) + "','"
                                    + SqlText(oModel.HLinkPhone) + "','"
                                    + SqlText(oModel.HEmail) + "','"
                                    + SqlText(oModel.HQQ) + "','"
                                    + SqlText(oModel.HIDCard) + "','"
                                    + SqlText(oModel.HAreaUserID) + "','"
                                    + SqlText(oModel.HBuildingNo) + "','"
                                    + SqlText(oModel.HRoomNo) + "','"
                                    + SqlText(oModel.HAddress) + "')", ref ClsPub.sExeReturnInfo);	

                //上级代码设为非末级代码				
				oCn.RunProc("Update "+ MvarItemKey+ " set HEndflag=0 where HItemID=" + oModel.HParentID, ref ClsPub.sExeReturnInfo);

				// Reached only when the insert and the parent update both succeeded; a parent ID
				// that matches no row leaves the update with nothing to change.
				oCn.Commit();
				return true;

			}
			catch(Exception ex)
			{
				// Undoes whatever part of the insert and parent update has run, then passes the
				// exception on unchanged.
				oCn.RollBack();				
				throw ex;
			}
		}

        /// <summary>
        /// Overwrites every column of row sItemID, including all contact fields, so values left
        /// empty in oModel overwrite stored data with empty text.
        /// </summary>
        public override bool ModifyByID(Int64 sItemID)
		{
			try
			{
				oCn.BeginTran();
				// The WHERE clause uses sItemID rather than oModel.HItemID; HEmpID, HLevel and
				// HParentID are concatenated unquoted while text fields go through SqlText inside
				// quotes.
				oCn.RunProc("Update "+ MvarItemKey+ " set  HNumber='" + SqlText(oModel.HNumber)
									+ "',HName='" + SqlText(oModel.HName) 
                                    + "',HShortNumber='" + SqlText(oModel.HShortNumber) 
									+ "',HHelpCode='" + SqlText(oModel.HHelpCode)
                                    + "',HLevel=" + oModel.HLevel 
									+ ",HParentID=" + oModel.HParentID
                                    + ",HEmpID=" + oModel.HEmpID
                                    + ",HSex='" + SqlText(oModel.HSex)
                                    + "',HBirthDay='" + SqlText(oModel.HBirthDay)
                                    + "',HAge='" + SqlText(oModel.HAge)
                                    + "',HLinkPhone='" + SqlText(oModel.HLinkPhone)
                                    + "',HEmail='" + SqlText(oModel.HEmail)
                                    + "',HQQ='" + SqlText(oModel.HQQ)
                                    + "',HIDCard='" + SqlText(oModel.HIDCard)
                                    + "',HAreaUserID='" + SqlText(oModel.HAreaUserID)
                                    + "',HBuildingNo='" + SqlText(oModel.HBuildingNo)
                                    + "',HRoomNo='" + SqlText(oModel.HRoomNo)
                                    + "',HAddress='" + SqlText(oModel.HAddress) 
									+ "',HEndflag=" + Convert.ToString(oModel.HEndFlag ? 1 : 0) 
									+ ",HStopflag=" + Convert.ToString(oModel.HStopflag ? 1 : 0) 
									+ ",HRemark= '" + SqlText(oModel.HRemark) + "' Where HItemID=" + sItemID, ref ClsPub.sExeReturnInfo);	

                //修改编号子阶代码
				oCn.RunProc("exec h_p_Gy_UpdateNumber '" + MvarItemKey + "','" + SqlText(oModel.HNumber) + ".','" + SqlText(HOldNumber) + ".'",  ref ClsPub.sExeReturnInfo);	

                //上级代码设为非末级代码
                oCn.RunProc("Update " + MvarItemKey + " set HEndflag=0 where HItemID=" + oModel.HParentID, ref ClsPub.sExeReturnInfo);

				// Commit covers the row update, the renumbering call, which gets each number with
				// a trailing dot such as '01.03.', and the parent update.
				oCn.Commit();
				return true;

			}
			catch(Exception ex)
			{
				// A failure in any of the three statements rolls back all of them before the
				// exception is rethrown.
				oCn.RollBack();
				throw ex;
			}
		}
        
        /// <summary>
        /// Returns true when a row other than sItemID has number sCode and HStopflag=0; false when
        /// no such row exists.
        /// </summary>
        public override bool HavParentCode(String sCode, Int64 sItemID)
        {
            DataSet oDs;
            try
            {  //停用的标记不能的找
                oDs = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where  HStopflag=0 and HNumber='" + SqlText(sCode) + "' and HItemID<>" + sItemID, MvarItemKey, ref ClsPub.sExeReturnInfo);

                if (oDs.Tables[0].Rows.Count == 0) return false;
                // The matched row's ID replaces oModel.HItemID; with several matches the first row
                // returned wins.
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
