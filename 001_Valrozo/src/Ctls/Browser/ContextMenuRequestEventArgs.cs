/*
 * Carries a context-menu request. The menu type and a free-form data object are fixed at
 * construction. The menu strip starts null and is the only value that can be set afterwards, so
 * whoever handles the request can fill it in.
 */
using System.Windows.Forms;

namespace Valrozo.Ctls.Browser
{
	public class ContextMenuRequestEventArgs
	{
		private CustomWebBrowser.ContextMenuType m_ctxType;
		private object m_data;
		private ContextMenuStrip m_ctxMenuStrip;

		public ContextMenuRequestEventArgs
			( CustomWebBrowser.ContextMenuType aCtxMnuType
			, object aData
			)
			: base()
		{
			m_ctxType = aCtxMnuType;
			m_data = aData;
		}

		public CustomWebBrowser.ContextMenuType CtxMenuType
		{
			get
			{
				return m_ctxType;
			}
		}

		public object Data
		{
			get
			{
				return m_data;
			}
		}

		public ContextMenuStrip CtxMenuStrip
		{
			get
			{
				return m_ctxMenuStrip;
			}
			set
			{
				m_ctxMenuStrip = value;
			}
		}
	}
}
