/*
 * Lets markup choose between two values based on a boolean binding. ProvideValue makes the
 * extension the binding's own converter and returns the binding's result. Each time the bound
 * condition changes, Convert returns Then for true and Else for false. Then and Else can be passed
 * to the constructor or set as properties.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Jam.UI.MarkupExtensions
{
	[MarkupExtensionReturnType(typeof(object))]
	public class IfExtension : MarkupExtension, IValueConverter
	{
		private readonly Binding m_ConditionValueBinding = null;
		public object Else { get; set; }
		public object Then { get; set; }

		#region Ctor

		public IfExtension(Binding pConditionValueBinding)
		{
			if (pConditionValueBinding == null)
			{
				throw new ArgumentNullException("pConditionValueBinding");
			}

			m_ConditionValueBinding = pConditionValueBinding;
		}

		public IfExtension(Binding pConditionValueBinding, object pThenValue, object pElseValue)
		{
			if (pConditionValueBinding == null)
			{
				throw new ArgumentNullException("pConditionValueBinding");
			}

			m_ConditionValueBinding = pConditionValueBinding;
			Then = pThenValue;
			Else = pElseValue;
		}

		#endregion

		public override object ProvideValue(IServiceProvider pServiceProvider)
		{
			// Replaces any converter already set on the given binding.
			m_ConditionValueBinding.Converter = this;
			return m_ConditionValueBinding.ProvideValue(pServiceProvider);
		}

		public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			// Throws if the bound value is null or not a bool.
			var aValue = (bool)pValue;

			return aValue ? Then : Else;
		}

		public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{ throw new NotImplementedException(); }
	}
}
