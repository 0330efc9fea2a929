using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting
{
  public partial class IpAddressControl
  {
    #region Dependency Property

    /// <summary>
    /// String Dependency Property for Ip description
    /// </summary>
    public static DependencyProperty IpDescriptionProperty =
      DependencyProperty.Register("IpDescription", typeof(string), typeof(IpAddressControl));

    /// <summary>
    /// String Dependency Property for first Ip octet
    /// </summary>
    public static DependencyProperty FirstOctetProperty =
      DependencyProperty.Register("FirstOctet", typeof(string), typeof(IpAddressControl));
    /// <summary>
    /// String Dependency Property for second Ip octet
    /// </summary>
    public static DependencyProperty SecondOctetProperty =
      DependencyProperty.Register("SecondOctet", typeof(string), typeof(IpAddressControl));
    /// <summary>
    /// String Dependency Property for third Ip octet
    /// </summary>
    public static DependencyProperty ThirdOctetProperty =
      DependencyProperty.Register("ThirdOctet", typeof(string), typeof(IpAddressControl));

    /// <summary>
    /// String Dependency Property for fouth Ip octet
    /// </summary>
    public static DependencyProperty FourthOctetProperty =
      DependencyProperty.Register("FourthOctet", typeof(string), typeof(IpAddressControl));

    /// <summary>
    /// String Dependency Property for external font size
    /// </summary>
    public static DependencyProperty IpFontSizeProperty =
      DependencyProperty.Register("IpFontSize", typeof(string), typeof(IpAddressControl));

    #endregion

    #region Fields

    private string m_Text;

    #endregion

    #region Ctor

    public IpAddressControl()
    {
      InitializeComponent();
    }

    #endregion

    #region Properties

    [Bindable(true)]
    public string IpDescription
    {
      get { return (string)GetValue(IpDescriptionProperty); }
      set { SetValue(IpDescriptionProperty, value); }
    }

    [Bindable(true)]
    public string FirstOctet
    {
      get { return (string)GetValue(FirstOctetProperty); }
      set { SetValue(FirstOctetProperty, value); }
    }

    [Bindable(true)]
    public string SecondOctet
    {
      get { return (string)GetValue(SecondOctetProperty); }
      set { SetValue(SecondOctetProperty, value); }
    }

    [Bindable(true)]
    public string ThirdOctet
    {
      get { return (string)GetValue(ThirdOctetProperty); }
      set { SetValue(ThirdOctetProperty, value); }
    }

    [Bindable(true)]
    public string FourthOctet
    {
      get { return (string)GetValue(FourthOctetProperty); }
      set { SetValue(FourthOctetProperty, value); }
    }

    [Bindable(true)]
    public string IpFontSize
    {
      get { return (string)GetValue(IpFontSizeProperty); }
      set { SetValue(IpFontSizeProperty, value); }
    }

    /// <summary>
    /// Complete Ip address built from the four octets
    /// </summary>
    public string Text
    {
      get
      {
        // Built from the text boxes rather than the octet properties. An empty box leaves an empty
        // segment, e.g. 10, empty, 0, 1 gives "10..0.1".
        m_Text = FirstOctetTextBox.Text + "." + SecondOctetTextBox.Text + "." + ThirdOctetTextBox.Text + "." + FourthOctetTextBox.Text;
        return m_Text;
      }
      set
      {
        try
        {
          // Needs at least four dot-separated parts. With fewer, the boxes already set keep their
          // new text, the exception is swallowed and m_Text stays unchanged. Parts past the fourth
          // are ignored.
          var octets = value.Split('.');
          FirstOctetTextBox.Text = octets[0];
          SecondOctetTextBox.Text = octets[1];
          ThirdOctetTextBox.Text = octets[2];
          FourthOctetTextBox.Text = octets[3];
          m_Text = value;
        }
        // ReSharper disable EmptyGeneralCatchClause
        catch (Exception)
        // ReSharper restore EmptyGeneralCatchClause
        {
        }
      }
    }

    #endregion

    #region Methods

    #region Private

    /// <summary>
    /// Validate octet textbox
    /// </summary>
    private static void TextboxTextCheck(object pSender)
    {
      var txtBox = (TextBox)pSender;

      // Assigning Text re-enters TxtboxTextChanged when the text differs. Digits-only text maps to
      // itself, which ends the recursion.
      txtBox.Text = GetNumberFromString(txtBox.Text);
      if (!string.IsNullOrWhiteSpace(txtBox.Text))
      {
        // Typed input is at most three digits (MaxLength), so 999 clamps to 255. Longer text set
        // through Text can overflow Convert.ToInt32, and that exception is caught by the caller.
        if (Convert.ToInt32(txtBox.Text) > 255)
          txtBox.Text = "255";
        else if (Convert.ToInt32(txtBox.Text) < 0)
          txtBox.Text = "0";
      }

      // Replacing Text puts the caret back at the start. Moving it to the end keeps further typing
      // after the digits already entered.
      txtBox.CaretIndex = txtBox.Text.Length;
    }

    /// <summary>
    /// Build string with allowed charactes
    /// </summary>
    private static string GetNumberFromString(string pStr)
    {
      var digitsOnly = new StringBuilder();

      for (var i = 0; i < pStr.Length; i++)
      {
        var c = pStr[i];
        // char.IsNumber also accepts non-ASCII numerals, which Convert.ToInt32 rejects. The
        // resulting FormatException ends up in the catch of TxtboxTextChanged.
        if (char.IsNumber(c))
          digitsOnly.Append(c);
      }

      return digitsOnly.ToString();
    }

    /// <summary>
    /// Selection of content in textox
    /// </summary>
    private void FocusAndSelectText(TextBox pTextBox)
    {
      pTextBox.Focus();
      // Selecting all lets the next keystrokes replace the old octet instead of being blocked by
      // MaxLength.
      pTextBox.SelectionStart = 0;
      pTextBox.SelectionLength = pTextBox.Text.Length;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Octet textbox changed
    /// </summary>
    private void TxtboxTextChanged(object pSender, TextChangedEventArgs pE)
    {
      // Any conversion error is swallowed, leaving the box's text as last assigned.
      try
      {
        TextboxTextCheck(pSender);
      }
      // ReSharper disable EmptyGeneralCatchClause
      catch (Exception)
      // ReSharper restore EmptyGeneralCatchClause
      {
      }
    }

    /// <summary>
    /// First Octet change, jump to next octet after input is 3 char long
    /// </summary>
    private void FirstOctetPreviewKeyUp(object pSender, KeyEventArgs pE)
    {
      try
      {
        var txtBox = (TextBox) pSender;
        // This fires on every key release, so once the box holds three characters, even releasing
        // an arrow key moves focus to the next octet.
        if (txtBox.Text.Length == 3)
          FocusAndSelectText(SecondOctetTextBox);
      }
      // ReSharper disable EmptyGeneralCatchClause
      catch (Exception)
      // ReSharper restore EmptyGeneralCatchClause
      {
      }
    }
    /// <summary>
    /// Second Octet change, jump to next octet after input is 3 char long
    /// </summary>
    private void SecondOctetPreviewKeyUp(object pSender, KeyEventArgs pE)
    {
      try
      {
        var txtBox = (TextBox)pSender;
        if (txtBox.Text.Length == 3)
          FocusAndSelectText(ThirdOctetTextBox);
      }
      // ReSharper disable EmptyGeneralCatchClause
      catch (Exception)
      // ReSharper restore EmptyGeneralCatchClause
      {
      }
    }
    /// <summary>
    /// Third Ipv4 Address Text, jump to fourth after input is 3 char long
    /// </summary>
    private void ThirdOctetPreviewKeyUp(object pSender, KeyEventArgs pE)
    {
      try
      {
        var txtBox = (TextBox)pSender;
        if (txtBox.Text.Length == 3)
          FocusAndSelectText(FourthOctetTextBox);
      }
      // ReSharper disable EmptyGeneralCatchClause
      catch (Exception)
      // ReSharper restore EmptyGeneralCatchClause
      {
      }
    }

    #endregion
    #endregion
  }
}
