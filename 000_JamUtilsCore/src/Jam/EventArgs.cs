using System;

namespace Jam
{
    /// <summary>
    /// Event data that carries one object of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">Type of the carried object.</typeparam>
    public class EventArgs<T> : EventArgs
    {
        /// <summary>
        /// Creates the event data for the given object.
        /// </summary>
        /// <param name="pReferencedObject">The object the event refers to.</param>
        public EventArgs(T pReferencedObject)
        {
            ReferencedObject = pReferencedObject;
        }

        /// <summary>
        /// The object the event refers to.
        /// </summary>
        public T ReferencedObject { get; private set; }
    }
}
