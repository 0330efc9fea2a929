using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using DevExpress.Xpf.Ribbon;

namespace Jam.DevExpressComponents.AttachedProperties
{
	/// <summary>
	/// Defines the IsMergeSource and IsMergeTarget attached properties for the RibbonControl object.
	/// </summary>
	public class RibbonControl : DependencyObject
	{
		private static readonly DependencyProperty cIsMergeSourceProperty = DependencyProperty.RegisterAttached("IsMergeSource", typeof(bool), typeof(Jam.DevExpressComponents.AttachedProperties.RibbonControl), new FrameworkPropertyMetadata(OnMergeSourcePropertyChanged));
		private static readonly DependencyProperty cIsMergeTargetProperty = DependencyProperty.RegisterAttached("IsMergeTarget", typeof(bool), typeof(Jam.DevExpressComponents.AttachedProperties.RibbonControl), new FrameworkPropertyMetadata(OnMergeTargetPropertyChanged));
		/// <summary>
		/// Shared across the whole application: one merge target at a time, kept until its flag is
		/// cleared.
		/// </summary>
		private static DevExpress.Xpf.Ribbon.RibbonControl m_TargetRibbonControl;

		/// <summary>
		/// Gets the value of the IsMergeSource attached property for a specified RibbonControl.
		/// </summary>
		/// <param name="pRibbonControl">The ribbon control you want to get the property's value from.</param>
		/// <returns>True if the ribbon control has been configured as merge source; otherwise false.</returns>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Attached property is intended to be set on RibbonControl instances only.")]
		public static bool GetIsMergeSource(DevExpress.Xpf.Ribbon.RibbonControl pRibbonControl)
		{
			return (bool)pRibbonControl.GetValue(cIsMergeSourceProperty);
		}

		/// <summary>
		/// Sets the value of the IsMergeSource attached property to a specified ribbon control.
		/// </summary>
		/// <param name="pRibbonControl">The ribbon control you want to set the attached property on.</param>
		/// <param name="pIsMergeSource">The value of the attached property. The configured ribbon is merged into the ribbon configured as merge target.</param>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Attached property is intended to be set on RibbonControl instances only.")]
		public static void SetIsMergeSource(DevExpress.Xpf.Ribbon.RibbonControl pRibbonControl, bool pIsMergeSource)
		{
			pRibbonControl.SetValue(cIsMergeSourceProperty, pIsMergeSource);
		}

		/// <summary>
		/// Gets the value of the IsMergeTarget attached property for a specified RibbonControl.
		/// </summary>
		/// <param name="pRibbonControl">The ribbon control you want to get the property's value from.</param>
		/// <returns>True if the ribbon control has been configured as merge target; otherwise false.</returns>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Attached property is intended to be set on RibbonControl instances only.")]
		public static bool GetIsMergeTarget(DevExpress.Xpf.Ribbon.RibbonControl pRibbonControl)
		{
			return (bool)pRibbonControl.GetValue(cIsMergeTargetProperty);
		}

		/// <summary>
		/// Sets the value of the IsMergeTarget attached property to a specified ribbon control.
		/// </summary>
		/// <param name="pRibbonControl">The ribbon control you want to set the attached property on.</param>
		/// <param name="pIsMergeTarget">The value of the attached property.</param>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Attached property is intended to be set on RibbonControl instances only.")]
		public static void SetIsMergeTarget(DevExpress.Xpf.Ribbon.RibbonControl pRibbonControl, bool pIsMergeTarget)
		{
			pRibbonControl.SetValue(cIsMergeTargetProperty, pIsMergeTarget);
		}

		/// <summary>
		/// The target must be set before any source; if not, m_TargetRibbonControl is null and
		/// Merge or UnMerge throws NullReferenceException.
		/// </summary>
		private static void OnMergeSourcePropertyChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
		{
			var ribbonControl = pDependencyObject as DevExpress.Xpf.Ribbon.RibbonControl;
			if (ribbonControl == null) throw new InvalidOperationException("Property IsMergeTarget can only be attached to RibbonControl.");
			var doMerge = (bool) pEventArgs.NewValue;
			// True merges the source into the target; false takes it back out.
			if (doMerge)
			{
				(m_TargetRibbonControl).Merge(ribbonControl);
			}
			else
			{
				(m_TargetRibbonControl).UnMerge(ribbonControl);
			}
		}

		/// <summary>
		/// Only one ribbon can be the target; clearing the flag on any ribbon clears the target,
		/// even when that ribbon is not the current one.
		/// </summary>
		private static void OnMergeTargetPropertyChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
		{
			var ribbonControl = pDependencyObject as DevExpress.Xpf.Ribbon.RibbonControl;
			if (ribbonControl == null) throw new InvalidOperationException("Property IsMergeTarget can only be attached to RibbonControl.");
			var isTarget = (bool) pEventArgs.NewValue;
			if (isTarget)
			{
				// A second target throws; the first one has to be cleared to false before another
				// is set.
				if (m_TargetRibbonControl != null) throw new InvalidOperationException("Another RibbonControl is already configured as merge target.");
				m_TargetRibbonControl = ribbonControl;
			}
			else m_TargetRibbonControl = null;
		}
	}
}
