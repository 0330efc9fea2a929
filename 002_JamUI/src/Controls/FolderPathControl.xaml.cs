using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Drawing.Design;
using System.ComponentModel;
using Jam.ExtensionMethods;

namespace Jam.UI.Controls
{
	/// <summary>
	/// Interaktionslogik für FolderPathControl.xaml
	/// </summary>
	public partial class FolderPathControl : UserControl, INotifyPropertyChanged
	{
		#region Constructor
		/// <summary>
		/// Default Constructor
		/// </summary>
		public FolderPathControl()
		{
			// InitializeComponent must run first so LayoutRoot exists before its DataContext is
			// set below; bindings inside the layout then resolve against this control.
			this.InitializeComponent();

			// standardized text for dialog button
			this.FolderDialogLabel = "...";
	
			// Add a data context to the root layout
            this.LayoutRoot.DataContext = this;
		}
		#endregion

        #region field accessors
        #region IsNotNullOrEmpty
		/// <summary>
		/// Whether a file path is set
		/// </summary>
		public bool IsNotNullOrEmpty
		{
			get
			{
				// Reflects FilePath only; IsNotNullOrEmpty has no change notification of its own,
				// so the FilePath setter raises PropertyChanged for it by name.
				return !string.IsNullOrEmpty( FilePath );
			}
		}
		#endregion

        #region cFilePathLable
		/// <summary>
		/// The label of the file path
		/// </summary>
		public static readonly DependencyProperty cFilePathLabelProperty =
			DependencyProperty.Register( "FilePathLabel", typeof( string ), typeof( FolderPathControl ) );
		/// <summary>
		/// The label of the file path
		/// </summary>
		public string FilePathLabel
		{
			get { return ( string )GetValue( cFilePathLabelProperty ); }
			set { SetValue( cFilePathLabelProperty, value );}
		}
		#endregion

        #region FilePathLableVisible
		/// <summary>
		/// Whether the FilePathLabel should be visible
		/// </summary>
		public bool FilePathLableVisible
		{
			get
			{
				// The label is registered with no default, so this relies on the IsNotNullOrEmpty
				// extension accepting a null FilePathLabel.
				return FilePathLabel.IsNotNullOrEmpty();
			}
		}
		#endregion

        #region cShowNewFolderButton
        /// <summary>
        /// Whether to show the 'New folder' Button in the FolderBrowserDialog
        /// </summary>
        public static readonly DependencyProperty cShowNewFolderButtonProperty =
			DependencyProperty.Register( "ShowNewFolderButton", typeof( bool ), typeof( FolderPathControl ), new UIPropertyMetadata( false ) );
        /// <summary>
        /// Whether to show the 'New folder' Button in the FolderBrowserDialog
        /// </summary>
        public bool ShowNewFolderButton
        {
            get { return ( bool )GetValue( cShowNewFolderButtonProperty ); }
            set { SetValue( cShowNewFolderButtonProperty, value );}
        }
        #endregion

		#region cFlePath
		/// <summary>
		/// The file path
		/// </summary>
		public static readonly DependencyProperty cFilePathProperty =
			DependencyProperty.Register( "FilePath", typeof( string ), typeof( FolderPathControl ), new PropertyMetadata( FilePathChanged ) );
		/// <summary>
		/// Raises the notifications and updates the dialog root whenever the file path changes
		/// </summary>
		private static void FilePathChanged( DependencyObject pObject, DependencyPropertyChangedEventArgs pArgs )
		{
			FolderPathControl lControl = ( FolderPathControl )pObject;
			if( lControl.PropertyChanged != null )
			{
				lControl.PropertyChanged( lControl, new PropertyChangedEventArgs( "FilePath" ) );
				lControl.PropertyChanged( lControl, new PropertyChangedEventArgs( "IsNotNullOrEmpty" ) );
			}

			// change the root of hte dialog whenever a path is set
			lControl.FolderDialogRoot = ( string )pArgs.NewValue;
		}
		/// <summary>
		/// The file path
		/// </summary>
		public string FilePath
		{
			get { return ( string )GetValue( cFilePathProperty ); }
			set
			{ 
				// The notifications and the dialog root update are handled by the property
				// changed callback, so bindings and direct SetValue calls get them as well.
				SetValue( cFilePathProperty, value );                 
			}
		}
		#endregion

