/*
 * Serializable records of a grid's layout: for each column its field, grouping, group interval,
 * sort order, position and visibility, and for group rows a visibility flag keyed by row handle.
 */
using System;
using Jam.Utils.SerializeHelper;

namespace SmartCallMonitorApplication.GUI.MainWindow.Misc
{
    [Serializable]
    public class ColumnData
    {
        #region Properties
        public string FieldName { get; set; }
        public int GroupIndex { get; set; }
        public DevExpress.XtraGrid.ColumnGroupInterval GroupInterval { get; set; }
        public DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
        public int VisibleIndex { get; set; }
        public bool IsVisible { get; set; }
        #endregion
    }

    [Serializable]
    public class GridControlGroupInfo
    {
        #region Properties
        public int RowHandle { get; set; }
        public bool Visible { get; set; }
        #endregion

        #region Construction
        public GridControlGroupInfo()
        {}

        /// <summary>
        /// Fills both values at once, while the empty constructor leaves RowHandle at 0 and Visible
        /// at false.
        /// </summary>
        public GridControlGroupInfo(int pHandle, 
                                    bool pVisible)
        {
            RowHandle = pHandle;
            Visible = pVisible;
        }
        #endregion
    }
}
