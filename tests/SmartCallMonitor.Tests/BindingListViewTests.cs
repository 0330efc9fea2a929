using SmartCallMonitorApplication.CallMonitorControl;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The filtered binding list: a filter "Property='text'" shows the items whose property holds
    /// the text, and removing the filter shows every item again.
    /// </summary>
    public class BindingListViewTests
    {
        #region Helpers

        /// <summary>
        /// An item with one text property to filter on.
        /// </summary>
        public class Entry
        {
            public string Name { get; set; }
        }

        #endregion

        #region Rules

        [Fact]
        public void FilterSkipsItemsWithoutAValueAndKeepsTheMatchingOnes()
        {
            var list = new BindingListView<Entry>();
            list.Add(new Entry { Name = "Muster" });
            list.Add(new Entry());
            list.Add(new Entry { Name = "Mustermann" });

            list.Filter = "Name='muster'";

            Assert.Equal(2, list.Count);
        }

        [Fact]
        public void ItemAddedWhileFilteredStaysWhenTheFilterIsRemoved()
        {
            var list = new BindingListView<Entry>();
            list.Add(new Entry { Name = "Muster" });
            list.Add(new Entry { Name = "Beispiel" });
            list.Filter = "Name='muster'";

            list.Add(new Entry { Name = "Neu" });
            list.RemoveFilter();

            Assert.Equal(3, list.Count);
        }

        #endregion
    }
}