		#region cFolderDialogLabel
		/// <summary>
		/// The label of the folder dialog
		/// </summary>
		public static readonly DependencyProperty cFolderDialogLabelProperty =
			DependencyProperty.Register( "FolderDialogLabel", typeof( string ), typeof( FolderPathControl ) );
		/// <summary>
		/// The label of the folder dialog
		/// </summary>
		public string FolderDialogLabel
		{
			get { return ( string )GetValue( cFolderDialogLabelProperty ); }
			set { SetValue( cFolderDialogLabelProperty, value );}
		}
		#endregion

		#region cFolderDialogDescription
		/// <summary>
		/// The description of the folder dialog
		/// </summary>
		public static readonly DependencyProperty cFolderDialogDescriptionProperty =
			DependencyProperty.Register( "FolderDialogDescription", typeof( string ), typeof( FolderPathControl ) );
		/// <summary>
		/// The description of the folder dialog
		/// </summary>
		public string FolderDialogDescription
		{
			get { return ( string )GetValue( cFolderDialogDescriptionProperty ); }
			set { SetValue( cFolderDialogDescriptionProperty, value );}
		}
		#endregion

		#region cFolderDialogRoot
		/// <summary>
		/// Root path for the folder dialog
		/// </summary>
		public static readonly DependencyProperty cFolderDialogRootProperty =
			DependencyProperty.Register( "FolderDialogRoot", typeof( string ), typeof( FolderPathControl ) );
		/// <summary>
		/// Root path for the folder dialog
		/// </summary>
		public string FolderDialogRoot
		{
			get { return ( string )GetValue( cFolderDialogRootProperty ); }
			set { SetValue( cFolderDialogRootProperty, value );}
		}
		#endregion

		#region cHasError
		/// <summary>
		/// Whether the specified Path is valid
		/// </summary>
		public static readonly DependencyProperty cHasErrorProperty =
			DependencyProperty.Register( "HasError", typeof( bool ), typeof( FolderPathControl ) );
		/// <summary>
		/// Whether the specified Path is valid
		/// </summary>
		public bool HasError
		{
			get { return ( bool )GetValue( cHasErrorProperty ); }
			set 
			{
				SetValue( cHasErrorProperty, value );
				if( PropertyChanged != null ) PropertyChanged( this, new PropertyChangedEventArgs( "HasError" ) );
			}
		}
		#endregion

		#region OpenFolderDialogButtonClick()
		/// <summary>
		/// Opens the Folder Dialog and sets the selected Folder as FilePath
		/// </summary>
		/// <param name="pSender">The sender</param>
		/// <param name="pEvent">The Event</param>
		public void OpenFolderDialogButtonClick( object pSender, RoutedEventArgs pEvent )
		{
			// open the Folder Dialog
			System.Windows.Forms.FolderBrowserDialog lFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			lFolderBrowserDialog.Description = this.FolderDialogDescription;
			lFolderBrowserDialog.SelectedPath = this.FolderDialogRoot;
			lFolderBrowserDialog.ShowNewFolderButton = this.ShowNewFolderButton;
			System.Windows.Forms.DialogResult lResult = lFolderBrowserDialog.ShowDialog();

			// if Ok was clicked in dialog, set the new Path
			if( lResult == System.Windows.Forms.DialogResult.OK )
				this.FilePath = lFolderBrowserDialog.SelectedPath;
		}
		#endregion
		
		#region Event PropertyChanged
		/// <summary>
		/// Event that occurs whenever a Dependency Property has changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#endregion

