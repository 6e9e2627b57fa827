/*
 * Builds and runs the right-click menus of the embedded web browser. L_Init creates one shared
 * ContextMenuStrip and a fixed set of items, and every menu item's Click goes to OnClick_menuItem,
 * which dispatches on the item's Name. HandleContextRequest records the browser, the menu type and
 * the payload in three fields. It then calls one Prepare method, which clears the shared strip,
 * refills it with the items for that type and sets their Enabled state. The click handler reads
 * those fields to choose the address or text to act on and then resets them. Closing the menu
 * without a click resets them as well.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.Compression;
using System.Text;


using Valrozo.Cmd;
using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.CtxMenu;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Theme;

using Valrozo.Ctls.TWin;
using Valrozo.Model;
using Valrozo.Main;

using Valrozo.Connector;


namespace Valrozo.Ctls.Browser
{
	public class BrowserCtxMenuProvider
	{
		#region private data
		/// <summary>
		/// Window that supplies navigation and link state and carries out most of the commands.
		/// </summary>
		private Valrozo.Ctls.TWin.Browser m_browserWin;

		/// <summary>
		/// A single strip is reused for every menu type. Each Prepare method clears and refills it,
		/// so the item objects below are shared between layouts.
		/// </summary>
		private ContextMenuStrip m_ctxMnu;

		private ToolStripMenuItem m_mniDocGoBack;
		private ToolStripMenuItem m_mniDocGoForward;
		private ToolStripMenuItem m_mniDocRefrStop;

		private ToolStripMenuItem m_mniAcceptAddr;
		private ToolStripMenuItem m_mniCopyAddr;
		private ToolStripMenuItem m_mniAddToFavs;

		private ToolStripMenuItem m_mniAcceptImageAddr;
		private ToolStripMenuItem m_mniCopyImageAddr;
		private ToolStripMenuItem m_mniCopyImageToPrj;
		private ToolStripMenuItem m_mniDLoadImageToPrj;
		private ToolStripMenuItem m_mniCopyImage;
		
		private ToolStripMenuItem m_mniAcceptText;
		private ToolStripMenuItem m_mniCopyText;

		private ToolStripMenuItem m_mniOpenInNewTab;
		private ToolStripMenuItem m_mniOpenInExtBrws;

		// Document operations
		private ToolStripMenuItem m_mniDocPrint;
		private ToolStripMenuItem m_mniDocPrintPreview;
		private ToolStripMenuItem m_mniDocSaveAs;
		private ToolStripMenuItem m_mniDocProperties;

		private ToolStripSeparator m_tsSep_1;
		private ToolStripSeparator m_tsSep_2;
		private ToolStripSeparator m_tsSep_3;
		private ToolStripSeparator m_tsSep_4;
		private ToolStripSeparator m_tsSep_5;

		/// <summary>
		/// Request state: set by HandleContextRequest, read by OnClick_menuItem, and cleared after
		/// a click or a close without a click.
		/// </summary>
		private CustomWebBrowser m_currWebBrowser;
		private CustomWebBrowser.ContextMenuType m_currCtxMenuType = CustomWebBrowser.ContextMenuType.Default;
		/// <summary>
		/// Holds a ContextMenuItemEventData for link and image menus and a string for text menus.
		/// Handlers cast it with "as", so a payload of the wrong type simply yields null.
		/// </summary>
		private object m_currCtxMenuData = null;
		#endregion private data


		public BrowserCtxMenuProvider(Valrozo.Ctls.TWin.Browser aBrowserWin)
		{
			m_browserWin = aBrowserWin;
			// Initialize internal data
			L_Init();
		}


		private void L_Init()
		{
			// Doc (nothing, link, image, image/link) context menu
			m_ctxMnu = new ContextMenuStrip();

			// Resets the request state on close, except when the close was caused by an item
			// click, whose handler still needs that state.
			m_ctxMnu.Closed += new ToolStripDropDownClosedEventHandler(OnClosed_ctxMnu);

			// Doc
			m_mniDocGoBack = new ToolStripMenuItem();
			// The Name is the key that OnClick_menuItem switches on. Renaming an item requires
			// changing the matching case string there.
			m_mniDocGoBack.Name = "docGoBackward";
			m_mniDocGoBack.Text = CXResMan.RM.GetString("mniBrowsBackwardTxt");
			m_mniDocGoBack.Click += new EventHandler(OnClick_menuItem);

			m_mniDocGoForward = new ToolStripMenuItem();
			m_mniDocGoForward.Name = "docGoForward";
			m_mniDocGoForward.Text = CXResMan.RM.GetString("mniBrowsForwardTxt");
			m_mniDocGoForward.Click += new EventHandler(OnClick_menuItem);

			m_mniDocRefrStop = new ToolStripMenuItem();
			m_mniDocRefrStop.Name = "docRefrStop";
			m_mniDocRefrStop.Text = CXResMan.RM.GetString("mniBrowsRefrStopTxt");
			m_mniDocRefrStop.Click += new EventHandler(OnClick_menuItem);

			m_mniAcceptAddr = new ToolStripMenuItem();
			m_mniAcceptAddr.Name = "acceptAddr";
			m_mniAcceptAddr.Text = CXResMan.RM.GetString("mniBrowsAcceptAddrTxt");
			m_mniAcceptAddr.Click += new EventHandler(OnClick_menuItem);

			m_mniCopyAddr = new ToolStripMenuItem();
			m_mniCopyAddr.Name = "copyAddr";
			m_mniCopyAddr.Text = CXResMan.RM.GetString("mniBrowsCopyAddrTxt");
			m_mniCopyAddr.Click += new EventHandler(OnClick_menuItem);

			m_mniAcceptImageAddr = new ToolStripMenuItem();
			m_mniAcceptImageAddr.Name = "acceptImgAddr";
			m_mniAcceptImageAddr.Text = CXResMan.RM.GetString("mniBrowsAcceptImgAddrTxt");
			m_mniAcceptImageAddr.Click += new EventHandler(OnClick_menuItem);

			m_mniCopyImageAddr = new ToolStripMenuItem();
			m_mniCopyImageAddr.Name = "copyImgAddr";
			m_mniCopyImageAddr.Text = CXResMan.RM.GetString("mniBrowsCopyImgAddrTxt");
			m_mniCopyImageAddr.Click += new EventHandler(OnClick_menuItem);

			m_mniCopyImageToPrj = new ToolStripMenuItem();
			m_mniCopyImageToPrj.Name = "copyImgToPrj";
			m_mniCopyImageToPrj.Text = CXResMan.RM.GetString("mniBrowsCopyImgToPrjTxt");
			m_mniCopyImageToPrj.Click += new EventHandler(OnClick_menuItem);

			m_mniDLoadImageToPrj = new ToolStripMenuItem();
			m_mniDLoadImageToPrj.Name = "dLoadImgToPrj";
			m_mniDLoadImageToPrj.Text = CXResMan.RM.GetString("mniBrowsDLoadImgToPrjTxt");
			m_mniDLoadImageToPrj.Click += new EventHandler(OnClick_menuItem);

			m_mniCopyImage = new ToolStripMenuItem();
			m_mniCopyImage.Name = "copyImg";
			m_mniCopyImage.Text = CXResMan.RM.GetString("mniBrowsCopyImgTxt");
			m_mniCopyImage.Click += new EventHandler(OnClick_menuItem);

			m_mniAcceptText = new ToolStripMenuItem();
			m_mniAcceptText.Name = "acceptText";
			m_mniAcceptText.Text = CXResMan.RM.GetString("mniBrowsAcceptTextTxt");
			m_mniAcceptText.Click += new EventHandler(OnClick_menuItem);

			m_mniCopyText = new ToolStripMenuItem();
			m_mniCopyText.Name = "copyText";
			m_mniCopyText.Text = CXResMan.RM.GetString("mniBrowsCopyTextTxt");
			m_mniCopyText.Click += new EventHandler(OnClick_menuItem);
			
			m_mniAddToFavs = new ToolStripMenuItem();
			m_mniAddToFavs.Name = "addToFavs";
			m_mniAddToFavs.Text = CXResMan.RM.GetString("mniBrowsAddToFavsTxt");
			m_mniAddToFavs.Click += new EventHandler(OnClick_menuItem);
		
			m_mniOpenInNewTab = new ToolStripMenuItem();
			m_mniOpenInNewTab.Name = "openInNewTab";
			m_mniOpenInNewTab.Text = CXResMan.RM.GetString("mniBrowsOpenInNewTabTxt");
			m_mniOpenInNewTab.Click += new EventHandler(OnClick_menuItem);

			m_mniOpenInExtBrws = new ToolStripMenuItem();
			m_mniOpenInExtBrws.Name = "openInExtBrws";
			m_mniOpenInExtBrws.Text = CXResMan.RM.GetString("mniBrowsOpenInExtBrwsTxt");
			m_mniOpenInExtBrws.Click += new EventHandler(OnClick_menuItem);

			m_mniDocSaveAs = new ToolStripMenuItem();
			m_mniDocSaveAs.Name = "docSaveAs";
			m_mniDocSaveAs.Text = CXResMan.RM.GetString("mniBrowsSaveAsTxt");
			m_mniDocSaveAs.Click += new EventHandler(OnClick_menuItem);

			m_mniDocPrint = new ToolStripMenuItem();
			m_mniDocPrint.Name = "docPrint";
			m_mniDocPrint.Text = CXResMan.RM.GetString("mniBrowsPrtTxt");
			m_mniDocPrint.Click += new EventHandler(OnClick_menuItem);

			m_mniDocPrintPreview = new ToolStripMenuItem();
			m_mniDocPrintPreview.Name = "docPrintPrev";
			m_mniDocPrintPreview.Text = CXResMan.RM.GetString("mniBrowsPrtPrevTxt");
			m_mniDocPrintPreview.Click += new EventHandler(OnClick_menuItem);

			m_mniDocProperties = new ToolStripMenuItem();
			m_mniDocProperties.Name = "docProps";
			m_mniDocProperties.Text = CXResMan.RM.GetString("mniBrowsPropsTxt");
			m_mniDocProperties.Click += new EventHandler(OnClick_menuItem);

			// Separators are also reused between layouts. Each layout places them in its own
			// positions.
			m_tsSep_1 = new ToolStripSeparator();
			m_tsSep_2 = new ToolStripSeparator();
			m_tsSep_3 = new ToolStripSeparator();
			m_tsSep_4 = new ToolStripSeparator();
			m_tsSep_5 = new ToolStripSeparator();

			// Set the default font
			SetMenuFont();
		}


		/// <summary>
		/// Can also be called later to reapply the theme font. It affects only the shared strip,
		/// not a menu passed to PrepareCtxMenuDocFixed.
		/// </summary>
		internal void SetMenuFont()
		{
			m_ctxMnu.Font = CXUITheme.Fonts.AppMenuFont;
		}


		#region public methods
		/// <summary>
		/// Any type other than Link, Image, ImageLink or Text, including Default, gets the document
		/// menu. Every branch returns the same shared strip.
		/// </summary>
		public ContextMenuStrip HandleContextRequest(CustomWebBrowser aWebBrowser, ContextMenuRequestEventArgs ea)
		{
			ContextMenuStrip rslt = null;

			// The browser, type and payload are stored before the menu is built, so a later click
			// acts on the element that was right-clicked.
			m_currWebBrowser = aWebBrowser;

			m_currCtxMenuType = ea.CtxMenuType;
			m_currCtxMenuData = ea.Data;
			switch (ea.CtxMenuType)
			{
				case CustomWebBrowser.ContextMenuType.Link:
				{
					rslt = PrepareLinkCtxMenu(ea);
					break;
				}
				case CustomWebBrowser.ContextMenuType.Image:
				{
					rslt = PrepareImageCtxMenu(ea);
					break;
				}
				case CustomWebBrowser.ContextMenuType.ImageLink:
				{
					rslt = PrepareImageLinkCtxMenu(ea);
					break;
				}
				case CustomWebBrowser.ContextMenuType.Text:
				{
					rslt = PrepareTextCtxMenu(ea);
					break;
				}
				default:
				{
					rslt = PrepareDocCtxMenu(ea);
					break;
				}
			}

			return rslt;
		}


		// aCtxMenu is null if we use the DocDefaultCtxMenu
		public void PrepareCtxMenuDocFixed(CustomWebBrowser aWebBrowser, ContextMenuStrip aCtxMenu)
		{
			// With a null menu nothing changes, not even m_currWebBrowser. Unlike
			// HandleContextRequest, this path sets only the browser and leaves the menu type and
			// payload as they are.
			if (aCtxMenu != null)
			{
				m_currWebBrowser = aWebBrowser;
				aCtxMenu.Items.Clear();
				InnerPrepareDocCtxMenu(aCtxMenu);
			}
		}


		/// <summary>
		/// Close handler for the caller-owned menu. It clears only the browser, and only when the
		/// menu closed for a reason other than an item click.
		/// </summary>
		public void OnClosedCtxMenuDocFixed(ToolStripDropDownCloseReason aCloseReason)
		{
			if (aCloseReason != ToolStripDropDownCloseReason.ItemClicked)
			{
				m_currWebBrowser = null;
			}
		}
		#endregion public methods


		#region context menu handling
		private ContextMenuStrip PrepareDocCtxMenu(ContextMenuRequestEventArgs ea)
		{
			InnerPrepareDocCtxMenu(m_ctxMnu);

			return m_ctxMnu;
		}


		/// <summary>
		/// Example: an address of null, "" or EMPTYPAGE_URL makes isNotEmptyPage false, which
		/// disables "open in new tab" and "open in external browser". Copy address and
		/// add-to-favorites depend on CurrentAddressText instead, so they can stay enabled on the
		/// empty page. Save as, print, print preview and properties are never disabled here.
		/// </summary>
		private void InnerPrepareDocCtxMenu(ContextMenuStrip aCtxMenu)
		{
			string addr = m_browserWin.ReadableCurrentAbsoluteUrl;
			bool isNotEmptyPage =
				!string.IsNullOrEmpty(addr) &&
				addr != BrowserView.EMPTYPAGE_URL;

			m_mniDocGoBack.Enabled = m_browserWin.CanGoBackward;
			m_mniDocGoForward.Enabled = m_browserWin.CanGoForward;
			m_mniDocRefrStop.Enabled = m_browserWin.CanRefrStop;

			m_mniAcceptAddr.Enabled = m_browserWin.CanCreateLink;
			m_mniCopyAddr.Enabled = !string.IsNullOrEmpty(m_browserWin.CurrentAddressText);
			m_mniAddToFavs.Enabled = m_mniCopyAddr.Enabled;
			m_mniOpenInNewTab.Enabled = isNotEmptyPage;
			m_mniOpenInExtBrws.Enabled = isNotEmptyPage;

			// The fixed order is navigation, then address commands, then open commands, then
			// document output, then properties. The separators sit between these groups.
			aCtxMenu.Items.Clear();
			aCtxMenu.Items.AddRange(new ToolStripItem[] {	
				m_mniDocGoBack,
				m_mniDocGoForward,
				m_mniDocRefrStop,
				m_tsSep_1,
				m_mniAcceptAddr,
				m_mniCopyAddr,
				m_mniAddToFavs,
				m_tsSep_2,
				m_mniOpenInNewTab,
				m_mniOpenInExtBrws,
				m_tsSep_3,
				m_mniDocSaveAs,
				m_mniDocPrint,
				m_mniDocPrintPreview,
				m_tsSep_4,
				m_mniDocProperties
			});
		}


		/// <summary>
		/// Accept requires both a usable href and CanCreateLink. Copy and the two open commands
		/// need only the href. With a null href all four items are still shown, but disabled.
		/// </summary>
		private ContextMenuStrip PrepareLinkCtxMenu(ContextMenuRequestEventArgs ea)
		{
			ContextMenuItemEventData menuData = ea.Data as ContextMenuItemEventData;
			if (menuData != null)
			{
				string addr = menuData.AnchorHref;
				bool isNotEmptyPage =
					!string.IsNullOrEmpty(addr) &&
					addr != BrowserView.EMPTYPAGE_URL;

				m_mniAcceptAddr.Enabled = (isNotEmptyPage && m_browserWin.CanCreateLink);
				m_mniCopyAddr.Enabled = isNotEmptyPage;
				m_mniOpenInNewTab.Enabled = isNotEmptyPage;
				m_mniOpenInExtBrws.Enabled = isNotEmptyPage;

				m_ctxMnu.Items.Clear();
				m_ctxMnu.Items.AddRange(new ToolStripItem[] {
					m_mniAcceptAddr,
					m_mniCopyAddr,
					m_tsSep_1,
					m_mniOpenInNewTab,
					m_mniOpenInExtBrws
				});
			}
			else
			{
				m_ctxMnu.Items.Clear();
				m_ctxMnu.Items.Add("No commands");
			}

			return m_ctxMnu;
		}


		/// <summary>
		/// ImageHref is only checked for being non-empty; it is not compared with EMPTYPAGE_URL.
		/// Every item that puts something into the project also requires CanCreateLink.
		/// </summary>
		private ContextMenuStrip PrepareImageCtxMenu(ContextMenuRequestEventArgs ea)
		{
			ContextMenuItemEventData menuData = ea.Data as ContextMenuItemEventData;
			if (menuData != null)
			{
				string addr = menuData.ImageHref;
				bool isNotEmptyImage = !string.IsNullOrEmpty(addr);
				
				m_mniAcceptImageAddr.Enabled = (isNotEmptyImage && m_browserWin.CanCreateLink);
				m_mniCopyImageAddr.Enabled = isNotEmptyImage;
				m_mniCopyImageToPrj.Enabled = (isNotEmptyImage && m_browserWin.CanCreateLink);
				m_mniDLoadImageToPrj.Enabled = (isNotEmptyImage && m_browserWin.CanCreateLink);
				m_mniCopyImage.Enabled = isNotEmptyImage;

				m_ctxMnu.Items.Clear();
				m_ctxMnu.Items.AddRange(new ToolStripItem[] {
					m_mniAcceptImageAddr,
					m_mniCopyImageAddr,
					m_tsSep_1,
					m_mniCopyImageToPrj,
					m_mniCopyImage
				});
			}
			else
			{
				m_ctxMnu.Items.Clear();
				m_ctxMnu.Items.Add("No commands");
			}

			return m_ctxMnu;
		}


		/// <summary>
		/// Anchor flags drive the address and open items, and image flags drive the image items.
		/// For example, an empty anchor with a valid image disables accept/copy address and both
		/// open commands, while the image copy items stay enabled.
		/// </summary>
		private ContextMenuStrip PrepareImageLinkCtxMenu(ContextMenuRequestEventArgs ea)
		{
			ContextMenuItemEventData menuData = ea.Data as ContextMenuItemEventData;
			if (menuData != null)
			{
				string anchorAddr = menuData.AnchorHref;
				bool isNotEmptyAnchor =
					!string.IsNullOrEmpty(anchorAddr) &&
					anchorAddr != BrowserView.EMPTYPAGE_URL;

				string imgAddr = menuData.ImageHref;
				bool isNotEmptyImage = !string.IsNullOrEmpty(imgAddr);

				m_mniAcceptAddr.Enabled = (isNotEmptyAnchor && m_browserWin.CanCreateLink);
				m_mniCopyAddr.Enabled = isNotEmptyAnchor;
				m_mniAcceptImageAddr.Enabled = (isNotEmptyImage && m_browserWin.CanCreateLink);
				m_mniCopyImageAddr.Enabled = isNotEmptyImage;
				m_mniCopyImageToPrj.Enabled = (isNotEmptyImage && m_browserWin.CanCreateLink);
				m_mniDLoadImageToPrj.Enabled = (isNotEmptyImage && m_browserWin.CanCreateLink);
				m_mniCopyImage.Enabled = isNotEmptyImage;
				m_mniOpenInNewTab.Enabled = isNotEmptyAnchor;
				m_mniOpenInExtBrws.Enabled = isNotEmptyAnchor;

				m_ctxMnu.Items.Clear();
				m_ctxMnu.Items.AddRange(new ToolStripItem[] {
					m_mniAcceptAddr,
					m_mniCopyAddr,
					m_tsSep_1,
					m_mniAcceptImageAddr,
					m_mniCopyImageAddr,
					m_tsSep_2,
					m_mniCopyImageToPrj,
					m_mniCopyImage,
					m_tsSep_3,
					m_mniOpenInNewTab,
					m_mniOpenInExtBrws
				});
			}
			else
			{
				m_ctxMnu.Items.Clear();
				m_ctxMnu.Items.Add("No commands");
			}

			return m_ctxMnu;
		}

		/// <summary>
		/// Copy is enabled only for non-empty text. Accept is enabled only when exactly one
		/// component is selected and that component accepts the string as a user data value. For
		/// example, "" gives canCopy false, the selection is never checked, and both items are
		/// disabled.
		/// </summary>
		private ContextMenuStrip PrepareTextCtxMenu(ContextMenuRequestEventArgs ea)
		{
			string text = ea.Data as string;
			if (text != null)
			{
				bool canCopy = (text.Length > 0);

				// Determine if text can be set as base for attribute of component
				bool canSetAtt = false;
				// One component selected ?
				if (canCopy && ProjHandler.Inst.SelectedComponents.Count == 1)
				{
					Valrozo.Model.Component c = ProjHandler.Inst.SelectedComponents[0];
					canSetAtt = c.CanSetUserDataValue(typeof(string), text);
				}

				m_mniAcceptText.Enabled = canSetAtt;
				m_mniCopyText.Enabled = canCopy;

				m_ctxMnu.Items.Clear();
				m_ctxMnu.Items.AddRange(new ToolStripItem[] {m_mniCopyText});

				// Add command items defined in the text context ctrl handler
				ToolStripItem[] mnuItems = CXTextContextMenuController.Inst.PrepareCustomMenuForText(text);
				m_ctxMnu.Items.AddRange(mnuItems);
			}
			else
			{
				m_ctxMnu.Items.Clear();
				m_ctxMnu.Items.Add("No commands");
			}

			return m_ctxMnu;
		}
		#endregion context menu handling


		#region event handling
		/// <summary>
		/// Dispatches on the clicked item's Name. Errors are reported in message boxes by type:
		/// SavePermException with its explanation, CXStnException as an application error, and
		/// anything else as a system error. The request state is reset at the end in every case,
		/// including after an exception or when the sender is not a menu item.
		/// </summary>
		private void OnClick_menuItem(object sender,EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem != null)
			{
				try
				{
					switch (menuItem.Name)
					{
						case "docGoBackward":
						{
							m_browserWin.Perform(CmdType.Backward);
							break;
						}
						case "docGoForward":
						{
							m_browserWin.Perform(CmdType.Forward);
							break;
						}
						case "docRefrStop":
						{
							m_browserWin.Perform(CmdType.RefrStop);
							break;
						}
						case "acceptAddr":
						{
							// For the page menu, the window's CreateLink command is used. Link and
							// ImageLink menus pass the anchor href with a null second argument.
							// The Image menu does nothing.
							switch (m_currCtxMenuType)
							{
								case CustomWebBrowser.ContextMenuType.Default:
								{
									m_browserWin.Perform(CmdType.CreateLink);
									break;
								}
								case CustomWebBrowser.ContextMenuType.Link:
								{
									if (m_currCtxMenuData != null)
									{
										ContextMenuItemEventData anchorData = m_currCtxMenuData as ContextMenuItemEventData;
										if (anchorData != null && !string.IsNullOrEmpty(anchorData.AnchorHref))
										{
											m_browserWin.AcceptLinkInComponent(anchorData.AnchorHref, null);
										}
									}
									break;
								}
								case CustomWebBrowser.ContextMenuType.Image:
								{
									break;
								}
								case CustomWebBrowser.ContextMenuType.ImageLink:
								{
									if (m_currCtxMenuData != null)
									{
										ContextMenuItemEventData anchorData = m_currCtxMenuData as ContextMenuItemEventData;
										if (anchorData != null && !string.IsNullOrEmpty(anchorData.AnchorHref))
										{
											m_browserWin.AcceptLinkInComponent(anchorData.AnchorHref, null);
										}
									}
									break;
								}
							}
							break;
						}
						case "copyAddr":
						{
							// The address is chosen by menu type: the address bar text for the
							// page, or the anchor href for links. If no address is found, the
							// clipboard is left untouched.
							string addr = null;
							switch (m_currCtxMenuType)
							{
								case CustomWebBrowser.ContextMenuType.Default:
								{
									addr = m_browserWin.CurrentAddressText;
									break;
								}
								case CustomWebBrowser.ContextMenuType.Link:
								{
									if (m_currCtxMenuData != null)
									{
										ContextMenuItemEventData anchorData = m_currCtxMenuData as ContextMenuItemEventData;
										if (anchorData != null && !string.IsNullOrEmpty(anchorData.AnchorHref))
										{
											addr = anchorData.AnchorHref;
										}
									}
									break;
								}
								case CustomWebBrowser.ContextMenuType.Image:
								{
									break;
								}
								case CustomWebBrowser.ContextMenuType.ImageLink:
								{
									if (m_currCtxMenuData != null)
									{
										ContextMenuItemEventData anchorData = m_currCtxMenuData as ContextMenuItemEventData;
										if (anchorData != null && !string.IsNullOrEmpty(anchorData.AnchorHref))
										{
											addr = anchorData.AnchorHref;
										}
									}
									break;
								}
							}

							if (!string.IsNullOrEmpty(addr))
							{
								Clipboard.SetText(addr);
							}
							break;
						}
						case "acceptImgAddr":
						{
							if (m_currCtxMenuData != null)
							{
								ContextMenuItemEventData menuData = m_currCtxMenuData as ContextMenuItemEventData;
								if (menuData != null && !string.IsNullOrEmpty(menuData.ImageHref))
								{
									// For images, the alt text is passed along with the image
									// address.
									m_browserWin.AcceptLinkInComponent(menuData.ImageHref, menuData.ImageAlt);
								}
							}
							break;
						}
						case "copyImgAddr":
						{
							if (m_currCtxMenuData != null)
							{
								ContextMenuItemEventData menuData = m_currCtxMenuData as ContextMenuItemEventData;
								if (menuData != null && !string.IsNullOrEmpty(menuData.ImageHref))
								{
									Clipboard.SetText(menuData.ImageHref);
								}
							}
							break;
						}
						case "copyImgToPrj":
						{
							// The image is copied to the clipboard first because the bitmap is
							// read back from there. It is saved only when the link file check
							// passes, and the using block disposes the bitmap once the save
							// returns.
							if (m_currCtxMenuData != null)
							{
								ContextMenuItemEventData menuData = m_currCtxMenuData as ContextMenuItemEventData;
								if (menuData != null)
								{
									// Copy image data to Clipboard, try to copy img title to clipboard
									m_currWebBrowser.CopyImageToClipboard(menuData.ElementPosition);

									// This check for the link file existance may not be conclusive,
									// since some one else may cause link file to be deleted just after we do the check.
									if (AppConnector.Inst.CheckForExistingLinkFile())
									{
										// An ImageHref that is null or not an absolute URI makes
										// the Uri constructor throw. The last catch reports that
										// as a system error.
										Uri dloadUri = new Uri(menuData.ImageHref);
										using (Bitmap bm = Clipboard.GetDataObject().GetData(DataFormats.Bitmap) as Bitmap)
										{
											m_browserWin.ImageSaveController.SaveNewImageFromUrl(bm, "dlgBrwsImgSaveDlgTitle", "dlgBrwsImgSaveDlgFlt", dloadUri);
										}

										// When the option is set, the alt text replaces the bitmap
										// on the clipboard. An empty alt leaves the bitmap there.
										if (m_browserWin.CopyElementTitleToClipboard)
										{
											if (!string.IsNullOrEmpty(menuData.ImageAlt))
											{
												Clipboard.SetText(menuData.ImageAlt);
											}
										}
									}
								}
							}
							break;
						}
						case "dLoadImgToPrj":
						{
							break;
						}
						case "copyImg":
						{
							if (m_currCtxMenuData != null)
							{
								ContextMenuItemEventData menuData = m_currCtxMenuData as ContextMenuItemEventData;
								if (menuData != null)
								{
									m_currWebBrowser.CopyImageToClipboard(menuData.ElementPosition);
								}
							}
							break;
						}
						case "acceptText":
						{
							break;
						}
						case "copyText":
						{
							// Only text menus store a string payload. For any other menu the cast
							// yields null and nothing is copied.
							string text = m_currCtxMenuData as string;
							if (!string.IsNullOrEmpty(text))
							{
								Clipboard.SetText(text);
							}
							break;
						}
						case "addToFavs":
						{
							m_browserWin.InsertToFavorites(-1);
							break;
						}
						case "openInNewTab":
						{
							// For the page menu this uses ReadableCurrentAbsoluteUrl, not
							// CurrentAddressText as copyAddr does. Link and ImageLink menus use
							// the anchor href.
							string addr = null;
							switch (m_currCtxMenuType)
							{
								case CustomWebBrowser.ContextMenuType.Default:
								{
									addr = m_browserWin.ReadableCurrentAbsoluteUrl;
									break;
								}
								case CustomWebBrowser.ContextMenuType.Link:
								{
									if (m_currCtxMenuData != null)
									{
										ContextMenuItemEventData anchorData = m_currCtxMenuData as ContextMenuItemEventData;
										if (anchorData != null && !string.IsNullOrEmpty(anchorData.AnchorHref))
										{
											addr = anchorData.AnchorHref;
										}
									}
									break;
								}
								case CustomWebBrowser.ContextMenuType.Image:
								{
									break;
								}
								case CustomWebBrowser.ContextMenuType.ImageLink:
								{
									if (m_currCtxMenuData != null)
									{
										ContextMenuItemEventData anchorData = m_currCtxMenuData as ContextMenuItemEventData;
										if (anchorData != null && !string.IsNullOrEmpty(anchorData.AnchorHref))
										{
											addr = anchorData.AnchorHref;
										}
									}
									break;
								}
							}

							if (!string.IsNullOrEmpty(addr))
							{
								m_browserWin.ShowNewBrowserView(addr);
							}
							break;
						}
						case "openInExtBrws":
						{
							// Uses the same address lookup as openInNewTab, but the page opens
							// outside the application.
							string addr = null;
							switch (m_currCtxMenuType)
							{
								case CustomWebBrowser.ContextMenuType.Default:
								{
									addr = m_browserWin.ReadableCurrentAbsoluteUrl;
									break;
								}
								case CustomWebBrowser.ContextMenuType.Link:
								{
									if (m_currCtxMenuData != null)
									{
										ContextMenuItemEventData anchorData = m_currCtxMenuData as ContextMenuItemEventData;
										if (anchorData != null && !string.IsNullOrEmpty(anchorData.AnchorHref))
										{
											addr = anchorData.AnchorHref;
										}
									}
									break;
								}
								case CustomWebBrowser.ContextMenuType.Image:
								{
									break;
								}
								case CustomWebBrowser.ContextMenuType.ImageLink:
								{
									if (m_currCtxMenuData != null)
									{
										ContextMenuItemEventData anchorData = m_currCtxMenuData as ContextMenuItemEventData;
										if (anchorData != null && !string.IsNullOrEmpty(anchorData.AnchorHref))
										{
											addr = anchorData.AnchorHref;
										}
									}
									break;
								}
							}

							if (!string.IsNullOrEmpty(addr))
							{
								CXEnvironment.ShowWebPageExternal(addr);
							}
							break;
						}
						case "docSaveAs":
						{
							// The document commands act on the browser recorded when the menu was
							// requested.
							m_currWebBrowser.ShowSaveAsDialog();
							break;
						}
						case "docPrint":
						{
							m_currWebBrowser.ShowPrintDialog();
							break;
						}
						case "docPrintPrev":
						{
							m_currWebBrowser.ShowPrintPreviewDialog();
							break;
						}
						case "docProps":
						{
							m_currWebBrowser.ShowPropertiesDialog();
							break;
						}
						default:
						{
							break;
						}
					}
				}
				catch (SavePermException exc)
				{
					CXMessageBox.ShowMessage(exc.Message, exc.Explanation);
				}
				catch (CXStnException exc)
				{
					CXMessageBox.ShowAppExceptionError(exc);
				}
				catch (Exception exc)
				{
					CXMessageBox.ShowSysExceptionError(exc);
				}
			}

			// Clearing the state after every click keeps a later click from acting on a stale
			// element.
			m_currWebBrowser = null;
			m_currCtxMenuType = CustomWebBrowser.ContextMenuType.Default;
			m_currCtxMenuData = null;
		}
		#endregion event handling

		/// <summary>
		/// After an item click the state is kept, because OnClick_menuItem reads it and clears it
		/// itself.
		/// </summary>
		private void OnClosed_ctxMnu(object sender, ToolStripDropDownClosedEventArgs e)
		{
			if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
			{
				m_currWebBrowser = null;
				m_currCtxMenuType = CustomWebBrowser.ContextMenuType.Default;
				m_currCtxMenuData = null;
			}
		}
	}
}
