/*
 * Wraps a Line model for binding: Name, Status and Monitoring write through to the model and raise
 * change notifications, while LineNumber and PermanentId only read from it. It also holds the
 * calls currently active on the line. It folds monitoring, calls and status into one DetailedInfo
 * text, so the Status and Monitoring setters also notify DetailedInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using SmartCallMonitorApplication.Core.ViewModelAdapterBase;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.Adapter
{
    public class LineAdapter : AdapterBase<Line>
    {
        #region Fields

        private bool m_IsSelected;

        /// <summary>
        /// Starts empty rather than null, so DetailedInfo's Count check and callers' Add and Find
        /// work before any call arrives.
        /// </summary>
        private List<CallAdapter> m_CurrentCallAdapters = new List<CallAdapter>();
        #endregion
        public LineAdapter(Line pModel)
            : base(pModel)
        {
        }

        #region Properties

        public bool IsSelected {
            get { return m_IsSelected; }
            set {
                m_IsSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        public List<CallAdapter> CurrentCallAdapters
        {
            get { return m_CurrentCallAdapters; }
            // Only replacing the list raises a change; adding to or removing from the existing
            // list notifies nothing.
            set
            {
                m_CurrentCallAdapters = value;
                OnPropertyChanged(() => CurrentCallAdapters);
            }
        }

        public String Name
        {
            get { return Model.Name; }
            set
            {
                Model.Name = value;
                OnPropertyChanged(() => Name);
            }
        }

        public String LineNumber
        {
            get { return Model.LineNumber; }
        }

        public Int32 PermanentId
        {
            get { return Model.CallingLinePermanentId; }
        }

        public Boolean Status
        {
            get { return Model.Status; }
            set
            {
                Model.Status = value;
                OnPropertyChanged(() => Status);
                OnPropertyChanged(() => DetailedInfo);
            }
        }

        public String DetailedInfo 
        { 
            // Checks run in order. An unmonitored line reads as not monitoring even while it has
            // calls. Otherwise any current call, or a false Status, reads as occupied. Only
            // Monitoring true, no calls and Status true give available.
            get
            {
                if (Monitoring==false)
                {
                    return Resources.LineNotMonitoring;
                }
                else if (CurrentCallAdapters.Count > 0)
                {
                    return Resources.LineOccupied;
                }
                else if (Status == false)
                {
                    return Resources.LineOccupied;
                }
                return Resources.LineAvailable;
            }  
        }
        public bool Monitoring
        {
            get { return Model.Monitoring; }
            set
            {
                Model.Monitoring = value;
                OnPropertyChanged(() => Monitoring);
                OnPropertyChanged(() => DetailedInfo);
            }
        }
        /// <summary>
        /// For example, Name "Office" with Status true gives "Office, True".
        /// </summary>
        public String DisplayName { get { return String.Format(NumberFormatInfo.InvariantInfo, "{0}, {1}", Model.Name, Model.Status); } }
        #endregion
    }
}
