using System;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Jam.UI.Adorners
{
    /// <summary>
    /// This class is used to add a overlay Adorner on a parent control, typically it is used after a zoom fit operation to identify to
    /// user that the control is disabled.
    /// </summary>
    /// <remarks>The control should support a Zoom Done Event that re-enables the control back</remarks>
    public class ZoomOverlayAdorner : Adorner
    {
        #region Private Variables
        /// <summary>
        /// The parent element to which the adorner is applied.
        /// </summary>
        private readonly FrameworkElement m_ParentElement;

        /// <summary>
        /// The type face to be used for displaying the label.
        /// </summary>
        private readonly Typeface m_TypeFace = new Typeface(SystemFonts.MessageFontFamily.Source);

        /// <summary>
        /// The Formatted text to draw on the screen.
        /// </summary>
        private FormattedText m_FormattedText;

        /// <summary>
        /// Holds the overlay text to be displayed.
        /// </summary>
        private string m_OverlayText = String.Empty;

        /// <summary>
        /// Holds the font size of the overlay text.
        /// </summary>
        private double m_OverlayFontSize = SystemFonts.MessageFontSize;

        /// <summary>
        /// Defines the foreground of the overlay.
        /// </summary>
        private Brush m_OverlayForeground = Brushes.Black;

        /// <summary>
        /// Holds the overlay background brush.
        /// </summary>
        private Brush m_OverlayBackground = Brushes.White;

        /// <summary>
        /// The overlay opacity to be used.
        /// </summary>
        private double m_OverlayOpacity = 0.75;
        #endregion

        /// <summary>
        /// Gets or sets the overlay text.
        /// </summary>
        /// <value>
        /// The overlay text.
        /// </value>
        public string OverlayText
        {
            get { return m_OverlayText; }

            // Setting this alone does not change what is drawn; the formatted text is only rebuilt
            // in the constructor and in Update.
            set { m_OverlayText = value; }
        }

        /// <summary>
        /// Gets or sets the overlay font size.
        /// </summary>
        /// <value>
        /// The overlay font size.
        /// </value>
        public double OverlayFontSize
        {
            get { return m_OverlayFontSize; }

            // As with OverlayText, a new size shows on screen only after Update rebuilds the
            // formatted text.
            set { m_OverlayFontSize = value; }
        }

        /// <summary>
        /// Gets or sets the overlay foreground.
        /// </summary>
        /// <value>
        /// The overlay foreground.
        /// </value>
        public Brush OverlayForeground
        {
            get { return m_OverlayForeground; }

            // The foreground brush is captured into the formatted text when it is built, so a new
            // brush shows only after the next Update call.
            set { m_OverlayForeground = value; }
        }

        /// <summary>
        /// Gets or sets the overlay background.
        /// </summary>
        /// <value>
        /// The overlay background.
        /// </value>
        public Brush OverlayBackground
        {
            get { return m_OverlayBackground; }

            set { m_OverlayBackground = value; }
        }

        /// <summary>
        /// Gets or sets the overlay opacity.
        /// </summary>
        /// <value>
        /// The overlay opacity.
        /// </value>
        public double OverlayOpacity
        {
            get { return m_OverlayOpacity; }

            set { m_OverlayOpacity = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomOverlayAdorner"/> class.
        /// </summary>
        /// <param name="pAdornedElement">The adorned element.</param>
        public ZoomOverlayAdorner(UIElement pAdornedElement) : base(pAdornedElement)
        {
            m_ParentElement = pAdornedElement as FrameworkElement;
            // Built here so OnRender always has formatted text to measure; with the default empty
            // text its width is zero.
            ComputeFormattedText();
        }

        /// <summary>
        /// Computes the formatted text.
        /// </summary>
        /// <remarks>Should be called if the overlay label or size changed</remarks>
        private void ComputeFormattedText()
        {
            m_FormattedText = new FormattedText(OverlayText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_TypeFace,
                                                OverlayFontSize, OverlayForeground);
        }

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
        /// </summary>
        /// <param name="pDrawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext pDrawingContext)
        {
            // Only a FrameworkElement has ActualWidth and ActualHeight, so any other adorned
            // element gets no overlay drawn.
            if (m_ParentElement != null)
            {
                // Opacity applies to everything drawn after it, so both the background and the
                // text are translucent, 0.75 by default.
                pDrawingContext.PushOpacity(OverlayOpacity);
                
                var lRect = new Rect(new Point(0, 0), new Point(m_ParentElement.ActualWidth, m_ParentElement.ActualHeight));
                // The pen uses the background brush, so the one-unit border matches the fill and
                // shows no separate outline.
                pDrawingContext.DrawRectangle(OverlayBackground, new Pen(OverlayBackground, 1), lRect);
                // Centres the text horizontally: a control 200 wide with text 80 wide gives x =
                // 60. Text wider than the control gives a negative offset and spills past both
                // edges.
                var lXPos = (lRect.Width - m_FormattedText.Width)/2;
                var lYPos = (lRect.Height - m_FormattedText.Height)/2;
                pDrawingContext.DrawText(m_FormattedText, new Point(lXPos, lYPos));
            }
            
            base.OnRender(pDrawingContext);
        }

        /// <summary>
        /// Updates the adornder with new parameters.
        /// </summary>
        /// <param name="pOverlayText">The overlay text to display.</param>
        /// <param name="pOverlayFontSize">The font size of the overlay text.</param>
        public void Update(string pOverlayText, double pOverlayFontSize)
        {
            OverlayText = pOverlayText;
            OverlayFontSize = pOverlayFontSize;

            // Rebuilt after both values are set so the text picks up the new label, the new size
            // and the current foreground.
            ComputeFormattedText();
            InvalidateVisual();
        }
    }
}
