#pragma warning disable 1591

namespace SmartCallMonitorApplication.GUI.MainWindow.RibbonBar {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shell;
    
    
    /// <summary>
    /// RibbonBarView
    /// </summary>
    public class RibbonBarView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 7 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage JournalActionRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 9 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Bars.BarButtonItem OpenContactInOutlookButtonJournal;
        
        #line default
        #line hidden
        
        
        #line 11 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage JournalViewRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 13 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Bars.BarSubItem JournalColumnsRibbonMenuButton;
        
        #line default
        #line hidden
        
        
        #line 15 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage JournalExportRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 18 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage ContactsActionRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 22 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage ContactsViewRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 24 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Bars.BarSubItem ContactColumnsRibbonMenuButton;
        
        #line default
        #line hidden
        
        
        #line 26 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage ContactsExportRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 29 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage SwitchboardActionsRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage SwitchboardViewRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 33 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage StatisticsViewRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 34 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage StatisticsExportRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage ExtrasRibbonPage;
        
        #line default
        #line hidden
        
        
        #line 37 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
        internal DevExpress.Xpf.Ribbon.RibbonPage HelpRibbonPage;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        public RibbonBarView() {
            this.InitializeComponent();
        }
    
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/SmartCallMonitor;component/gui/mainwindow/ribbonbar/ribbonbarview.xaml", System.UriKind.Relative);

            #line 1 "..\..\..\..\..\..\GUI\MainWindow\RibbonBar\RibbonBarView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.JournalActionRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 2:
            this.OpenContactInOutlookButtonJournal = ((DevExpress.Xpf.Bars.BarButtonItem)(target));
            return;
            case 3:
            this.JournalViewRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 4:
            this.JournalColumnsRibbonMenuButton = ((DevExpress.Xpf.Bars.BarSubItem)(target));
            return;
            case 5:
            this.JournalExportRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 6:
            this.ContactsActionRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 7:
            this.ContactsViewRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 8:
            this.ContactColumnsRibbonMenuButton = ((DevExpress.Xpf.Bars.BarSubItem)(target));
            return;
            case 9:
            this.ContactsExportRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 10:
            this.SwitchboardActionsRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 11:
            this.SwitchboardViewRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 12:
            this.StatisticsViewRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 13:
            this.StatisticsExportRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 14:
            this.ExtrasRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            case 15:
            this.HelpRibbonPage = ((DevExpress.Xpf.Ribbon.RibbonPage)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