        #region Selectionin TextBox
        /// <summary>
        /// Subfolder list of the last search and the index of the next one to offer on Tab; both
        /// persist between key presses.
        /// </summary>
        private string[] m_DirCandidates;
        private int m_DirCandidatesCounter;

		/// <summary>
		/// Checks whether Tab was pressed while the focus is in the TextBox. If so, it completes the filepath with the first directory found in the filesystem.
		/// </summary>
		/// <param name="pSender"></param>
		/// <param name="pEvent"></param>
        void FilePathPreviewKeyDown( object pSender, System.Windows.Input.KeyEventArgs pEvent )
        {
            if( pEvent.Key == Key.Tab )
            {
                if( IsNotNullOrEmpty )
                {
                    TextBox lSender = pSender as TextBox;
                    if( lSender == null )
                        return;

                    // Index just past the last separator, or 0 when there is none. Example:
                    // "C:\Data\Pro" gives 8, splitting into "C:\Data\" and the partial name "Pro".
                    int lLastIndex = FilePath.LastIndexOf( System.IO.Path.DirectorySeparatorChar.ToString( System.Globalization.CultureInfo.CurrentCulture ), StringComparison.OrdinalIgnoreCase ) + 1;
                    if( lLastIndex > 0 )
                    {
                        string lToBeTested = FilePath.Substring( 0, lLastIndex );
                        string lSearchString = FilePath.Substring( lLastIndex );
                        // Nothing is completed when the parent folder does not exist; the key is
                        // then left unhandled, so Tab moves focus as usual.
                        if( !System.IO.Directory.Exists( lToBeTested ) )
                            return;

                        // A path ending in a separator means the user is cycling: the list is read
                        // only when starting over, so repeated Tabs step through the same
                        // subfolders.
                        try
                        {
                        if( string.IsNullOrEmpty( lSearchString ) )
                        {
                            if( m_DirCandidatesCounter == 0 )
                                m_DirCandidates = System.IO.Directory.GetDirectories( lToBeTested );
                        }
                        else
                        {
                            // A partial name restarts the search with a prefix pattern. Each
                            // completed candidate ends in a separator, so the next Tab falls into
                            // the cycling branch above.
                            m_DirCandidatesCounter = 0;
                            m_DirCandidates = System.IO.Directory.GetDirectories( lToBeTested, lSearchString + "*" );
                        }
                        }
                        catch( UnauthorizedAccessException )
                        {
                            m_DirCandidatesCounter = 0;
                            return;
                        }
                        catch( ArgumentException )
                        {
                            m_DirCandidatesCounter = 0;
                            return;
                        }
                        catch( System.IO.IOException )
                        {
                            m_DirCandidatesCounter = 0;
                            return;
                        }
                        // An empty match list leaves FilePath as it is while Tab is still consumed
                        // below.
                        if( m_DirCandidatesCounter < m_DirCandidates.Length )
                            FilePath = m_DirCandidates[ m_DirCandidatesCounter++ ] + System.IO.Path.DirectorySeparatorChar;

                        // Wraps around after the last candidate, so the next Tab starts at the
                        // first one again. With three subfolders the counter runs 1, 2, then back
                        // to 0.
                        if( m_DirCandidatesCounter == m_DirCandidates.Length )
                            m_DirCandidatesCounter = 0;
                    }

                    // Keeps Tab from moving focus and puts the caret after the completed text so
                    // typing continues at the end.
                    pEvent.Handled = true;
                    if( lSender != null )
                       lSender.CaretIndex = FilePath.Length;
                }

                // Any other key passes through to the TextBox untouched.
                return;
            }
		}
		/// <summary>
		/// Sets the HasError property to false whenever getting the focus
		/// </summary>
		/// <param name="pSender"></param>
		/// <param name="pEvent"></param>
		private void GridGotFocus(object pSender, System.Windows.RoutedEventArgs pEvent)
		{
			// remove in case there was an error
			this.HasError = false;
		}
        #endregion
    }
}
