/*
 * Holds a tree of snippet folders in which each folder keeps its subfolders and snippets in lists,
 * and each child points back through Parent. Add links both directions at once; setting a list or
 * Parent directly links only one side. ContainsSnippets walks the tree to tell whether any snippet
 * sits at or below a folder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A folder in the account's snippet tree; getSnippets returns the root.
    /// </summary>
    public class SnippetFolder : Poco
    {
        private string _Name;
        private List<SnippetFolder> _ChildFolders;
        private List<SnippetItem> _ChildSnippets;

        public SnippetFolder() : base(true) { }

        public SnippetFolder(string name) : this()
        {
            Name = name;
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
        public SnippetFolder Parent { get; set; }

        [DataMember]
        public List<SnippetFolder> ChildFolders
        {
            // Created on first read, so this getter never yields null, even after null is assigned
            // through the setter.
            get { return _ChildFolders ?? (_ChildFolders = new List<SnippetFolder>()); }
            set { SetProperty(ref _ChildFolders, value); }
        }

        [DataMember]
        public List<SnippetItem> ChildSnippets
        {
            get { return _ChildSnippets ?? (_ChildSnippets = new List<SnippetItem>()); }
            set { SetProperty(ref _ChildSnippets, value); }
        }

        /// <summary>
        /// True when this folder or any folder below it holds a snippet.
        /// </summary>
        public bool ContainsSnippets
        {
            // Recurses through subfolders and stops at the first hit, so a folder whose only
            // snippet is two levels down gives true.
            get { return ChildSnippets.Count > 0 || ChildFolders.Any(f => f.ContainsSnippets); }
        }

        public void Add(SnippetFolder folder)
        {
            // Nothing is removed from a former parent's list, and adding the same folder twice
            // lists it twice.
            folder.Parent = this;
            ChildFolders.Add(folder);
        }

        public void Add(SnippetItem snippet)
        {
            snippet.Parent = this;
            ChildSnippets.Add(snippet);
        }
    }
}
