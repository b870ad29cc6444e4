/*
 * Plain holder for one private buyer node in the Gy_SingleBuyer tree, with personal and address
 * fields and no logic.
 */
using System;

namespace Model
{
    /// <summary>
    /// Private buyer record in the Gy_SingleBuyer tree, with personal and address data.
    /// </summary>
    public class ClsGy_SingleBuyer_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;
        public string HHelpCode;
        public string HShortNumber;
        public Int64 HParentID;
        public Int64 HLevel;
        public bool HEndFlag;
        public bool HStopflag;
        public string HRemark;
        public Int64 HEmpID;
        public string HSex;
        /// <summary>
        /// HBirthDay and HAge are separate strings, and nothing derives one from the other, so they
        /// can disagree.
        /// </summary>
        public string HBirthDay;
        public string HAge;
        public string HLinkPhone;
        public string HEmail;
        public string HQQ;
        public string HIDCard;
        public Int64 HAreaUserID;
        public string HBuildingNo;
        public string HRoomNo;
        public string HAddress;

        public ClsGy_SingleBuyer_Model()
        {

        }
    }
}
