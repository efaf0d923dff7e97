// Stand-in for the DarkUI control library: DarkListView and DarkListItem, an owner-drawn dark
// list box whose items are DarkListItem objects kept in an observable collection.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Controls
{
    /// <summary>
    /// One row of a DarkListView; changing Text redraws the list.
    /// </summary>
    public class DarkListItem
    {
        private string _text;

        public DarkListItem(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                Owner?.Invalidate();
            }
        }

        internal DarkListView Owner { get; set; }
    }

    /// <summary>
    /// Dark list with single or extended multi selection. Items is the source of rows; the
    /// ListBox underneath mirrors it and does selection, scrolling and hit testing.
    /// </summary>
    public class DarkListView : ListBox
    {
        private List<int> _reported = new List<int>();
        private bool _dragging;

        public DarkListView()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 20;
            IntegralHeight = false;
            BorderStyle = BorderStyle.None;
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
            Items.CollectionChanged += OnItemsChanged;
            // Mono selects on the press but reports it on the release; report it on the press, as
            // Windows does, so that a handler starting a drag on the press does not swallow it.
            // The press also takes the keyboard, which Mono leaves with a control hidden while it
            // had it.
            MouseDown += (sender, e) =>
            {
                Focus();
                if (!SelectedIndices.SequenceEqual(_reported))
                    OnSelectedIndexChanged(e);
            };
        }

        public event EventHandler SelectedIndicesChanged;

        /// <summary>
        /// Drags from the list as Control.DoDragDrop does. While the drag lasts the pressed mouse
        /// does not reach the list, so moving it does not extend the selection (on Windows the
        /// drag takes the mouse; Mono's list would select the rows the mouse passes).
        /// </summary>
        public new DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            _dragging = true;
            try
            {
                return base.DoDragDrop(data, allowedEffects);
            }
            finally
            {
                _dragging = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!_dragging)
            {
                base.OnMouseMove(e);
            }
        }

        public new ObservableCollection<DarkListItem> Items { get; } = new ObservableCollection<DarkListItem>();

        /// <summary>
        /// Selected row numbers, ascending, as a new list.
        /// </summary>
        public new List<int> SelectedIndices => base.SelectedIndices.Cast<int>().ToList();

        public bool MultiSelect
        {
            get { return SelectionMode == SelectionMode.MultiExtended; }
            set { SelectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; }
        }

        /// <summary>
        /// Makes the row the only selected one and scrolls it into view.
        /// </summary>
        public void SelectItem(int index)
        {
            if (index < 0 || index >= base.Items.Count)
            {
                return;
            }
            ClearSelected();
            SetSelected(index, true);
            int rows = Math.Max(1, ClientSize.Height / ItemHeight);
            if (index < TopIndex || index >= TopIndex + rows)
            {
                TopIndex = Math.Max(0, index - rows + 1);
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            _reported = SelectedIndices;
            SelectedIndicesChanged?.Invoke(this, e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= base.Items.Count)
            {
                return;
            }
            bool selected = (e.State & DrawItemState.Selected) != 0;
            Color back = selected ? Colors.BlueSelection : (e.Index % 2 == 0 ? BackColor : Colors.HeaderBackground);
            using (var brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            var textBounds = new Rectangle(e.Bounds.X + 4, e.Bounds.Y, e.Bounds.Width - 8, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, ((DarkListItem)base.Items[e.Index]).Text, Font, textBounds, Colors.LightText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changed rows leave no selection reported, as a WinForms list has none after its
            // rows are cleared, so the next press on any row is reported.
            _reported = new List<int>();
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        ((DarkListItem)e.NewItems[i]).Owner = this;
                        base.Items.Insert(e.NewStartingIndex + i, e.NewItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    base.Items.RemoveAt(e.OldStartingIndex);
                    break;
                default:
                    base.Items.Clear();
                    // Mono keeps the old first visible row after a clear; selecting a row above it then fails.
                    TopIndex = 0;
                    foreach (var item in Items)
                    {
                        item.Owner = this;
                        base.Items.Add(item);
                    }
                    break;
            }
        }
    }
}
