/*
 * Turns a category's attribute metadata into child view models and into condition and GWF
 * condition choices, and reads the user's selections back as product attributes.
 * LoadAttributesForCategoryAsync takes attributes from the cache or the metadata service and adds
 * identifier and custom attributes. It then builds a view model for each by selection mode,
 * carries over earlier selections and, for a product, applies its saved attributes and condition.
 * LoadAttributesForSellHound builds the list from template custom attributes alone. Both loaders
 * share one lock, an invocation counter and a TaskCompletionSource exposed as LoadTask, so only
 * the newest overlapping call publishes and callers can await the outcome. SelectCondition reads
 * the attributes field, so a category load must have published first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using MoreLinq;
using Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata;
using Zalvira.WCF.Metadata.Attributes;
using Zalvira.WCF.Metadata.Biz;
using Attribute = Zalvira.WCF.Metadata.Biz.Attribute;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    /// <summary>
    /// Whether a condition or GWF condition is required depends only on whether its option list has
    /// entries, so an empty or null list makes the choice optional.
    /// </summary>
    public class CategoryAttributesViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IMetadataServiceClient metadataServiceClient;
        private readonly IAttributeCache attributeCache;
        private readonly IPresentation presentation;
        /// <summary>
        /// Shared by both loaders; each call takes the next value under loadingLock and publishes
        /// only if the counter still equals it. For example, if calls take 3 and then 4, only the
        /// call holding 4 publishes.
        /// </summary>
        private int lastLoadAttributesInvocationID;

        private IReadOnlyList<Condition> _ConditionOptions;
        public IReadOnlyList<Condition> ConditionOptions
        {
            get { return _ConditionOptions; }
            private set
            {
                // IsConditionVisible is computed from this list, so its change notice is raised
                // only when SetProperty reports that the list changed.
                if (SetProperty(ref _ConditionOptions, value, nameof(ConditionOptions)))
                {
                    NotifyPropertyChanged(nameof(IsConditionVisible));
                }
            }
        }

        /// <summary>
        /// Null and empty lists both give false: a null Count lifts the comparison to null, and a
        /// null comparison with 0 is false.
        /// </summary>
        public bool IsConditionVisible => ConditionOptions?.Count > 0;

        private Condition _SelectedCondition;
        [CustomValidation(typeof(CategoryAttributesViewModel), nameof(ValidateSelectedCondition))]
        public Condition SelectedCondition
        {
            get { return _SelectedCondition; }
            set { SetPropertyAndValidate(ref _SelectedCondition, value); }
        }

        private IReadOnlyList<string> _GWFConditionOptions;
        public bool IsGWFConditionVisible => GWFConditionOptions?.Count > 0;
        public IReadOnlyList<string> GWFConditionOptions
        {
            get { return _GWFConditionOptions; }
            private set
            {
                if (SetProperty(ref _GWFConditionOptions, value, nameof(GWFConditionOptions)))
                {
                    NotifyPropertyChanged(nameof(IsGWFConditionVisible));
                }
            }
        }

        private string _SelectedGWFCondition;
        [CustomValidation(typeof(CategoryAttributesViewModel), nameof(ValidateSelectedGWFCondition))]
        public string SelectedGWFCondition
        {
            get { return _SelectedGWFCondition; }
            set { SetPropertyAndValidate(ref _SelectedGWFCondition, value); }
        }

        /// <summary>
        /// Checks the owner's SelectedCondition rather than the passed value, and fails only while
        /// IsConditionVisible, so a null condition passes when no options are loaded.
        /// </summary>
        public static ValidationResult ValidateSelectedCondition(Condition value, ValidationContext validationContext)
        {
            if (validationContext == null) throw new ArgumentNullException(nameof(validationContext));

            // The cast needs the validation context to be built on this view model type; any other
            // instance throws InvalidCastException.
            CategoryAttributesViewModel owner = (CategoryAttributesViewModel)validationContext.ObjectInstance;
            if (owner.SelectedCondition == null && owner.IsConditionVisible)
            {
                return new ValidationResult("Condition is required");
            }
            return ValidationResult.Success;
        }

        public static ValidationResult ValidateSelectedGWFCondition(string value, ValidationContext validationContext)
        {
            if (validationContext == null) throw new ArgumentNullException(nameof(validationContext));

            CategoryAttributesViewModel owner = (CategoryAttributesViewModel)validationContext.ObjectInstance;
            // Checks the passed value, so both null and "" fail while GWF options are shown.
            if (string.IsNullOrEmpty(value) && owner.IsGWFConditionVisible)
            {
                return new ValidationResult("GWF Condition is required");
            }
            return ValidationResult.Success;
        }

        public SnippetsEnabledTextBoxViewModel ConditionNotesViewModel { get; }

        private IReadOnlyList<AttributeViewModel> _AttributeViewModels;
        public IReadOnlyList<AttributeViewModel> AttributeViewModels
        {
            // Created lazily so callers and the setter's deregistration loop never see null before
            // the first load.
            get
            {
                if (_AttributeViewModels == null)
                {
                    _AttributeViewModels = new List<AttributeViewModel>();
                }
                return _AttributeViewModels;
            }
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));

                // A value with repeated names is refused before anything is changed.
                IGrouping<string, AttributeViewModel> duplicateGroup = value.GroupBy(x => x.Name).FirstOrDefault(x => x.Count() > 1);
                if (duplicateGroup != null)
                {
                    throw new ArgumentException($"Cannot have more than one attribute view model with attribute name \"{duplicateGroup.Key}\".");
                }

                // The old children are deregistered before the swap; the new ones are not
                // registered here but by the loaders right after assignment.
                foreach (AttributeViewModel i in AttributeViewModels)
                {
                    DeregisterChildViewModel(i);
                }

                SetProperty(ref _AttributeViewModels, value, nameof(AttributeViewModels));
            }
        }

        /// <summary>
        /// Null until a loader gets past its setup. After that it is the task of the current
        /// source, which completes when the newest call publishes or faults when a call fails.
        /// </summary>
        public Task LoadTask => loadTcs?.Task;

        public CategoryAttributesViewModel(IAuctionServiceClient auctionServiceClient, IMetadataServiceClient metadataServiceClient, IAttributeCache attributeCache, IPresentation presentation)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.metadataServiceClient = metadataServiceClient ?? throw new ArgumentNullException(nameof(metadataServiceClient));
            this.attributeCache = attributeCache ?? throw new ArgumentNullException(nameof(attributeCache));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

            // The 5000-character limit and its message are passed together and must be kept in
            // step.
            ConditionNotesViewModel = new SnippetsEnabledTextBoxViewModel(auctionServiceClient, presentation, 5000, "Condition Notes cannot exceed 5000 characters");
        }
        /// <summary>
        /// Guards loadTcs, the invocation counter and each publication block, so choosing the
        /// winning call and publishing its results happen as one step.
        /// </summary>
        private readonly object loadingLock = new object();
        /// <summary>
        /// The attribute list last published by the category loader (the SellHound loader also
        /// writes it); SelectCondition throws while it is null.
        /// </summary>
        private List<Attribute> attributes;
        /// <summary>
        /// Calls that start while a load is still running reuse this source, so all overlapping
        /// callers await one task that the newest call completes.
        /// </summary>
        private TaskCompletionSource<object> loadTcs;

        /// <summary>
        /// Parameters after category are optional: without a product, defaults and carried-over
        /// selections are kept and no condition is chosen. Results are written only if no newer
        /// load started during the awaits below.
        /// </summary>
        public async Task LoadAttributesForCategoryAsync(Category category, Product product = null, IEnumerable<HtmlTemplate> htmlTemplates = null, List<string> gwfConditions = null)
        {
            try
            {
                if (category == null) throw new ArgumentNullException(nameof(category));

                if (category.CategoryID == 0) // this is the empty category. Don't bother loading attributes
                {
                    return;
                }

                // Load GWF Conditions
                if (gwfConditions?.Count() > 0)
                {
                    // Options change only when a non-empty list is given; null or empty leaves
                    // earlier GWF options and selection as they were.
                    GWFConditionOptions = gwfConditions;
                    if (!string.IsNullOrEmpty(product?.GWF_Condition))
                    {
                        // A saved GWF_Condition missing from the list gives null, which then fails
                        // validation while options are shown.
                        SelectedGWFCondition = GWFConditionOptions.Where(o => o == product.GWF_Condition).FirstOrDefault();
                    }
                }

                int currentLoadAttributeInvocationID;
                lock (loadingLock)
                {
                    // PreviousTask should always be null or complete so this is equivalent to "loadTcs = loadTcs == null || loadTcs.Task.IsCompleted ? new TaskCompletionSource<object>() : loadTcs;"
                    loadTcs = loadTcs?.Task.IsCompleted != false ? new TaskCompletionSource<object>() : loadTcs;

                    // Get the Invocation Id for the current invocation of this method. This will be the next available id, 
                    // unless too many invocations have overlapped.
                    //This allows us to determine which invocation of this method is executing as well as which execution is the most recent.
                    //If a previous invocation of this execution attempts to overwrite the data, it will notice that it isn't the most recent execution, and stop.
                    currentLoadAttributeInvocationID = ++lastLoadAttributesInvocationID;
                }

                // The hold spans all the awaits below and is released by the using block even when
                // a step throws.
                using (new ViewModel.BusyHold(this))
                {
                    // Taken before any await, so selections are carried from the list that was
                    // shown when this call began.
                    IReadOnlyList<AttributeViewModel> oldAttributeViewModels = AttributeViewModels;

                    // Built in a local (hiding the field) and handed to the field only by the newest
                    // call, so an overlapping call neither clears nor adds to this call's list.
                    List<Attribute> attributes = null;
                    // Account settings are fetched on every call, so turning the cache on or off
                    // takes effect on the next load.
                    if ((await auctionServiceClient.GetAccountSettingsAsync()).Category_EnableAttributeCache)
                    {
                        // Task.Run keeps the synchronous cache lookup off the calling thread;
                        // DistinctBy keeps the first attribute of each name, so two "Color"
                        // entries become one.
                        attributes = await Task.Run(() => attributeCache.GetAttributesForCategory(category).DistinctBy(a => a.Name).ToList());
                    }

                    // An empty cache result is treated like a disabled cache and falls back to the
                    // service; ToList makes a copy that the AddRange calls below may grow.
                    if (attributes == null || attributes.Count == 0)
                    {
                        IReadOnlyList<Attribute> newAttributes = await metadataServiceClient.GetCategoryAttributesAsync(category);
                        attributes = newAttributes.ToList();
                    }

                    List<CategorySetting> categorySettings = await auctionServiceClient.GetCategorySettingsAsync();
                    // FirstOrDefault gives null when the category has no entry of its own, and
                    // that null is passed on for the inherited data to be compiled.
                    CategorySetting settings = CategorySetting.CompileIncludeInheritedData(categorySettings.FirstOrDefault(cs => cs.ZalviraCategoryID == category.CategoryID), category, categorySettings);
                    attributes.AddRange(Category.GetIdentifierAttributes(category));
                    if (product != null)
                    {
                        // Each GetCustomAttributes call gets the list built so far, so every later
                        // source sees attributes added by earlier ones; the product's status is
                        // used when there is a product, None otherwise.
                        attributes.AddRange(CustomAttribute.GetCustomAttributes(attributes, settings.CustomAttributes.Value, product.SellHoundStatus));
                    }
                    else
                    {
                        attributes.AddRange(CustomAttribute.GetCustomAttributes(attributes, settings.CustomAttributes.Value, SellHoundStatus.None));
                    }

                    if (htmlTemplates != null)
                    {
                        foreach (HtmlTemplate template in htmlTemplates)
                        {
                            if (product != null)
                            {
                                attributes.AddRange(CustomAttribute.GetCustomAttributes(attributes, template.CustomAttributes.Value, product.SellHoundStatus));
                            }
                            else
                            {
                                attributes.AddRange(CustomAttribute.GetCustomAttributes(attributes, template.CustomAttributes.Value, SellHoundStatus.None));
                            }
                        }
                    }

                    // Attributes named "Condition" get no view model; SelectCondition turns them
                    // into condition choices instead. An unsupported selection mode throws here
                    // and faults LoadTask.
                    List<AttributeViewModel> avms = attributes.Where(a => a.Name != "Condition").Select(a => CreateViewModelFromAttribute(a)).ToList();

                    // Note: if product != null, we don't need to do this because the default values will be overwritten with the ProductAttributes
                    foreach (AttributeViewModel avm in avms)
                    {
                        // Defaults are applied first, then selections carried from the old list,
                        // then the product's saved attributes at publication, in that order.
                        if (avm.Attribute?.DefaultValue != null)
                        {
                            avm.SelectProductAttribute(new ProductAttribute(avm.Attribute.AttributeID, avm.Attribute.Name, avm.Attribute.DefaultValue));
                        }
                    }

                    // Runs outside the lock on this call's own lists, so a superseded call wastes
                    // only its work and changes nothing shown.
                    CopyExistingSelections(oldAttributeViewModels, avms);

                    lock (loadingLock)
                    {
                        // If the current invocation id matches the invocation id for this instance of the method
                        //That means this instance is the most recently invoked method.
                        //If not, this invocation is superceded, and the data will be overwritten by the next invocation
                        if (lastLoadAttributesInvocationID == currentLoadAttributeInvocationID)
                        {
                            // Publishes the local list to the field that SelectCondition reads,
                            // which must happen before SelectCondition is called below.
                            this.attributes = attributes;
                            // If two view models share a Name, this assignment throws
                            // ArgumentException, and the catch faults LoadTask.
                            AttributeViewModels = avms;
                            foreach (AttributeViewModel avm in AttributeViewModels)
                            {
                                RegisterChildViewModel(avm);
                            }

                            if (product != null)
                            {
                                SelectProductAttributes(product.Attributes.Value);
                                // ConditionID and Condition must either both be set or the ID must
                                // be null, otherwise SelectCondition throws.
                                SelectCondition(category, product.ConditionID, product.Condition);
                            }

                            // Reached only by the newest call. An older call that failed may
                            // have faulted the shared task already, so this must not throw.
                            loadTcs.TrySetResult(null);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Faults the current source, which overlapping calls may share. If that source has
                // already completed, TrySetException does nothing, and the rethrow still reports
                // the error to this caller.
                loadTcs?.TrySetException(exception);
                throw;
            }
        }

        /// <summary>
        /// Builds view models only from template custom attributes and keeps no earlier selections
        /// or defaults.
        /// </summary>
        public void LoadAttributesForSellHound(Product product, IEnumerable<HtmlTemplate> htmlTemplates)
        {
            try
            {
                int InvocationID;
                lock (loadingLock)
                {
                    // PreviousTask should always be null or complete so this is equivalent to "loadTcs = loadTcs == null || loadTcs.Task.IsCompleted ? new TaskCompletionSource<object>() : loadTcs;"
                    loadTcs = loadTcs?.Task.IsCompleted != false ? new TaskCompletionSource<object>() : loadTcs;

                    // Get the Invocation Id for the current invocation of this method. This will be the next available id, 
                    // unless too many invocations have overlapped.
                    //This allows us to determine which invocation of this method is executing as well as which execution is the most recent.
                    //If a previous invocation of this execution attempts to overwrite the data, it will notice that it isn't the most recent execution, and stop.
                    InvocationID = ++lastLoadAttributesInvocationID;
                }

                using (new ViewModel.BusyHold(this))
                {
                    // This assigns the shared field at once, before the invocation check, and
                    // leaves it in place even when a newer call wins.
                    attributes = new List<Attribute>();

                    if (htmlTemplates != null)
                    {
                        foreach (HtmlTemplate template in htmlTemplates)
                        {
                            // Every template uses SellHoundStatus.None whether or not a product is
                            // given.
                            attributes.AddRange(CustomAttribute.GetCustomAttributes(attributes, template.CustomAttributes.Value, SellHoundStatus.None));
                        }
                    }

                    List<AttributeViewModel> avms = attributes.Where(a => a.Name != "Condition").Select(a => CreateViewModelFromAttribute(a)).ToList();

                    lock (loadingLock)
                    {
                        // If the current invocation id matches the invocation id for this instance of the method
                        //That means this instance is the most recently invoked method.
                        //If not, this invocation is superceded, and the data will be overwritten by the next invocation
                        if (lastLoadAttributesInvocationID == InvocationID)
                        {
                            // Replaces the children without CopyExistingSelections or defaults, so
                            // only the product's saved attributes are selected afterwards.
                            AttributeViewModels = avms;
                            foreach (AttributeViewModel avm in AttributeViewModels)
                            {
                                RegisterChildViewModel(avm);
                            }

                            if (product != null)
                            {
                                SelectProductAttributes(product.Attributes.Value);

                                var cc = new Condition("Pre-owned", 0);
                                var cn = new Condition("New", 1);
                                // The options are a fixed pair built here, not from the category,
                                // with IDs 0 and 1.
                                ConditionOptions = new List<Condition>() { cc, cn };
                                // Matched by exact name, so a product condition other than
                                // "Pre-owned" or "New" leaves the selection null.
                                SelectedCondition = string.IsNullOrEmpty(product.Condition) ? null : ConditionOptions.FirstOrDefault(c => c.Name == product.Condition);
                            }

                            // As in the category loader, only the newest call completes the shared
                            // source.
                            loadTcs.TrySetResult(null);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                loadTcs?.TrySetException(exception);
                throw;
            }
        }

        /// <summary>
        /// Matches old and new models by Name and copies the old selections only when both
        /// attributes list the same values in the same order. For example, [S, M, L] and [S, M, XL]
        /// differ at index 2 and nothing is copied; lists of different lengths are not compared.
        /// </summary>
        private static void CopyExistingSelections(IEnumerable<AttributeViewModel> oldAvms, IEnumerable<AttributeViewModel> newAvms)
        {
            foreach (AttributeViewModel newAvm in newAvms)
            {
                AttributeViewModel oldAvm = oldAvms.FirstOrDefault(avm => avm.Name == newAvm.Name);
                if (oldAvm != null)
                {
                    List<AttributeValue> oldvalues = oldAvm.Attribute.Values;
                    List<AttributeValue> newvalues = newAvm.Attribute.Values;
                    if (oldvalues.Count == newvalues.Count)
                    {
                        bool hasDifference = false;
                        for (int i = 0; i < oldvalues.Count; i++)
                        {
                            AttributeValue oldValue = oldvalues[i];
                            AttributeValue newValue = newvalues[i];
                            if (oldValue.Value != newValue.Value)
                            {
                                hasDifference = true;
                            }
                        }

                        if (!hasDifference)
                        {
                            // Selections are copied as the old model reports them, after any
                            // default already selected on the new model.
                            foreach (ProductAttribute productAttribute in oldAvm.GetSelectedProductAttributes())
                            {
                                newAvm.SelectProductAttribute(productAttribute);
                            }
                        }
                    }
                }
            }
        }

        private static AttributeViewModel CreateViewModelFromAttribute(Attribute attribute)
        {
            // Only the first validation rule decides the view model type, so each attribute needs
            // at least one rule.
            AttributeValidationRule validationRule = attribute.ValidationRules[0];
            SelectionModeCodeType selectionMode = validationRule.SelectionMode;

            switch (selectionMode)
            {
                case SelectionModeCodeType.Selection:
                    return new FixedSingleSelectAttributeViewModel(attribute);
                case SelectionModeCodeType.FreeText:
                    // FreeText becomes multi-select only with MaxValues of 2 or more and at least
                    // one listed value. For example, MaxValues 3 with no values, or MaxValues 1,
                    // gives single-select.
                    if (validationRule.MaxValues > 1 && attribute.Values.Count > 0)
                    {
                        return new EditableMultiSelectAttributeViewModel(attribute);
                    }
                    else
                    {
                        return new EditableSingleSelectAttributeViewModel(attribute);
                    }
                default:
                    // The exception leaves the loader, which faults LoadTask and rethrows.
                    throw new InvalidOperationException($"Cannot create a view model for SelectionModeCodeType '{selectionMode}'");
            }
        }

        public List<Zalvira.WCF.Auction.Biz.ProductAttribute> GetProductAttributes()
        {
            // Selections come back in the order of AttributeViewModels; before any load, the lazy
            // getter yields an empty list.
            return AttributeViewModels.SelectMany(avm => avm.GetSelectedProductAttributes()).ToList();
        }

        private void SelectProductAttributes(List<Zalvira.WCF.Auction.Biz.ProductAttribute> productAttributes)
        {
            foreach (var productAttribute in productAttributes)
            {
                AttributeViewModel avm = null;
                // An ID of 0 counts as no ID, so the match falls back to a name comparison that
                // lowers both sides with the current culture.
                if (productAttribute.AttributeID == 0)
                {
                    //no attribute ID so filter by name 
                    avm = AttributeViewModels.FirstOrDefault(x => x.Name.ToLower() == productAttribute.Name.ToLower());
                }
                else
                {
                    // Takes the first view model with this ID; if several match, later ones never
                    // receive it.
                    avm = AttributeViewModels.FirstOrDefault(x => x.Attribute.AttributeID == productAttribute.AttributeID);
                }

                // Product attributes with no matching view model, including any for the excluded
                // Condition attribute, are skipped silently.
                if (avm != null)
                {
                    avm.SelectProductAttribute(productAttribute);
                }
            }
        }

        private void SelectCondition(Category category, int? conditionID, string condition)
        {
            // A condition ID without a name is refused; a name without an ID is allowed and can
            // still match by name below.
            if (conditionID.HasValue && string.IsNullOrEmpty(condition))
            {
                throw new Exception($"{nameof(condition)} must be set if {nameof(conditionID)} is not null.");
            }
            if (attributes == null)
            {
                throw new InvalidOperationException($"Attributes have not been loaded. Call {nameof(LoadAttributesForCategoryAsync)} first.");
            }

            // The category's inherited conditions for this ID come first, so they win the
            // FirstOrDefault match below over ones taken from attributes.
            List<Condition> conditions = category.GetInheritedConditions(conditionID).ToList();

            // SingleOrDefault throws InvalidOperationException if more than one attribute is named
            // "Condition".
            Attribute conditionAttribute = attributes.SingleOrDefault(a => a.Name == "Condition");
            if (conditionAttribute != null)
            {
                // ToList copies the matches before removal so the list is not changed while it is
                // being enumerated; removal alters the Attribute held in the attributes field
                // itself.
                foreach (AttributeValue conditionValue in conditionAttribute.Values.Where(a => a.Value == "Pre-owned" || a.Value == "New").ToList())
                {
                    conditionAttribute.Values.Remove(conditionValue);
                }

                // Remaining attribute values become conditions that all have ID 0.
                conditions.AddRange(conditionAttribute.Values.Select(v => new Condition(v.Value, 0)));
            }

            ConditionOptions = conditions;
            // A match on ConditionID, ExternalID or name is enough, and the earliest match in the
            // list wins; with no match the selection becomes null and validation reports it as
            // required.
            SelectedCondition = ConditionOptions.FirstOrDefault(c => c.ConditionID == conditionID || c.ExternalID == conditionID || c.Name == condition);
        }
    }
}
