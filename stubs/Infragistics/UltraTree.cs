// Working replacement for the Infragistics UltraTree control, written for this program; not the vendor's code.
// It is a TreeView whose nodes carry a key; labels are edited in place and the Delete key removes the selected node.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinTree
{
    public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);
    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);
    public delegate void BeforeNodesDeletedEventHandler(object sender, BeforeNodesDeletedEventArgs e);

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; }
    }

    public class CancelableNodeEventArgs : CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; }
    }

    public class BeforeNodesDeletedEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Nothing in this stub reads this flag and no confirmation prompt is shown, whereas
        /// Infragistics shows its default delete prompt while it is true.
        /// </summary>
        public bool DisplayPromptMsg { get; set; } = true;
    }

    /// <summary>A keyed node; it wraps the TreeNode shown in the tree (whose Tag points back to it).</summary>
    public class UltraTreeNode : KeyedSubObjectBase
    {
        internal readonly TreeNode node;

        internal UltraTreeNode(string key, string text) : base(key)
        {
            node = new TreeNode(text);
            node.Tag = this;
        }

        public string Text
        {
            get { return node.Text; }
            set { node.Text = value; }
        }

        public UltraTreeNode Parent
        {
            get { return node.Parent == null ? null : (UltraTreeNode)node.Parent.Tag; }
        }

        public TreeNodesCollection Nodes
        {
            get { return new TreeNodesCollection(node.Nodes); }
        }

        public bool Expanded
        {
            get { return node.IsExpanded; }
            set
            {
                if (value)
                    node.Expand();
                else
                    node.Collapse(true);
            }
        }
    }

    public class TreeNodesCollection
    {
        readonly TreeNodeCollection nodes;

        internal TreeNodesCollection(TreeNodeCollection nodes)
        {
            this.nodes = nodes;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public UltraTreeNode this[int index]
        {
            get { return (UltraTreeNode)nodes[index].Tag; }
        }

        public UltraTreeNode this[string key]
        {
            get
            {
                foreach (TreeNode n in nodes)
                    if (((UltraTreeNode)n.Tag).Key == key)
                        return (UltraTreeNode)n.Tag;
                return null;
            }
        }

        public UltraTreeNode Add(string key, string text)
        {
            UltraTreeNode node = new UltraTreeNode(key, text);
            nodes.Add(node.node);
            return node;
        }

        public void Remove(UltraTreeNode node)
        {
            nodes.Remove(node.node);
        }

        public void Clear()
        {
            nodes.Clear();
        }
    }

    public class UltraTree : TreeView
    {
        public UltraTree()
        {
            HideSelection = false;
        }

        public new event BeforeNodeChangedEventHandler BeforeLabelEdit;
        /// <summary>Raised after the edited node's Text has taken the new label.</summary>
        public new event AfterNodeChangedEventHandler AfterLabelEdit;
        public event BeforeNodesDeletedEventHandler BeforeDelete;
        public event EventHandler AfterDelete;

        public new TreeNodesCollection Nodes
        {
            get { return new TreeNodesCollection(base.Nodes); }
        }

        /// <summary>The selected node, if any (the tree selects one node at a time).</summary>
        public List<UltraTreeNode> SelectedNodes
        {
            // Built anew on every read and holding at most one node, unlike Infragistics, whose
            // tree can have several nodes selected at once.
            get
            {
                List<UltraTreeNode> list = new List<UltraTreeNode>();
                if (SelectedNode != null)
                    list.Add((UltraTreeNode)SelectedNode.Tag);
                return list;
            }
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            CancelableNodeEventArgs args = new CancelableNodeEventArgs((UltraTreeNode)e.Node.Tag);
            BeforeLabelEdit?.Invoke(this, args);
            e.CancelEdit = args.Cancel;
            LabelEdit = !args.Cancel;
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            LabelEdit = false;
            if (e.Label == null)
                return;
            e.Node.Text = e.Label;
            AfterLabelEdit?.Invoke(this, new NodeEventArgs((UltraTreeNode)e.Node.Tag));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (SelectedNode == null)
                return;
            if (e.KeyCode == Keys.F2)
            {
                // Only F2 edits a label, so that a click on the selected node stays a (double) click.
                LabelEdit = true;
                SelectedNode.BeginEdit();
            }
            if (e.KeyCode == Keys.Delete)
            {
                BeforeNodesDeletedEventArgs args = new BeforeNodesDeletedEventArgs();
                BeforeDelete?.Invoke(this, args);
                if (args.Cancel)
                    return;
                SelectedNode.Remove();
                AfterDelete?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
