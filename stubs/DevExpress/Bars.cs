// Stand-in for DevExpress.Xpf.Bars: bar items (plain content elements with Content/Command/Glyph) shown as WPF menu items and buttons, PopupMenu and BarManager.DXContextMenu.
namespace DevExpress.Xpf.Bars
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Editors.Settings;

    /// <summary>
    /// An item of a bar, menu or ribbon group.
    /// </summary>
    public interface IBarItem
    {
    }

    /// <summary>
    /// The items of a menu or sub-item.
    /// </summary>
    public class CommonBarItemCollection : ObservableCollection<IBarItem>
    {
    }

    /// <summary>
    /// Base class of bar items: a content element with a caption, a command and a glyph.
    /// </summary>
    public abstract class BarItem : FrameworkContentElement, IBarItem, ICommandSource
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="Content"/> property.
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(BarItem));

        /// <summary>
        /// Identifies the <see cref="Command"/> property.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(BarItem));

        /// <summary>
        /// Identifies the <see cref="CommandParameter"/> property.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(BarItem));

        /// <summary>
        /// Identifies the <see cref="CommandTarget"/> property.
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(BarItem));

        /// <summary>
        /// Identifies the <see cref="Glyph"/> property.
        /// </summary>
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register("Glyph", typeof(ImageSource), typeof(BarItem));

        /// <summary>
        /// Identifies the <see cref="Hint"/> property.
        /// </summary>
        public static readonly DependencyProperty HintProperty = DependencyProperty.Register("Hint", typeof(object), typeof(BarItem));

        /// <summary>
        /// Identifies the <see cref="SuperTip"/> property.
        /// </summary>
        public static readonly DependencyProperty SuperTipProperty = DependencyProperty.Register("SuperTip", typeof(SuperTip), typeof(BarItem));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        public object Content
        {
            get
            {
                return this.GetValue(ContentProperty);
            }

            set
            {
                this.SetValue(ContentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the command run when the item is clicked.
        /// </summary>
        public ICommand Command
        {
            get
            {
                return (ICommand)this.GetValue(CommandProperty);
            }

            set
            {
                this.SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the parameter of the command.
        /// </summary>
        public object CommandParameter
        {
            get
            {
                return this.GetValue(CommandParameterProperty);
            }

            set
            {
                this.SetValue(CommandParameterProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the target of a routed command.
        /// </summary>
        public IInputElement CommandTarget
        {
            get
            {
                return (IInputElement)this.GetValue(CommandTargetProperty);
            }

            set
            {
                this.SetValue(CommandTargetProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the image shown next to the caption.
        /// </summary>
        public ImageSource Glyph
        {
            get
            {
                return (ImageSource)this.GetValue(GlyphProperty);
            }

            set
            {
                this.SetValue(GlyphProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the tooltip text.
        /// </summary>
        public object Hint
        {
            get
            {
                return this.GetValue(HintProperty);
            }

            set
            {
                this.SetValue(HintProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the tooltip made of a header and body items.
        /// </summary>
        public SuperTip SuperTip
        {
            get
            {
                return (SuperTip)this.GetValue(SuperTipProperty);
            }

            set
            {
                this.SetValue(SuperTipProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the menu entry that shows this item in a menu.
        /// </summary>
        /// <returns>The menu entry.</returns>
        internal virtual Control CreateMenuItem()
        {
            MenuItem lMenuItem = new MenuItem();
            this.BindCommon(lMenuItem, HeaderedItemsControl.HeaderProperty);
            lMenuItem.SetBinding(MenuItem.CommandProperty, this.Bind(CommandProperty));
            lMenuItem.SetBinding(MenuItem.CommandParameterProperty, this.Bind(CommandParameterProperty));
            lMenuItem.SetBinding(MenuItem.CommandTargetProperty, this.Bind(CommandTargetProperty));
            lMenuItem.Icon = this.CreateGlyphImage();
            return lMenuItem;
        }

        /// <summary>
        /// Creates the control that shows this item in a ribbon group or tool bar.
        /// </summary>
        /// <returns>The control.</returns>
        internal virtual Control CreateButton()
        {
            Button lButton = new Button();
            this.BindButton(lButton);
            return lButton;
        }

        /// <summary>
        /// Binds a button's caption, glyph, command and state to this item.
        /// </summary>
        /// <param name="pButton">The button.</param>
        internal void BindButton(ButtonBase pButton)
        {
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            lPanel.Children.Add(this.CreateGlyphImage());
            ContentPresenter lCaption = new ContentPresenter { VerticalAlignment = VerticalAlignment.Center };
            lCaption.SetBinding(ContentPresenter.ContentProperty, this.Bind(ContentProperty));
            lPanel.Children.Add(lCaption);
            pButton.Content = lPanel;
            this.BindCommon(pButton, null);
            pButton.SetBinding(ButtonBase.CommandProperty, this.Bind(CommandProperty));
            pButton.SetBinding(ButtonBase.CommandParameterProperty, this.Bind(CommandParameterProperty));
            pButton.SetBinding(ButtonBase.CommandTargetProperty, this.Bind(CommandTargetProperty));
        }

        /// <summary>
        /// Creates a binding to a property of this item.
        /// </summary>
        /// <param name="pProperty">The property.</param>
        /// <returns>The binding.</returns>
        internal Binding Bind(DependencyProperty pProperty)
        {
            return new Binding { Source = this, Path = new PropertyPath(pProperty), Mode = BindingMode.OneWay };
        }

        /// <summary>
        /// Creates an image bound to <see cref="Glyph"/>.
        /// </summary>
        /// <returns>The image.</returns>
        internal Image CreateGlyphImage()
        {
            Image lImage = new Image { Stretch = Stretch.Uniform, MaxWidth = 16, MaxHeight = 16, Margin = new Thickness(0, 0, 3, 0) };
            lImage.SetBinding(Image.SourceProperty, this.Bind(GlyphProperty));
            return lImage;
        }

        /// <summary>
        /// Binds the caption, tooltip, enabled state and visibility of a control to this item.
        /// </summary>
        /// <param name="pControl">The control.</param>
        /// <param name="pCaptionProperty">The caption property of the control, or null.</param>
        private void BindCommon(Control pControl, DependencyProperty pCaptionProperty)
        {
            if (pCaptionProperty != null)
            {
                pControl.SetBinding(pCaptionProperty, this.Bind(ContentProperty));
            }

            pControl.SetBinding(FrameworkElement.ToolTipProperty, this.Bind(HintProperty));
            if (this.SuperTip != null)
            {
                StackPanel lToolTip = new StackPanel();
                foreach (SuperTipItem lItem in this.SuperTip.Items)
                {
                    ContentPresenter lPresenter = new ContentPresenter();
                    lPresenter.SetBinding(ContentPresenter.ContentProperty, new Binding { Source = lItem, Path = new PropertyPath(SuperTipItem.ContentProperty) });
                    if (lItem is SuperTipHeaderItem)
                    {
                        lPresenter.SetValue(System.Windows.Documents.TextElement.FontWeightProperty, FontWeights.Bold);
                    }

                    lToolTip.Children.Add(lPresenter);
                }

                pControl.ToolTip = lToolTip;
            }

            pControl.SetBinding(UIElement.IsEnabledProperty, this.Bind(ContentElement.IsEnabledProperty));
        }

        #endregion
    }

    /// <summary>
    /// A button item.
    /// </summary>
    public class BarButtonItem : BarItem
    {
    }

    /// <summary>
    /// A button item with a checked state.
    /// </summary>
    public class BarCheckItem : BarButtonItem
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="IsChecked"/> property.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(BarCheckItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Identifies the <see cref="IsThreeState"/> property.
        /// </summary>
        public static readonly DependencyProperty IsThreeStateProperty = DependencyProperty.Register("IsThreeState", typeof(bool), typeof(BarCheckItem));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the checked state; null is the indeterminate state.
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return (bool?)this.GetValue(IsCheckedProperty);
            }

            set
            {
                this.SetValue(IsCheckedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the item has an indeterminate state.
        /// </summary>
        public bool IsThreeState
        {
            get
            {
                return (bool)this.GetValue(IsThreeStateProperty);
            }

            set
            {
                this.SetValue(IsThreeStateProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a menu entry that shows the checked state; clicking it switches the state (a bound source follows
        /// through a two-way binding) and runs the command.
        /// </summary>
        /// <returns>The menu entry.</returns>
        internal override Control CreateMenuItem()
        {
            MenuItem lMenuItem = (MenuItem)base.CreateMenuItem();
            lMenuItem.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = this, Path = new PropertyPath(IsCheckedProperty), Mode = BindingMode.OneWay, Converter = new NullableBooleanConverter() });
            lMenuItem.Click += delegate { this.SetCurrentValue(IsCheckedProperty, this.IsChecked != true); };
            return lMenuItem;
        }

        /// <summary>
        /// Creates a toggle button that shows the checked state; clicking it runs the command.
        /// </summary>
        /// <returns>The toggle button.</returns>
        internal override Control CreateButton()
        {
            ToggleButton lButton = new ToggleButton();
            this.BindButton(lButton);
            lButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding { Source = this, Path = new PropertyPath(IsCheckedProperty), Mode = BindingMode.OneWay });
            lButton.SetBinding(ToggleButton.IsThreeStateProperty, this.Bind(IsThreeStateProperty));
            lButton.Click += delegate
            {
                // The item's state follows the bound source, not the click.
                lButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding { Source = this, Path = new PropertyPath(IsCheckedProperty), Mode = BindingMode.OneWay });
            };
            return lButton;
        }

        #endregion

        /// <summary>
        /// Shows the indeterminate state as unchecked in a menu.
        /// </summary>
        private sealed class NullableBooleanConverter : IValueConverter
        {
            /// <summary>
            /// Converts bool? to bool.
            /// </summary>
            /// <param name="pValue">The value.</param>
            /// <param name="pTargetType">The target type.</param>
            /// <param name="pParameter">Not used.</param>
            /// <param name="pCulture">Not used.</param>
            /// <returns>True only for true.</returns>
            public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
            {
                return pValue is bool && (bool)pValue;
            }

            /// <summary>
            /// Converts back unchanged.
            /// </summary>
            /// <param name="pValue">The value.</param>
            /// <param name="pTargetType">The target type.</param>
            /// <param name="pParameter">Not used.</param>
            /// <param name="pCulture">Not used.</param>
            /// <returns>The value.</returns>
            public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
            {
                return pValue;
            }
        }
    }

    /// <summary>
    /// An item that opens a sub-menu of items.
    /// </summary>
    [ContentProperty("Items")]
    public class BarSubItem : BarItem
    {
        #region Fields

        private readonly CommonBarItemCollection m_Items = new CommonBarItemCollection();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty sub-item; its items become its logical children, so they share its data context.
        /// </summary>
        public BarSubItem()
        {
            this.m_Items.CollectionChanged += (pSender, pEventArgs) => BarItemConverter.AdoptItems(pEventArgs, this.AddLogicalChild, this.RemoveLogicalChild);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the items of the sub-menu.
        /// </summary>
        public CommonBarItemCollection Items
        {
            get
            {
                return this.m_Items;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a menu entry whose sub-menu shows the items.
        /// </summary>
        /// <returns>The menu entry.</returns>
        internal override Control CreateMenuItem()
        {
            MenuItem lMenuItem = (MenuItem)base.CreateMenuItem();
            BindingOperations.ClearBinding(lMenuItem, MenuItem.CommandProperty);
            BarItemConverter.Fill(lMenuItem.Items, this.m_Items);
            return lMenuItem;
        }

        /// <summary>
        /// Creates a one-entry menu whose sub-menu shows the items.
        /// </summary>
        /// <returns>The menu.</returns>
        internal override Control CreateButton()
        {
            Menu lMenu = new Menu();
            MenuItem lMenuItem = (MenuItem)this.CreateMenuItem();
            // The button stays on the ribbon, so it follows later changes of the items.
            this.m_Items.CollectionChanged += delegate { BarItemConverter.Fill(lMenuItem.Items, this.m_Items); };
            lMenu.Items.Add(lMenuItem);
            return lMenu;
        }

        #endregion
    }

    /// <summary>
    /// A separator between items.
    /// </summary>
    public class BarItemSeparator : BarItem
    {
        /// <summary>
        /// Creates a separator.
        /// </summary>
        /// <returns>The separator.</returns>
        internal override Control CreateMenuItem()
        {
            return new Separator();
        }

        /// <summary>
        /// Creates a separator.
        /// </summary>
        /// <returns>The separator.</returns>
        internal override Control CreateButton()
        {
            return new Separator();
        }
    }

    /// <summary>
    /// An item that hosts an editor described by <see cref="EditSettings"/>.
    /// </summary>
    public class BarEditItem : BarItem
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the EditValue property.
        /// </summary>
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue", typeof(object), typeof(BarEditItem), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Identifies the <see cref="EditHorizontalAlignment"/> property.
        /// </summary>
        public static readonly DependencyProperty EditHorizontalAlignmentProperty = DependencyProperty.Register("EditHorizontalAlignment", typeof(HorizontalAlignment), typeof(BarEditItem), new FrameworkPropertyMetadata(HorizontalAlignment.Stretch));

        /// <summary>
        /// Identifies the <see cref="EditSettings"/> property.
        /// </summary>
        public static readonly DependencyProperty EditSettingsProperty = DependencyProperty.Register("EditSettings", typeof(BaseEditSettings), typeof(BarEditItem));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the horizontal alignment of the editor.
        /// </summary>
        public HorizontalAlignment EditHorizontalAlignment
        {
            get
            {
                return (HorizontalAlignment)this.GetValue(EditHorizontalAlignmentProperty);
            }

            set
            {
                this.SetValue(EditHorizontalAlignmentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the kind of editor.
        /// </summary>
        public BaseEditSettings EditSettings
        {
            get
            {
                return (BaseEditSettings)this.GetValue(EditSettingsProperty);
            }

            set
            {
                this.SetValue(EditSettingsProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a menu entry that holds the editor.
        /// </summary>
        /// <returns>The menu entry.</returns>
        internal override Control CreateMenuItem()
        {
            MenuItem lMenuItem = new MenuItem { StaysOpenOnClick = true };
            lMenuItem.Header = this.CreateEditor();
            return lMenuItem;
        }

        /// <summary>
        /// Creates the editor.
        /// </summary>
        /// <returns>The editor.</returns>
        internal override Control CreateButton()
        {
            return this.CreateEditor();
        }

        /// <summary>
        /// Creates the editor described by the edit settings, bound to <see cref="EditValueProperty"/>.
        /// </summary>
        /// <returns>The editor.</returns>
        private Control CreateEditor()
        {
            Control lEditor = this.EditSettings != null ? this.EditSettings.CreateEditor() : new TextBox();
            lEditor.SetBinding(FrameworkElement.HorizontalAlignmentProperty, this.Bind(EditHorizontalAlignmentProperty));
            DependencyProperty lValueProperty = lEditor is ToggleButton ? ToggleButton.IsCheckedProperty : TextBox.TextProperty;
            lEditor.SetBinding(lValueProperty, new Binding { Source = this, Path = new PropertyPath(EditValueProperty), Mode = BindingMode.TwoWay });
            return lEditor;
        }

        #endregion
    }

    /// <summary>
    /// A pop-up menu of bar items, shown as a WPF context menu.
    /// </summary>
    [ContentProperty("Items")]
    public class PopupMenu : Popup
    {
        #region Fields

        private readonly CommonBarItemCollection m_Items = new CommonBarItemCollection();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty menu; its items become its logical children, so they share its data context.
        /// </summary>
        public PopupMenu()
        {
            this.m_Items.CollectionChanged += (pSender, pEventArgs) => BarItemConverter.AdoptItems(pEventArgs, this.AddLogicalChild, this.RemoveLogicalChild);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised before the menu opens; a handler can cancel the opening.
        /// </summary>
        public event CancelEventHandler Opening;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the items of the menu.
        /// </summary>
        public CommonBarItemCollection Items
        {
            get
            {
                return this.m_Items;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the menu at the control, unless an <see cref="Opening"/> handler cancels it.
        /// </summary>
        /// <param name="pControl">The control the menu belongs to.</param>
        public void ShowPopup(UIElement pControl)
        {
            if (!this.RaiseOpening())
            {
                return;
            }

            ContextMenu lContextMenu = new ContextMenu { PlacementTarget = pControl, Placement = this.Placement };
            BarItemConverter.Fill(lContextMenu.Items, this.m_Items);
            lContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Raises <see cref="Opening"/>.
        /// </summary>
        /// <returns>False when a handler cancels the opening.</returns>
        internal bool RaiseOpening()
        {
            CancelEventArgs lEventArgs = new CancelEventArgs();
            CancelEventHandler lHandler = this.Opening;
            if (lHandler != null)
            {
                lHandler(this, lEventArgs);
            }

            return !lEventArgs.Cancel;
        }

        /// <summary>
        /// Fills a context menu with the items.
        /// </summary>
        /// <param name="pContextMenu">The context menu.</param>
        internal void FillContextMenu(ContextMenu pContextMenu)
        {
            BarItemConverter.Fill(pContextMenu.Items, this.m_Items);
        }

        #endregion
    }

    /// <summary>
    /// Holds the attached DXContextMenu property.
    /// </summary>
    public class BarManager : Control
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the attached DXContextMenu property: a pop-up menu that replaces the element's context menu.
        /// </summary>
        public static readonly DependencyProperty DXContextMenuProperty = DependencyProperty.RegisterAttached("DXContextMenu", typeof(PopupMenu), typeof(BarManager), new FrameworkPropertyMetadata(null, OnDXContextMenuChanged));

        #endregion

        #region Methods

        /// <summary>
        /// Sets the pop-up menu that opens on a right click of the element.
        /// </summary>
        /// <param name="pElement">The element.</param>
        /// <param name="pMenu">The menu.</param>
        public static void SetDXContextMenu(UIElement pElement, PopupMenu pMenu)
        {
            pElement.SetValue(DXContextMenuProperty, pMenu);
        }

        /// <summary>
        /// Gives the element a context menu that is filled from the pop-up menu each time it opens.
        /// </summary>
        /// <param name="pDependencyObject">The element.</param>
        /// <param name="pEventArgs">The change.</param>
        private static void OnDXContextMenuChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
        {
            FrameworkElement lElement = pDependencyObject as FrameworkElement;
            if (lElement == null)
            {
                return;
            }

            if (pEventArgs.OldValue == null && pEventArgs.NewValue != null)
            {
                lElement.AddHandler(FrameworkElement.ContextMenuOpeningEvent, new ContextMenuEventHandler(OnContextMenuOpening), true);
            }

            lElement.ContextMenu = pEventArgs.NewValue != null ? new ContextMenu() : null;
        }

        /// <summary>
        /// Refills the element's context menu from its pop-up menu, or cancels the opening.
        /// </summary>
        /// <param name="pSender">The element.</param>
        /// <param name="pEventArgs">The event arguments.</param>
        private static void OnContextMenuOpening(object pSender, ContextMenuEventArgs pEventArgs)
        {
            FrameworkElement lElement = (FrameworkElement)pSender;
            PopupMenu lMenu = (PopupMenu)lElement.GetValue(DXContextMenuProperty);
            if (lMenu == null || lElement.ContextMenu == null)
            {
                return;
            }

            if (!lMenu.RaiseOpening())
            {
                pEventArgs.Handled = true;
                return;
            }

            lMenu.FillContextMenu(lElement.ContextMenu);
        }

        #endregion
    }

    /// <summary>
    /// Turns bar items into WPF menu entries.
    /// </summary>
    internal static class BarItemConverter
    {
        /// <summary>
        /// Makes added bar items that have no parent logical children of a collection's owner, and releases removed ones.
        /// </summary>
        /// <param name="pEventArgs">The change of the collection.</param>
        /// <param name="pAdd">Adds a logical child to the owner.</param>
        /// <param name="pRemove">Removes a logical child from the owner.</param>
        public static void AdoptItems(System.Collections.Specialized.NotifyCollectionChangedEventArgs pEventArgs, Action<object> pAdd, Action<object> pRemove)
        {
            if (pEventArgs.OldItems != null)
            {
                foreach (BarItem lItem in pEventArgs.OldItems.OfType<BarItem>())
                {
                    pRemove(lItem);
                }
            }

            if (pEventArgs.NewItems != null)
            {
                foreach (BarItem lItem in pEventArgs.NewItems.OfType<BarItem>().Where(x => x.Parent == null))
                {
                    pAdd(lItem);
                }
            }
        }

        /// <summary>
        /// Replaces the entries of a menu with entries for the bar items.
        /// </summary>
        /// <param name="pTarget">The menu's items.</param>
        /// <param name="pItems">The bar items.</param>
        public static void Fill(ItemCollection pTarget, CommonBarItemCollection pItems)
        {
            pTarget.Clear();
            foreach (IBarItem lItem in pItems)
            {
                BarItem lBarItem = lItem as BarItem;
                if (lBarItem != null)
                {
                    pTarget.Add(lBarItem.CreateMenuItem());
                }
            }
        }
    }
}
