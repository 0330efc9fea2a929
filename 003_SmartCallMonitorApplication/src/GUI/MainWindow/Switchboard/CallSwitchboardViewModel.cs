using System.Linq;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.ViewModelBase;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;

namespace SmartCallMonitorApplication.GUI.MainWindow.Switchboard
{
    public class CallSwitchboardViewModel : ViewModel
    {
        /// <summary>
        /// The adapter for all lines.
        /// </summary>
        private readonly LineListViewModel m_LineListViewModel;

        /// <summary>
        /// Gets the line list view model.
        /// </summary>
        public LineListViewModel LineListViewModel
        {
            get { return m_LineListViewModel; }
        }

        /// <summary>
        /// The adapter for all current calls.
        /// </summary>
        private readonly CurrentCallViewModel m_CurrentCallViewModel;

        /// <summary>
        /// Gets the current call view model.
        /// </summary>
        public CurrentCallViewModel CurrentCallViewModel
        {
            get { return m_CurrentCallViewModel; }
        }

        /// <summary>
        /// The redirect call dialog view model.
        /// </summary>
        public RedirectCallDialogViewModel RedirectCallDialogVm { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallSwitchboardViewModel"/> class.
        /// </summary>
        public CallSwitchboardViewModel(DataRepository pDataRepository)
        {
            m_LineListViewModel = new LineListViewModel(pDataRepository);

            m_CurrentCallViewModel = new CurrentCallViewModel(pDataRepository);

            RedirectCallDialogVm = new RedirectCallDialogViewModel(pDataRepository);

            pDataRepository.CallInformationUpdated += m_CurrentCallViewModel.OnCallInformationUpdated;

            // Both view models exist before the cross-selection handlers are wired, so each
            // handler can reach the other list.
            m_LineListViewModel.SelectionChanged += OnLineSelectionChanged;
            m_CurrentCallViewModel.SelectionChanged += OnCurrentCallSelectionChanged;
        }

        /// <summary>
        /// When line selection changed, updates the call as well.
        /// </summary>
        /// <param name="pLineAdapter">The p line adapter.</param>
        public void OnLineSelectionChanged(Adapter.LineAdapter pLineAdapter)
        {
            // A cleared line selection leaves the call selection as it is, because null is never
            // passed on.
            if (pLineAdapter == null)
            {
                return;
            }

            // Detaching this handler stops a loop. Setting the call selection may raise the call
            // list's SelectionChanged, whose handler sets the line selection. That would call back
            // here, and the detached handler ends the chain after one round trip.
            m_LineListViewModel.SelectionChanged -= OnLineSelectionChanged;

            // List.Find returns null when no current call is on this line, so the call selection
            // is cleared.
            m_CurrentCallViewModel.SelectedListItem = m_CurrentCallViewModel.Items.ToList().Find(adapter =>
                                                                                 {
                                                                                     return adapter.LinePermanentId == pLineAdapter.PermanentId;
                                                                                 });

            // Reattach in the same handler so later user selections on the line list are tracked
            // again.
            m_LineListViewModel.SelectionChanged += OnLineSelectionChanged;
        }

        /// <summary>
        /// When call selection changed, updates the line as well.
        /// </summary>
        /// <param name="pCallAdapter">The p call adapter.</param>
        public void OnCurrentCallSelectionChanged(Adapter.CallAdapter pCallAdapter)
        {
            // A cleared call selection leaves the line selection as it is.
            if (pCallAdapter == null)
            {
                return;
            }

            // This handler is detached for the same reason as in OnLineSelectionChanged, so the
            // two handlers do not keep triggering each other.
            m_CurrentCallViewModel.SelectionChanged -= OnCurrentCallSelectionChanged;

            // If no line has this call's LinePermanentId, the line selection becomes null.
            m_LineListViewModel.SelectedListItem = m_LineListViewModel.Items.ToList().Find(adapter =>
                                                                                {
                                                                                    return adapter.PermanentId == pCallAdapter.LinePermanentId;
                                                                                });

            m_CurrentCallViewModel.SelectionChanged += OnCurrentCallSelectionChanged;
        }
    }
}
