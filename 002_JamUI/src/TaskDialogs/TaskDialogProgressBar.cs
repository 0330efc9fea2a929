/*
 * Observable progress state for a task dialog. Each setter changes its field and raises change
 * notification only when the new value differs. Setting Maximum also sets IsIndeterminate, which
 * is true unless Maximum is positive. Setting Value also announces Percentage, the fraction of
 * Maximum.
 */
using Jam.Observables;

namespace Jam.UI.TaskDialogs
{
	public class TaskDialogProgressBar : ObservableObject, ITaskDialogContent
	{
		#region Fields

		private string m_Description = null;
		private bool m_IsIndeterminate = true;
		private double m_Maximum = 0;
		private double m_Value = 0;

		#endregion

		#region Properties

		public string Description
		{
			get { return m_Description; }
			set
			{
				if (!Equals(m_Description, value))
				{
					m_Description = value;
					OnPropertyChanged(() => Description);
				}
			}
		}

		public bool IsIndeterminate
		{
			get { return m_IsIndeterminate; }
			set
			{
				if (!Equals(m_IsIndeterminate, value))
				{
					m_IsIndeterminate = value;
					OnPropertyChanged(() => IsIndeterminate);
				}
			}
		}

		public double Maximum
		{
			get { return m_Maximum; }
			set
			{
				if (!Equals(m_Maximum, value))
				{
					m_Maximum = value;
					OnPropertyChanged(() => Maximum);
					IsIndeterminate = !(m_Maximum > 0);
				}
			}
		}

		public double Percentage
		{
			get
			{
				// Gives a fraction, not a percent: Value 33.33 with Maximum 100 yields 0.3333.
				// With Maximum 0 and a positive Value it yields infinity.
				return (m_Value > 0 ? m_Value / m_Maximum : 0.0d);
			}
		}

		public double Value
		{
			get { return m_Value; }
			set
			{
				if (!Equals(m_Value, value))
				{
					m_Value = value;
					OnPropertyChanged(() => Value);
					OnPropertyChanged(() => Percentage);
				}
			}
		}

		#endregion
	}
}
