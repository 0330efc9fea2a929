/*
 * Contract with one method asking a container to refresh its view models.
 */
namespace Jam.UI.Windows
{
    public interface IViewModelContainer
    {
        void UpdateViewModels();
    }
}
