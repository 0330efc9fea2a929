/*
 * Wraps a BindingList<T> so a bound view can sort, filter, search and save its items, with list
 * changes and notifications run on the thread that built the list. The first sort or filter copies
 * the full item set into m_OriginalList. It then rearranges or prunes the live list. Removing the
 * sort or filter rebuilds the live list from that copy and empties it, so an empty copy means no
 * view state is active. Inserts, removals, adding-new and change notifications go through the
 * SynchronizationContext captured at construction with a blocking Send, or run directly when there
 * was none. Items are saved and loaded as XML through IXmlSerializable, or loaded from a binary
 * journal whose types a binder restricts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;

using SmartCallMonitorApplication.CallMonitorControl.Helper;

using Jam.IO;
using Jam.Reflection;

using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Data;
using System.Linq;

namespace SmartCallMonitorApplication.CallMonitorControl
{
    public class BindingListView<T> : BindingList<T>,
        IBindingListView,
        ICollection, IEnumerable, IList, IBindingList, IRaiseItemChangedEvents,
        IXmlSerializable
    {

        private bool m_Sorted = false;
        private bool m_Filtered = false;
        private string m_FilterString = null;
        private ListSortDirection m_SortDirection;
        private PropertyDescriptor m_SortProperty = null;

        /// <summary>
        /// Captured from the constructing thread when the instance is created. It is null when that
        /// thread has no SynchronizationContext, and then every change below runs on the caller's
        /// thread.
        /// </summary>
        private SynchronizationContext m_CreationContext = SynchronizationContext.Current;

        private ListSortDescriptionCollection m_SortDescriptions = new ListSortDescriptionCollection();

        /// <summary>
        /// Backup of the full, unsorted and unfiltered items. An empty backup means no sort or
        /// filter is in effect.
        /// </summary>
        private List<T> m_OriginalList = new List<T>();

        /////////////////////////////////////////////////////////////////////////

        public BindingListView()
            : base()
        {
        }

        /////////////////////////////////////////////////////////////////////////

        public BindingListView(List<T> list)
            : base(list)
        {
        }

        /// <summary>
        /// Counts all items, including those a filter hides. While a backup exists it holds the
        /// full set; otherwise the live list is the full set.
        /// </summary>
        public int CountTotal()
        {

            if (m_OriginalList.Count != 0)
            {

                return m_OriginalList.Count;

            }
            else
            {

                return Count;
            }
        }

#region Find
        protected override bool SupportsSearchingCore
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the index of the first item whose property value Equals pKey. It returns -1 when
        /// no item matches or the inner store is not a List&lt;T&gt;.
        /// </summary>
        protected override int FindCore(PropertyDescriptor pProperty, object pKey)
        {

          

            Predicate<T> lPredicate = delegate(T item) { return pProperty.GetValue(item).Equals(pKey); };



            List<T> lList = this.Items as List<T>;
            if (lList == null)
            {


                return -1;
            }
            return lList.FindIndex(lPredicate);
        }

#endregion

#region Sort
        protected override bool SupportsSortingCore
        {
            get
            {
                return true;
            }
        }


        protected override bool IsSortedCore
        {
            get
            {
                return m_Sorted;
            }
        }


        protected override ListSortDirection SortDirectionCore
        {
            get
            {
                return m_SortDirection;
            }
        }


        protected override PropertyDescriptor SortPropertyCore
        {
            get
            {
                return m_SortProperty;
            }
        }

        /// <summary>
        /// BindingList Sort
        /// </summary>
        /// <param name="pProperty"></param>
        /// <param name="pDirection"></param>
        protected override void ApplySortCore(PropertyDescriptor pProperty, ListSortDirection pDirection)
        {
            SortComparer<T> lComparer;

            // Stored so IsSorted, SortProperty and SortDirection report the sort; the comparer is
            // built from these stored values.
            m_SortDirection = pDirection;
            m_SortProperty = pProperty;
            lComparer = new SortComparer<T>(m_SortProperty, m_SortDirection);
            ApplySortInternal(lComparer);
        }

        /// <summary>
        /// Sort
        /// </summary>
        /// <param name="pComparer"></param>
        private void ApplySortInternal(SortComparer<T> pComparer)
        {
            List<T> lList;
            // The unsorted order is backed up only once. A second sort, or a sort after a filter,
            // keeps the earlier backup, so removing it returns to the state before the first
            // change.
            if (m_OriginalList.Count == 0)
            {

                m_OriginalList.AddRange(this);
            }


            lList = this.Items as List<T>;
            if (lList == null) return;


            // Sorting the inner list in place raises no per-item events, so a single Reset tells
            // bound controls to reread everything.
            lList.Sort(pComparer);

            m_Sorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Adds the items that were added while the list was sorted or filtered to the backup, so
        /// restoring from the backup keeps them.
        /// </summary>
        private void AddItemsMissingFromOriginalList()
        {
            // Contains uses the item's equality, so an item already in the backup is not added
            // again. Appended items go after the originals.
            foreach (T lItem in this)
            {
                if (!m_OriginalList.Contains(lItem)) m_OriginalList.Add(lItem);
            }
        }

        /// <summary>
        /// Restores the list to its unsorted state.
        /// </summary>
        protected override void RemoveSortCore()
        {
            // With no sort active there is no backup to restore.
            if (m_Sorted == false)
            {
                return;
            }

            AddItemsMissingFromOriginalList();

            // Each base.Add goes through Collection<T>.Add into this class's InsertItem override,
            // so restored items are inserted on the creation context.
            this.Clear();
            foreach (T lItem in m_OriginalList)
            {
                base.Add(lItem);
            }
            // Emptying the backup marks that no sort or filter is in effect; ApplySortInternal and
            // UpdateFilter rely on this.
            m_OriginalList.Clear();

            m_SortProperty = null;
            // SortDescriptions reads null from here on, not an empty collection.
            m_SortDescriptions = null;
            m_Sorted = false;
        }

        /// <summary>
        /// Multi-column sort. SortProperty is cleared because no single property describes it, and
        /// the comparer is built from the whole description collection.
        /// </summary>
        public void ApplySort(ListSortDescriptionCollection pSorts)
        {
            m_SortProperty = null;
            m_SortDescriptions = pSorts;

            SortComparer<T> lComparer = new SortComparer<T>(pSorts);
            ApplySortInternal(lComparer);
        }
#endregion

#region Filter

        /// <summary>
        /// Null or empty text removes the filter. Any other text is stored and applied at once,
        /// always against the full item set.
        /// </summary>
        public string Filter
        {
            get
            {
                return m_FilterString;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.RemoveFilter();
                    return;
                }
                else
                {
                    m_FilterString = value;
                }

                m_Filtered = true;

                this.UpdateFilter();
            }
        }

        public void RemoveFilter()
        {
            if (m_Filtered == false)
            {

                return;

            }


            m_FilterString = null;
            m_Filtered     = false;
            // The backup predates any sort too, so restoring it also undoes sorting; the sort
            // state is cleared to match.
            m_Sorted       = false;



            m_SortProperty     = null;
            m_SortDescriptions = null;

            AddItemsMissingFromOriginalList();

            this.Clear();

            foreach (T lItem in m_OriginalList)
            {
                base.Add(lItem);
            }
            m_OriginalList.Clear();


        }

    /// <summary>
    /// Holds the collection passed to ApplySort. It is empty before any sort and null once a sort
    /// or filter has been removed.
    /// </summary>
    public ListSortDescriptionCollection SortDescriptions
    {
        get
        {
            return m_SortDescriptions;
        }
    }

    public bool SupportsAdvancedSorting
    {
        get
        {
            return true;
        }
    }

    public bool SupportsFiltering
    {
        get
        {
            return true;
        }
    }


    /// <summary>
    /// UpdateFilter
    /// </summary>
    protected virtual void UpdateFilter()
    {
        // A previous filter has pruned the live list, so the full set is restored first. Otherwise
        // a new filter would only narrow the old one's results.
        if (m_OriginalList.Count != 0)
        {
            AddItemsMissingFromOriginalList();

            this.Clear();

            foreach (T item in m_OriginalList)
            {

                base.Add(item);

            }

            m_OriginalList.Clear();
        }

        // Filter syntax: segments are separated by ';', each written as Property='value'. The
        // first and last characters of the value are dropped as quotes, and segments beginning
        // with AND form a separate group. Empty segments, such as after a trailing ';', are
        // skipped.
        string[] lFilter = m_FilterString.Split(';');

        // Backs up the full set before pruning, unless a sort already made a backup.
        if (m_OriginalList.Count == 0) this.m_OriginalList.AddRange(this);

        List<T> lList = new List<T>(this);

        this.Clear();

        foreach (T item in lList)
        {
            T temp = item;
            // lFieldCheck is set when the filter text contains AND anywhere. result records
            // whether any AND segment matched this item.
            bool lFieldCheck = false, result = false;

            if (m_FilterString.Contains("AND"))
            {
                lFieldCheck = true;

                foreach (string f in lFilter)
                {
                    string filter = f;
                    if (string.IsNullOrEmpty(filter))
                    {
                        continue;
                    }
                    if (!filter.StartsWith("AND"))
                    {
                        continue;
                    }

                    int i = filter.IndexOf('=');

                    // Skips the four characters of "AND " before the property name. For example,
                    // "AND State='open'" gives i = 9, property "State", raw value "'open'" and
                    // then value "open".
                    string property = filter.Substring(4, i - 4).Trim();
                    string value = filter.Substring(i + 1, filter.Length - i - 1).Trim();
                    value = value.Substring(1, value.Length - 2);
                    PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(T))[property];

                    // A match is case-insensitive substring containment in the property's text.
                    // AND segments are therefore OR-ed among themselves: one hit is enough.
                    if (Convert.ToString(prop.GetValue(temp)).ToLower().Contains(value.ToLower()))
                    {
                        result = true;
                        break;
                    }
                }
            }

            // Plain segments are OR-ed too, and the item is kept on its first matching one, but
            // only if there is no AND group or the AND group matched. For example, "Name='jo';AND
            // State='open'" keeps an item with Name "John" and State "Open" and drops it when
            // State is "Closed".
            foreach (string f in lFilter)
            {
                string filter = f;
                if (string.IsNullOrEmpty(filter))
                {
                    continue;
                }
                if (filter.StartsWith("AND"))
                {
                    continue;
                }

                int i = filter.IndexOf('=');

                string property = filter.Substring(0, i).Trim();
                string value = filter.Substring(i + 1, filter.Length - i - 1).Trim();
                value = value.Substring(1, value.Length - 2);
                // The property is looked up by name among T's component properties.
                PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(T))[property];

                if (!Convert.ToString(prop.GetValue(temp)).ToLower().Contains(value.ToLower()))
                {
                    continue;
                }

                if (!lFieldCheck || result)
                {
                    base.Add(temp);
                    // Breaking after the add keeps an item from being added twice when several
                    // segments match.
                    break;
                }
            }
        }
    }
#endregion


#region Busyness

    /// <summary>
    /// Because the class lists IBindingList again, calls through that interface reach this member
    /// rather than BindingList's own. Adding and removing are refused while the live list is a
    /// sorted or filtered copy of the backup.
    /// </summary>
    public bool AllowNew
    {
        get
        {
            return CheckReadOnly();
        }
    }

    public bool AllowRemove
    {
        get
        {
            return CheckReadOnly();
        }
    }

    /// <summary>
    /// Returns true, meaning editable, only when neither a sort nor a filter is active.
    /// </summary>
    private bool CheckReadOnly()
    {
        if (m_Sorted) return false;
        if (m_Filtered) return false;

        return true;
    }

#endregion

#region InsertItem
    private void BaseInsertItem(int pIndex, T pItem)
        {
            base.InsertItem(pIndex, pItem);
        }

        /// <summary>
        /// Hooks value-changed handlers on the calling thread, then inserts on the creation
        /// context. Only properties whose SupportsChangeEvents is true are hooked, and their
        /// changes arrive in OnItemChanged.
        /// </summary>
        protected override void InsertItem(int pIndex, T pItem)
        {
            SendOrPostCallback lCallback = delegate(object pState) { BaseInsertItem(pIndex, pItem); };


            foreach (PropertyDescriptor lProperty in TypeDescriptor.GetProperties(pItem))
            {
                if (!lProperty.SupportsChangeEvents) continue;
                lProperty.AddValueChanged(pItem, OnItemChanged);
            }
            
            if (m_CreationContext == null)
            {
                BaseInsertItem(pIndex, pItem);
                return;
            }
            // Send blocks until the context's thread has run the insert, so the item is in the
            // list when this call returns.
            m_CreationContext.Send(lCallback, null);
        }

        protected override void RemoveItem(int pIndex)
        {
            T lItem;
            SendOrPostCallback lCallback = delegate(object pState) { base.RemoveItem(pIndex); };

     
                // The item is read before removal so its handlers can be unhooked. An out-of-range
                // pIndex throws here, before anything changes.
                lItem = Items[pIndex];

            PropertyDescriptorCollection lProperties = TypeDescriptor.GetProperties(lItem);

            foreach (PropertyDescriptor lProperty in lProperties)
            {
                if (!lProperty.SupportsChangeEvents) continue;
                lProperty.RemoveValueChanged(lItem, OnItemChanged);
            }

            if (m_CreationContext == null)
            {

                base.RemoveItem(pIndex);

                return;
            }
            m_CreationContext.Send(lCallback, null);
        }
#endregion

#region OnChanged

        protected override void OnAddingNew(AddingNewEventArgs pE)
        {
            SendOrPostCallback lCallback = delegate(object pState) { BaseAddingNew(pE); };

            if (m_CreationContext == null)
            {
                BaseAddingNew(pE);

                return;
            }
            m_CreationContext.Send(lCallback, null);
        }

        /// <summary>
        /// Exceptions from AddingNew handlers are logged and caught here, so they do not reach the
        /// caller through Send.
        /// </summary>
        private void BaseAddingNew(AddingNewEventArgs pE)
        {
            try
            {
                base.OnAddingNew(pE);
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine(ex);
            }
        }

        /// <summary>
        /// Every notification, including those from sorting, filtering and loading, reaches
        /// subscribers on the creation context.
        /// </summary>
        protected override void OnListChanged(ListChangedEventArgs pE)
        {
            SendOrPostCallback lCallback = delegate(object pState) { BaseListChanged(pE); };

            if (m_CreationContext == null)
            {
                BaseListChanged(pE);

                return;
            }
            m_CreationContext.Send(lCallback, null);
        }

        /// <summary>
        /// Exceptions from ListChanged subscribers are logged and stop here.
        /// </summary>
        private void BaseListChanged(ListChangedEventArgs pE)
        {
            try
            {
                base.OnListChanged(pE);
            }
            catch (Exception ex)
            {
                DebugHelper.WriteLine("BaseListChanged: ");
                DebugHelper.WriteLine(ex);
            }
        }

        /// <summary>
        /// Handler attached in InsertItem; pSender is the item whose property changed.
        /// </summary>
        private void OnItemChanged(object pSender, EventArgs pArgs)
        {
            SendOrPostCallback lCallback = delegate(object pState) { BaseItemChanged(pSender, pArgs); };

            if (m_CreationContext == null)
            {
                BaseItemChanged(pSender, pArgs);

                return;
            }
            m_CreationContext.Send(lCallback, null);
        }

        private void BaseItemChanged(object pSender, EventArgs pArgs)
        {
            // Maps the changed item to its current position, which is -1 when the item is not in
            // the live list.
            int lIndex = this.Items.IndexOf((T)pSender);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, lIndex));
        }

        #endregion

#region Raise

    /// <summary>
    /// Tells binding consumers that ItemChanged notifications come from the list itself.
    /// </summary>
    bool IRaiseItemChangedEvents.RaisesItemChangedEvents
    {
        get
        {
            return true;
        }
    }

#endregion

#region Serialize

    /// <summary>
    /// Saves the binding list view its current state to a journal.
    /// XML
    /// </summary>
    /// <param name="pFilename">Eg. "logFile.xml"</param>
    public void Save(string pFilename)
    {
        // Serializing this.GetType() runs this class's WriteXml, so each item is written by its
        // own type's serializer. Members named Site on Component and Icon on Image are excluded.
        try
        {
                XmlAttributes lAttrib;
                lAttrib = new XmlAttributes();
                lAttrib.XmlIgnore = true;

                XmlAttributeOverrides lOverrides = new XmlAttributeOverrides();

                lOverrides.Add(typeof(System.ComponentModel.Component), "Site", lAttrib);
                lOverrides.Add(typeof(System.Drawing.Image), "Icon", lAttrib);
                string lDocument = ReflectionUtils.SerializeAsXMLWithOverrides(this, this.GetType(), new List<Type>(), lOverrides);

                Files.SaveToTxtFile(lDocument, pFilename, true, false);
        }
        catch (Exception ex)
        {
            DebugHelper.WriteLine(ex);
            // Errors are logged and then rethrown to the caller.
            throw;
        }
    }

    /// <summary>
    /// Loads the binary journal.
    /// </summary>
    /// <param name="pFilename">The p filename.</param>
    /// <exception cref="System.IO.FileNotFoundException"></exception>
    public void LoadFromBinaryJournal(string pFilename)
    {

        // The list is emptied first, so a missing file leaves it empty without raising an error.
        ClearItems();

        if (File.Exists(pFilename))
        {

            // The binder below decides which types the stream may create. The result must be an
            // IList<T>; its items are appended straight to the inner list, bypassing InsertItem,
            // so the Reset at the end is their only notification.
            var binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binFormatter.Binder = new JournalTypeBinder();

            System.IO.FileStream file = new System.IO.FileStream(pFilename, System.IO.FileMode.Open);

            try
            {
                // An empty file returns here. The finally block still closes it, and no extra
                // Reset is raised.
                if (file.Length == 0)
                {
                    return;
                }
                else
                {
                    ((List<T>)Items).AddRange((IList<T>)binFormatter.Deserialize(file));
                }

            }
            catch (Exception e)
            {
                DebugHelper.WriteLine(e);
                // Any read or type failure, including a refusal by the binder, is logged and
                // reported as FileNotFoundException.
                throw new FileNotFoundException("Could not load: " + pFilename);
            }
            finally
            {
                if (file != null)
                {
                    file.Dispose();
                }
            }

            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
    }


    /// <summary>
    /// Lets the binary journal create only the types a journal of T holds: the list, the types of
    /// T's assembly, the framework's plain values, strings and lock objects. A file that names any
    /// other type is not loaded.
    /// </summary>
    private sealed class JournalTypeBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string pAssemblyName, string pTypeName)
        {
            // Passing true makes an unresolvable name throw rather than return null.
            Type lType = Type.GetType(pTypeName + ", " + pAssemblyName, true);
            if (!IsJournalType(lType))
            {
                throw new System.Runtime.Serialization.SerializationException("Not a journal type: " + pTypeName);
            }
            return lType;
        }

        /// <summary>
        /// Arrays and other element types are judged by their element type. A generic type needs
        /// List&lt;&gt; or a definition from T's assembly, and every type argument must pass too.
        /// For example, List&lt;T&gt; passes, while Dictionary&lt;string, int&gt; fails because its
        /// definition is neither. Of the core library, value types such as int pass, but of its
        /// other types only string and object do.
        /// </summary>
        private static bool IsJournalType(Type pType)
        {
            if (pType.HasElementType)
            {
                return IsJournalType(pType.GetElementType());
            }
            if (pType.IsGenericType)
            {
                return (pType.GetGenericTypeDefinition() == typeof(List<>) || pType.Assembly == typeof(T).Assembly)
                    && pType.GetGenericArguments().All(IsJournalType);
            }
            return pType.Assembly == typeof(T).Assembly || (pType.IsValueType && pType.Assembly == typeof(object).Assembly)
                || pType == typeof(string) || pType == typeof(object);
        }
    }

    /// <summary>
    /// Loads the specified file with XML Serialisation
    /// into the binding list view.
    /// </summary>
    /// <param name="pFilename">The filename to load</param>
    /// <exception cref="System.IO.FileNotFoundException"></exception>
    public void Load(string pFilename)
    {
        // After the list has been emptied, a missing file throws, unlike in LoadFromBinaryJournal.
        this.ClearItems();

        if (File.Exists(pFilename))
        {

            try
            {
                XmlAttributes lAttrib = new XmlAttributes();
                XmlAttributeOverrides lOverrides = new XmlAttributeOverrides();
                
                // XmlSerializer infinite looping exception workaround.
                lAttrib.XmlIgnore = true;
                lOverrides.Add(typeof(System.ComponentModel.Component), "Site", lAttrib);
                lOverrides.Add(typeof(System.Drawing.Image), "Icon", lAttrib);

                string lDocument = Files.ReadFromTxtFile(pFilename);

                BindingListView<T> lJournalList = null;

                try
                {

                    // Deserializing this.GetType() builds a temporary list through ReadXml. Its
                    // items are then copied with Add, so each one passes through InsertItem and
                    // gets its change hooks.
                    lJournalList = (BindingListView<T>)ReflectionUtils.DeserializeFromXMLWithOverrides(lDocument, this.GetType(), new List<Type>(), lOverrides);
                    foreach (T item in lJournalList)
                    {
                        Add(item);
                    }

                }
                catch (Exception exe)
                {
                    // Parse errors are only logged. The list keeps whatever was added before the
                    // failure, and the Reset below still runs.
                    DebugHelper.WriteLine(exe);
                }
            }
            catch (Exception exe)
            {
                throw exe;
            }


        }
        else
        {
            throw new FileNotFoundException("Could not load: " + pFilename);
        }

        this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
     }
#endregion

#region IXmlSerializable Support

    /// <summary>
    /// Neccessary for Serialization
    /// </summary>
    /// <returns></returns>
    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// Generates an object from its XML representation.
    /// </summary>
    /// <param name="pReader">The pReader.</param>
    public void ReadXml(XmlReader pReader)
    {

        // Name of the wrapper element the reader starts on. Elements with that name are skipped,
        // and every other element is read as one item.
        string lOld = pReader.Name;

        // Loops until the reader has no more nodes. Deserialize consumes each item's nested
        // content, so only item-level elements reach the check.
        while (true)
        {
            if (pReader.NodeType == XmlNodeType.Element && lOld != pReader.Name)
            {
                XmlAttributeOverrides lOverrides;
                XmlAttributes lAttrib;
                
                // XmlSerializer infinite looping exception workaround.
                lOverrides = new XmlAttributeOverrides();

                lAttrib = new XmlAttributes();
                lAttrib.XmlIgnore = true;
                lOverrides.Add(typeof(System.ComponentModel.Component), "Site", lAttrib);
                lOverrides.Add(typeof(System.Drawing.Image), "Icon", lAttrib);

                // The element name is taken as a class name in the Jam.CallMonitorComponents
                // namespace. Without an assembly in the name, Type.GetType searches only the
                // calling assembly and the core library. Serializers are cached per type through
                // ReflectionUtils and built with the overrides above when missing.
                XmlSerializer fXs = ReflectionUtils.GetCloneSerializer(Type.GetType("Jam.CallMonitorComponents." + pReader.Name));


                if (fXs == null)
                {
                    fXs = new XmlSerializer(Type.GetType("Jam.CallMonitorComponents." + pReader.Name),
                        lOverrides);
                    ReflectionUtils.AddCloneSerializer(fXs, Type.GetType("Jam.CallMonitorComponents." + pReader.Name));
                }

                // Deserialize leaves the reader past the item's element, so the loop continues
                // without calling Read.
                this.Add((T)fXs.Deserialize(pReader));
                continue;
            }

            // Check if there are no more elements
            if (!pReader.Read()) break; 
        }

    }

    /// <summary>
    /// Generates a XML representation for an object.
    /// </summary>
    /// <param name="pWriter">The pWriter.</param>
    public void WriteXml(XmlWriter pWriter)
    {
        // Each item is written by a serializer for its runtime type, so types derived from T keep
        // their own members. Unless the type sets its own root name, the element is named after
        // the type, which ReadXml maps back to a class.
        foreach (T lItem in this.Items)
        {
                          
            XmlAttributeOverrides lOverrides;
            XmlAttributes lAttrib;
  
            
                // XmlSerializer infinite looping exception workaround.
                lOverrides = new XmlAttributeOverrides();

                lAttrib = new XmlAttributes();
                lAttrib.XmlIgnore = true;
                lOverrides.Add(typeof(System.ComponentModel.Component), "Site", lAttrib);
                lOverrides.Add(typeof(System.Drawing.Image), "Icon", lAttrib);

            // Serializers are cached per type, so the overrides built above apply only when a
            // type's serializer is first created.
            XmlSerializer fXs = ReflectionUtils.GetCloneSerializer(lItem.GetType());
            if (fXs == null)
            {

                fXs = new XmlSerializer(lItem.GetType(), lOverrides);
                ReflectionUtils.AddCloneSerializer(fXs, lItem.GetType());
            }

            fXs.Serialize(pWriter, lItem);

        }

    }
#endregion

}
}
