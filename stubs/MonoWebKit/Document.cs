// Stand-in for a browser engine (see WebBrowser.cs): the loaded document, its address, its
// <title> and its source (DocumentElement.OuterHTML). Nothing is laid out: no element stands at
// a point. Members that nothing calls throw NotSupportedException.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
	internal class Document : Node, IDocument
	{
		private string m_url;
		private string m_title;
		private Element m_documentElement;

		internal Document(string anUrl, string aSource)
		{
			m_url = anUrl;
			// The title is cut from the raw source by a pattern (first title tag, entities
			// decoded, whitespace collapsed, empty when none), whereas a browser reads it from the
			// parsed document, so a title that the page's scripts set is not seen here.
			Match m = Regex.Match(aSource, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			m_title = m.Success ? Regex.Replace(WebUtility.HtmlDecode(m.Groups[1].Value), "\\s+", " ").Trim() : "";
			m_documentElement = new Element(aSource);
		}

		public string Url { get { return m_url; } }
		/// <summary>
		/// Assigning the title throws in this stub, whereas a browser document's title can be set.
		/// </summary>
		public string Title { get { return m_title; } set { throw new NotSupportedException(); } }
		public IElement DocumentElement { get { return m_documentElement; } }

		/// <summary>Nothing is laid out, so no element stands at a point.</summary>
		public IElement GetElement(int x, int y) { return null; }

		public IElement Active => throw new NotSupportedException();
		public string ActiveLinkColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public IElementCollection Anchors => throw new NotSupportedException();
		public IElementCollection Applets => throw new NotSupportedException();
		public string Background { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public string BackColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public IElement Body => throw new NotSupportedException();
		public string Charset { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public string Cookie { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public IDocumentType DocType => throw new NotSupportedException();
		public string Domain => throw new NotSupportedException();
		public string ForeColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public IElementCollection Forms => throw new NotSupportedException();
		public IElementCollection Images => throw new NotSupportedException();
		public IDOMImplementation Implementation => throw new NotSupportedException();
		public string LinkColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public IElementCollection Links => throw new NotSupportedException();
		public IStylesheetList Stylesheets => throw new NotSupportedException();
		public string VisitedLinkColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public IWindow Window => throw new NotSupportedException();
		public event EventHandler LoadStopped;
		public IAttribute CreateAttribute(string name) { throw new NotSupportedException(); }
		public IElement CreateElement(string tagName) { throw new NotSupportedException(); }
		public IElement GetElementById(string id) { throw new NotSupportedException(); }
		public IElementCollection GetElementsByTagName(string id) { throw new NotSupportedException(); }
		public void Write(string text) { throw new NotSupportedException(); }
		public string InvokeScript(string script) { throw new NotSupportedException(); }
	}

	/// <summary>The document's root element: the page source as it was loaded.</summary>
	internal class Element : Node, IElement
	{
		private string m_source;

		internal Element(string aSource)
		{
			m_source = aSource;
		}

		/// <summary>
		/// OuterHTML hands back the source exactly as it was loaded, whereas a browser serializes
		/// its parsed tree, which can differ from the source text.
		/// </summary>
		public string OuterHTML { get { return m_source; } set { throw new NotSupportedException(); } }
		public string TagName { get { return "HTML"; } }

		public IElementCollection All => throw new NotSupportedException();
		public IElementCollection Children => throw new NotSupportedException();
		public int ClientWidth => throw new NotSupportedException();
		public int ClientHeight => throw new NotSupportedException();
		public int ScrollHeight => throw new NotSupportedException();
		public int ScrollWidth => throw new NotSupportedException();
		public int ScrollLeft { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public int ScrollTop { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public int OffsetHeight => throw new NotSupportedException();
		public int OffsetWidth => throw new NotSupportedException();
		public int OffsetLeft => throw new NotSupportedException();
		public int OffsetTop => throw new NotSupportedException();
		public IElement OffsetParent => throw new NotSupportedException();
		public string InnerText { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public string InnerHTML { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public string OuterText { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public string Style { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public int TabIndex { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool Disabled { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public Stream ContentStream => throw new NotSupportedException();
		public IElement AppendChild(IElement child) { throw new NotSupportedException(); }
		public void Blur() { throw new NotSupportedException(); }
		public void Focus() { throw new NotSupportedException(); }
		public bool HasAttribute(string name) { throw new NotSupportedException(); }
		public string GetAttribute(string name) { throw new NotSupportedException(); }
		public IElementCollection GetElementsByTagName(string id) { throw new NotSupportedException(); }
		public void ScrollIntoView(bool alignWithTop) { throw new NotSupportedException(); }
		public void SetAttribute(string name, string value) { throw new NotSupportedException(); }
	}

	/// <summary>The node members of the document and its element: nothing calls them.</summary>
	internal abstract class Node : INode
	{
		public IAttributeCollection Attributes => throw new NotSupportedException();
		public INodeList ChildNodes => throw new NotSupportedException();
		public INode FirstChild => throw new NotSupportedException();
		public INode LastChild => throw new NotSupportedException();
		public string LocalName => throw new NotSupportedException();
		public INode Next => throw new NotSupportedException();
		public IDocument Owner => throw new NotSupportedException();
		public INode Parent => throw new NotSupportedException();
		public INode Previous => throw new NotSupportedException();
		public NodeType Type => throw new NotSupportedException();
		public string Value { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public IntPtr AccessibleObject => throw new NotSupportedException();
		/// <summary>
		/// These node events are declared but never raised in this stub, whereas a browser raises
		/// them on user input such as clicks and key presses.
		/// </summary>
		public event NodeEventHandler Click;
		public event NodeEventHandler DoubleClick;
		public event NodeEventHandler KeyDown;
		public event NodeEventHandler KeyPress;
		public event NodeEventHandler KeyUp;
		public event NodeEventHandler MouseDown;
		public event NodeEventHandler MouseEnter;
		public event NodeEventHandler MouseLeave;
		public event NodeEventHandler MouseMove;
		public event NodeEventHandler MouseOver;
		public event NodeEventHandler MouseUp;
		public event NodeEventHandler OnFocus;
		public event NodeEventHandler OnBlur;
		public INode InsertBefore(INode newChild, INode refChild) { throw new NotSupportedException(); }
		public INode ReplaceChild(INode newChild, INode oldChild) { throw new NotSupportedException(); }
		public INode RemoveChild(INode child) { throw new NotSupportedException(); }
		public INode AppendChild(INode child) { throw new NotSupportedException(); }
		public void FireEvent(string eventName) { throw new NotSupportedException(); }
		public void AttachEventHandler(string eventName, EventHandler handler) { throw new NotSupportedException(); }
		public void DetachEventHandler(string eventName, EventHandler handler) { throw new NotSupportedException(); }
		public void AttachEventHandler(string eventName, Delegate handler) { throw new NotSupportedException(); }
		public void DetachEventHandler(string eventName, Delegate handler) { throw new NotSupportedException(); }
	}
}
