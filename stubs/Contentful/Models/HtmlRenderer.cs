// Stand-in for contentful.csharp's Contentful.Core.Models.HtmlRenderer (the package is not served).
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Contentful.Core.Models
{
    /// <summary>
    /// Turns a rich-text document into HTML. Text is written as it is (newlines included), with
    /// only the HTML special characters escaped; node types without a tag of their own give their
    /// children's HTML.
    /// </summary>
    public class HtmlRenderer
    {
        private static readonly Dictionary<string, string> BlockTags = new Dictionary<string, string>
        {
            ["paragraph"] = "p",
            ["heading-1"] = "h1",
            ["heading-2"] = "h2",
            ["heading-3"] = "h3",
            ["heading-4"] = "h4",
            ["heading-5"] = "h5",
            ["heading-6"] = "h6",
            ["unordered-list"] = "ul",
            ["ordered-list"] = "ol",
            ["list-item"] = "li",
            ["blockquote"] = "blockquote",
        };

        private static readonly Dictionary<string, string> MarkTags = new Dictionary<string, string>
        {
            ["bold"] = "strong",
            ["italic"] = "em",
            ["underline"] = "u",
            ["code"] = "code",
        };

        public Task<string> ToHtml(Document document)
        {
            var html = new StringBuilder();
            if (document != null)
            {
                Render(document, html);
            }
            return Task.FromResult(html.ToString());
        }

        private static void Render(Node node, StringBuilder html)
        {
            switch (node.NodeType)
            {
                case "text":
                    RenderText(node, html);
                    return;
                case "hr":
                    html.Append("<hr>");
                    return;
                case "hyperlink":
                    html.Append("<a href=\"").Append(Escape(node.Data?.Uri)).Append("\">");
                    RenderChildren(node, html);
                    html.Append("</a>");
                    return;
                case "embedded-asset-block":
                    var file = node.Data?.Target?.File;
                    if (file != null)
                    {
                        html.Append("<img src=\"").Append(Escape(file.Url)).Append("\" alt=\"")
                            .Append(Escape(node.Data.Target.Title)).Append("\">");
                    }
                    return;
            }

            if (node.NodeType != null && BlockTags.TryGetValue(node.NodeType, out var tag))
            {
                html.Append('<').Append(tag).Append('>');
                RenderChildren(node, html);
                html.Append("</").Append(tag).Append('>');
            }
            else
            {
                RenderChildren(node, html);
            }
        }

        private static void RenderChildren(Node node, StringBuilder html)
        {
            foreach (var child in node.Content ?? new List<Node>())
            {
                Render(child, html);
            }
        }

        private static void RenderText(Node node, StringBuilder html)
        {
            var text = Escape(node.Value);
            foreach (var mark in node.Marks ?? new List<Mark>())
            {
                if (mark?.Type != null && MarkTags.TryGetValue(mark.Type, out var tag))
                {
                    text = $"<{tag}>{text}</{tag}>";
                }
            }
            html.Append(text);
        }

        private static string Escape(string text)
        {
            return (text ?? string.Empty).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
    }
}
