using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A kind of container, holding the label templates used to print it.
    /// </summary>
    public class ContainerType : Poco
    {
        #region Model Properties
        /// <summary>
        ///     Primary key (identity)
        /// </summary>
        [DataMember]
        public int ContainerTypeID { get; set; }

        /// <summary>
        ///     Name
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { SetProperty(ref _Name, value, "Name"); }
        }
        private string _Name;

        /// <summary>
        ///     XamlTemplate filename for container label
        /// </summary>
        [DataMember]
        public string XamlTemplate
        {
            get { return _XamlTemplate; }
            set { SetProperty(ref _XamlTemplate, value, "XamlTemplate"); }
        }
        private string _XamlTemplate;

        /// <summary>
        ///     XAML filename for container manifest label
        /// </summary>
        [DataMember]
        public string XamlManifestTemplate
        {
            get { return _XamlManifestTemplate; }
            set { SetProperty(ref _XamlManifestTemplate, value, "XamlManifestTemplate"); }
        }
        private string _XamlManifestTemplate;

        /// <summary>
        /// Is this container type enabled
        /// </summary>
        [DataMember]
        public bool Enabled { get; set; }

        /// <summary>
        /// Is this the default selected container type
        /// </summary>
        [DataMember]
        public bool DefaultOption { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Enabled is set in the constructor, so new types start enabled.
        /// </summary>
        public ContainerType() : base(true)
        {
            Enabled = true;
        }

        /// <summary>
        /// Calls the default constructor first, so types built this way are enabled too.
        /// </summary>
        public ContainerType(string name, string xamlTemplate) : this()
        {
            Name = name;
            XamlTemplate = xamlTemplate;
        }
        #endregion
    }
}
