using System.Windows.Controls;
using System.Windows;
using DevExpress.Xpf.Grid;

namespace SmartCallMonitorApplication.GUI.MainWindow.Misc
{
    /// <summary>
    /// Chooses between the image and text cell templates based on the TextOrImageTemplateData in
    /// the grid cell.
    /// </summary>
    public class TextOrImageTemplateSelector : DataTemplateSelector
    {
        #region Properties
        public DataTemplate ImageTemplate { get; set; }
        public DataTemplate TextTemplate { get; set; }
        #endregion

        #region DataTemplateSelector overrides
        public override DataTemplate SelectTemplate(object pItem, DependencyObject pContainer)
        {
            // Each CellData value has the type TextOrImageTemplateData
            // to select right template
            EditGridCellData cellData = pItem as EditGridCellData;

            // Anything other than a grid cell holding TextOrImageTemplateData gets no template, so
            // the default presentation is used.
            if (cellData == null)
                return null;

            TextOrImageTemplateData userData = cellData.Value as TextOrImageTemplateData;

            if (userData == null)
                return null;

            // If no image or only the transparent placeholder is set,
            // choose the text template. The adapters share one placeholder bitmap; each read of
            // Properties.Resources.transparent would give a new one.
            if (userData.Image == null || userData.Image == Adapter.CallAdapter.cTransparentBitmap)
                return TextTemplate;

            // Reached only when a real image other than the transparent placeholder is set.
            return ImageTemplate;
        }
        #endregion
    }
}
