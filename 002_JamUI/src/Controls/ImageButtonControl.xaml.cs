using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Jam.UI.Controls
{
    /// <summary>
    /// Custom Control that shows an Image with text.
    /// </summary>
    public partial class ImageButtonControl : UserControl
    {
        #region constructor
		/// <summary>
		/// Default constructor
		/// </summary>
        public ImageButtonControl()
        {
            // Builds the XAML-defined content; the dependency properties below are bound from that
            // markup.
            InitializeComponent();
        }
        #endregion

		#region field accessors
		#region cTooltip
		/// <summary>
		/// Tooltip text for the Image
		/// </summary>
        public static readonly DependencyProperty cTooltipProperty =
            DependencyProperty.Register( "Tooltip", typeof( string ), typeof( ImageButtonControl ), new PropertyMetadata( string.Empty ) );
		/// <summary>
		/// Tooltip text for the Image
		/// </summary>
        public string Tooltip
        {
            get { return ( string )GetValue( cTooltipProperty ); }
            set { SetValue( cTooltipProperty, value );}
        }
        #endregion

		#region cImageSource
		/// <summary>
		/// The source of the Image to use
		/// </summary>
        public static readonly DependencyProperty cImageSourceProperty =
            DependencyProperty.Register( "ImageSource", typeof( ImageSource ), typeof( ImageButtonControl ), new PropertyMetadata( null ) );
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
		/// The command to be executed when the button is clicked
		/// </summary>
        public static readonly DependencyProperty cCommandProperty =
            DependencyProperty.Register( "Command", typeof( ICommand ), typeof( ImageButtonControl ), new PropertyMetadata( null ) );
		/// <summary>
		/// The command to be executed when the button is clicked
		/// </summary>
        public ICommand Command
        {
            get { return ( ICommand )GetValue( cCommandProperty ); }
            set { SetValue( cCommandProperty, value );}
        }
        #endregion

		#region cText
		/// <summary>
		/// The label of the button
		/// </summary>
        public static readonly DependencyProperty cTextProperty =
            DependencyProperty.Register( "Text", typeof( string ), typeof( ImageButtonControl ), new PropertyMetadata( string.Empty ) );
		/// <summary>
		/// The label of the button
		/// </summary>
        public string Text
        {
            get { return ( string )GetValue( cTextProperty ); }
            set { SetValue( cTextProperty, value );}
        }
        #endregion

		#region cOrientation
		/// <summary>
		/// The orientation of the control
		/// </summary>
        public static readonly DependencyProperty cOrientationProperty =
            DependencyProperty.Register( "Orientation", typeof( Orientation ), typeof( ImageButtonControl ), new PropertyMetadata( Orientation.Horizontal ) );
		/// <summary>
		/// The orientation of the control
		/// </summary>
        public Orientation Orientation
        {
            get { return ( Orientation )GetValue( cOrientationProperty ); }
            set { SetValue( cOrientationProperty, value );}
        }
        #endregion

		#region cTextForeground
		/// <summary>
		/// The color of the text
		/// </summary>
        public static readonly DependencyProperty cTextForegroundProperty =
            DependencyProperty.Register( "TextForeground", typeof( Brush ), typeof( ImageButtonControl ), new PropertyMetadata( new SolidColorBrush( Colors.White ) ) );
		/// <summary>
		/// The color of the text
		/// </summary>
        public Brush TextForeground
        {
            get { return ( Brush )GetValue( cTextForegroundProperty ); }
            set { SetValue( cTextForegroundProperty, value );}
        }
        #endregion
		#endregion
    }
}
