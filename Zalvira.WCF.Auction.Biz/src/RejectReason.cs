using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A reason a product is rejected during sorting (a defect or another reason).
    /// </summary>
    public class RejectReason : Poco
    {
        private bool _Enabled;

        public RejectReason() : base(true) { }

        [DataMember]
        public int RecycleReasonID { get; set; }

        [DataMember]
        public string Reason { get; set; }

        [DataMember]
        public bool IsDefect { get; set; }

        [DataMember]
        public bool Enabled
        {
            get { return _Enabled; }
            set { SetProperty(ref _Enabled, value); }
        }
    }
}
