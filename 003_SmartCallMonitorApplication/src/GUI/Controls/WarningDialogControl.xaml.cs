/*
 * Declares a dialog control whose commands, button texts, shown item and check box state are WPF
 * dependency properties, so XAML can bind and style them. The static constructor registers every
 * property before any instance exists. Each CLR property below only forwards to GetValue or
 * SetValue, so a value set by a binding and one set in code go into the same store.
 * HideParentWindowOnConfirm is the one property with a change callback, and that callback wires
 * the OK button to hide the parent window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SmartCallMonitorApplication.GUI.Controls
{
   public partial class WarningDialogControl : DialogControl
   {
      public static DependencyProperty OkCommandProperty;
      public static DependencyProperty CancelCommandProperty;
      public static DependencyProperty ShownItemProperty;
      public static DependencyProperty HintProperty;
      public static DependencyProperty ConfirmButtonTextProperty;
      public static DependencyProperty CancelButtonTextProperty;
      public static DependencyProperty HideParentWindowOnConfirmProperty;
      public static DependencyProperty IsShowAgainBoxCheckedProperty;

      /// <summary>
      /// Runs once, before the type is first used, so the static fields are filled before
      /// InitializeComponent or any binding reads them.
      /// </summary>
      static WarningDialogControl()
      {
         WarningDialogControl.OkCommandProperty = DependencyProperty.Register("OkCommand", typeof(ICommand), typeof(WarningDialogControl));
         WarningDialogControl.CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(WarningDialogControl));
         WarningDialogControl.ShownItemProperty = DependencyProperty.Register("ShownItem", typeof(object), typeof(WarningDialogControl));
         WarningDialogControl.HintProperty = DependencyProperty.Register("Hint", typeof(string), typeof(WarningDialogControl));
         // A confirm button with no text set falls back to this metadata default, so the dialog
         // shows OK without any binding.
         WarningDialogControl.ConfirmButtonTextProperty = DependencyProperty.Register("ConfirmButtonText", typeof(string), typeof(WarningDialogControl),
            new PropertyMetadata { DefaultValue = "OK" });
         // The cancel text default is read from the localized resources only once, when the
         // property is registered, so a later culture change does not alter this default.
         WarningDialogControl.CancelButtonTextProperty = DependencyProperty.Register("CancelButtonText", typeof(string), typeof(WarningDialogControl),
            new PropertyMetadata { DefaultValue = Properties.Resources.CancelButton });
         // The change callback is what gives this flag its effect; the getter and setter alone
         // only store the value.
         WarningDialogControl.HideParentWindowOnConfirmProperty = DependencyProperty.Register("HideParentWindowOnConfirm", typeof(bool), typeof(DialogControl),
            new PropertyMetadata(WarningDialogControl.OnHideParentWindowSet));
         WarningDialogControl.IsShowAgainBoxCheckedProperty = DependencyProperty.Register("IsShowAgainBoxChecked", typeof(bool), typeof(WarningDialogControl));
      }

      public WarningDialogControl()
      {
         this.InitializeComponent();
      }

      public ICommand OkCommand
      {
         get
         {
            return (ICommand)this.GetValue(WarningDialogControl.OkCommandProperty);
         }
         set
         {
            this.SetValue(WarningDialogControl.OkCommandProperty, value);
         }
      }

      public ICommand CancelCommand
      {
         get
         {
            return (ICommand)this.GetValue(WarningDialogControl.CancelCommandProperty);
         }
         set
         {
            this.SetValue(WarningDialogControl.CancelCommandProperty, value);
         }
      }

      public object ShownItem
      {
         get
         {
            return this.GetValue(WarningDialogControl.ShownItemProperty);
         }
         set
         {
            this.SetValue(WarningDialogControl.ShownItemProperty, value);
         }
      }

      public string Hint
      {
         get
         {
            return (string)this.GetValue(WarningDialogControl.HintProperty);
         }
         set
         {
            this.SetValue(WarningDialogControl.HintProperty, value);
         }
      }

      public string ConfirmButtonText
      {
         get
         {
            return (string)this.GetValue(WarningDialogControl.ConfirmButtonTextProperty);
         }
         set
         {
            this.SetValue(WarningDialogControl.ConfirmButtonTextProperty, value);
         }
      }

      public string CancelButtonText
      {
         get
         {
            return (string)this.GetValue(WarningDialogControl.CancelButtonTextProperty);
         }
         set
         {
            this.SetValue(WarningDialogControl.CancelButtonTextProperty, value);
         }
      }

      public bool HideParentWindowOnConfirm
      {
         get
         {
            return (bool)this.GetValue(WarningDialogControl.HideParentWindowOnConfirmProperty);
         }
         set
         {
            this.SetValue(WarningDialogControl.HideParentWindowOnConfirmProperty, value);
         }
      }

      /// <summary>
      /// Unlike its neighbours this is a plain auto-property, so changing it raises no notification
      /// and a binding only sees the value present when it reads it.
      /// </summary>
      public bool IsShowAgainBoxVisible
      { get; set; }

      public bool IsShowAgainBoxChecked
      {
         get
         {
            return (bool)this.GetValue(WarningDialogControl.IsShowAgainBoxCheckedProperty);
         }
         set
         {
            this.SetValue(WarningDialogControl.IsShowAgainBoxCheckedProperty, value);
         }
      }

      /// <summary>
      /// Dependency property callbacks fire only when the value actually changes. With the default
      /// false, setting true attaches one handler, and setting true again attaches nothing more.
      /// </summary>
      private static void OnHideParentWindowSet(DependencyObject pObj, DependencyPropertyChangedEventArgs pArgs)
      {
         // The cast with a null check makes the callback do nothing for any object that is not a
         // WarningDialogControl.
         WarningDialogControl dialogControl = pObj as WarningDialogControl;
         if (dialogControl != null)
         {
            // The attached handler hides ParentWindow rather than closing it; a false new value
            // attaches no handler.
            if ((bool)pArgs.NewValue)
               dialogControl.OkButton.Click += (sender, _) => dialogControl.ParentWindow.Hide();
         }
      }
   }
}
