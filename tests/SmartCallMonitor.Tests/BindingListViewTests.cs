using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using SmartCallMonitorApplication.CallMonitorControl;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The filtered binding list: a filter "Property='text'" shows the items whose property holds
    /// the text, and removing the filter shows every item again. A binary journal loads its entries
    /// and refuses a file that names other types.
    /// </summary>
    public class BindingListViewTests
    {
        #region Helpers

        /// <summary>
        /// An item with a text property to filter on and a tag of any type for the binary journal.
        /// </summary>
        [Serializable]
        public class Entry
        {
            public string Name { get; set; }

            public object Tag { get; set; }
        }

        private static string WriteBinaryJournal(List<Entry> pEntries)
        {
            string lPath = Path.GetTempFileName();
            using (var lFile = File.Create(lPath))
            {
                new BinaryFormatter().Serialize(lFile, pEntries);
            }
            return lPath;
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

        [Fact]
        public void BinaryJournalLoadsItsEntriesButNotAFileThatNamesOtherTypes()
        {
            string journal = WriteBinaryJournal(new List<Entry> { new Entry { Name = "Muster", Tag = 1 } });
            string other = WriteBinaryJournal(new List<Entry> { new Entry { Name = "Muster", Tag = new Version(1, 0) } });
            try
            {
                var list = new BindingListView<Entry>();
                int countAtLastChange = 0;
                list.ListChanged += (sender, e) => countAtLastChange = list.Count;
                list.LoadFromBinaryJournal(journal);
                Assert.Equal("Muster", list[0].Name);
                Assert.Equal(1, countAtLastChange);

                Assert.Throws<FileNotFoundException>(() => list.LoadFromBinaryJournal(other));
                Assert.Empty(list);
            }
            finally
            {
                File.Delete(journal);
                File.Delete(other);
            }
        }

        #endregion
    }
}
