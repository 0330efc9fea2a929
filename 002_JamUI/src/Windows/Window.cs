/*
 * A WPF window base class that routes the standard caption commands (close, maximize, minimize,
 * restore) to SystemCommands and enables or disables them from ResizeMode. It applies the
 * "WindowStyle" resource as its style. On Loaded it calls WPFWindowPreferences.LoadWindowLocation,
 * and on Closing it calls SaveWindowLocation, but only when ReflectionUtils.Settings is non-null.
 * Static attached properties let XAML make a Button close its parent window or set its
 * DialogResult on click, or make a Window move focus to its first element when loaded. The work
 * happens in change callbacks, which subscribe lambdas when a value is assigned.
 */
namespace Jam.UI.Windows
{
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using Jam.Reflection;
	using Jam.UI.Preferences;

	public class Window : System.Windows.Window
	{		
		/// <summary>
		/// Registered with no metadata, so the default is null and no callback runs on change.
		/// </summary>
		public static readonly DependencyProperty ActiveBorderProperty			= DependencyProperty.Register( "ActiveBorder", typeof( Brush ), typeof( Window ), null );
		/// <summary>
		/// The callback fires only when the stored value changes from the default false. Setting
		/// false on a fresh button therefore does nothing, while setting true wires the Click
		/// handler.
		/// </summary>
		public static readonly DependencyProperty CloseOnClickProperty			= DependencyProperty.RegisterAttached( "CloseOnClick", typeof( bool ), typeof( Window ), new UIPropertyMetadata( OnCloseOnClickChanged ) );
		/// <summary>
		/// Shares OnDialogResultChanged with the obsolete DialogResult property, so both behave
		/// identically. The default is null, so assigning null first triggers nothing.
		/// </summary>
		public static readonly DependencyProperty DialogResultOnClickProperty	= DependencyProperty.RegisterAttached( "DialogResultOnClick", typeof( bool? ), typeof( Window ), new UIPropertyMetadata( OnDialogResultChanged ) );
		[Obsolete( "Use DialogResultOnClick instead. (02.11.2015)" )]
		public static readonly DependencyProperty DialogResultProperty			= DependencyProperty.RegisterAttached( "DialogResult", typeof( bool? ), typeof( Window ), new UIPropertyMetadata( OnDialogResultChanged ) );
		public static readonly DependencyProperty FocusBrushProperty			= DependencyProperty.Register( "FocusBrush", typeof( Brush ), typeof( Window ), null );
		/// <summary>
		/// Unlike the two button properties, this one must be attached to a Window, and the
		/// callback throws otherwise.
		/// </summary>
		public static readonly DependencyProperty FocusFirstElementOnLoadProperty = DependencyProperty.RegisterAttached( "FocusFirstElementOnLoad", typeof( bool ), typeof( Window ), new PropertyMetadata( OnFocusFirstElementOnLoadChanged ) );
		public static readonly DependencyProperty HighlightBrushProperty		= DependencyProperty.Register( "HighlightBrush", typeof( Brush ), typeof( Window ), null );
		public static readonly DependencyProperty InactiveBorderProperty		= DependencyProperty.Register( "InactiveBorder", typeof( Brush ), typeof( Window ), null );

		public Brush ActiveBorder
		{
			get { return (Brush) this.GetValue( ActiveBorderProperty ); }
			set { this.SetValue( ActiveBorderProperty, value ); }
		}

		public Brush FocusBrush
		{
			get { return (Brush) this.GetValue( FocusBrushProperty ); }
			set { this.SetValue( FocusBrushProperty, value ); }
		}

		public Brush HighlightBrush
		{
			get { return (Brush) this.GetValue( HighlightBrushProperty ); }
			set { this.SetValue( HighlightBrushProperty, value ); }
		}

		public static bool IsInDesignMode
		{
			// Reads the design-mode flag from a throwaway DependencyObject, so the static change
			// callbacks can check it without an element.
			get { return DesignerProperties.GetIsInDesignMode( new DependencyObject() ); }
		}

