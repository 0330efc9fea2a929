using System;
using System.Windows;
using System.Windows.Markup;

namespace Jam.UI.MarkupExtensions
{
    /// <summary>
    /// The resource markup extension is used to reference shared resources.
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    public class StaticApplicationResource : MarkupExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StaticApplicationResource" /> class.
        /// </summary>
        public StaticApplicationResource(object pResourceKey)
        {
            ResourceKey = pResourceKey;
        }

        /// <summary>
        /// Gets the key value of the indexed collection.
        /// </summary>
        /// <value>The key as markup argument.</value>
        [ConstructorArgument("pResourceKey")]
        public object ResourceKey { get; set; }

        /// <summary>
        /// Returns the value that should be set for the property on which
        /// the markup extension is applied.
        /// </summary>
        /// <param name="pServiceProvider">Object serviceProvider is an <see cref="T:System.IServiceProvider" /> that can provide services for the markup extension.</param>
        /// <returns>
        /// Returns the converted object value of this instance.
        /// </returns>
        public override object ProvideValue(IServiceProvider pServiceProvider)
		{
            // A null key resolves to null without a lookup, so the target property receives null.
            if (ResourceKey == null)
            {
                return null;
            }

            // This searches the running application's resources at the moment the markup is
            // applied. A missing key yields null rather than an exception. It requires
            // Application.Current to exist, which may not hold in design tools or in hosts without
            // a WPF Application.
            var resource = Application.Current.TryFindResource(ResourceKey);
            return resource;
        }
    }
}
