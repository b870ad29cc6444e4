/*
 * Holds a production packing bill as a header that extends ClsXt_BaseBillMain and scanned barcode
 * lines. The header records the production order and the pack barcode, and each line records an
 * item barcode, its quantity and who scanned it with what equipment. Neither class has logic.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a production packing bill (Sc_PackUnionBillMain).
    /// </summary>
    public class ClsSc_PackUnionBillMain : ClsXt_BaseBillMain
    {
        public Int64 HYear;
        public Int64 HPeriod;
        public int HBillStatus;
        public string HRemark;
        public Int64 HICMOInterID;
        public string HICMOBillNo;
        /// <summary>
        /// The pack barcode appears on the header and again on every line. Nothing here keeps the
        /// copies equal.
        /// </summary>
        public string HBarCode_Pack;
        public Int64 HMaterID;
        public Int64 HUnitID;
        public string HBacker;
        public string HBackDate;
        public string HChecker;
        public string HCheckDate;
        public string HMaker;
        public string HMakeDate;
        public string HUpDateDate;
        public string HUpDater;
        public string HCloseDate;
        public string HCloseMan;
        public string HDeleteDate;
        public string HDeleteMan;

        /// <summary>
        /// Leaves each field declared here at its default: 0 for ids and HBillStatus, null for
        /// strings.
        /// </summary>
        public ClsSc_PackUnionBillMain()
        {

        }
    }

    /// <summary>
    /// One scanned barcode line of a production packing bill (Sc_PackUnionBillSub).
    /// </summary>
    public class ClsSc_PackUnionBillSub
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HMaterID;
        public Int64 HUnitID;
        public double HQty;
        public Int64 HSourceID;
        public Int64 HEquipID;
        public Int64 HGroupID;
        public Int64 HWorkerID;
        /// <summary>
        /// A DateTime, so a line without a scan time holds DateTime.MinValue, not null.
        /// </summary>
        public DateTime HScanDate;
        public string HBarCode;
        public string HBarCode_Pack;
        public string HRemark;
        public string HCloseMan;
        public bool HCloseType;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        /// <summary>
        /// HRelationQty and HRelationMoney are separate from HQty. Nothing here updates them when
        /// HQty changes.
        /// </summary>
        public double HRelationQty;
        public double HRelationMoney;

        public ClsSc_PackUnionBillSub()
        {

        }
    }
}
