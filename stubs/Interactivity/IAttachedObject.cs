// Stand-in for Blend's System.Windows.Interactivity.IAttachedObject: an object that is attached to one element.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// An object that can be attached to a dependency object and detached again.
    /// </summary>
    public interface IAttachedObject
    {
        /// <summary>
        /// Gets the object this instance is attached to.
        /// </summary>
        DependencyObject AssociatedObject { get; }

        /// <summary>
        /// Attaches this instance to the given object.
        /// </summary>
        /// <param name="pDependencyObject">The object to attach to.</param>
        void Attach(DependencyObject pDependencyObject);

        /// <summary>
        /// Detaches this instance from its associated object.
        /// </summary>
        void Detach();
    }
}
