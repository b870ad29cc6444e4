/*
 * Holds a customs clearance invoice as a header that extends ClsXt_BaseBillMain and goods lines.
 * The header keeps shipping and document details mostly as free-text strings, while the lines keep
 * weights, price and money as doubles. Neither class converts, totals or validates anything, so
 * header totals and line values can disagree.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a customs clearance invoice (Xs_ClearCustInvoiceBillMain).
    /// </summary>
    public class ClsXs_ClearCustInvoiceBillMain : ClsXt_BaseBillMain
    {
        public Int64 HYear;
        public Int64 HPeriod;
        public string HBillType;
        public string HBillSubType;
        public int HBillStatus;
        public Int64 HCheckItemNowID;
        public Int64 HCheckItemNextID;
        public Int64 HCheckFlowID;
        public string HRemark;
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
        public string HTO;
        public string HCommercialInvoiceNo;
        /// <summary>
        /// HDate2 is a DateTime defaulting to DateTime.MinValue, while HETD and HDateOfIssue are
        /// strings, so dates on this header take two different forms.
        /// </summary>
        public DateTime HDate2;
        public string HPortOfLoad;
        public string HPortOfDischarge;
        public string HETD;
        public string HLCNo;
        public string HDateOfIssue;
        public string HFOBPort;
        public string HVesselName;
        public string HContainerNo;
        public string HBLNo;
        /// <summary>
        /// HTotal, HGrossWeight and HMeasurement are strings. Summing line weights into them needs
        /// an explicit conversion by the caller.
        /// </summary>
        public string HTotal;
        public string HContainer;
        public string HGrossWeight;
        public string HMeasurement;
        public string HShipMark;

        /// <summary>
        /// Leaves each field declared here at its default: 0 for numbers, null for strings, false
        /// for HCloseType, DateTime.MinValue for HDate2.
        /// </summary>
        public ClsXs_ClearCustInvoiceBillMain()
        {

        }
    }

    /// <summary>
    /// One goods line of a customs clearance invoice (Xs_ClearCustInvoiceBillSub).
    /// </summary>
    public class ClsXs_ClearCustInvoiceBillSub
    {
        public Int64 HInterID;
        public string HBillNo_bak;
        public Int64 HEntryID;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        public double HRelationQty;
        public double HRelationMoney;
        public string HCloseMan;
        public bool HCloseType;
        public DateTime HEntryCloseDate;
        public string HRemark;
        public Int64 HMaterID;
        public Int64 HUnitID;
        public string HSPEC;
        public string HDescription;
        public double HNetWeight;
        /// <summary>
        /// Net and gross weights are separate doubles. Nothing requires gross to be at least net.
        /// </summary>
        public double HGrossWeight;
        public double HPrice;
        /// <summary>
        /// Not computed from HPrice: a line with HPrice 7 keeps HMoney at 0 until it is assigned.
        /// </summary>
        public double HMoney;

        public ClsXs_ClearCustInvoiceBillSub()
        {

        }
    }
}
