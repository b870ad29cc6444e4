/*
 * Holds a temporary accommodation checkout as a header that extends ClsXt_BaseBillMain and guest
 * lines. The header adds approval-flow, status and audit fields, and each line adds a guest's
 * name, company, phone and room placement ids. Both classes are plain field holders with no logic.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a temporary accommodation checkout bill (OF_EmpTempRoomQuitBillMain).
    /// </summary>
    public class ClsOF_EmpTempRoomQuitBillMain : ClsXt_BaseBillMain
    {
        public Int64 HYear;
        public Int64 HPeriod;
        public string HBillType;
        public string HBillSubType;
        /// <summary>
        /// An int, unlike the Int64 ids around it, so copying it from a 64-bit value needs an
        /// explicit cast.
        /// </summary>
        public int HBillStatus;
        /// <summary>
        /// HCheckItemNowID, HCheckItemNextID and HCheckFlowID are separate stored ids. Nothing here
        /// moves a bill from one check item to the next.
        /// </summary>
        public Int64 HCheckItemNowID;
        public Int64 HCheckItemNextID;
        public Int64 HCheckFlowID;
        public string HRemark;
        /// <summary>
        /// Header dates are strings, so any text is accepted and an unset date is null.
        /// </summary>
        public string HBackDate;
        public string HBacker;
        public string HCheckDate;
        public string HChecker;
        public string HMaker;
        public string HMakeDate;
        public string HUpDateDate;
        public string HUpDater;
        public string HCloseDate;
        public string HCloseMan;
        public bool HCloseType;
        public string HDeleteDate;
        public string HDeleteMan;
        public Int64 HManagerID;
        public Int64 HKeepID;
        public string HRequestNote;
        public string HMainSourceBillType;
        public Int64 HMainSourceInterID;
        public Int64 HMainSourceEntryID;
        public string HMainSourceBillNo;

        public ClsOF_EmpTempRoomQuitBillMain()
        {

        }
    }

    /// <summary>
    /// One guest line of a temporary accommodation checkout bill (OF_EmpTempRoomQuitBillSub).
    /// </summary>
    public class ClsOF_EmpTempRoomQuitBillSub
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        public double HRelationQty;
        public double HRelationMoney;
        public string HCloseMan;
        public bool HCloseType;
        /// <summary>
        /// The line close date is a DateTime and so defaults to DateTime.MinValue, while the
        /// header's close date is a string that defaults to null.
        /// </summary>
        public DateTime HEntryCloseDate;
        public string HRemark;
        public string HEmpName;
        public string HCompName;
        public string HLinkPhone;
        public Int64 HDeptID;
        /// <summary>
        /// Building, house type and dorm ids are independent. Nothing here checks that the dorm
        /// belongs to the building.
        /// </summary>
        public Int64 HBuildingID;
        public Int64 HHouseTypeID;
        public Int64 HDormID;

        public ClsOF_EmpTempRoomQuitBillSub()
        {

        }
    }
}
