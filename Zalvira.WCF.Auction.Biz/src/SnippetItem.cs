using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A named piece of text that can be inserted into a product's text fields.
    /// </summary>
    public class SnippetItem : Poco
    {
        private string _Name;
        private string _Value;

        public SnippetItem() : base(true) { }

        public SnippetItem(string name, string value) : this()
        {
            Name = name;
            Value = value;
        }

        [DataMember]
        public int SnippetID { get; set; }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { SetProperty(ref _Name, value); }
        }

        [DataMember]
        public string Value
        {
            get { return _Value; }
            set { SetProperty(ref _Value, value); }
        }

        [DataMember]
        public SnippetFolder Parent { get; set; }

        /// <summary>
        /// Whether the snippet is currently inserted in the text being edited (not stored).
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
