// Stand-in for the DarkUI control library: DarkDockPanel, which lays out documents as tabs in the
// centre and tool windows stacked in Left, Right and Bottom regions with splitters.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DarkUI.Config;
using DarkUI.Controls;

namespace DarkUI.Docking
{
    /// <summary>
    /// Dock host: each added content goes to the region its DefaultDockArea names. Empty side
    /// regions are hidden; the user resizes regions with the splitters between them.
    /// </summary>
    public class DarkDockPanel : Control
    {
        private readonly DocumentRegion _documents = new DocumentRegion();
        private readonly Dictionary<DarkDockArea, ToolRegion> _tools = new Dictionary<DarkDockArea, ToolRegion>();

        public DarkDockPanel()
        {
            BackColor = Colors.DarkBackground;
            // WinForms docks the last added control first: left and right take the full height,
            // bottom runs between them under the documents.
            Controls.Add(_documents);
            _tools[DarkDockArea.Bottom] = new ToolRegion(this, DockStyle.Bottom);
            _tools[DarkDockArea.Right] = new ToolRegion(this, DockStyle.Right);
            _tools[DarkDockArea.Left] = new ToolRegion(this, DockStyle.Left);
        }

        public void AddContent(DarkDockContent content)
        {
            if (content.DockPanel != null)
            {
                return;
            }
            content.DockPanel = this;
            if (content.DefaultDockArea == DarkDockArea.Document)
            {
                _documents.Add(content);
            }
            else
            {
                _tools[content.DefaultDockArea].Add(content);
            }
        }

        public void RemoveContent(DarkDockContent content)
        {
            if (content.DockPanel != this)
            {
                return;
            }
            _documents.Remove(content);
            foreach (var region in _tools.Values)
            {
                region.Remove(content);
            }
            content.DockPanel = null;
            content.RaiseWindowClosed();
        }

        /// <summary>
        /// Centre region: a strip of tab buttons over the active document.
        /// </summary>
        private sealed class DocumentRegion : Panel
        {
            private readonly FlowLayoutPanel _tabs = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 26,
                WrapContents = false,
                BackColor = Colors.HeaderBackground
            };
            private readonly List<DarkDockContent> _contents = new List<DarkDockContent>();

            public DocumentRegion()
            {
                Dock = DockStyle.Fill;
                Controls.Add(_tabs);
            }

            public void Add(DarkDockContent content)
            {
                var tab = new DarkButton { Text = content.DockText, AutoSize = true, Margin = new Padding(0, 1, 1, 0) };
                tab.Click += (s, e) => Activate(content);
                content.TabButton = tab;
                _tabs.Controls.Add(tab);
                _contents.Add(content);
                content.Dock = DockStyle.Fill;
                Controls.Add(content);
                content.BringToFront();
                Activate(content);
            }

            public void Remove(DarkDockContent content)
            {
                if (!_contents.Remove(content))
                {
                    return;
                }
                _tabs.Controls.Remove(content.TabButton);
                content.TabButton.Dispose();
                content.TabButton = null;
                Controls.Remove(content);
                if (_contents.Count > 0 && !_contents.Exists(c => c.Visible))
                {
                    Activate(_contents[_contents.Count - 1]);
                }
            }

            private void Activate(DarkDockContent content)
            {
                foreach (var c in _contents)
                {
                    c.Visible = c == content;
                    c.TabButton.BackColor = c == content ? Colors.BlueBackground : Colors.GreyBackground;
                }
            }
        }

        /// <summary>
        /// Side region: its tool windows stacked (top to bottom in Left/Right, left to right in
        /// Bottom) with splitters between them and one splitter towards the centre.
        /// </summary>
        private sealed class ToolRegion : Panel
        {
            private readonly Splitter _edge;
            private readonly DockStyle _stack;
            private readonly List<DarkDockContent> _contents = new List<DarkDockContent>();
            private readonly List<Splitter> _splitters = new List<Splitter>();
            private int _extent = -1;

            public ToolRegion(Control owner, DockStyle side)
            {
                _stack = side == DockStyle.Bottom ? DockStyle.Left : DockStyle.Top;
                _edge = NewSplitter(side);
                _edge.Visible = false;
                Dock = side;
                Visible = false;
                owner.Controls.Add(_edge);
                owner.Controls.Add(this);
            }

            private bool Vertical => _stack == DockStyle.Top;

            public void Add(DarkDockContent content)
            {
                if (Vertical)
                {
                    Width = Math.Max(_contents.Count > 0 ? Width : 0, content.Width);
                }
                else
                {
                    Height = Math.Max(_contents.Count > 0 ? Height : 0, content.Height);
                }
                if (_contents.Count > 0)
                {
                    var splitter = NewSplitter(_stack);
                    _splitters.Add(splitter);
                    Controls.Add(splitter);
                    splitter.BringToFront();
                }
                _contents.Add(content);
                Controls.Add(content);
                content.BringToFront();
                Arrange();
            }

            public void Remove(DarkDockContent content)
            {
                int index = _contents.IndexOf(content);
                if (index < 0)
                {
                    return;
                }
                if (_splitters.Count > 0)
                {
                    int s = Math.Max(index - 1, 0);
                    Controls.Remove(_splitters[s]);
                    _splitters[s].Dispose();
                    _splitters.RemoveAt(s);
                }
                _contents.RemoveAt(index);
                Controls.Remove(content);
                Arrange();
            }

            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);
                if ((Vertical ? ClientSize.Height : ClientSize.Width) != _extent)
                {
                    Arrange();
                }
            }

            /// <summary>
            /// Gives every tool window an equal share; the last one fills the rest.
            /// </summary>
            private void Arrange()
            {
                Visible = _edge.Visible = _contents.Count > 0;
                _extent = Vertical ? ClientSize.Height : ClientSize.Width;
                int n = _contents.Count;
                int share = (_extent - (n - 1) * 4) / Math.Max(n, 1);
                for (int i = 0; i < n; i++)
                {
                    var content = _contents[i];
                    content.Dock = i == n - 1 ? DockStyle.Fill : _stack;
                    if (Vertical)
                    {
                        content.Height = share;
                    }
                    else
                    {
                        content.Width = share;
                    }
                }
            }

            private static Splitter NewSplitter(DockStyle dock)
            {
                return new Splitter { Dock = dock, Width = 4, Height = 4, BackColor = Colors.LightBorder };
            }
        }
    }
}
