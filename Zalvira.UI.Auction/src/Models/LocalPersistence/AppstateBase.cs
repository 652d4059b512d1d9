/*
 * Stores workstation settings as strings, through two abstract hooks that a subclass implements
 * over its own key-value store. Each property is tied to one fixed key, either a constant below or
 * the property's own name through nameof. Values are converted on the way in and out: bools
 * through ToString and bool.Parse, ints through int.TryParse with a fallback, and object or
 * collection types through XmlSerializer into an XML string. This class keeps no copy of any
 * value, so every get reads and parses the stored string again, and every set writes at once.
 * RootPath is the only property that does not go through the store.
 */
using Zalvira.UI.Scanning;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Metadata;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Zalvira.UI.Auction.Models.LocalPersistence
{
    /// <summary>
    /// Derived classes supply only the raw string reads and writes. All typing, defaults and XML
    /// handling live here, so any store that can keep string pairs gains every setting below.
    /// </summary>
    public abstract class AppstateBase : IAppstate
    {
        #region Fields
        /// <summary>
        /// These strings are the keys under which values are saved, so changing one orphans values
        /// already stored under the old text. Some keys do not match their constant's name:
        /// Key_DateListingProfilesLastRefreshed saves under "DateListingProfilesLastModified", and
        /// Key_UsePort81_ForSelfHosting saves under "UsePort81_SelfHosting".
        /// Key_KeyboardIdentifications uses nameof, so its stored key keeps the "Key_" prefix.
        /// </summary>
        private const string
            Key_WorkstationBuilding = "WorkstationBuilding",
            Key_ItemTagPrinter = "ItemTagPrinter",
            Key_ManifestPrinter = "ManifestPrinter",
            Key_ImageEditorCommand = "ImageEditorCommand",
            Key_KeyboardIdentifications = nameof(Key_KeyboardIdentifications),
            Key_ContainerTypePrinters = "ContainerTypePrinters",
            Key_IsEnabledAuctionProxyService = "IsEnabledAuctionProxyService",
            Key_IsEnabledDirectLinkService = "IsEnabledDirectLinkService",
            Key_PrintOnePackingSlipPerOrder = "PrintOnePackingSlipPerOrder",
            Key_PrintQuadPackingSlips = "PrintQuadPackingSlips",
            Key_PackingSlipMethod = "PackingSlipMethod",
            Key_ScaleType = "ScaleType",
            Key_ScalePort = "ScalePort",
            Key_ScaleFreeze = "ScaleFreeze",
            Key_ShippingLabelPrinter = "ShippingLabelPrinter",
            Key_ShippingLabelSize = "ShippingLabelSize",
            Key_ShippingTestMode = "ShippingTestMode",
            Key_EndOfDayPrinter = "EndOfDayPrinter",
            Key_FedExEnabled = "FedExEnabled",
            Key_UPSEnabled = "UPSEnabled",
            Key_EndiciaEnabled = "EndiciaEnabled",
            Key_UpsMIEnabled = "UpsMIEnabled",
            Key_PitneyBowesEnabled = "PitneyBowesEnabled",
            Key_UsingSellHound = "UsingSellHound",
            Key_UpsMIOutputPath = "UpsMIOutputPath",
            Key_UseExperimentalImageEditor = "UseExperimentalImageEditor",
            Key_ManifestPrinterTray = "ManifestPrinterTray",
            Key_ManifestPrinterTrayFeature = "ManifestPrinterTrayFeature",
            Key_EndOfDayPrinterTray = "EndOfDayPrinterTray",
            Key_EndOfDayPrinterTrayFeature = "EndOfDayPrinterTrayFeature",
            Key_PackingSlipPrinter = "PackingSlipPrinter",
            Key_PackingSlipPrinterTray = "PackingSlipPrinterTray",
            Key_PackingSlipPrinterPaperSize = "PackingSlipPrinterPaperSize",
            Key_PackingSlipPrinterTrayFeature = "PackingSlipPrinterTrayFeature",
            Key_ListingEditViewModel_IsMoreOptionsExpanded = "ListingEditViewModel_IsMoreOptionsExpanded",
            Key_ProductImagesEditViewModel_PreviewSize = "ProductImagesEditViewModel_PreviewSize",
            Key_ProductImagesEditViewModel_UniformFill = "ProductImagesEditViewModel_UniformFill",
            Key_ProductImagesEditViewModel_IsMoreOptionsExpanded = "ProductImagesEditViewModel_IsMoreOptionsExpanded",
            Key_ProductEditViewModel_IsSgwMoreOptionsExpanded = "ProductEditViewModel_IsSgwMoreOptionsExpanded",
            Key_ProductEditViewModel_IsShippingMoreOptionsExpanded = "ProductEditViewModel_IsShippingMoreOptionsExpanded",
            Key_AccountListingProfiles = "AccountListingProfiles",
            Key_DateListingProfilesLastRefreshed = "DateListingProfilesLastModified",
            Key_CachedShelvingActions = "CachedShelvingActions",
            Key_UsePort81_ForSelfHosting = "UsePort81_SelfHosting",
            Key_LatestAuctionsReportRequestTimestamp = "LatestAuctionsReportRequestTimestamp",
            Key_LastAuctionReportTypeRequest = "LastAuctionReportTypeRequest"
            ;
        #endregion

        #region IAppstate Members
        /// <summary>
        /// Every typed getter treats a null return as "never stored". Serialized values then fall
        /// back to their default, bools to false, and ints to their fallback, so an implementation
        /// should return null for an absent key.
        /// </summary>
        protected abstract string GetKeyValueString(string key);

        /// <summary>
        /// May be handed null, for example from a string setter given null or from
        /// MonitorFolderForNewImages, so implementations should accept a null value.
        /// </summary>
        protected abstract void SetKeyValueString(string key, string value);

        public IReadOnlyDictionary<string, KeyboardIdentificationType> KeyboardIdentifications
        {
            // The dictionary is stored as a list of SerializableKeyValuePair because XmlSerializer
            // cannot serialize IDictionary types. A missing key gives an empty dictionary rather
            // than null. A stored list that repeats a key makes ToDictionary throw
            // ArgumentException.
            get => GetKeySerializedValueString<List<SerializableKeyValuePair<string, KeyboardIdentificationType>>>(Key_KeyboardIdentifications) is var v && v == null
                ? new Dictionary<string, KeyboardIdentificationType>()
                : v.ToDictionary(kv => kv.Key, kv => kv.Value);
            // Assigning null throws ArgumentNullException from Select. Each assignment replaces
            // the whole stored list.
            set => SetKeySerializedValueString(Key_KeyboardIdentifications, value.Select(kvp => new SerializableKeyValuePair<string, KeyboardIdentificationType>(kvp.Key, kvp.Value)).ToList());
        }

        public Building WorkstationBuilding
        {
            // Returns null when nothing has been stored, because that is default for a reference
            // type.
            get => GetKeySerializedValueString<Building>(Key_WorkstationBuilding);
            set => SetKeySerializedValueString(Key_WorkstationBuilding, value);
        }

        public Dictionary<int, string> ContainerTypePrinters
        {
            // Works the same way as KeyboardIdentifications: the list comes back as a dictionary,
            // and a missing key gives an empty one. The returned dictionary is a fresh copy, so
            // adding to it saves nothing until it is assigned back to this property.
            get => GetKeySerializedValueString<List<SerializableKeyValuePair<int, string>>>(Key_ContainerTypePrinters) is var v && v == null
                ? new Dictionary<int, string>()
                : v.ToDictionary(kv => kv.Key, kv => kv.Value);
            // Throws on null. Pairs are written in the dictionary's enumeration order.
            set => SetKeySerializedValueString(Key_ContainerTypePrinters, value.Select(kvp => new SerializableKeyValuePair<int, string>(kvp.Key, kvp.Value)).ToList());
        }

        public string ItemTagPrinter
        {
            // Plain string settings pass straight through, so they return null when unset.
            get => GetKeyValueString(Key_ItemTagPrinter);
            set => SetKeyValueString(Key_ItemTagPrinter, value);
        }

        public string ManifestPrinter
        {
            get => GetKeyValueString(Key_ManifestPrinter);
            set => SetKeyValueString(Key_ManifestPrinter, value);
        }

        public string ManifestPrinterTray
        {
            get => GetKeyValueString(Key_ManifestPrinterTray);
            set => SetKeyValueString(Key_ManifestPrinterTray, value);
        }

        public string ManifestPrinterTrayFeature
        {
            get => GetKeyValueString(Key_ManifestPrinterTrayFeature);
            set => SetKeyValueString(Key_ManifestPrinterTrayFeature, value);
        }

        public string ImageEditorCommand
        {
            get => GetKeyValueString(Key_ImageEditorCommand);
            set => SetKeyValueString(Key_ImageEditorCommand, value);
        }

        public string LastAuctionReportTypeRequest
        {
            get => GetKeyValueString(Key_LastAuctionReportTypeRequest);
            set => SetKeyValueString(Key_LastAuctionReportTypeRequest, value);
        }

        public bool IsEnabledAuctionProxyService
        {
            // Setters write bool.ToString(), which gives "True" or "False". The getter returns
            // false when the key is missing or empty.
            get => GetKeyValueBool(Key_IsEnabledAuctionProxyService);
            set => SetKeyValueString(Key_IsEnabledAuctionProxyService, value.ToString());
        }

        public bool IsEnabledDirectLinkService
        {
            get => GetKeyValueBool(Key_IsEnabledDirectLinkService);
            set => SetKeyValueString(Key_IsEnabledDirectLinkService, value.ToString());
        }

        public bool UsePort81_ForSelfHosting
        {
            get => GetKeyValueBool(Key_UsePort81_ForSelfHosting);
            set => SetKeyValueString(Key_UsePort81_ForSelfHosting, value.ToString());
        }

        public bool IsEnabledKeyboardIdentification
        {
            // The key is the property name itself, so renaming this property changes the stored
            // key and loses the saved value.
            get => GetKeyValueBool(nameof(IsEnabledKeyboardIdentification));
            set => SetKeyValueString(nameof(IsEnabledKeyboardIdentification), value.ToString());
        }

        public bool IsEnabledCameraTether
        {
            get => GetKeyValueBool(nameof(IsEnabledCameraTether));
            set => SetKeyValueString(nameof(IsEnabledCameraTether), value.ToString());
        }

        public bool PrintOnePackingSlipPerOrder
        {
            get => GetKeyValueBool(Key_PrintOnePackingSlipPerOrder);
            set => SetKeyValueString(Key_PrintOnePackingSlipPerOrder, value.ToString());
        }

        public bool PrintQuadPackingSlips
        {
            get => GetKeyValueBool(Key_PrintQuadPackingSlips);
            set => SetKeyValueString(Key_PrintQuadPackingSlips, value.ToString());
        }

        public int PackingSlipMethod
        {
            // Gives -1 when the key is missing or does not parse as an int.
            get => GetKeyValueInt(Key_PackingSlipMethod);
            set => SetKeyValueInt(Key_PackingSlipMethod, value);
        }

        public int ScaleType
        {
            get => GetKeyValueInt(Key_ScaleType);
            set => SetKeyValueInt(Key_ScaleType, value);
        }

        public string ScalePort
        {
            get => GetKeyValueString(Key_ScalePort);
            set => SetKeyValueString(Key_ScalePort, value);
        }

        public bool ScaleFreeze
        {
            get => GetKeyValueBool(Key_ScaleFreeze);
            set => SetKeyValueString(Key_ScaleFreeze, value.ToString());
        }

        public string ShippingLabelPrinter
        {
            get => GetKeyValueString(Key_ShippingLabelPrinter);
            set => SetKeyValueString(Key_ShippingLabelPrinter, value);
        }

        public string EndOfDayPrinter
        {
            get => GetKeyValueString(Key_EndOfDayPrinter);
            set => SetKeyValueString(Key_EndOfDayPrinter, value);
        }

        public string EndOfDayPrinterTray
        {
            get => GetKeyValueString(Key_EndOfDayPrinterTray);
            set => SetKeyValueString(Key_EndOfDayPrinterTray, value);
        }

        public string EndOfDayPrinterTrayFeature
        {
            get => GetKeyValueString(Key_EndOfDayPrinterTrayFeature);
            set => SetKeyValueString(Key_EndOfDayPrinterTrayFeature, value);
        }

        public string ShippingLabelSize
        {
            get => GetKeyValueString(Key_ShippingLabelSize);
            set => SetKeyValueString(Key_ShippingLabelSize, value);
        }

        public bool ShippingTestMode
        {
            get => GetKeyValueBool(Key_ShippingTestMode);
            set => SetKeyValueString(Key_ShippingTestMode, value.ToString());
        }

        public bool FedExEnabled
        {
            get => GetKeyValueBool(Key_FedExEnabled);
            set => SetKeyValueString(Key_FedExEnabled, value.ToString());
        }

        public bool UPSEnabled
        {
            get => GetKeyValueBool(Key_UPSEnabled);
            set => SetKeyValueString(Key_UPSEnabled, value.ToString());
        }

        public bool EndiciaEnabled
        {
            get => GetKeyValueBool(Key_EndiciaEnabled);
            set => SetKeyValueString(Key_EndiciaEnabled, value.ToString());

        }

        public bool UpsMIEnabled
        {
            get => GetKeyValueBool(Key_UpsMIEnabled);
            set => SetKeyValueString(Key_UpsMIEnabled, value.ToString());
        }

        public bool PitneyBowesEnabled
        {
            get => GetKeyValueBool(Key_PitneyBowesEnabled);
            set => SetKeyValueString(Key_PitneyBowesEnabled, value.ToString());
        }

        public bool UsingSellHound
        {
            get => GetKeyValueBool(Key_UsingSellHound);
            set => SetKeyValueString(Key_UsingSellHound, value.ToString());
        }


        /// <summary>
        /// Kept only in memory. It is set by the constructor or directly, and it is never read from
        /// or written to the key-value store.
        /// </summary>
        public string RootPath { get; set; }

        public string UpsMIOutputPath
        {
            get => GetKeyValueString(Key_UpsMIOutputPath);
            set => SetKeyValueString(Key_UpsMIOutputPath, value);
        }

        public string MonitorFolderForNewImages
        {
            get => GetKeyValueString(nameof(MonitorFolderForNewImages));
            // Leading and trailing whitespace is trimmed before saving. A null value stays null,
            // thanks to the null-conditional operator.
            set => SetKeyValueString(nameof(MonitorFolderForNewImages), value?.Trim());
        }

        public bool UseExperimentalImageEditor
        {
            get => GetKeyValueBool(Key_UseExperimentalImageEditor);
            set => SetKeyValueString(Key_UseExperimentalImageEditor, value.ToString());
        }

        public string PackingSlipPrinter
        {
            get => GetKeyValueString(Key_PackingSlipPrinter);
            set => SetKeyValueString(Key_PackingSlipPrinter, value);
        }

        public string PackingSlipPrinterTray
        {
            get => GetKeyValueString(Key_PackingSlipPrinterTray);
            set => SetKeyValueString(Key_PackingSlipPrinterTray, value);
        }

        public string PackingSlipPrinterTrayFeature
        {
            get => GetKeyValueString(Key_PackingSlipPrinterTrayFeature);
            set => SetKeyValueString(Key_PackingSlipPrinterTrayFeature, value);
        }

        public int PackingSlipPrinterPaperSize
        {
            get => GetKeyValueInt(Key_PackingSlipPrinterPaperSize);
            set => SetKeyValueInt(Key_PackingSlipPrinterPaperSize, value);
        }

        public bool PacksizeBuildWithPostage
        {
            get => GetKeyValueBool(nameof(PacksizeBuildWithPostage));
            set => SetKeyValueString(nameof(PacksizeBuildWithPostage), value.ToString());
        }

        public string PacksizeOutputFolder
        {
            get => GetKeyValueString(nameof(PacksizeOutputFolder));
            set => SetKeyValueString(nameof(PacksizeOutputFolder), value);
        }

        public string PacksizeInputFolder
        {
            get => GetKeyValueString(nameof(PacksizeInputFolder));
            set => SetKeyValueString(nameof(PacksizeInputFolder), value);
        }

        public bool ListingEditViewModel_IsMoreOptionsExpanded
        {
            get => GetKeyValueBool(Key_ListingEditViewModel_IsMoreOptionsExpanded);
            set => SetKeyValueString(Key_ListingEditViewModel_IsMoreOptionsExpanded, value.ToString());
        }

        public int ProductImagesEditViewModel_PreviewSize
        {
            // Uses 175 instead of the usual -1 when no size has been saved or the stored text does
            // not parse.
            get => GetKeyValueInt(Key_ProductImagesEditViewModel_PreviewSize, 175);
            set => SetKeyValueInt(Key_ProductImagesEditViewModel_PreviewSize, value);
        }

        public bool ProductImagesEditViewModel_UniformFill
        {
            get => GetKeyValueBool(Key_ProductImagesEditViewModel_UniformFill);
            set => SetKeyValueString(Key_ProductImagesEditViewModel_UniformFill, value.ToString());
        }

        public bool ProductImagesEditViewModel_IsMoreOptionsExpanded
        {
            get => GetKeyValueBool(Key_ProductImagesEditViewModel_IsMoreOptionsExpanded);
            set => SetKeyValueString(Key_ProductImagesEditViewModel_IsMoreOptionsExpanded, value.ToString());
        }

        public bool ProductEditViewModel_IsSgwMoreOptionsExpanded
        {
            get => GetKeyValueBool(Key_ProductEditViewModel_IsSgwMoreOptionsExpanded);
            set => SetKeyValueString(Key_ProductEditViewModel_IsSgwMoreOptionsExpanded, value.ToString());
        }

        public bool ProductEditViewModel_IsShippingMoreOptionsExpanded
        {
            get => GetKeyValueBool(Key_ProductEditViewModel_IsShippingMoreOptionsExpanded);
            set => SetKeyValueString(Key_ProductEditViewModel_IsShippingMoreOptionsExpanded, value.ToString());
        }

        public List<ListingProfile> AccountListingProfiles
        {
            // Unlike the dictionary properties, this returns null rather than an empty list when
            // nothing has been stored.
            get => GetKeySerializedValueString<List<ListingProfile>>(Key_AccountListingProfiles);
            // Produces the same XML as the generic serializer would with T set to
            // List<ListingProfile>, so the getter's deserialize matches it.
            set => SetKeySerializedListingProfiles(Key_AccountListingProfiles, value);
        }

        public DateTime DateListingProfilesLastRefreshed
        {
            // DateTime.MinValue stands for "never refreshed". DateTime is written and read as XML
            // through the serializer, not through a plain string conversion.
            get => GetKeySerializedValueString(Key_DateListingProfilesLastRefreshed, DateTime.MinValue);
            set => SetKeySerializedValueString(Key_DateListingProfilesLastRefreshed, value);
        }

        public DateTime LatestAuctionsReportRequestTimestamp
        {
            get => GetKeySerializedValueString(Key_LatestAuctionsReportRequestTimestamp, DateTime.MinValue);
            set => SetKeySerializedValueString(Key_LatestAuctionsReportRequestTimestamp, value);
        }

        public Queue<CachedShelvingPayload> CachedShelvingActions
        {
            // A new queue is built from the stored list on every get, front first in list order,
            // and a missing key gives an empty queue. Calling Dequeue or Enqueue on the result
            // changes nothing saved; the caller must assign the queue back to persist it.
            get => new Queue<CachedShelvingPayload>(
                GetKeySerializedValueString<List<CachedShelvingPayload>>(Key_CachedShelvingActions, new List<CachedShelvingPayload>()));
            // Replaces the whole stored queue with the contents of the given one.
            set => SetKeySerializedShelvingQueue(Key_CachedShelvingActions, value);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves RootPath null.
        /// </summary>
        protected AppstateBase()
        {
        }

        /// <summary>
        /// RootPath is only set here and is not persisted.
        /// </summary>
        protected AppstateBase(string rootPath)
        {
            RootPath = rootPath;
        }
        #endregion

        #region Private methods
        #region Getters
        /// <summary>
        /// A missing key, meaning null, returns defaultValue without calling XmlSerializer. Any
        /// non-null string, even an empty one, is deserialized, so empty or malformed XML throws
        /// InvalidOperationException instead of falling back. T must be the same type the matching
        /// setter serialized.
        /// </summary>
        private T GetKeySerializedValueString<T>(string key, T defaultValue = default)
            => GetKeyValueString(key) is var s && s != null 
            ? (T) new XmlSerializer(typeof(T)).Deserialize(new StringReader(s))
            : defaultValue;

        /// <summary>
        /// Short-circuits, so null or "" gives false without parsing. bool.Parse ignores case, so
        /// "true" and "TRUE" both give true, but any other text such as "1" throws FormatException.
        /// </summary>
        private bool GetKeyValueBool(string key) 
            => GetKeyValueString(key) is var v && !string.IsNullOrEmpty(v) && bool.Parse(v);

        /// <summary>
        /// Unlike the bool reader, this never throws on bad text. For example "42" gives 42, while
        /// "abc", "" or a missing key give defaultValue, which is -1 unless the caller passes
        /// another.
        /// </summary>
        private int GetKeyValueInt(string key, int defaultValue = -1)
            => GetKeyValueString(key) is var s &&
            !string.IsNullOrEmpty(s) &&
            int.TryParse(s, out var intValue)
            ? intValue
            : defaultValue;
        #endregion

        #region Setters
        /// <summary>
        /// Writes the full XML document for data under key. The type used here decides the root
        /// element that GetKeySerializedValueString&lt;T&gt; expects, so a property must read back
        /// with the same T it wrote with.
        /// </summary>
        private void SetKeySerializedValueString<T>(string key, T data)
        {
            var serializer = new XmlSerializer(typeof(T));

            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, data);
                SetKeyValueString(key, writer.ToString());
            }
        }

        /// <summary>
        /// The XmlSerializer is built for the exact list type, matching the
        /// List&lt;ListingProfile&gt; that the AccountListingProfiles getter deserializes.
        /// </summary>
        private void SetKeySerializedListingProfiles(string key, List<ListingProfile> data)
        {
            var serializer = new XmlSerializer(typeof(List<ListingProfile>));

            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, data);
                SetKeyValueString(key, writer.ToString());
            }
        }

        private void SetKeySerializedShelvingQueue(string key, Queue<CachedShelvingPayload> data)
        {
            // Serializes as a List because the getter deserializes a List<CachedShelvingPayload>.
            // Using the queue type here would produce XML the getter cannot read.
            var serializer = new XmlSerializer(typeof(List<CachedShelvingPayload>));
            // ToList enumerates the queue front to back, so the stored order is the dequeue order
            // and rebuilding the queue keeps it. A null queue throws ArgumentNullException here.
            var queueAsList = data.ToList();

            using (var stringWriter = new StringWriter())
            {
                serializer.Serialize(stringWriter, queueAsList);
                SetKeyValueString(key, stringWriter.ToString());
            }
        }

        /// <summary>
        /// The callers shown all pass an int, which is stored as its ToString text. A null value
        /// would store null, which then reads back as the getter's fallback.
        /// </summary>
        private void SetKeyValueInt(string key, int? value)
            => SetKeyValueString(key, value?.ToString());
        #endregion
        #endregion
    }
}
