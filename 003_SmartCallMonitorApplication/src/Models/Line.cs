/*
 * Models a telephone line as a serializable model that raises change notifications, built from a
 * TapiLineAdapter. Name, Status and Monitoring raise property-change notifications through the
 * base Model, while LineNumber and CallingLinePermanentId are plain auto-properties. Equality and
 * hashing depend on CallingLinePermanentId alone, so two Line instances with the same id compare
 * equal whatever their names or states.
 */
using System;
using System.Collections.Generic;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.Core.ModelBase;

namespace SmartCallMonitorApplication.Models
{
    [Serializable]
    public class Line : Model
    {
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                OnPropertyChanged(() => Name);
            }
        }

        public string LineNumber { get; set; }

        public bool Status
        {
            // The stored flag is hidden while monitoring is off: with m_Status true and Monitoring
            // false, Status reads false.
            get
            {
                if (Monitoring == false)
                    return false;

                return m_Status;
            }
            set
            {
                m_Status = value;
                OnPropertyChanged(() => Status);
            }
        }

        public bool Monitoring
        {
            get { return m_Monitoring; }
            set
            {
                m_Monitoring = value;
                OnPropertyChanged(() => Monitoring);
            }
        }

        public int CallingLinePermanentId { get; set; }
        /// <summary>
        /// Returns the negation of HasErrors, so a line that has validation errors reads false here.
        /// </summary>
        public bool IsValid => !HasErrors;

        string m_Name;
        bool m_Status;
        bool m_Monitoring;
        /// <summary>
        /// Only the adapter constructor creates this list; the parameterless constructor leaves it
        /// null.
        /// </summary>
        public List<Call> CurrentCalls;

        public Line()
        {
        }

        public Line(TapiLineAdapter tapiLine)
        {
            Name = tapiLine.Name;
            // Status is assigned before Monitoring, but the getter checks Monitoring each time it
            // is read, so this order does not change what Status later returns.
            Status = tapiLine.Status;
            CallingLinePermanentId = tapiLine.PermanentId;
            LineNumber = tapiLine.LineNumber;
            Monitoring = tapiLine.Monitoring;
            CurrentCalls = new List<Call>();
        }

        public override int GetHashCode()
        {
            // The permanent id serves as the hash code, so it must not change while the line is
            // held in a hashed collection.
            return CallingLinePermanentId;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var objTmp = obj as Line;

            if (objTmp == null)
                return false;

            return Equals(objTmp);
        }

        public bool Equals(Line other)
        {
            if ((object)other == null)
                return false;

            // Because GetHashCode returns the permanent id, this compares ids: lines with ids 7
            // and 7 are equal, and 7 and 8 are not.
            if (GetHashCode() == other.GetHashCode())
                return true;

            return false;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
