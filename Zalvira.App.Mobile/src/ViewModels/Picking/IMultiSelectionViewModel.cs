using System.Collections.Generic;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
	/// <summary>
	/// A list of nodes to pick any number of, as the selection pages show it.
	/// </summary>
	public interface IMultiSelectionViewModel<TNode> where TNode : IMultiSelectionNodeViewModel
	{
		string PromptText { get; }
		IReadOnlyList<TNode> Nodes { get; }
		IEnumerable<TNode> SelectedNodes { get; }
		/// <summary>
		/// The selection in one line, "All" when nothing is selected.
		/// </summary>
		string BriefText { get; }
	}
}
