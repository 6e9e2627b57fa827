using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Utils {
    /// <summary>
    /// tree-node-utility functions
    /// </summary>
    public sealed class CXTreeViewUtil {
        private CXTreeViewUtil() { }

        /// <summary>
        /// returns a string as storage which contains the complete expanded
        /// state of all nodes within the tree.
        /// This string can be used to restore the node-expand-states via
        /// SetNodesState.
        /// </summary>
        public static string GetNodesState(TreeView aTreeView) {
            StringBuilder strBld = new StringBuilder();
            // The format has one character per visited node in depth-first order. E and S mark
            // expanded nodes, with S also selected, and are followed by their children. 0 and 1
            // mark collapsed nodes, with 1 also selected. For example "E01" means an expanded root
            // whose second child is selected.
            InnerGetNodesState(aTreeView.Nodes, strBld);
            return strBld.ToString();
        }

        /// <summary>
        /// expands nodes according to the values within the specified
        /// aNodesState-parameter. This string was created by GetNodesState.
        /// </summary>
        public static void SetNodesState(TreeView aTreeView, string aNodesState) {
            //only do something, if the content-string contains content
            if(!string.IsNullOrEmpty(aNodesState)) {
                // A null or empty state leaves the tree as it is.
                InnerSetNodesState(aTreeView.Nodes, aNodesState, 0);
            }
        }


        public static List<TreeNode> GetAllVisibleNodes(TreeView aTreeView) {
            List<TreeNode> ret = new List<TreeNode>();
            InnerGetAllVisibleNodes(aTreeView.Nodes, ret);
            return ret;
        }




        /// <summary>
        /// helper method that appends the expand- and selection-state of
        /// the specified list of nodes and their expanded sub-nodes.
        /// </summary>
        private static void InnerGetNodesState(TreeNodeCollection aTreeNodeList, StringBuilder aStrBld) {

            foreach(TreeNode node in aTreeNodeList) {
                //if node is expanded, store its sub-nodes too
                if(node.IsExpanded) {
                    if(node.IsSelected)
                        aStrBld.Append('S');
                    else
                        aStrBld.Append('E');                    
                    //append the states of the sub-nodes
                    InnerGetNodesState(node.Nodes, aStrBld);
                } else {
                    if(node.IsSelected)
                        aStrBld.Append('1');
                    else
                        aStrBld.Append('0');
                }
            }
        } // InnerGetNodesState

        /// <summary>
        /// helper method that expands all nodes within the specified node-list
        /// according to the specified node-states-info within aNodesState-parameter
        /// </summary>
        /// <param name="aTreeNodeList">node-list that is to be expanded</param>
        /// <param name="aNodesState">node-expand-state information</param>
        /// <param name="aCurrIndex">start-position within aNodesState-parameter</param>
        /// <returns>position that should be used by the next recursive call of this method.
        /// (which is the current last char for processing)</returns>
        private static int InnerSetNodesState(TreeNodeCollection aTreeNodeList, string aNodesState, int aCurrIndex) {

            int currIndex = aCurrIndex;

            foreach(TreeNode node in aTreeNodeList) {
                // A string shorter than the tree stops early; extra characters are ignored.
                // Unknown characters still consume one position.
                if(currIndex >= aNodesState.Length) {
                    //... processing was done!
                    break;
                }

                //get next node info char
                char nodeInfo = aNodesState[currIndex];
                currIndex++;

                switch(nodeInfo) {
                    case 'E':
                        node.Expand();
                        //recurse within this method to do the expanding of the sub-nodes
                        //of this node
                        currIndex = InnerSetNodesState(node.Nodes, aNodesState, currIndex);
                        break;
                    case 'S':
                        node.Expand();
                        //recurse within this method to do the expanding of the sub-nodes
                        //of this node
                        currIndex = InnerSetNodesState(node.Nodes, aNodesState, currIndex);
                        // Selection is set after the children are processed, so a later '1' inside
                        // the subtree would be overridden.
                        node.TreeView.SelectedNode = node;
                        break;
                    case '1':
                        node.TreeView.SelectedNode = node;
                        break;
                }
            }

            return currIndex;
        } // InnerSetNodesState

        private static void InnerGetAllVisibleNodes(
            TreeNodeCollection aTreeNodeList,
            List<TreeNode> aNodeList)
        {
            // Collects nodes in display order and descends only into expanded nodes.
            foreach(TreeNode treeNode in aTreeNodeList) {
                aNodeList.Add(treeNode);
                if(treeNode.IsExpanded) {
                    InnerGetAllVisibleNodes(treeNode.Nodes, aNodeList);
                }
            }
        }
    }
}
