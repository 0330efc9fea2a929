// Stand-in for DevExpress.Xpf.Ribbon: RibbonControl as a plain TabControl of RibbonPage tabs holding groups of bar items (minimized: the tabs' headers only); DXRibbonWindow as a plain window.
namespace DevExpress.Xpf.Ribbon
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Core;

    /// <summary>
    /// A window that hosts a ribbon; the stand-in is a plain window.
    /// </summary>
    public class DXRibbonWindow : DXWindow
    {
    }

    /// <summary>
    /// A ribbon: a tab control whose tabs are <see cref="RibbonPage"/>s.
    /// </summary>
    public class RibbonControl : TabControl
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="IsMinimized"/> property.
        /// </summary>
        public static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register("IsMinimized", typeof(bool), typeof(RibbonControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RibbonControl)d).ShowSelectedPage()));

        #endregion

        #region Fields

        private readonly Dictionary<RibbonControl, List<object>> m_MergedPages = new Dictionary<RibbonControl, List<object>>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the ribbon is minimized: it shows the headers of its pages only. A double click on a
        /// page header switches it.
        /// </summary>
        public bool IsMinimized
        {
            get
            {
                return (bool)this.GetValue(IsMinimizedProperty);
            }

            set
            {
                this.SetValue(IsMinimizedProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows or hides the selected page as <see cref="IsMinimized"/> says.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.ShowSelectedPage();
        }

        /// <summary>
        /// Moves the pages of a child ribbon into this ribbon.
        /// </summary>
        /// <param name="pChildRibbon">The child ribbon.</param>
        public void Merge(RibbonControl pChildRibbon)
        {
            if (pChildRibbon == null || pChildRibbon == this || this.m_MergedPages.ContainsKey(pChildRibbon))
            {
                return;
            }

            List<object> lPages = pChildRibbon.Items.Cast<object>().ToList();
            pChildRibbon.Items.Clear();
            foreach (object lPage in lPages)
            {
                // A merged page keeps the data context of the ribbon it comes from.
                FrameworkElement lElement = lPage as FrameworkElement;
                if (lElement != null)
                {
                    lElement.SetBinding(DataContextProperty, new Binding { Source = pChildRibbon, Path = new PropertyPath(DataContextProperty) });
                }

                this.Items.Add(lPage);
            }

            this.m_MergedPages[pChildRibbon] = lPages;
        }

        /// <summary>
        /// Moves the pages of a merged child ribbon back to it.
        /// </summary>
        /// <param name="pChildRibbon">The child ribbon.</param>
        public void UnMerge(RibbonControl pChildRibbon)
        {
            List<object> lPages;
            if (pChildRibbon == null || !this.m_MergedPages.TryGetValue(pChildRibbon, out lPages))
            {
                return;
            }

            foreach (object lPage in lPages)
            {
                this.Items.Remove(lPage);
            }

            foreach (object lPage in lPages)
            {
                FrameworkElement lElement = lPage as FrameworkElement;
                if (lElement != null)
                {
                    BindingOperations.ClearBinding(lElement, DataContextProperty);
                }

                pChildRibbon.Items.Add(lPage);
            }

            this.m_MergedPages.Remove(pChildRibbon);
        }

        /// <summary>
        /// Minimizes or restores the ribbon on a double click on a page header.
        /// </summary>
        /// <param name="pEventArgs">The event arguments.</param>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs pEventArgs)
        {
            base.OnMouseDoubleClick(pEventArgs);
            DependencyObject lElement = pEventArgs.OriginalSource as DependencyObject;
            while (lElement != null && !(lElement is RibbonPage))
            {
                lElement = lElement is Visual ? VisualTreeHelper.GetParent(lElement) : LogicalTreeHelper.GetParent(lElement);
            }

            if (lElement != null)
            {
                this.SetCurrentValue(IsMinimizedProperty, !this.IsMinimized);
            }
        }

        /// <summary>
        /// Hides the content of the selected page while the ribbon is minimized.
        /// </summary>
        private void ShowSelectedPage()
        {
            FrameworkElement lContentHost = this.GetTemplateChild("PART_SelectedContentHost") as FrameworkElement;
            if (lContentHost != null)
            {
                lContentHost.Visibility = this.IsMinimized ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        #endregion
    }

    /// <summary>
    /// A page of a ribbon: a tab whose caption is <see cref="Caption"/> and whose content shows the groups.
    /// </summary>
    [ContentProperty("Groups")]
    public class RibbonPage : TabItem
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="Caption"/> property.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(RibbonPage));

        #endregion

        #region Fields

        private readonly ItemsControl m_GroupsPresenter;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty page.
        /// </summary>
        public RibbonPage()
        {
            this.m_GroupsPresenter = new ItemsControl();
            this.m_GroupsPresenter.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(StackPanel)) { });
            this.m_GroupsPresenter.ItemsPanel.VisualTree.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            this.Content = this.m_GroupsPresenter;
            this.SetBinding(HeaderProperty, new Binding { Source = this, Path = new PropertyPath(CaptionProperty) });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the caption of the page.
        /// </summary>
        public object Caption
        {
            get
            {
                return this.GetValue(CaptionProperty);
            }

            set
            {
                this.SetValue(CaptionProperty, value);
            }
        }

        /// <summary>
        /// Gets the groups of the page.
        /// </summary>
        public ItemCollection Groups
        {
            get
            {
                return this.m_GroupsPresenter.Items;
            }
        }

        #endregion
    }

    /// <summary>
    /// A group of bar items on a ribbon page; each bar item is shown as a plain button, toggle button or menu.
    /// </summary>
    public class RibbonPageGroup : HeaderedItemsControl
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="Caption"/> property.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(RibbonPageGroup));

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty group.
        /// </summary>
        public RibbonPageGroup()
        {
            this.SetBinding(HeaderProperty, new Binding { Source = this, Path = new PropertyPath(CaptionProperty) });
            this.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            this.Template = CreateTemplate();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the caption of the group.
        /// </summary>
        public object Caption
        {
            get
            {
                return this.GetValue(CaptionProperty);
            }

            set
            {
                this.SetValue(CaptionProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Bar items get a container; controls are shown as they are.
        /// </summary>
        /// <param name="pItem">The item.</param>
        /// <returns>True for controls.</returns>
        protected override bool IsItemItsOwnContainerOverride(object pItem)
        {
            return pItem is UIElement;
        }

        /// <summary>
        /// Creates the container of a bar item.
        /// </summary>
        /// <returns>The container.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ContentPresenter { Margin = new Thickness(2) };
        }

        /// <summary>
        /// Puts the control of the bar item into its container.
        /// </summary>
        /// <param name="pElement">The container.</param>
        /// <param name="pItem">The item.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject pElement, object pItem)
        {
            base.PrepareContainerForItemOverride(pElement, pItem);
            BarItem lBarItem = pItem as BarItem;
            ContentPresenter lPresenter = pElement as ContentPresenter;
            if (lBarItem != null && lPresenter != null)
            {
                lPresenter.Content = lBarItem.CreateButton();
            }
        }

        /// <summary>
        /// Creates the template: the items above the caption.
        /// </summary>
        /// <returns>The template.</returns>
        private static ControlTemplate CreateTemplate()
        {
            FrameworkElementFactory lPanel = new FrameworkElementFactory(typeof(DockPanel));
            FrameworkElementFactory lCaption = new FrameworkElementFactory(typeof(ContentPresenter));
            lCaption.SetValue(DockPanel.DockProperty, Dock.Bottom);
            lCaption.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lCaption.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            FrameworkElementFactory lItems = new FrameworkElementFactory(typeof(ItemsPresenter));
            lPanel.AppendChild(lCaption);
            lPanel.AppendChild(lItems);
            return new ControlTemplate(typeof(RibbonPageGroup)) { VisualTree = lPanel };
        }

        #endregion
    }
}
