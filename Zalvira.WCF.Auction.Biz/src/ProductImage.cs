/*
 * Describes one product photo: where it is stored (URL, handler URL, thumbnail), who uploaded it
 * and how, and, on the server side, an optional physical file. Persisted properties write through
 * SetProperty. Name, ThumbnailOrImageUrl, FileExtension and File are read-only values worked out
 * each time from those stored fields.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    public class ProductImage : Zalvira.WCF.Core.Poco
    {
        #region Export
        private int _ProductImageID;
        private ProductID _ProductID;
        private string _ImageUrl;
        private string _ImageHandlerURL;
        private string _ThumbnailUrl;
        private PhotoType _PhotoType;
        private string _Username;
        private string _Filename;
        private string _AndroidVersion;
        #endregion

        #region Hibernate Properties
                
        [DataMember]
        public int ProductImageID
        {
            get { return _ProductImageID; }
            set { base.SetProperty(ref _ProductImageID, value, "ProductImageID"); }
        }

        [DataMember]
        public ProductID ProductID
        {
            get { return _ProductID; }
            set { base.SetProperty(ref _ProductID, value, "ProductID"); }
        }
        
        /// <summary>
        /// The last '/' segment of the normalized ImageUrl. For example "img\\my pic.jpg" reads as
        /// "img/mypic.jpg" and gives "mypic.jpg"; a URL ending in '/' gives "".
        /// </summary>
        public string Name
        {
            get
            {
                var path = ImageUrl;

                if(path == null)
                {
                    return null;
                }
                else
                {
                    return path.Split('/').ToList().Last();
                }
            }
        }

        [DataMember]
        public string ImageUrl
        {
            // Backslashes become '/' and spaces are removed on read only; the stored field keeps
            // the value as it was set.
            get { return _ImageUrl == null ? null : _ImageUrl.Replace("\\", "/").Replace(" ", ""); }
            set { base.SetProperty(ref _ImageUrl, value, "ImageUrl"); }
        }

        [DataMember]
        public string ImageHandlerURL
        {
            get { return _ImageHandlerURL; }
            set { base.SetProperty(ref _ImageHandlerURL, value, "ImageHandlerURL"); }
        }

        [DataMember]
        public string ThumbnailUrl
        {
            get { return _ThumbnailUrl; }
            set { base.SetProperty(ref _ThumbnailUrl, value, "ThumbnailUrl"); }
        }

        [DataMember]
        public PhotoType PhotoType
        {
            get { return _PhotoType; }
            set { base.SetProperty(ref _PhotoType, value, "PhotoType"); }
        }

        [IgnoreDataMember]
        public string ThumbnailOrImageUrl
        {
            // Falls back to the full image only when the thumbnail is null. An empty thumbnail
            // string is still returned.
            get { return (ThumbnailUrl != null) ? ThumbnailUrl : ImageUrl; }
        }

        [DataMember]
        public string Username
        {
            get { return _Username; }
            set { base.SetProperty(ref _Username, value, "Username"); }
        }

        [DataMember]
        public string FileName
        {
            get { return _Filename; }
            set { base.SetProperty(ref _Filename, value, "FileName"); }
        }

        [DataMember]
        public string AndroidVersion
        {
            get { return _AndroidVersion; }
            set { base.SetProperty(ref _AndroidVersion, value, "AndroidVersion"); }
        }

        /// <summary>
        /// A plain auto-property, so unlike the fields above it does not pass through SetProperty.
        /// </summary>
        [DataMember]
        public DateTime UploadDate
        {
            get; set;
        }

        [DataMember]
        public bool MaskFileInfo
        {
            get; set;
        }
        #endregion

        public string PhysicalFilePath { get; set; }

        public string FileExtension
        {
            get
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    // Extension comes from FileInfo and includes the dot, so "photo.JPG" gives
                    // ".JPG". No file name gives "".
                    return new FileInfo(FileName)?.Extension;
                }

                return string.Empty;
            }
        }

        public FileInfo File
        {
            get
            {
                // While MaskFileInfo is true, no FileInfo is returned whatever the path holds.
                // Otherwise a FileInfo exists only when PhysicalFilePath is set.
                if (!MaskFileInfo)
                {
                    if (!string.IsNullOrEmpty(PhysicalFilePath))
                    {
                        return new FileInfo(PhysicalFilePath);
                    }

                    return null;
                }

                return null;
            }
        }

        public ProductImage()
            : base(true) { }

        /// <summary>
        /// Binds a new, still unsaved image to its product; every other field keeps its default.
        /// </summary>
        public ProductImage(ProductID productID)
            : base(true)
        {
            ProductID = productID;
        }
    }
}
