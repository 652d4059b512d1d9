/*
 * Stages of the product editor: loading, editing, submitting with its two outcomes, and waiting
 * for or receiving suggestions.
 */
namespace Zalvira.UI.Auction.ViewModels.Products
{
    public enum ProductEditViewModelState
    {
        Loading,
        EditMode,
        SubmittingMode,
        SubmittedWithErrorMode,
        SubmittedSuccessMode,

        AwaitingSellHoundSuggestions,
        SellHoundSuggestionsPosted,
    }
}
