// Stand-in for contentful.csharp's rich-text model Contentful.Core.Models.Document (the package is not served).
using System.Collections.Generic;

namespace Contentful.Core.Models
{
    /// <summary>
    /// One node of a rich-text tree as the delivery server sends it: a nodeType ("paragraph",
    /// "heading-2", "text", "hyperlink", ...), child nodes, and for text nodes the value and marks.
    /// </summary>
    public class Node
    {
        public string NodeType { get; set; }

        public List<Node> Content { get; set; } = new List<Node>();

        public string Value { get; set; }

        public List<Mark> Marks { get; set; } = new List<Mark>();

        public NodeData Data { get; set; } = new NodeData();
    }

    /// <summary>
    /// The root of a rich-text field (nodeType "document").
    /// </summary>
    public class Document : Node
    {
    }

    /// <summary>
    /// A text style: "bold", "italic", "underline" or "code".
    /// </summary>
    public class Mark
    {
        public string Type { get; set; }
    }

    /// <summary>
    /// Uri of a hyperlink; Target of an embedded asset (resolved like a field link).
    /// </summary>
    public class NodeData
    {
        public string Uri { get; set; }

        public Asset Target { get; set; }
    }
}
