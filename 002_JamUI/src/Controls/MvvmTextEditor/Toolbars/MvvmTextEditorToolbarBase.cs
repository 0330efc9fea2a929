namespace Jam.UI.Controls.MvvmTextEditor.Toolbars
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using UserControl = System.Windows.Controls.UserControl;

    /// <summary>
    /// The mvvm text editor toolbar base.
    /// </summary>
    public class MvvmTextEditorToolbarBase : UserControl
    {
        /// <summary>
        /// The c find command property.
        /// </summary>
        public static readonly DependencyProperty cFindCommandProperty = DependencyProperty.Register(
            "FindCommand", 
            typeof(ICommand), 
            typeof(MvvmTextEditorToolbarBase));

        /// <summary>
        /// The c is find button visible property.
        /// </summary>
        public static readonly DependencyProperty cIsFindButtonVisibleProperty =
            DependencyProperty.Register(
                "IsFindButtonVisible", 
                typeof(bool), 
                typeof(MvvmTextEditorToolbarBase), 
                new UIPropertyMetadata(true));

        /// <summary>
        /// The c is grip visible property.
        /// </summary>
        public static readonly DependencyProperty cIsGripVisibleProperty = DependencyProperty.Register(
            "IsGripVisible", 
            typeof(bool), 
            typeof(MvvmTextEditorToolbarBase),
            new UIPropertyMetadata(false));

        /// <summary>
        /// The c is modified property.
        /// </summary>
        public static readonly DependencyProperty cIsModifiedProperty = DependencyProperty.Register(
            "IsModified", 
            typeof(bool), 
            typeof(MvvmTextEditorToolbarBase), 
            new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true, 
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// The c text editor.
        /// </summary>
        public static readonly DependencyProperty cTextEditorProperty = DependencyProperty.Register(
            "TextEditor", 
            typeof(MvvmTextEditor), 
            typeof(MvvmTextEditorToolbarBase));

        /// <summary>
        /// The c selected editor text property.
        /// </summary>
        public static readonly DependencyProperty cSelectedEditorTextProperty =
            DependencyProperty.Register(
                "SelectedEditorText", 
                typeof(string), 
                typeof(MvvmTextEditorToolbarBase));

        /// <summary>
        /// Gets or sets the find command.
        /// </summary>
        public ICommand FindCommand
        {
            get
            {
                return (ICommand)this.GetValue(cFindCommandProperty);
            }

            set
            {
                // WPF bindings, styles and animations write through cFindCommandProperty directly
                // and skip this setter, so logic added to any of these setters would not run for
                // bound values.
                this.SetValue(cFindCommandProperty, value);                
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is find button visible.
        /// </summary>
        public bool IsFindButtonVisible
        {
            get
            {
                // The metadata default is true, so the find button shows unless a style or binding
                // turns it off.
                return (bool)this.GetValue(cIsFindButtonVisibleProperty);
            }

            set
            {
                this.SetValue(cIsFindButtonVisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is grip visible.
        /// </summary>
        public bool IsGripVisible
        {
            get
            {
                // The metadata default is false, so the grip stays hidden unless it is asked for.
                return (bool)this.GetValue(cIsGripVisibleProperty);
            }

            set
            {
                this.SetValue(cIsGripVisibleProperty, value);                
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is modified.
        /// </summary>
        public bool IsModified
        {
            get
            {
                // The metadata binds two-way by default with a PropertyChanged trigger, so a plain
                // binding writes each change straight back to its source without Mode=TwoWay. The
                // default is false.
                return (bool)this.GetValue(cIsModifiedProperty);
            }
            set
            {
                this.SetValue(cIsModifiedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the text editor.
        /// </summary>
        public MvvmTextEditor TextEditor
        {
            get
            {
                // The registration name "TextEditor" must match this property's name for XAML and
                // bindings to reach it, even though the field name has no "Property" suffix.
                return (MvvmTextEditor)this.GetValue(cTextEditorProperty);
            }

            set
            {
                this.SetValue(cTextEditorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected editor text.
        /// </summary>
        public string SelectedEditorText
        {
            get
            {
                // Registered without metadata, so it is null until set. A binding is one-way
                // unless the binding asks for two-way.
                return (string)this.GetValue(cSelectedEditorTextProperty);
            }

            set
            {
                this.SetValue(cSelectedEditorTextProperty, value);
            }
        }
    }
}
