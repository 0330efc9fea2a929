namespace Jam.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    /// <summary>
    ///     Interaction logic for SlidePanel.xaml
    /// </summary>
    public partial class SlidePanel
    {
        /// <summary>
        ///     The button click command property.
        /// </summary>
        public static readonly DependencyProperty ButtonClickCommandProperty = DependencyProperty.Register(
            "ButtonClickCommand", 
            typeof(ICommand), 
            typeof(SlidePanel));

        /// <summary>
        ///     The c content grid property.
        /// </summary>
        private static readonly DependencyProperty cContentGridProperty = DependencyProperty.Register(
            "ContentGrid", 
            typeof(Grid), 
            typeof(SlidePanel));

        /// <summary>
        ///     The c button property.
        /// </summary>
        private static readonly DependencyProperty cButtonProperty = DependencyProperty.Register(
            "Button", 
            typeof(Image), 
            typeof(SlidePanel));

        /// <summary>
        ///     The c expand slide panel property.
        /// </summary>
        private static readonly DependencyProperty cExpandSlidePanelProperty = DependencyProperty.Register(
            "ExpandSlidePanel", 
            typeof(bool), 
            typeof(SlidePanel),
            new FrameworkPropertyMetadata(Expand));

        /// <summary>Initializes a new instance of the <see cref="SlidePanel"/> class.</summary>
        public SlidePanel()
        {
            this.InitializeComponent();
        }

        /// <summary>Gets or sets the button click command.</summary>
        public ICommand ButtonClickCommand
        {
            get
            {
                return (ICommand)this.GetValue(ButtonClickCommandProperty);
            }

            set
            {
                this.SetValue(ButtonClickCommandProperty, value);
            }
        }

        /// <summary>Gets or sets the content grid.</summary>
        [System.ComponentModel.Bindable(true)]
        public Grid ContentGrid
        {
            get
            {
                return (Grid)this.GetValue(cContentGridProperty);
            }

            set
            {
                this.SetValue(cContentGridProperty, value);
            }
        }

        /// <summary>Gets or sets the button.</summary>
        [System.ComponentModel.Bindable(true)]
        public Image Button
        {
            get
            {
                return (Image)this.GetValue(cButtonProperty);
            }

            set
            {
                this.SetValue(cButtonProperty, value);
            }
        }

        /// <summary>Gets or sets a value indicating whether expand slide panel.</summary>
        [System.ComponentModel.Bindable(true)]
        public bool ExpandSlidePanel
        {
            get
            {
                return (bool)this.GetValue(cExpandSlidePanelProperty);
            }

            set
            {
                this.SetValue(cExpandSlidePanelProperty, value);
            }
        }

        /// <summary>The expand.</summary>
        /// <param name="pD">The p d.</param>
        /// <param name="pE">The p e.</param>
        private static void Expand(DependencyObject pD, DependencyPropertyChangedEventArgs pE)
        {
            // NewValue and OldValue are boxed bools, so Equals compares their values. An unchanged
            // value starts no animation.
            if (pE.NewValue.Equals(pE.OldValue))
            {
                return;
            }

            var lSlidePanel = (SlidePanel)pD;
            Storyboard lStoryboard;
            if (pE.NewValue.Equals(true))
            {
                // Both storyboards are looked up by key in the resources reachable from this
                // panel. TryFindResource gives null when a key is missing.
                lStoryboard = (Storyboard)lSlidePanel.TryFindResource("ExpandStoryBoard");
            }
            else
            {
                lStoryboard = (Storyboard)lSlidePanel.TryFindResource("CollapseStoryBoard");
            }

            lSlidePanel.BeginStoryboard(lStoryboard);
        }

        /// <summary>The control_ on mouse left button down.</summary>
        /// <param name="pSender">The p sender.</param>
        /// <param name="pE">The p e.</param>
        private void TabButtonMouseDown(object pSender, MouseButtonEventArgs pE)
        {
            // When a command is set, the click goes only to the command and the panel does not
            // toggle itself. Whoever handles the command must change ExpandSlidePanel.
            if (this.ButtonClickCommand != null)
            {
                // If the command cannot execute, the click is ignored.
                if (this.ButtonClickCommand.CanExecute(null))
                {
                    this.ButtonClickCommand.Execute(null);
                }
            }
            else
            {
                // With no command, each click flips the state and the change callback plays the
                // matching storyboard.
                this.ExpandSlidePanel = !this.ExpandSlidePanel;
            }
        }

        /// <summary>The user control_ loaded.</summary>
        /// <param name="pSender">The p sender.</param>
        /// <param name="pE">The p e.</param>
        private void UserControlLoaded(object pSender, RoutedEventArgs pE)
        {
            // Loaded can fire more than once, for example when the panel re-enters the visual
            // tree. An element that already has a parent cannot be added again, so the children
            // are cleared first.
            this.ContentStackPanel.Children.Clear();
            this.ContentStackPanel.Children.Add(this.ContentGrid);

            this.TabButton.Children.Clear();
            this.TabButton.Children.Add(this.Button);

            // The storyboard matching ExpandSlidePanel begins last and replaces any animation the
            // other applied to the same properties. The panel therefore opens in the state that
            // ExpandSlidePanel holds.
            this.BeginStoryboard((Storyboard)this.TryFindResource(this.ExpandSlidePanel ? "CollapseStoryBoard" : "ExpandStoryBoard"));
            this.BeginStoryboard((Storyboard)this.TryFindResource(this.ExpandSlidePanel ? "ExpandStoryBoard" : "CollapseStoryBoard"));
        }
    }
}
