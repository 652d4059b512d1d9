using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A box size the account ships in, with inside dimensions in whole inches.
    /// </summary>
    public class ShippingBox : Poco
    {
        private bool _Enabled;

        public ShippingBox() : base(true) { }

        [DataMember]
        public int ShippingBoxId { get; set; }

        [DataMember]
        public int Width { get; set; }

        [DataMember]
        public int Height { get; set; }

        [DataMember]
        public int Depth { get; set; }

        public int Volume { get { return Width * Height * Depth; } }

        [DataMember]
        public bool Enabled
        {
            get { return _Enabled; }
            set { SetProperty(ref _Enabled, value); }
        }

        /// <summary>
        /// The enabled, predefined boxes an item of this size fits in with the padding on every
        /// side, smallest first; empty while there are no boxes (null).
        /// </summary>
        public static IReadOnlyList<ShippingBox> FilterShippingBoxOptions(IEnumerable<ShippingBox> boxes, decimal packagePadding, decimal width, decimal height, decimal length)
        {
            if (boxes == null) return new List<ShippingBox>();
            return boxes.Where(b => b.Enabled).Predefined().Filter(packagePadding, width, height, length).OrderByVolume().ToList();
        }
    }
}
