// Stand-in for DevExpress.Xpf.Core (DXWindow, a plain Window; ThemeManager; the SuperTip tooltip items), DevExpress.Xpf.Core.Serialization (DXSerializer), DevExpress.Xpf.Utils (DependencyPropertyManager), DevExpress.Data (ColumnSortOrder), DevExpress.XtraGrid (ColumnGroupInterval) and DevExpress.Mvvm (DelegateCommand, BindableObject).
namespace DevExpress.Xpf.Core
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Markup;

    /// <summary>
    /// A window; the stand-in is a plain WPF window.
    /// </summary>
    public class DXWindow : Window
    {
    }

    /// <summary>
    /// Holds the name of the application theme; the stand-in only keeps it.
    /// </summary>
    public static class ThemeManager
    {
        /// <summary>
        /// Gets or sets the name of the theme of the application.
        /// </summary>
        public static string ApplicationThemeName { get; set; }
    }

    /// <summary>
    /// A tooltip made of a header and body items.
    /// </summary>
    [ContentProperty("Items")]
    public class SuperTip
    {
        #region Fields

        private readonly Collection<SuperTipItem> m_Items = new Collection<SuperTipItem>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the items of the tooltip.
        /// </summary>
        public Collection<SuperTipItem> Items
        {
            get
            {
                return this.m_Items;
            }
        }

        #endregion
    }

    /// <summary>
    /// A body item of a <see cref="SuperTip"/>.
    /// </summary>
    public class SuperTipItem : FrameworkContentElement
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the Content property.
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(SuperTipItem));

        #endregion
    }

    /// <summary>
    /// The header item of a <see cref="SuperTip"/>.
    /// </summary>
    public class SuperTipHeaderItem : SuperTipItem
    {
    }
}

namespace DevExpress.Xpf.Core.Serialization
{
    using System.Windows;

    /// <summary>
    /// Handler of <see cref="DXSerializer.AllowPropertyEvent"/>.
    /// </summary>
    /// <param name="pSender">The element whose layout is saved or restored.</param>
    /// <param name="pEventArgs">The property in question.</param>
    public delegate void AllowPropertyEventHandler(object pSender, AllowPropertyEventArgs pEventArgs);

    /// <summary>
    /// Asks whether a dependency property is saved with a layout and restored from it.
    /// </summary>
    public class AllowPropertyEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Creates the arguments for a property.
        /// </summary>
        /// <param name="pRoutedEvent">The routed event.</param>
        /// <param name="pSource">The element that owns the property.</param>
        /// <param name="pDependencyProperty">The property.</param>
        public AllowPropertyEventArgs(RoutedEvent pRoutedEvent, object pSource, DependencyProperty pDependencyProperty)
            : base(pRoutedEvent, pSource)
        {
            this.DependencyProperty = pDependencyProperty;
            this.Allow = true;
        }

        /// <summary>
        /// Gets the property in question.
        /// </summary>
        public DependencyProperty DependencyProperty { get; private set; }

        /// <summary>
        /// Gets or sets whether the property is saved and restored; true by default.
        /// </summary>
        public bool Allow { get; set; }

        /// <summary>
        /// Calls the typed handler.
        /// </summary>
        /// <param name="pGenericHandler">The handler.</param>
        /// <param name="pGenericTarget">The target.</param>
        protected override void InvokeEventHandler(System.Delegate pGenericHandler, object pGenericTarget)
        {
            ((AllowPropertyEventHandler)pGenericHandler)(pGenericTarget, this);
        }
    }

    /// <summary>
    /// Saves and restores layouts; holds the events that the layout owners raise.
    /// </summary>
    public static class DXSerializer
    {
        /// <summary>
        /// Raised on an element and its children for each property that its layout would save or restore.
        /// </summary>
        public static readonly RoutedEvent AllowPropertyEvent = EventManager.RegisterRoutedEvent("AllowProperty", RoutingStrategy.Direct, typeof(AllowPropertyEventHandler), typeof(DXSerializer));
    }
}

namespace DevExpress.Xpf.Utils
{
    using System;
    using System.Windows;

    /// <summary>
    /// Registers dependency properties.
    /// </summary>
    public static class DependencyPropertyManager
    {
        /// <summary>
        /// Registers a dependency property.
        /// </summary>
        /// <param name="pName">The property name.</param>
        /// <param name="pPropertyType">The property type.</param>
        /// <param name="pOwnerType">The owner type.</param>
        /// <returns>The property.</returns>
        public static DependencyProperty Register(string pName, Type pPropertyType, Type pOwnerType)
        {
            return DependencyProperty.Register(pName, pPropertyType, pOwnerType);
        }

        /// <summary>
        /// Registers a dependency property with metadata.
        /// </summary>
        /// <param name="pName">The property name.</param>
        /// <param name="pPropertyType">The property type.</param>
        /// <param name="pOwnerType">The owner type.</param>
        /// <param name="pTypeMetadata">The metadata, or null.</param>
        /// <returns>The property.</returns>
        public static DependencyProperty Register(string pName, Type pPropertyType, Type pOwnerType, PropertyMetadata pTypeMetadata)
        {
            return DependencyProperty.Register(pName, pPropertyType, pOwnerType, pTypeMetadata);
        }
    }
}

namespace DevExpress.Data
{
    /// <summary>
    /// The sort order of a column.
    /// </summary>
    public enum ColumnSortOrder
    {
        /// <summary>Not sorted.</summary>
        None,

        /// <summary>Ascending.</summary>
        Ascending,

        /// <summary>Descending.</summary>
        Descending
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// How the rows of a grouped column are put into groups.
    /// </summary>
    public enum ColumnGroupInterval
    {
        /// <summary>The default interval of the column type.</summary>
        Default
    }
}

namespace DevExpress.Mvvm
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// A command that runs an action with its parameter.
    /// </summary>
    /// <typeparam name="T">The parameter type.</typeparam>
    public class DelegateCommand<T> : ICommand
    {
        #region Fields

        private readonly Action<T> m_ExecuteMethod;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the command.
        /// </summary>
        /// <param name="pExecuteMethod">The action to run.</param>
        public DelegateCommand(Action<T> pExecuteMethod)
        {
            this.m_ExecuteMethod = pExecuteMethod;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the command manager asks commands to requery.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The command can always run.
        /// </summary>
        /// <param name="pParameter">The parameter.</param>
        /// <returns>True.</returns>
        public bool CanExecute(object pParameter)
        {
            return true;
        }

        /// <summary>
        /// Runs the action with the parameter.
        /// </summary>
        /// <param name="pParameter">The parameter, of type <typeparamref name="T"/>.</param>
        public void Execute(object pParameter)
        {
            this.m_ExecuteMethod(pParameter == null ? default(T) : (T)pParameter);
        }

        #endregion
    }

    /// <summary>
    /// Base class of objects that notify property changes.
    /// </summary>
    public abstract class BindableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the property.
        /// </summary>
        /// <param name="pPropertyName">The property name.</param>
        protected void RaisePropertyChanged(string pPropertyName)
        {
            PropertyChangedEventHandler lHandler = this.PropertyChanged;
            if (lHandler != null)
            {
                lHandler(this, new PropertyChangedEventArgs(pPropertyName));
            }
        }
    }
}
