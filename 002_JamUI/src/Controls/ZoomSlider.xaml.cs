/*
 * Holds a zoom value and shows it as a text overlay on another element, the ControlToOverlay
 * target. When the control loads, it sets Value to DefaultValue. If a target is set, it then
 * listens for target resizes, creates the overlay adorner and hooks the target's mouse events,
 * plus its key events when the slider starts hidden. Ctrl plus wheel steps Value within Minimum
 * and Maximum, Ctrl plus middle button resets it, and left press and release on the slider show
 * and hide the overlay. Every Value assignment raises PropertyChanged and refreshes the overlay
 * text and font size.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Jam.ExtensionMethods;
using Jam.UI.Adorners;
using Jam.UI.Converters;


namespace Jam.UI.Controls
{

  public partial class ZoomSlider : INotifyPropertyChanged
  {
    /// <summary>
    /// Plain CLR property backed by m_Value, not a dependency property. The setter neither clamps
    /// nor compares, so every assignment raises PropertyChanged and refreshes the adorner, and
    /// callers must clamp first.
    /// </summary>
    public double Value
    {
      get { return m_Value; }
      set
      {
        m_Value = value;
        OnPropertyChanged( "Value" );
        UpdateAdorner();
      }
    }


    #region DependencyProperties

    /// <summary>
    /// The default is string.Empty, which is non-null, so the ControlToOverlay null check in
    /// OnLoaded passes. The casts to FrameworkElement or UIElement then fail and each Try method
    /// does nothing.
    /// </summary>
    public static readonly DependencyProperty cControlToOverlayProperty = DependencyProperty.Register( "ControlToOverlay", typeof( object ), typeof( ZoomSlider ), new PropertyMetadata( string.Empty ) );

    public object ControlToOverlay
    {
      get { return GetValue( cControlToOverlayProperty ); }
      set { SetValue( cControlToOverlayProperty, value ); }
    }

    /// <summary>
    /// Minimum and Maximum both default to 0.0. With the defaults, Value 1.0 stepped up to 1.1
    /// exceeds Maximum and is clamped to 0.
    /// </summary>
    public static readonly DependencyProperty cMinimumProperty = DependencyProperty.Register( "Minimum", typeof( double ), typeof( ZoomSlider ), new PropertyMetadata( 0.0 ) );

    public double Minimum
    {
      get { return (double) GetValue( cMinimumProperty ); }
      set { SetValue( cMinimumProperty, value ); }
    }

    public static readonly DependencyProperty cMaximumProperty = DependencyProperty.Register( "Maximum", typeof( double ), typeof( ZoomSlider ), new PropertyMetadata( 0.0 ) );

    public double Maximum
    {
      get { return (double) GetValue( cMaximumProperty ); }
      set { SetValue( cMaximumProperty, value ); }
    }

    public static readonly DependencyProperty cDefaultValueProperty = DependencyProperty.Register( "DefaultValue", typeof( double ), typeof( ZoomSlider ), new PropertyMetadata( 0.0 ) );

    public double DefaultValue
    {
      get { return (double) GetValue( cDefaultValueProperty ); }
      set { SetValue( cDefaultValueProperty, value ); }
    }

    /// <summary>
    /// Added or subtracted once per wheel event or zoom button press, whatever the size of the
    /// wheel Delta.
    /// </summary>
    public static readonly DependencyProperty cSteppingValueProperty = DependencyProperty.Register( "SteppingValue", typeof( double ), typeof( ZoomSlider ), new PropertyMetadata( 0.1 ) );

    public double SteppingValue
    {
      get { return (double) GetValue( cSteppingValueProperty ); }
      set { SetValue( cSteppingValueProperty, value ); }
    }

    public static readonly DependencyProperty cTicksProperty = DependencyProperty.Register( "Ticks", typeof( DoubleCollection ), typeof( ZoomSlider ) );

    public DoubleCollection Ticks
    {
      get { return (DoubleCollection) GetValue( cTicksProperty ); }
      set { SetValue( cTicksProperty, value ); }
    }

    public static readonly DependencyProperty cIsSnapToTickEnabledProperty = DependencyProperty.Register( "IsSnapToTickEnabled", typeof( bool ), typeof( ZoomSlider ), new PropertyMetadata( false ) );

    public bool IsSnapToTickEnabled
    {
      get { return (bool) GetValue( cIsSnapToTickEnabledProperty ); }
      set { SetValue( cIsSnapToTickEnabledProperty, value ); }
    }

    public static readonly DependencyProperty cOverlayFontSizeProperty = DependencyProperty.Register( "OverlayFontSize", typeof( double ), typeof( ZoomSlider ), new PropertyMetadata( SystemFonts.MessageFontSize ) );

    public double OverlayFontSize
    {
      get { return (double) GetValue( cOverlayFontSizeProperty ); }
      set { SetValue( cOverlayFontSizeProperty, value ); }
    }

    public static readonly DependencyProperty cOverlayForegroundProperty = DependencyProperty.Register( "OverlayForeground", typeof( Brush ), typeof( ZoomSlider ), new PropertyMetadata( Brushes.Black ) );

    public Brush OverlayForeground
    {
      get { return (Brush) GetValue( cOverlayForegroundProperty ); }
      set { SetValue( cOverlayForegroundProperty, value ); }
    }

    public static readonly DependencyProperty cOverlayBackgroundProperty = DependencyProperty.Register( "OverlayBackground", typeof( Brush ), typeof( ZoomSlider ), new PropertyMetadata( Brushes.White ) );

    public Brush OverlayBackground
    {
      get { return (Brush) GetValue( cOverlayBackgroundProperty ); }
      set { SetValue( cOverlayBackgroundProperty, value ); }
    }

    public static readonly DependencyProperty cOverlayOpacityProperty = DependencyProperty.Register( "OverlayOpacity", typeof( double ), typeof( ZoomSlider ), new PropertyMetadata( 0.75 ) );

    public double OverlayOpacity
    {
      get { return (double) GetValue( cOverlayOpacityProperty ); }
      set { SetValue( cOverlayOpacityProperty, value ); }
    }

    #endregion // DependencyProperties


    #region PrivateProperties

    /// <summary>
    /// Returns the saved original margin, with Right and Bottom widened past any visible scroll bar
    /// of the target. For example, a horizontal bar with ActualHeight 17 gives Bottom 17 + cMargin
    /// = 22.
    /// </summary>
    public Thickness SliderToScrollBarMargin
    {
      get
      {
        if ( !m_IsOriginalMarginSet )
        {
          // Only save this the first time, since it can change when we adjust it in code. We don't want to use any modified thickness.
          m_OriginalMargin = Margin;
          m_IsOriginalMarginSet = true;
        }

        // Thickness is a struct, so this is a copy: Left and Top always stay at their original
        // values, and edits here never touch m_OriginalMargin.
        Thickness thickness = m_OriginalMargin;

        DependencyObject dependencyObject = ControlToOverlay as DependencyObject;
        if ( dependencyObject != null )
        {
          ScrollViewer scrollViewer = Utils.FindVisualChild<ScrollViewer>( dependencyObject );
          if ( scrollViewer != null )
          {
            // Without a visible horizontal bar, the bottom falls back to the saved value, undoing
            // any earlier widening.
            if ( scrollViewer.ComputedHorizontalScrollBarVisibility != Visibility.Visible )
            {
              thickness.Bottom = m_OriginalMargin.Bottom;
            }
            else
            {
              ScrollBar scrollBar = Utils.FindVisualChild<ScrollBar>( dependencyObject, bar => bar.Orientation == Orientation.Horizontal );
              if ( scrollBar != null )
              {
                // ActualHeight is 0 before the bar has been laid out, so the declared Height is
                // used instead.
                double height = scrollBar.ActualHeight <= 0 ? scrollBar.Height : scrollBar.ActualHeight;
                thickness.Bottom = height + cMargin;
              }
            }

            // Mirrors the horizontal case for the right edge and a vertical scroll bar.
            if ( scrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Visible )
            {
              thickness.Right = m_OriginalMargin.Right;
            }
            else
            {
              ScrollBar scrollBar = Utils.FindVisualChild<ScrollBar>( dependencyObject, bar => bar.Orientation == Orientation.Vertical );
              if ( scrollBar != null )
              {
                double width = scrollBar.ActualWidth <= 0 ? scrollBar.Width : scrollBar.ActualWidth;
                thickness.Right = width + cMargin;
              }
            }
          }
        }
        return thickness;
      }
    }

    #endregion // PrivateProperties


    #region Events

    /// <summary>
    /// Raising PropertyChanged makes bindings re-read SliderToScrollBarMargin, so scroll bar
    /// visibility is re-evaluated after each resize of the target.
    /// </summary>
    private void ControlOnSizeChanged( object pSender, SizeChangedEventArgs pSizeChangedEventArgs )
    {
      OnPropertyChanged( "SliderToScrollBarMargin" );
    }

    /// <summary>
    /// Shared converter that turns Value into the overlay font size in UpdateAdorner.
    /// </summary>
    private readonly ZoomToFontSizeConverter m_ZoomConverter = new ZoomToFontSizeConverter();

    #endregion // Events


    #region ConstructionAndInitialization

    public ZoomSlider()
    {
      InitializeComponent();
      Loaded += OnLoaded;
    }

    /// <summary>
    /// Runs on every Loaded event and resets Value each time. Adorner creation and mouse hookup are
    /// guarded by m_Adorner and m_MouseListenersAdded, so a repeated Loaded does not create or
    /// subscribe those twice.
    /// </summary>
    private void OnLoaded( object pSender, RoutedEventArgs pRoutedEventArgs )
    {
      // NOTE: do not invoke this when dependency properties are registered!
      Value = DefaultValue;
      if ( ControlToOverlay != null )
      {
        TryAddSizeChangedListener();
        TryCreateOverlayAdorner();
        TryAddMouseListeners();
      }
    }

    private void TryAddSizeChangedListener()
    {
      var frameworkElement = ControlToOverlay as FrameworkElement;
      if ( frameworkElement != null )
      {
        frameworkElement.SizeChanged += ControlOnSizeChanged;
      }
    }

    /// <summary>
    /// Builds the adorner once but does not add it to the layer; ShowAdorner does that. The Overlay
    /// brushes and opacity are copied only here, so later changes to those properties do not reach
    /// it. The adorner gets the same wheel and mouse-down handlers, so Ctrl plus wheel keeps
    /// working while the overlay covers the target.
    /// </summary>
    private void TryCreateOverlayAdorner()
    {
      if ( m_Adorner != null )
        return;

      var uiElement = ControlToOverlay as UIElement;
      if ( uiElement == null )
        return;

      m_AdornerLayer = AdornerLayer.GetAdornerLayer( uiElement );
      if ( m_AdornerLayer == null )
        return;

      m_Adorner = new ZoomOverlayAdorner( uiElement )
      {
        OverlayForeground = OverlayForeground,
        OverlayBackground = OverlayBackground,
        OverlayOpacity = OverlayOpacity
      };
      m_Adorner.PreviewMouseWheel += ControlPreviewMouseWheel;
      m_Adorner.PreviewMouseDown += ControlPreviewMouseDown;
    }

    /// <summary>
    /// The key handlers are attached only if the slider is Hidden when it loads. In that mode,
    /// holding Ctrl reveals the slider and releasing Ctrl hides it again together with the overlay.
    /// </summary>
    private void TryAddMouseListeners()
    {
      if ( m_MouseListenersAdded )
        return;

      var uiElement = ControlToOverlay as UIElement;
      if ( uiElement != null )
      {
        uiElement.PreviewMouseWheel += ControlPreviewMouseWheel;
        uiElement.PreviewMouseDown += ControlPreviewMouseDown;
        m_MouseListenersAdded = true;
      }

      if ( uiElement != null && Visibility == Visibility.Hidden )
      {
        uiElement.PreviewKeyDown += control_PreviewKeyDown;
        uiElement.PreviewKeyUp += control_PreviewKeyUp;
      }
    }
    #endregion // ConstructionAndInitialization


    #region Methods

    /// <summary>
    /// Hides only when the matching key-down was seen, tracked by m_CtrlKeyIsDown, and only while
    /// the slider is visible.
    /// </summary>
    void control_PreviewKeyUp( object sender, KeyEventArgs e )
    {
      if ( e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl )
        return;

      if ( Visibility != Visibility.Visible )
        return;

      if ( m_CtrlKeyIsDown )
      {
        Visibility = Visibility.Hidden;
        HideAdorner();
      }

      m_CtrlKeyIsDown = false;
    }

    void control_PreviewKeyDown( object sender, KeyEventArgs e )
    {
      if ( e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl )
        return;

      if ( Visibility != Visibility.Visible )
      {
        Visibility = Visibility.Visible;
      }

      m_CtrlKeyIsDown = true;
    }

    /// <summary>
    /// Only the sign of Delta matters. For example, with Value 1.95, SteppingValue 0.1 and Maximum
    /// 2.0, a positive Delta gives 2.05, which is clamped to 2.0. The event is not marked Handled,
    /// so the target still receives the wheel. Nothing in this handler removes the overlay.
    /// </summary>
    private void ControlPreviewMouseWheel( object pSender, MouseWheelEventArgs pArgs )
    {
      if ( !Keyboard.IsKeyDown( Key.LeftCtrl ) && !Keyboard.IsKeyDown( Key.RightCtrl ) )
        return;

      ShowAdorner();

      double stepped = Value + ( pArgs.Delta > 0 ? SteppingValue : -SteppingValue );
      stepped = ( stepped > Maximum ) ? Maximum : stepped;
      stepped = ( stepped < Minimum ) ? Minimum : stepped;
      Value = stepped;
    }

    /// <summary>
    /// This tests whether the middle button is held, not which button changed. So any press while
    /// Ctrl and the middle button are held resets Value to DefaultValue.
    /// </summary>
    private void ControlPreviewMouseDown( object pSender, MouseButtonEventArgs pArgs )
    {
      if ( !Keyboard.IsKeyDown( Key.LeftCtrl ) && !Keyboard.IsKeyDown( Key.RightCtrl ) )
      {
        return;
      }

      if ( pArgs.MiddleButton != MouseButtonState.Pressed )
        return;

      SliderReset( pSender, pArgs );
    }

    private void SliderPreviewMouseDown( object pSender, MouseButtonEventArgs pEvent )
    {
      if ( pEvent.ChangedButton != MouseButton.Left )
        return;

      ShowAdorner();
    }

    private void SliderPreviewMouseUp( object pSender, MouseButtonEventArgs pEvent )
    {
      if ( pEvent.ChangedButton != MouseButton.Left )
        return;

      HideAdorner();
    }

    /// <summary>
    /// Checking the layer's current adorners keeps the same adorner from being added twice when the
    /// wheel or a slider press fires repeatedly.
    /// </summary>
    private void ShowAdorner()
    {
      if ( m_AdornerLayer == null )
        return;

      if ( m_Adorner == null )
        return;

      var uiElement = ControlToOverlay as UIElement;
      if ( uiElement == null )
        return;

      Adorner[] adorners = m_AdornerLayer.GetAdorners( uiElement );
      if ( adorners != null && adorners.Contains( m_Adorner ) )
        return;

      m_AdornerLayer.Add( m_Adorner );
    }

    /// <summary>
    /// Both fields are null until TryCreateOverlayAdorner succeeds, so until then hiding does
    /// nothing.
    /// </summary>
    private void HideAdorner()
    {
      if ( m_AdornerLayer == null )
        return;

      if ( m_Adorner == null )
        return;

      m_AdornerLayer.Remove( m_Adorner );
    }

    private void SliderReset( object pSender, MouseButtonEventArgs pEvent )
    {
      Value = DefaultValue;
    }

    /// <summary>
    /// Zooming in clamps only against Maximum, and zooming out only against Minimum.
    /// </summary>
    private void SliderZoomIn( object pSender, RoutedEventArgs pEvent )
    {
      double newValue = Value + SteppingValue;
      Value = ( newValue > Maximum ) ? Maximum : newValue;
    }

    private void SliderZoomOut( object pSender, RoutedEventArgs pEvent )
    {
      double newValue = Value - SteppingValue;
      Value = ( newValue < Minimum ) ? Minimum : newValue;
    }

    private void UpdateAdorner()
    {
      if ( m_Adorner == null )
        return;

      // The P0 format shows Value as a whole percentage, so Value 1.25 reads as 125 percent, laid
      // out according to the current culture.
      string zoomPercentage = "Textzoom: {0:P0}".FormatString( Value );
      double fontSize = (double) m_ZoomConverter.Convert( Value, typeof( double ), null, System.Globalization.CultureInfo.CurrentCulture );
      m_Adorner.Update( zoomPercentage, fontSize );
    }
    #endregion // Methods


    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Copying the delegate to a local first means a subscriber removed between the null check and
    /// the call cannot cause a null invocation.
    /// </summary>
    protected virtual void OnPropertyChanged( string pPropertyName )
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if ( handler != null )
      {
        handler( this, new PropertyChangedEventArgs( pPropertyName ) );
      }
    }

    #endregion // INotifyPropertyChanged


    #region Private Member Variables

    private ZoomOverlayAdorner m_Adorner;
    private AdornerLayer m_AdornerLayer;
    private double m_Value;
    private bool m_MouseListenersAdded;
    /// <summary>
    /// Extra gap in device-independent units between the slider and an adjacent scroll bar.
    /// </summary>
    private const Int32 cMargin = 5;
    private Thickness m_OriginalMargin;
    /// <summary>
    /// Set on the first read of SliderToScrollBarMargin, so later reads keep the unmodified margin
    /// as their base.
    /// </summary>
    private Boolean m_IsOriginalMarginSet;
    /// <summary>
    /// Set by the Ctrl key-down handler and cleared on Ctrl release. It lets the key-up handler
    /// hide the slider only after a matching press.
    /// </summary>
    private bool m_CtrlKeyIsDown;

    #endregion // Private Member Variables
  }
}