		public Brush InactiveBorder
		{
			get { return (Brush) this.GetValue( InactiveBorderProperty ); }
			set { this.SetValue( InactiveBorderProperty, value ); }
		}

		public Window()
		{
			// Close has no can-execute handler and stays enabled whatever ResizeMode is. Maximize
			// and Restore share OnCanResizeWindow.
			CommandBindings.Add( new CommandBinding( SystemCommands.CloseWindowCommand,		this.OnCloseWindow ) );
			CommandBindings.Add( new CommandBinding( SystemCommands.MaximizeWindowCommand,	this.OnMaximizeWindow,		this.OnCanResizeWindow ) );
			CommandBindings.Add( new CommandBinding( SystemCommands.MinimizeWindowCommand,	this.OnMinimizeWindow,		this.OnCanMinimizeWindow ) );
			CommandBindings.Add( new CommandBinding( SystemCommands.RestoreWindowCommand,	this.OnRestoreWindow,		this.OnCanResizeWindow ) );

			// FindResource throws if "WindowStyle" cannot be found in the resource lookup. The
			// explicit assignment also replaces any implicit style for this type.
			this.Style = (Style) this.FindResource( "WindowStyle" );

			// Location is loaded after layout and saved on Closing. Both steps are skipped when
			// ReflectionUtils.Settings is null.
			this.Loaded	+= this.OnLoaded;
			this.Closing += this.OnClosing;
		}

		private void OnClosing( object pSender, CancelEventArgs pEventArgs )
		{
			if( ReflectionUtils.Settings != null )
			{
				WPFWindowPreferences.SaveWindowLocation( this );
			}
		}

		private void OnLoaded( object pSender, EventArgs pEventArgs )
		{
			if( ReflectionUtils.Settings != null )
			{
				WPFWindowPreferences.LoadWindowLocation( this );
			}
		}

		private void OnCanResizeWindow( object pSender, CanExecuteRoutedEventArgs pEventArgs )
		{
			// For example, ResizeMode.CanMinimize disables Maximize and Restore here, while
			// OnCanMinimizeWindow still enables Minimize.
			pEventArgs.CanExecute	= ( ResizeMode == ResizeMode.CanResize ) || ( ResizeMode == ResizeMode.CanResizeWithGrip );
		}

		private void OnCanMinimizeWindow( object pSender, CanExecuteRoutedEventArgs pEventArgs )
		{
			// Only NoResize disables Minimize. CanMinimize, CanResize and CanResizeWithGrip all
			// allow it.
			pEventArgs.CanExecute	= ( ResizeMode != ResizeMode.NoResize );
		}

		private static void OnCloseOnClickChanged( DependencyObject pObject, DependencyPropertyChangedEventArgs pEventArgs )
		{
			// Returning early in the designer avoids the exceptions below, since designer surfaces
			// may not host the button in a real window.
			if( IsInDesignMode )
				return;

			Button		button	= pObject as Button;

			if( button == null )
				throw new InvalidOperationException( "CloseOnClick property can only be attached to Button class." );

			// Window.GetWindow looks up the hosting window. It yields null when the button is not
			// in a window at the moment the value changes, which leads to the exception.
			System.Windows.Window		window	= GetWindow( pObject );

			if( window == null )
				throw new InvalidOperationException( "Could not get parent window of button." );

			// The lambda captures the window found now, so the button keeps closing that same
			// window.
			button.Click		+= ( __, ___ ) => window.Close();
		}
		
		private void OnCloseWindow( object pTarget, ExecutedRoutedEventArgs pEventArgs )
		{
			// Raised by the close command binding, for example from a caption button in the style.
			SystemCommands.CloseWindow( this );
		}

