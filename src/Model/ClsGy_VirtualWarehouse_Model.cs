/*
 * Plain holder for one Gy_VirtualWarehouse tree node, with contact data and a storage-location
 * group.
 */
using System;

namespace Model
{
    /// <summary>
    /// Virtual warehouse record in the Gy_VirtualWarehouse tree.
    /// </summary>
    public class ClsGy_VirtualWarehouse_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;
        public string HShortNumber;
        public Int64 HParentID;
        public Int64 HLevel;
        public bool HEndFlag;
        public bool HStopflag;
        public string HRemark;
        public string HHelpCode;
        /// <summary>
        /// HUseFlag is a string, while HStopflag and HSPFlag are bools.
        /// </summary>
        public string HUseFlag;
        public string HMakeEmp;
        public Int64 HEmpID;
        public string HAddress;
        public string HPhone;
        public bool HSPFlag;
        public Int64 HVirtualSPGroupID;

        public ClsGy_VirtualWarehouse_Model()
        {

        }
    }
}
