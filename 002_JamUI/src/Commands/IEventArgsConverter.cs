/*
 * Contract for turning a value plus parameter into another object.
 */
namespace Jam.UI.Commands
{
    public interface IEventArgsConverter
    {
        object Convert(object value, object parameter);
    }
}
