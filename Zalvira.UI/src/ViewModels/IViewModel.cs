namespace Zalvira.UI.ViewModels
{
    /// <summary>
    /// Marks a view model that the presentation layer can show or navigate to.
    /// </summary>
    public interface IViewModel
    {
    }
}
