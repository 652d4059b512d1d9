/*
 * Models the warehouse location tree and the requests that work on it. WarehouseNodeRow holds a
 * node's IDs, flags and parent ID. FindChildren turns a flat set of rows into a tree by giving
 * each node the rows filed under its own ID in a parent-keyed lookup. Path then joins node names
 * from the root through the Parent links, which must be set separately. The extension methods
 * search that tree by path or ID and collect locations by their temporary flag. ReprintTicketClass
 * and WarehouseAutoGenPayload are request carriers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvira.WCF.Warehouse.Biz;
using Zalvira.WCF.Core;
using MultiplicityDictionary = System.Collections.Generic.Dictionary<string, int>;
using WarehouseTable = System.Collections.Generic.Dictionary<string, Zalvira.WCF.Warehouse.Biz.SortObject>;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Warehouse
{
    /// <summary>
    /// The nullable backing fields stay null until set. The getters then return
    /// TicketPrintType.All, or 0 for start and end, and pass the parent ID through EmptyIfNull.
    /// </summary>
    public class ReprintTicketClass : Poco
    {
        public ReprintTicketClass()
            : base(true)
        {
        }

        string _parentWarehouseNodeID;
		[DataMember]
        public string parentWarehouseNodeID
        {
            get { return _parentWarehouseNodeID.EmptyIfNull(); }
            set { SetProperty(ref _parentWarehouseNodeID, value); }
        }

        TicketPrintType? _printType;
		[DataMember]
        public TicketPrintType printType
        {
            get { return _printType ?? TicketPrintType.All; }
            set { SetProperty(ref _printType, value); }
        }

        int? _start;
		[DataMember]
        public int start
        {
            get { return _start ?? 0; }
            set { SetProperty(ref _start, value); }
        }

        int? _end;
		[DataMember]
        public int end
        {
            get { return _end ?? 0; }
            set { SetProperty(ref _end, value); }
        }
    }


    /// <summary>
    /// One node of the warehouse location tree. Its value properties keep nullable backing fields,
    /// and the getters supply defaults of false, 0, or SqlDateTime.MinValue for dateAdded. The two
    /// ID or name strings pass through EmptyIfNull, while parentWarehouseNodeID and FullPath pass
    /// through NullIfEmpty.
    /// </summary>
    public class WarehouseNodeRow : Poco
    {
        /// <summary>
        /// Path puts this separator between node names. It is a public static mutable field, so
        /// changing it changes Path and PathFriendly on every row. FullPathFriendly does not use it
        /// and replaces tab characters directly.
        /// </summary>
        public static char delimiter = '\t';

        public WarehouseNodeRow()
            : base(true)
        {
        }

        string _warehouseNodeID;
		[DataMember]
        public string warehouseNodeID
        {
            get { return _warehouseNodeID.EmptyIfNull(); }
            set { SetProperty(ref _warehouseNodeID, value); }
        }

        string _warehouseNode;
		[DataMember]
        public string warehouseNode
        {
            get { return _warehouseNode.EmptyIfNull(); }
            set { SetProperty(ref _warehouseNode, value); }
        }

        bool? _itemsAllowed;
		[DataMember]
        public bool itemsAllowed
        {
            get { return _itemsAllowed ?? false; }
            set { SetProperty(ref _itemsAllowed, value); }
        }

        bool? _temporaryLocation;
		[DataMember]
        public bool temporaryLocation
        {
            get { return _temporaryLocation ?? false; }
            set { SetProperty(ref _temporaryLocation, value); }
        }

        DateTime? _dateAdded;
		[DataMember]
        public DateTime dateAdded
        {
            // An unset date reads as the earliest value a SQL Server datetime accepts, not
            // DateTime.MinValue.
            get { return _dateAdded ?? System.Data.SqlTypes.SqlDateTime.MinValue.Value; }
            set { SetProperty(ref _dateAdded, value); }
        }

        long? _itemNumber;
		[DataMember]
        public long itemNumber
        {
            get { return _itemNumber ?? 0; }
            set { SetProperty(ref _itemNumber, value); }
        }

        long? _pickingOrder;
		[DataMember]
        public long pickingOrder
        {
            get { return _pickingOrder ?? 0; }
            set { SetProperty(ref _pickingOrder, value); }
        }


        string _parentWarehouseNodeID;
        [DataMember]
        public string parentWarehouseNodeID
        {
            get { return _parentWarehouseNodeID.NullIfEmpty(); }
            set { SetProperty(ref _parentWarehouseNodeID, value); }
        }

        string _FullPath;
		[DataMember]
        public string FullPath
        {
            get { return _FullPath.NullIfEmpty(); }
            set { SetProperty(ref _FullPath, value); }
        }

        public string FullPathFriendly
        {
            get
            {
                // Reads the raw field rather than the FullPath getter, so this is null when no
                // path was set. For example, A<tab>B<tab>C becomes "A - B - C".
                return _FullPath?.Replace("\t", " - ");
            }
        }

        /// <summary>
        /// Path is built recursively from Parent, not taken from FullPath. For a root named Zone
        /// with a child named Aisle 1, the child's Path is Zone&lt;tab&gt;Aisle 1. With no Parent
        /// set, Path is just the node's own name.
        /// </summary>
        public string Path
        {
            get
            {
                if (Parent != null)
                {
                    return string.Format("{0}{1}{2}", Parent?.Path, delimiter, warehouseNode);
                }

                return warehouseNode;
            }
        }

        public string PathFriendly
        {
            get
            {
                // Replaces each delimiter with " - ", so the example above reads "Zone - Aisle 1".
                return Path?.Replace(delimiter.ToString(), " - ");
            }
        }

        List<WarehouseNodeRow> _Children;
		[DataMember]
        public List<WarehouseNodeRow> Children
        {
            // The first read creates an empty list, and this bypasses SetProperty. As a result, a
            // null assigned through the setter reads back as a new empty list.
            get
            {
                if (_Children == null)
                {
                    _Children = new List<WarehouseNodeRow>();
                }
                return _Children;
            }
            set { SetProperty(ref _Children, value); }
        }

		/// <summary>
		/// FindChildren does not assign this, so whoever builds the tree must set it for Path to
		/// include ancestors.
		/// </summary>
		[DataMember]
        public WarehouseNodeRow Parent { get; set; }
    }

    public static class ExtensionMethods
    {
        /// <summary>
        /// Searches only below node, because node itself is never compared; asking for node's own
        /// path returns null unless a descendant has the same Path.
        /// </summary>
        public static WarehouseNodeRow Find(this WarehouseNodeRow node, string path)
        {
            return Find(node.Children, path);
        }

        /// <summary>
        /// First compares every item on the current level, then searches each item's subtree in
        /// order and returns the first hit. A match among siblings therefore wins over a deeper
        /// match in an earlier sibling's subtree. Path comparison uses ordinal, case-sensitive ==.
        /// The method returns null for empty input or when nothing matches.
        /// </summary>
        public static WarehouseNodeRow Find(this IEnumerable<WarehouseNodeRow> items, string path)
        {
            var found = items.FirstOrDefault(v => v.Path == path);
            if (found != null)
            {
                return found;
            }

            foreach (var child in items)
            {
                found = Find(child.Children, path);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// nodes must be an ILookup&lt;string, WarehouseNodeRow&gt; keyed by parent ID. It is typed
        /// object and cast, so any other type throws InvalidCastException. For each node, the
        /// method files the rows under its warehouseNodeID as Children and then recurses. An
        /// ILookup returns an empty group for a missing key, so leaves get empty lists.
        /// </summary>
        public static void FindChildren(this WarehouseNodeRow item, object nodes)
        {
            var itemNodes = (ILookup<string, WarehouseNodeRow>)nodes;
            // Copies the group into a new list, replacing any earlier children, so later edits to
            // Children leave the lookup unchanged.
            item.Children = new List<WarehouseNodeRow>(itemNodes[item.warehouseNodeID]);
            foreach (var child in item.Children)
            {
                FindChildren(child, nodes);
            }
        }

        /// <summary>
        /// get immediate children for node with id.
        /// </summary>
        public static WarehouseNodeRow[] FindChildNodes(this List<WarehouseNodeRow> rows, string parentId)
        {
            // Depth-first search: it checks each row and then that row's subtree before moving to
            // the next sibling. On an ordinal match of warehouseNodeID it returns a copy of that
            // node's children as an array, which is empty for a leaf. It returns null when no ID
            // matches.
            foreach (var item in rows)
            {
                if (item.warehouseNodeID == parentId)
                {
                    return item.Children.ToArray();
                }

                if (item.Children != null && item.Children.Count > 0)
                {
                    var childNodes = FindChildNodes(item.Children, parentId);
                    if (childNodes != null)
                    {
                        return childNodes;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// find all locations below the node whose temporary flag matches. (bins and e-picks).
        /// </summary>
        /// <param name="item">starting warehouse location.</param>
        /// <param name="temporary">true if temporary</param>
        public static List<WarehouseNodeRow> FindLocations(this WarehouseNodeRow item, bool temporary)
        {
            // Takes the direct children whose temporaryLocation equals temporary, then appends
            // each child's own results recursively. Children whose flag does not match are still
            // searched below, and item itself is never included. For example, root with children A
            // (temporary) and B (not), where A has a temporary child A1, gives [A, A1] for true.
            var items = item.Children.Where(i => i.temporaryLocation == temporary).ToList();

            foreach (var child in item.Children)
            {
                items.AddRange(FindLocations(child, temporary));
            }

            return items;
        }



    }

    /// <summary>
    /// Request carrier that is not a Poco. Settings sharing the suffix 1, 2 or 3 (e, alpha,
    /// sNSetIntLength, sNIntLength) go together, alongside the aisle, bay and shelf text and their
    /// totals and starting numbers.
    /// </summary>
    [Serializable]
    public class WarehouseAutoGenPayload
    {
        [DataMember]
        public string parentNodeID { get; set; }

        [DataMember]
        public bool e1 { get; set; }
        [DataMember]
        public bool e2 { get; set; }
        [DataMember]
        public bool e3 { get; set; }

        [DataMember]
        public string aisle { get; set; }
        [DataMember]
        public string bay { get; set; }
        [DataMember]
        public string shelf { get; set; }
        [DataMember]
        public int totalIsles { get; set; }
        [DataMember]
        public int totalBays { get; set; }
        [DataMember]
        public int totalShelves { get; set; }
        [DataMember]
        public int startIsles { get; set; }
        [DataMember]
        public int startBays { get; set; }
        [DataMember]
        public int startShelves { get; set; }

        [DataMember]
        public bool alpha1 { get; set; }
        [DataMember]
        public bool alpha2 { get; set; }
        [DataMember]
        public bool alpha3 { get; set; }

        [DataMember]
        public bool s1SetIntLength { get; set; }
        [DataMember]
        public int s1IntLength { get; set; }
        [DataMember]
        public bool s2SetIntLength { get; set; }
        [DataMember]
        public int s2IntLength { get; set; }
        [DataMember]
        public bool s3SetIntLength { get; set; }
        [DataMember]
        public int s3IntLength { get; set; }
        [DataMember]
        public string ClientID { get; set; }
        [DataMember]
        public string DeviceID { get; set; }

        /// <summary>
        /// Leaves every string null, every bool false and every int 0.
        /// </summary>
        public WarehouseAutoGenPayload() { }

        /// <summary>
        /// Copies each argument to the property of the same name without validation, so totals,
        /// starts and lengths may be zero or negative.
        /// </summary>
        public WarehouseAutoGenPayload(string parentNodeID, bool e1, bool e2, bool e3, string aisle, string bay, string shelf, int totalIsles, int totalBays, int totalShelves, int startIsles, int startBays, int startShelves, bool alpha1, bool alpha2, bool alpha3, bool s1SetIntLength, int s1IntLength, bool s2SetIntLength, int s2IntLength, bool s3SetIntLength, int s3IntLength, string clientID, string deviceID)
        {
            this.parentNodeID = parentNodeID;
            this.e1 = e1;
            this.e2 = e2;
            this.e3 = e3;
            this.aisle = aisle;
            this.bay = bay;
            this.shelf = shelf;
            this.totalIsles = totalIsles;
            this.totalBays = totalBays;
            this.totalShelves = totalShelves;
            this.startIsles = startIsles;
            this.startBays = startBays;
            this.startShelves = startShelves;
            this.alpha1 = alpha1;
            this.alpha2 = alpha2;
            this.alpha3 = alpha3;
            this.s1SetIntLength = s1SetIntLength;
            this.s1IntLength = s1IntLength;
            this.s2SetIntLength = s2SetIntLength;
            this.s2IntLength = s2IntLength;
            this.s3SetIntLength = s3SetIntLength;
            this.s3IntLength = s3IntLength;
            ClientID = clientID;
            DeviceID = deviceID;
        }
    }
}