		private static void OnDialogResultChanged( DependencyObject pObject, DependencyPropertyChangedEventArgs pEventArgs )
		{
			if( IsInDesignMode )
				return;

			Button		button	= pObject as Button;

			if( button == null )
				throw new InvalidOperationException( "DialogResult property can only be attached to Button class." );

			System.Windows.Window		window	= GetWindow( pObject );

			if( window == null )
				throw new InvalidOperationException( "Could not get parent window of button." );

			// The cast runs on each click and reads the value captured when the property changed;
			// a null value leaves the result unset. Setting DialogResult
			// also closes the window, and throws if the window was not shown as a dialog.
			button.Click		+= ( __, ___ ) => window.DialogResult	= (bool?) pEventArgs.NewValue;
		}

		private static void OnFocusFirstElementOnLoadChanged( DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs )
		{
			if( IsInDesignMode )
				return;

			System.Windows.Window window = pDependencyObject as System.Windows.Window;
			if( window == null )
				throw new InvalidOperationException( string.Format( System.Globalization.CultureInfo.CurrentCulture, "Property {0} can be only attached to Window type.", FocusFirstElementOnLoadProperty.Name ) );

			// Subscribing to Loaded defers the focus move until the visual tree exists. MoveFocus
			// with Next from the window itself moves to the first focusable element in tab order.
			window.Loaded += ( sender, _ ) =>
				{
					( (System.Windows.Window) sender).MoveFocus( new TraversalRequest( FocusNavigationDirection.Next ) );
				};
		}

		private void OnMaximizeWindow( object pTarget, ExecutedRoutedEventArgs pEventArgs )
		{
			SystemCommands.MaximizeWindow( this );
		}

		private void OnMinimizeWindow( object pTarget, ExecutedRoutedEventArgs pEventArgs )
		{
			SystemCommands.MinimizeWindow( this );
		}

		private void OnRestoreWindow( object pTarget, ExecutedRoutedEventArgs pEventArgs )
		{
			SystemCommands.RestoreWindow( this );
		}

		/// <summary>
		/// Static Get and Set accessor pairs are what let XAML use these attached properties.
		/// </summary>
		public static bool GetCloseOnClick( DependencyObject pObject )
		{
			return (bool) pObject.GetValue( CloseOnClickProperty );
		}

		public static void SetCloseOnClick( DependencyObject pObject, bool pValue )
		{
			pObject.SetValue( CloseOnClickProperty, pValue );
		}		

		/// <summary>
		/// Kept for existing XAML, and reads and writes the obsolete property. Its callback is the
		/// same as that of DialogResultOnClick.
		/// </summary>
		[Obsolete( "Use DialogResultOnClick instead. (02.11.2015)" )]
		public static bool? GetDialogResult( DependencyObject pObject )
		{
			return (bool?) pObject.GetValue( DialogResultProperty );
		}

		[Obsolete( "Use DialogResultOnClick instead. (02.11.2015)" )]
		public static void SetDialogResult( DependencyObject pObject, bool? pValue )
		{
			pObject.SetValue( DialogResultProperty, pValue );
		}

		public static bool? GetDialogResultOnClick( DependencyObject pObject )
		{
			return (bool?) pObject.GetValue( DialogResultOnClickProperty );
		}

		public static void SetDialogResultOnClick( DependencyObject pObject, bool? pValue )
		{
			pObject.SetValue( DialogResultOnClickProperty, pValue );
		}

		/// <summary>
		/// Reading the value has no effect. Only SetFocusFirstElementOnLoad, through the change
		/// callback, wires the Loaded handler.
		/// </summary>
		public static bool GetFocusFirstElementOnLoad( DependencyObject pDependencyObject )
		{
			return (bool) pDependencyObject.GetValue( FocusFirstElementOnLoadProperty );
		}

		public static void SetFocusFirstElementOnLoad( DependencyObject pDependencyObject, bool pValue )
		{
			pDependencyObject.SetValue( FocusFirstElementOnLoadProperty, pValue );
		}
	}
}
