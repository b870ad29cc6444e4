/*
 * Plain holder for a K3 material with unit data, decimal counts and packing prices, and no logic.
 */
using System;

namespace Model
{
    /// <summary>
    /// K3 material record with unit, decimals, barcode data and packing prices.
    /// </summary>
    public class ClsK3_Material_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;
        public string HModel;
        public bool HStopflag;
        public string HRemark;
        public string HhgNumber;
        public string HBarCode;
        public bool HPhaseFlag;
        public Int64 HUnitID;
        public string HUnitNumber;
        public string HUnitName;
        /// <summary>
        /// HQtyDecimal and HPriceDecimal are plain Int64 values that nothing here applies to
        /// HQty-style figures.
        /// </summary>
        public Int64 HQtyDecimal;
        public Int64 HPriceDecimal;
        public Int64 HProcID;
        /// <summary>
        /// The packing prices are float, about 7 significant digits, unlike the double amounts in
        /// the bill models.
        /// </summary>
        public float HBigPackPrice;
        public float HColorMidPackPrice;
        public float HWhiteMidPackPrice;
        public float HColorSmlPackPrice;
        public float HWhiteSmlPackPrice;
        public float HPaperCardPrice;
        public float HPlasticBagPrice;
        public float HPlasticCardPrice;

        public ClsK3_Material_Model()
        {

        }
    }
}
