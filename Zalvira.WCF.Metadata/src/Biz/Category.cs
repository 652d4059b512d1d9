using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zalvira.WCF.Metadata.Biz
{
    /// <summary>
    /// A node of a category tree. Parent is not serialized; it is rebuilt after loading
    /// (RebuildParentRelationships). A tree's top node is a nameless wrapper whose children are
    /// the level 1 categories.
    /// </summary>
    public class Category
    {
        private List<Category> _Children;
        private List<Leaf> _Leafs;
        private List<Condition> _Conditions;

        public int CategoryID { get; set; }

        /// <summary>
        /// The marketplace's own id for this category.
        /// </summary>
        public long ExternalID { get; set; }

        /// <summary>
        /// The CategoryID of the related category in the Neatoscan tree; 0 when there is none.
        /// </summary>
        public int RelatedCategoryID { get; set; }

        public CategoryType CategoryType { get; set; }

        public string Name { get; set; }

        [DefaultValue(true)]
        public bool Enabled { get; set; } = true;

        public List<Category> Children { get => _Children ?? (_Children = new List<Category>()); set => _Children = value; }

        public List<Leaf> Leafs { get => _Leafs ?? (_Leafs = new List<Leaf>()); set => _Leafs = value; }

        public List<Condition> Conditions { get => _Conditions ?? (_Conditions = new List<Condition>()); set => _Conditions = value; }

        [JsonIgnore]
        public Category Parent { get; set; }

        [JsonIgnore]
        public IEnumerable<Category> EnabledChildren => Children.Where(c => c.Enabled);

        /// <summary>
        /// Names from the level 1 ancestor down to this one, joined by " > ", e.g. "Books > Fiction".
        /// </summary>
        [JsonIgnore]
        public string Breadcrumb => string.IsNullOrEmpty(Parent?.Breadcrumb) ? (Name ?? string.Empty) : Parent.Breadcrumb + " > " + Name;

        /// <summary>
        /// Whether this category or a descendant links to a category of the given tree.
        /// </summary>
        public bool HasLeaf(CategoryType categoryType)
        {
            return Leafs.Any(l => l.CategoryType == categoryType) || Children.Any(c => c.HasLeaf(categoryType));
        }

        /// <summary>
        /// Number of ancestors; the top node is level 0.
        /// </summary>
        public int GetHierarchyLevel()
        {
            int level = 0;
            for (var c = Parent; c != null; c = c.Parent)
                level++;
            return level;
        }

        /// <summary>
        /// This category followed by all its descendants, depth first.
        /// </summary>
        public IEnumerable<Category> FlattenTree()
        {
            return new[] { this }.Concat(Children.SelectMany(c => c.FlattenTree()));
        }

        /// <summary>
        /// The conditions of the nearest category, from this one up, that has any. When conditionID
        /// is given, the nearest that offers that condition is preferred, so a saved condition stays
        /// selectable.
        /// </summary>
        public IEnumerable<Condition> GetInheritedConditions(int? conditionID)
        {
            var withConditions = new List<Category>();
            for (var c = this; c != null; c = c.Parent)
                if (c.Conditions.Count > 0)
                    withConditions.Add(c);

            var source = withConditions.FirstOrDefault(c => conditionID.HasValue && c.Conditions.Any(x => x.ConditionID == conditionID || x.ExternalID == conditionID))
                ?? withConditions.FirstOrDefault();
            return source?.Conditions.ToList() ?? new List<Condition>();
        }

        /// <summary>
        /// The product identifier attributes (UPC, EAN, ISBN) a listing in this category may carry:
        /// optional free text, one value each.
        /// </summary>
        public static IEnumerable<Attribute> GetIdentifierAttributes(Category category)
        {
            foreach (var name in new[] { "UPC", "EAN", "ISBN" })
            {
                var attribute = new Attribute { Name = name, CategoryType = category.CategoryType, Category = category };
                attribute.ValidationRules.Add(new AttributeValidationRule { SelectionMode = SelectionModeCodeType.FreeText, MinValues = 0, MaxValues = 1 });
                yield return attribute;
            }
        }
    }
}
