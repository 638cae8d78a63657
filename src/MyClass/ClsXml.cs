/*
 * Loads an XML file and mirrors its element tree as TreeNodes in TNode, built once by the
 * constructor recursing from the root element; text, comment and other non-element nodes are
 * skipped.
 */
using System.Windows.Forms;
using System.Xml;

namespace CalriTix.MyClass
{
    /// <summary>
    /// XMLの親子関係をツリーノードに写す。ノードのテキストは要素の Text 属性、タグは Tag 属性。
    /// </summary>
    public class ClsXml
    {
        public TreeNode TNode;

        public ClsXml(string xmlFile)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlFile);
            TNode = MakeNode(xmlDoc.DocumentElement);
        }

        //再帰的にノードを作成
        private static TreeNode MakeNode(XmlElement element)
        {
            // A missing attribute gives an empty string, not null.
            TreeNode node = new TreeNode(element.GetAttribute("Text"));
            node.Tag = element.GetAttribute("Tag");
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                {
                    node.Nodes.Add(MakeNode((XmlElement)child));
                }
            }
            return node;
        }
    }
}
