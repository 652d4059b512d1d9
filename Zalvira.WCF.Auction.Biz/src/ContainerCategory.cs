using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Default value initialization is switched off for this class through the attribute.
    /// </summary>
    [InitializeDefaultValues(false)]
    public class ContainerCategory : Poco
    {
        #region Model Properties
        /// <summary>
        ///     Primary key (identity)
        /// </summary>
        [DataMember]
        public int ContainerCategoryID {
            get { return _ContainerCategoryID; }
            set { SetProperty(ref _ContainerCategoryID, value, nameof(ContainerCategoryID)); }
        }
        private int _ContainerCategoryID;

        /// <summary>
        ///     Name
        /// </summary>
        [DataMember]
        public string Name { 
            get { return _Name; }
            set { SetProperty(ref _Name, value, nameof(Name)); }
        }
        private string _Name;

        /// <summary>
        ///     SecuritySealRequired
        /// </summary>
        [DataMember]
        public bool SecuritySealRequired {
            get { return _SecuritySealRequired; }
            set { SetProperty(ref _SecuritySealRequired, value, nameof(SecuritySealRequired)); } 
        }
        private bool _SecuritySealRequired;

        /// <summary>
        ///     Is this category enabled
        /// </summary>
        [DataMember]
        public bool Enabled { get; set; } = true;
        #endregion

        #region Constructors
        public ContainerCategory() : base(true) { }

        /// <summary>
        /// Constructor for required properties that are managed by the system
        /// </summary>
        /// <param name="name">Name</param>
        public ContainerCategory(string name) : base(true)
        {
            Name = name;
        }

        /// <summary>
        /// Constructor for navigation methods
        /// </summary>
        /// <param name="containerCategoryID">identity</param>
        public ContainerCategory(int containerCategoryID, string name) : base(true)
        {
            ContainerCategoryID = containerCategoryID;
            Name = name;
        }
        #endregion
    }
}
