/*
 * Provides a bar edit item that shows a left-aligned check box labelled with the Glyph image
 * followed by Content. Its super tip shows Content as header and Hint as body. The constructor
 * wires every part through bindings whose source is the item itself, so later changes to Content,
 * Glyph or Hint appear in both the label and the tip.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Settings;
using Jam.ExtensionMethods;

namespace Jam.DevExpressComponents.Controls {
	
	public class BarCheckBoxItem : BarEditItem {
		#region Content property.

		/// <summary>
		/// Registered without metadata, so Content defaults to null; the check box label and the
		/// super tip header both bind to it.
		/// </summary>
		[SuppressMessage( "Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "Inherited from DevExpress only." )]
		public static readonly DependencyProperty ContentProperty = DependencyProperty.Register( "Content", typeof( object ), typeof( BarCheckBoxItem ));

		[SuppressMessage( "Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "Inherited from DevExpress only." )]
		public object Content {
			get {
				return GetValue( ContentProperty );
			}
			set {
				SetValue( ContentProperty, value );
			}
		}
		#endregion


		#region Glyph property.

		/// <summary>
		/// Defaults to null; the Image in the content template binds to it.
		/// </summary>
		public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register( "Glyph", typeof( ImageSource ), typeof( BarCheckBoxItem ));


		public ImageSource Glyph {
			get {
				return ( ImageSource )GetValue( GlyphProperty );
			}
			set {
				SetValue( GlyphProperty, value );
			}
		}
		#endregion

		public BarCheckBoxItem() {
			EditHorizontalAlignment = HorizontalAlignment.Left;
			// The template binds to this item rather than to the data it receives, so the
			// settings' own Content is only an empty placeholder object.
			EditSettings = new CheckEditSettings { Content = new object(), ContentTemplate = CreateContentTemplate() };
			// The tip header follows Content and the tip body follows Hint, each through a binding
			// on this item.
			var contentBinding = new Binding( this.GetPropertyName(( BarCheckBoxItem x ) => x.Content )) { Source = this };
			var superTipHeaderItem = new SuperTipHeaderItem();
			superTipHeaderItem.SetBinding( SuperTipItem.ContentProperty, contentBinding );
			var hintBinding = new Binding( this.GetPropertyName(( BarCheckBoxItem x ) => x.Hint )) { Source = this };
			var superTipItem = new SuperTipItem();
			superTipItem.SetBinding( SuperTipItem.ContentProperty, hintBinding );
			SuperTip = new SuperTip();
			SuperTip.Items.Add( superTipHeaderItem );
			SuperTip.Items.Add( superTipItem );
		}

		/// <summary>
		/// Builds a horizontal panel: the glyph at its own size first and the content after it.
		/// </summary>
		private DataTemplate CreateContentTemplate() {
			// The template is built per instance, because every binding in it names this item as
			// its source. Its 3-unit right margin separates the glyph from the content.
			var glyphImage = new FrameworkElementFactory( typeof( Image ));
			glyphImage.SetValue( FrameworkElement.MarginProperty, new Thickness( 0.0, 0.0, 3.0, 0.0 ));
			glyphImage.SetValue( Image.StretchProperty, Stretch.None );
			glyphImage.SetValue( Image.SourceProperty, new Binding( this.GetPropertyName(( BarCheckBoxItem x ) => x.Glyph )) { Source = this });

			var contentPresenter = new FrameworkElementFactory( typeof( ContentPresenter ));
			contentPresenter.SetValue( ContentControl.ContentProperty, new Binding( this.GetPropertyName(( BarCheckBoxItem x ) => x.Content )) { Source = this });

			var stackPanel = new FrameworkElementFactory( typeof( StackPanel ));
			stackPanel.SetValue( StackPanel.OrientationProperty, Orientation.Horizontal );
			stackPanel.AppendChild( glyphImage );
			stackPanel.AppendChild( contentPresenter );

			return new DataTemplate { VisualTree = stackPanel };
		}
	}
}
