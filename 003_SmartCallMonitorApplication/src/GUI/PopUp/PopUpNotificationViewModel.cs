/*
 * Supplies the data and timing for a call notification popup. Assigning CurrentCall rebuilds two
 * display strings, a name-and-company block and an address-and-email block, and raises change
 * notifications for them. Show opens a new popup window and starts a worker thread. That thread
 * waits ShowingInterval seconds, then hides the window through the application dispatcher.
 */
namespace SmartCallMonitorApplication.GUI.PopUp
{
  using System;
  using System.Windows.Input;
  using System.Threading;
  using System.Windows;
  using System.Windows.Threading;

  using Jam.UI.Commands;

  using Core.ViewModelBase;
  using Adapter;
  using Jam.ExtensionMethods;
  using SmartCallMonitorApplication.CallMonitorControl.Helper;


  public class PopUpNotificationViewModel : ViewModel
  {
    /// <summary>
    /// Matches the void, parameterless signature of the window's Hide, so it can be passed to
    /// Dispatcher.Invoke as a delegate.
    /// </summary>
    private delegate void Close();

    private CallAdapter m_CurrentCall;

    #region Properties

    public string Message { get; set; }

    public CallAdapter CurrentCall 
    { 
      get
      { 
        return this.m_CurrentCall; 
      }
      set 
      {
        this.m_CurrentCall = value;
        OnPropertyChanged(() => this.CurrentCall);

        // Runs on every assignment; assigning null throws here, because the builder reads the
        // call's fields directly.
        this.SetCurrentCallContactString();
      }
    }

    public string CurrentCallContactNameString
    {
      get;
      set;
    }

    public string CurrentCallContactAddrString
    {
      get;
      set;
    }

    public int ShowingInterval
    {
      get;
      set;
    }

    #endregion Properties

    #region Functions

    /// <summary>
    /// Example: first name "Ann", no last name and company "Acme" give "Ann " plus a newline plus
    /// "Acme", keeping the trailing space.
    /// </summary>
    private void SetCurrentCallContactString()
    {
      string nameResult = string.Empty;
      string addrResult = string.Empty;

      bool firstNameIsNullOrEmpty = CurrentCall.FirstName.IsNullOrEmpty();
      bool lastNameIsNullOrEmpty  = CurrentCall.LastName.IsNullOrEmpty();

      bool companyNameIsNullOrEmpty = CurrentCall.CompanyName.IsNullOrEmpty();
      bool addressIsNullOrEmpty     = CurrentCall.PrimaryAddress.IsNullOrEmpty();

      bool primaryEmailIsNullOrEmpty = CurrentCall.PrimaryEmailAddress.IsNullOrEmpty();

      if (!firstNameIsNullOrEmpty)
      {
        nameResult += CurrentCall.FirstName + " ";
      }

      if (!lastNameIsNullOrEmpty)
      {
        nameResult += CurrentCall.LastName;
      }

      if (!companyNameIsNullOrEmpty)
      {
        nameResult += Environment.NewLine;
      }

      if (!companyNameIsNullOrEmpty)
      {
        nameResult += CurrentCall.CompanyName;
      }
      
      if (!addressIsNullOrEmpty)
      {
        addrResult += CurrentCall.PrimaryAddress;
      }

      if (!primaryEmailIsNullOrEmpty)
      {
        // The newline is added even when no address was written, so an email-only contact starts
        // with a blank line.
        addrResult += Environment.NewLine + CurrentCall.PrimaryEmailAddress;
      }

      CurrentCallContactNameString = nameResult;
      CurrentCallContactAddrString = addrResult;

      OnPropertyChanged(() => CurrentCallContactNameString);
      OnPropertyChanged(() => CurrentCallContactAddrString);
    }

    #endregion Functions

    #region Commands

    public ICommand ShowPopUp
    {
      get
      {
        return new DelegateCommand((param) => Show());
      }
    }

    #endregion Commands

    #region Methods

    public void Show()
    {
      // Validate member
      if (string.IsNullOrEmpty(Message))
      {
        // The missing message is only logged, and the popup is still shown.
        DebugHelper.WriteLine("The PopUp Message must be set");
      }

      var popUp = new PopUpNotificationView();
      popUp.Show();

      Thread thr = new Thread(() =>
        {
          // Converts seconds to milliseconds; zero hides the window at once.
          Thread.Sleep(this.ShowingInterval * 1000);

          Close close = popUp.Hide;
          // The window belongs to the UI thread, so Hide is marshalled there; Invoke blocks this
          // worker until Hide has run.
          Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, close);
        }
      );

      thr.Start();
    }

    #endregion Methods
  }
}
