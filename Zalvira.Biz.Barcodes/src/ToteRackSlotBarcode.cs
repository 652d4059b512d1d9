/*
 * Builds and splits tote rack slot barcodes made of a fixed prefix, work station, dash and item
 * condition. Setting WorkStation or ItemConditionEnum regenerates Barcode, and setting Barcode
 * re-parses both parts, but only when the changed field already held a value, so each constructor
 * starts the first generate or parse itself.
 */
using System;
namespace Zalvira.Biz.Barcodes
{
    public class ToteRackSlotBarcode
    {
        private const string TOTE_RACK_SLOT_PREFIX = "NS05";

        private string _WorkStation;
        public string WorkStation
        {
            get { return _WorkStation; }
            set
            {
                if (_WorkStation != value)
                {
                    // A first assignment from null skips regeneration, so a constructor can set
                    // both parts before the barcode is built.
                    var regen = (_WorkStation != null);
                    _WorkStation = value;
                    if(regen) { GenerateBarcode(); }
                }
            }
        }
        private string _ItemConditionEnum;
        public string ItemConditionEnum
        {
            get { return _ItemConditionEnum; }
            set
            {
                if (_ItemConditionEnum != value)
                {
                    var regen = (_ItemConditionEnum != null);
                    _ItemConditionEnum = value;
                    if (regen) { GenerateBarcode(); }
                }
            }
        }

        private string _Barcode;
        public string Barcode
        {
            get { return _Barcode; }
            set
            {
                if (_Barcode != value)
                {
                    var regen = (_Barcode != null);
                    _Barcode = value;
                    if (regen) { ParseBarcode(); }
                }
            }
        }
        public ToteRackSlotBarcode(string barcode)
        {
            Barcode = barcode;
            ParseBarcode();
        }
        public ToteRackSlotBarcode(string workStation, string itemCondition)
        {
            WorkStation = workStation;
            ItemConditionEnum = itemCondition;
            GenerateBarcode();
        }
        private void GenerateBarcode()
        {
            // Assigning Barcode here calls ParseBarcode when Barcode was already set, writing the
            // same parts back.
            Barcode = GenerateBarcode(WorkStation, _ItemConditionEnum);
        }
        private void ParseBarcode()
        {
            // For example "NS05A1-Good" yields work station "A1" and condition "Good"; anything
            // after a second dash is ignored.
            var barcodeParts = Barcode.Replace(TOTE_RACK_SLOT_PREFIX, string.Empty).Split('-');
            // Without a dash both parts keep their previous values.
            if(barcodeParts.Length == 1) { return; }
            _WorkStation = barcodeParts[0];
            _ItemConditionEnum = barcodeParts[1];
        }
        public static string GenerateBarcode(string workStation, string itemConditionName) => $"{TOTE_RACK_SLOT_PREFIX}{workStation}-{itemConditionName}";
    }
}
