using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Jam.Observables
{
    /// <summary>
    /// Base of view models and settings models: raises <see cref="PropertyChanged"/> for a property
    /// named by an expression or a string. Serializable; the event is not serialized.
    /// </summary>
    [Serializable]
    public class ObservableObject : INotifyPropertyChanged
    {
        #region fields

        /// <summary>
        /// Cached result of <see cref="IsInDesignMode"/>.
        /// </summary>
        private static bool? m_IsInDesignMode;

        #endregion

        #region events

        /// <summary>
        /// Raised when a property value has changed; an empty name means all properties.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region properties

        /// <summary>
        /// True when the code runs inside the XAML designer.
        /// </summary>
        public static bool IsInDesignMode
        {
            get
            {
                if (!m_IsInDesignMode.HasValue)
                {
                    // The XAML designers of Visual Studio and Blend host the code in these processes.
                    string lProcessName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;

                    m_IsInDesignMode = LicenseManager.UsageMode == LicenseUsageMode.Designtime
                                       || lProcessName.Equals("XDesProc", StringComparison.OrdinalIgnoreCase)
                                       || lProcessName.Equals("devenv", StringComparison.OrdinalIgnoreCase)
                                       || lProcessName.Equals("Blend", StringComparison.OrdinalIgnoreCase);
                }

                return m_IsInDesignMode.Value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the property named by the expression, e.g. <c>() => Name</c>.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="pProperty">Expression that reads the property.</param>
        protected void OnPropertyChanged<T>(Expression<Func<T>> pProperty)
        {
            OnPropertyChanged(GetMemberName(pProperty));
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the named property.
        /// </summary>
        /// <param name="pPropertyName">Name of the property.</param>
        public void OnPropertyChanged(string pPropertyName)
        {
            PropertyChangedEventHandler lHandler = PropertyChanged;

            if (lHandler != null)
                lHandler(this, new PropertyChangedEventArgs(pPropertyName));
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> with an empty name, which refreshes every binding to this object.
        /// </summary>
        public void OnAllPropertiesChanged()
        {
            OnPropertyChanged(String.Empty);
        }

        /// <summary>
        /// Returns the name of the member read by an expression body.
        /// </summary>
        /// <param name="pExpression">The expression.</param>
        /// <returns>The member name.</returns>
        internal static string GetMemberName(LambdaExpression pExpression)
        {
            Expression lBody = pExpression.Body;

            // A value-type property read as object is wrapped in a conversion.
            UnaryExpression lUnary = lBody as UnaryExpression;
            if (lUnary != null && (lUnary.NodeType == ExpressionType.Convert || lUnary.NodeType == ExpressionType.ConvertChecked))
                lBody = lUnary.Operand;

            MemberExpression lMember = lBody as MemberExpression;
            if (lMember == null)
                throw new ArgumentException("The expression must read a property or field.", "pExpression");

            return lMember.Member.Name;
        }

        #endregion
    }
}
