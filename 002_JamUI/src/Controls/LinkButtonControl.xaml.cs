using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Jam.UI.Controls
{
    /// <summary>
    /// Custom Control that shows an Image with a link text and a description.
    /// </summary>
    public partial class LinkButtonControl : UserControl
    {
		#region constructor
		/// <summary>
		/// Default constructor
		/// </summary>
        public LinkButtonControl()
        {
            // Builds the XAML-defined content; the properties below are bound from that markup.
            InitializeComponent();
        }
        #endregion

		#region field accessors
		#region cImageSource
		/// <summary>
		/// The source of the Image to use
		/// </summary>
        public static readonly DependencyProperty cImageSourceProperty =
            DependencyProperty.Register( "ImageSource", typeof( ImageSource ), typeof( LinkButtonControl ), new PropertyMetadata( null ) );
		/// <summary>
		/// The source of the Image to use
		/// </summary>
        public ImageSource ImageSource
        {
            get { return ( ImageSource )GetValue( cImageSourceProperty ); }
            set { SetValue( cImageSourceProperty, value );}
        }
        #endregion

		#region cCommand
		/// <summary>
		/// The Command to be executed when the button is clicked
		/// </summary>
        public static readonly DependencyProperty cCommandProperty =
            DependencyProperty.Register( "Command", typeof( ICommand ), typeof( LinkButtonControl ) );
		/// <summary>
		/// The Command to be executed when the button is clicked
		/// </summary>
		[Bindable( true )]
        public ICommand Command
        {
            get { return ( ICommand )GetValue( cCommandProperty ); }
            set { SetValue( cCommandProperty, value );}
        }
        #endregion

		#region cCommandParameter
		/// <summary>
		/// The CommandParameter to be passed with the Command
		/// </summary>
        public static readonly DependencyProperty cCommandParameterProperty =
            DependencyProperty.Register( "CommandParameter", typeof( object ), typeof( LinkButtonControl ) );
		/// <summary>
		/// The CommandParameter to be passed with the Command
		/// </summary>
        public object CommandParameter
        {
            get { return GetValue( cCommandParameterProperty ); }
            set { SetValue( cCommandParameterProperty, value );}
        }
        #endregion

		#region cLinkText
		/// <summary>
		/// The text to be displayed in the Button
		/// </summary>
        public static readonly DependencyProperty cLinkTextProperty =
            DependencyProperty.Register( "LinkText", typeof( string ), typeof( LinkButtonControl ), new PropertyMetadata( string.Empty ) );
		/// <summary>
		/// The text to be displayed in the Button
		/// </summary>
        public string LinkText
        {
            get { return ( string )GetValue( cLinkTextProperty ); }
            set { SetValue( cLinkTextProperty, value );}
        }
        #endregion

		#region cLinkDescription
		/// <summary>
		/// The description displayed in the Button
		/// </summary>
        public static readonly DependencyProperty cLinkDescriptionProperty =
            DependencyProperty.Register( "LinkDescription", typeof( string ), typeof( LinkButtonControl ), new PropertyMetadata( string.Empty ) );
		/// <summary>
		/// The description displayed in the Button
		/// </summary>
        public string LinkDescription
        {
            get { return ( string )GetValue( cLinkDescriptionProperty ); }
            set { SetValue( cLinkDescriptionProperty, value );}
        }
        #endregion
		#endregion
    }
}
