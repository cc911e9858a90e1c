using System;
using System.Collections;
using System.Windows.Forms;
using FENLEVIA.Karvonite.Modeling;

namespace ModelDesigner.Documents
{
    /// <summary>
    /// Orders the model view's nodes by text, keeping an assembly's References node first.
    /// </summary>
    internal sealed class ModelViewNodeSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            TreeNode node1 = (TreeNode)x;
            TreeNode node2 = (TreeNode)y;

            bool references1 = IsReferencesNode(node1);
            bool references2 = IsReferencesNode(node2);
            if (references1 != references2)
            {
                return references1 ? -1 : 1;
            }

            return string.Compare(node1.Text, node2.Text, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// The References node is the one child of an assembly node that holds no element.
        /// </summary>
        private static bool IsReferencesNode(TreeNode node)
        {
            return node.Tag == null && node.Parent != null && node.Parent.Tag is AssemblyElement;
        }
    }
}
