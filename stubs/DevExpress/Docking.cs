// Stand-in for DevExpress.Xpf.Docking: DockLayoutManager with layout items shown side by side (no docking), saving and restoring their layout as XML.
namespace DevExpress.Xpf.Docking
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Xml.Linq;
    using DevExpress.Xpf.Core.Serialization;
    using DevExpress.Xpf.Docking.Base;

    /// <summary>
    /// Base class of the items of a dock layout.
    /// </summary>
    public abstract class BaseLayoutItem : ContentControl
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the Caption property.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(BaseLayoutItem));

        /// <summary>
        /// Identifies the <see cref="ItemWidth"/> property.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(GridLength), typeof(BaseLayoutItem), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), OnItemSizeChanged));

        /// <summary>
        /// Identifies the <see cref="ItemHeight"/> property.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(GridLength), typeof(BaseLayoutItem), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), OnItemSizeChanged));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the width of the item within a horizontal group.
        /// </summary>
        public GridLength ItemWidth
        {
            get
            {
                return (GridLength)this.GetValue(ItemWidthProperty);
            }

            set
            {
                this.SetValue(ItemWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the height of the item within a vertical group.
        /// </summary>
        public GridLength ItemHeight
        {
            get
            {
                return (GridLength)this.GetValue(ItemHeightProperty);
            }

            set
            {
                this.SetValue(ItemHeightProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lets the parent group lay its items out again.
        /// </summary>
        /// <param name="pDependencyObject">The item.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnItemSizeChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            LayoutGroup lGroup = ((FrameworkElement)pDependencyObject).Parent as LayoutGroup;
            if (lGroup == null)
            {
                Grid lGrid = VisualTreeHelper.GetParent(pDependencyObject) as Grid;
                lGroup = lGrid != null ? lGrid.Parent as LayoutGroup : null;
            }

            if (lGroup != null)
            {
                lGroup.UpdateLayoutGrid();
            }
        }

        #endregion
    }

    /// <summary>
    /// A panel of the dock layout that shows its content.
    /// </summary>
    public class LayoutPanel : BaseLayoutItem
    {
    }

    /// <summary>
    /// A group of layout items shown side by side or one above the other.
    /// </summary>
    [ContentProperty("Items")]
    public class LayoutGroup : BaseLayoutItem
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="Orientation"/> property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LayoutGroup), new FrameworkPropertyMetadata(Orientation.Horizontal, (d, e) => ((LayoutGroup)d).UpdateLayoutGrid()));

        #endregion

        #region Fields

        private readonly ObservableCollection<BaseLayoutItem> m_Items = new ObservableCollection<BaseLayoutItem>();
        private readonly Grid m_Grid = new Grid();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty group.
        /// </summary>
        public LayoutGroup()
        {
            this.Content = this.m_Grid;
            this.m_Items.CollectionChanged += (pSender, pEventArgs) => this.UpdateLayoutGrid();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the items of the group.
        /// </summary>
        public ObservableCollection<BaseLayoutItem> Items
        {
            get
            {
                return this.m_Items;
            }
        }

        /// <summary>
        /// Gets or sets whether the items are side by side or one above the other.
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                return (Orientation)this.GetValue(OrientationProperty);
            }

            set
            {
                this.SetValue(OrientationProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Puts the items into the cells of the grid.
        /// </summary>
        internal void UpdateLayoutGrid()
        {
            this.m_Grid.Children.Clear();
            this.m_Grid.RowDefinitions.Clear();
            this.m_Grid.ColumnDefinitions.Clear();
            for (int i = 0; i < this.m_Items.Count; i++)
            {
                BaseLayoutItem lItem = this.m_Items[i];
                if (this.Orientation == Orientation.Horizontal)
                {
                    this.m_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = lItem.ItemWidth });
                    Grid.SetColumn(lItem, i);
                }
                else
                {
                    this.m_Grid.RowDefinitions.Add(new RowDefinition { Height = lItem.ItemHeight });
                    Grid.SetRow(lItem, i);
                }

                this.m_Grid.Children.Add(lItem);
            }
        }

        /// <summary>
        /// Gets this group and all items below it.
        /// </summary>
        /// <returns>The items.</returns>
        internal IEnumerable<BaseLayoutItem> GetItemsDeep()
        {
            yield return this;
            foreach (BaseLayoutItem lItem in this.m_Items)
            {
                LayoutGroup lGroup = lItem as LayoutGroup;
                if (lGroup != null)
                {
                    foreach (BaseLayoutItem lChild in lGroup.GetItemsDeep())
                    {
                        yield return lChild;
                    }
                }
                else
                {
                    yield return lItem;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Hosts a dock layout (its root group) and saves and restores the layout of its items as XML.
    /// </summary>
    [ContentProperty("LayoutRoot")]
    public class DockLayoutManager : ContentControl
    {
        #region Fields

        private static readonly DependencyProperty[] s_LayoutProperties = { BaseLayoutItem.CaptionProperty, BaseLayoutItem.ItemWidthProperty, BaseLayoutItem.ItemHeightProperty, UIElement.VisibilityProperty };

        #endregion

        #region Events

        /// <summary>
        /// Raised before dock hints are shown while an item is dragged; the stand-in has no dragging.
        /// </summary>
        public event ShowingDockHintsEventHandler ShowingDockHints;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the root group of the layout.
        /// </summary>
        public LayoutGroup LayoutRoot
        {
            get
            {
                return this.Content as LayoutGroup;
            }

            set
            {
                this.Content = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the layout to an XML file.
        /// </summary>
        /// <param name="pPath">The file path.</param>
        public void SaveLayoutToXml(string pPath)
        {
            using (FileStream lStream = File.Create(pPath))
            {
                this.SaveLayoutToStream(lStream);
            }
        }

        /// <summary>
        /// Reads the layout from an XML file.
        /// </summary>
        /// <param name="pPath">The file path.</param>
        public void RestoreLayoutFromXml(string pPath)
        {
            using (FileStream lStream = File.OpenRead(pPath))
            {
                this.RestoreLayoutFromStream(lStream);
            }
        }

        /// <summary>
        /// Writes the layout as XML to a stream: for each named item, the layout properties that
        /// <see cref="DXSerializer.AllowPropertyEvent"/> handlers allow.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        public void SaveLayoutToStream(Stream pStream)
        {
            XElement lRoot = new XElement("XtraSerializer", new XAttribute("application", "DockLayoutManager"));
            foreach (BaseLayoutItem lItem in this.GetNamedItems())
            {
                XElement lItemElement = new XElement("Item", new XAttribute("Name", lItem.Name));
                foreach (DependencyProperty lProperty in s_LayoutProperties)
                {
                    if (!this.IsPropertyAllowed(lItem, lProperty))
                    {
                        continue;
                    }

                    object lValue = lItem.GetValue(lProperty);
                    string lText = lValue == null ? string.Empty : System.ComponentModel.TypeDescriptor.GetConverter(lProperty.PropertyType).ConvertToInvariantString(lValue);
                    lItemElement.Add(new XElement("Property", new XAttribute("Name", lProperty.Name), lText));
                }

                lRoot.Add(lItemElement);
            }

            new XDocument(lRoot).Save(pStream);
        }

        /// <summary>
        /// Reads the layout as XML from a stream and applies the allowed properties to the named items.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        public void RestoreLayoutFromStream(Stream pStream)
        {
            XDocument lDocument = XDocument.Load(pStream);
            Dictionary<string, BaseLayoutItem> lItems = this.GetNamedItems().ToDictionary(x => x.Name);
            foreach (XElement lItemElement in lDocument.Root.Elements("Item"))
            {
                BaseLayoutItem lItem;
                if (!lItems.TryGetValue((string)lItemElement.Attribute("Name"), out lItem))
                {
                    continue;
                }

                foreach (XElement lPropertyElement in lItemElement.Elements("Property"))
                {
                    DependencyProperty lProperty = s_LayoutProperties.FirstOrDefault(x => x.Name == (string)lPropertyElement.Attribute("Name"));
                    if (lProperty == null || !this.IsPropertyAllowed(lItem, lProperty))
                    {
                        continue;
                    }

                    lItem.SetValue(lProperty, System.ComponentModel.TypeDescriptor.GetConverter(lProperty.PropertyType).ConvertFromInvariantString(lPropertyElement.Value));
                }
            }
        }

        /// <summary>
        /// Asks the <see cref="DXSerializer.AllowPropertyEvent"/> handlers whether a property is saved and restored.
        /// </summary>
        /// <param name="pItem">The item.</param>
        /// <param name="pProperty">The property.</param>
        /// <returns>True when allowed.</returns>
        private bool IsPropertyAllowed(BaseLayoutItem pItem, DependencyProperty pProperty)
        {
            AllowPropertyEventArgs lEventArgs = new AllowPropertyEventArgs(DXSerializer.AllowPropertyEvent, pItem, pProperty);
            this.RaiseEvent(lEventArgs);
            return lEventArgs.Allow;
        }

        /// <summary>
        /// Gets the items of the layout that have a name.
        /// </summary>
        /// <returns>The items.</returns>
        private IEnumerable<BaseLayoutItem> GetNamedItems()
        {
            LayoutGroup lRoot = this.LayoutRoot;
            return lRoot == null ? Enumerable.Empty<BaseLayoutItem>() : lRoot.GetItemsDeep().Where(x => !string.IsNullOrEmpty(x.Name));
        }

        #endregion
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    using System;

    /// <summary>
    /// Handler of <see cref="DockLayoutManager.ShowingDockHints"/>.
    /// </summary>
    /// <param name="pSender">The dock layout manager.</param>
    /// <param name="pEventArgs">The event arguments.</param>
    public delegate void ShowingDockHintsEventHandler(object pSender, ShowingDockHintsEventArgs pEventArgs);

    /// <summary>
    /// Arguments of <see cref="DockLayoutManager.ShowingDockHints"/>.
    /// </summary>
    public class ShowingDockHintsEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the item under the dragged item.
        /// </summary>
        public BaseLayoutItem DraggingTarget { get; private set; }

        /// <summary>
        /// Gets whether all dock hints are hidden.
        /// </summary>
        public bool AllHidden { get; private set; }

        /// <summary>
        /// Hides all dock hints.
        /// </summary>
        public void HideAll()
        {
            this.AllHidden = true;
        }
    }
}
