/*
 * Carries the details of one drop in a list view drag-and-drop operation to whoever handles it.
 * These are the items source, the dragged item, its old and new index, and the allowed effects,
 * all fixed when the arguments are built. Only Effects can be written, so the handler reports its
 * chosen effect back through the same object.
 */
namespace Jam.UI.Controls.ListViewDragDrop {
    using System;
    using System.Collections;
    using System.Windows;

    public class ProcessDropEventArgs<ItemType> : EventArgs where ItemType : class {
        private IList itemsSource;
        private ItemType dataItem;
        private int oldIndex;
        private int newIndex;
        private DragDropEffects allowedEffects;
        private DragDropEffects effects;

        /// <summary>
        /// Internal, so only code in this assembly builds these arguments; Effects is not set here
        /// and starts as DragDropEffects.None, the enum's zero value, until a handler assigns it.
        /// </summary>
        internal ProcessDropEventArgs(IList itemsSource, ItemType dataItem, int oldIndex, int newIndex,
            DragDropEffects allowedEffects) {
            this.itemsSource = itemsSource;
            this.dataItem = dataItem;
            this.oldIndex = oldIndex;
            this.newIndex = newIndex;
            this.allowedEffects = allowedEffects;
        }

        public IList ItemsSource {
            get { return this.itemsSource; }
        }

        public ItemType DataItem {
            get { return this.dataItem; }
        }

        public int OldIndex {
            get { return this.oldIndex; }
        }

        public int NewIndex {
            get { return this.newIndex; }
        }

        public DragDropEffects AllowedEffects {
            get { return this.allowedEffects; }
        }

        /// <summary>
        /// The only writable member; nothing in this class checks the assigned value against
        /// AllowedEffects.
        /// </summary>
        public DragDropEffects Effects {
            get { return this.effects; }
            set { this.effects = value; }
        }
    }
}
