using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.ToolStrip
{
/// <summary>
/// This class is the abstract base class for representing items of <see cref="CXToolStrip"/> and
/// <see cref="CXToolBar"/> having some <see cref="CXCommandElement"/> as functional command part.
/// </summary>
/// <remarks>
/// See <see cref="CXTSItem"/>.
/// </remarks>
public class CXTSActiveItem : CXTSItem
{
	internal const string
		CYREZA_TS_PREFIX = "ts_";

	private CXCommandElement	m_cmdElement;

// Constructors & Destructor:
// ==========================
	public CXTSActiveItem(
		CXTSItem			aParentItem,
		CXCommandElement	aCmdElement
	) : base(aParentItem)
	{
		m_cmdElement = aCmdElement;
	}

	internal override void L_Dispose()
	{
		if (!L_Disposed)
		{
			// Detach from the command first, so a property change arriving during teardown cannot
			// reach an item that is about to be disposed and nulled.
			m_cmdElement.CommandPropertyChangedEvent -=
				new CXCommandPropertyChangedEventHandler(OnCommandPropertyChanged_CmdElement);

			// Click handlers are only unhooked for generic commands; other command kinds keep
			// whatever RegisterToolstripItem attached.
			if (m_cmdElement is CXGenericCommand)
			{
				UnregisterToolstripItem();
			}

			// The item must leave the strip before it is disposed, and WinToolStripItem is nulled
			// so later refreshes cannot touch a disposed item.
			TSControl.Items.Remove(WinToolStripItem);
			WinToolStripItem.Dispose();
			WinToolStripItem = null;

			m_cmdElement = null;

			// The base cleanup runs last because the steps above still read TSControl and
			// TSStripItemGroup from this object.
			base.L_Dispose(); 
		}
	} 

// Properties and Events:
// ======================
	/// <value>
	/// Gets a reference to the command presented or executed by this item.
	/// </value>
	public CXCommandElement CmdElement
	{
		get {return m_cmdElement;}
	}


/// <summary>
/// This method directly connects the winform <see cref="ToolStripItem aTSItem"/> passed as
/// parameter to some handler delegates in order to produce an appropriate handling of particular events.
/// The default implementation only assigns an instance delegate for the
/// <see cref="ToolStripItem.Click">click-event</see> to method <see cref="OnClick_ToolStripItem"/>.
/// </summary>
/// <param name="aTSItem">Winform toolstrip item to which handlers are assigned</param>
	protected virtual void RegisterToolstripItem(
		ToolStripItem	aTSItem
	)
	{
		aTSItem.Click += new System.EventHandler(OnClick_ToolStripItem);
	}


/// <summary>
/// This method is called when a toolstipitem is removed from the collection of it's
/// parent items. Any eventhandlers explicitly registered previously are required to be
/// removed now.
/// </summary>
	protected virtual void UnregisterToolstripItem()
	{
        WinToolStripItem.Click -= new System.EventHandler(OnClick_ToolStripItem);
    }


// Operations:
// ===========
	internal override void	BuildItems(
		ArrayList	anExceptedCmdElList
	,	bool		doInsert
	)
	{
		ToolStripItem newTSItem = GetNewToolStripItem();

		if (newTSItem != null)
		{
			// A name the factory method already set is kept; an empty name is only filled in when
			// the command has one, e.g. command "Save" gives "ts_Save".
			if (    string.IsNullOrEmpty(newTSItem.Name)
				 && !string.IsNullOrEmpty(m_cmdElement.Name))
			{
	/* Every ToolStripItem should have a name ! */
				newTSItem.Name = CYREZA_TS_PREFIX + m_cmdElement.Name;
			} 

			// Tag holds the command so code that only has the winform item can find it again.
			newTSItem.Tag = m_cmdElement;
			SetItemTexts(newTSItem); 
			SetItemImage(newTSItem); 
			newTSItem.Enabled		= m_cmdElement.isEnabled();
			newTSItem.Visible		= m_cmdElement.Visible;
			// Toolbar settings run after Visible is copied, because they may hide a disabled item
			// again.
			SetToolBarPars(newTSItem);

			// Handlers and the property subscription are attached only after the item is fully set
			// up, so no event sees a half-built item.
			RegisterToolstripItem(newTSItem);
			m_cmdElement.CommandPropertyChangedEvent +=
				new CXCommandPropertyChangedEventHandler(OnCommandPropertyChanged_CmdElement);

			// Must be assigned before the group adds it, since later refreshes and Dispose work
			// through WinToolStripItem.
			WinToolStripItem = newTSItem;

			// insert or add ?
			TSStripItemGroup.AddWinTSItem(this, doInsert); 
		} 
	}


	/// <summary>
	/// Toolbars get buttons, every other strip type gets menu items; only generic commands carry
	/// Checked and, for menus, ShortcutKeys.
	/// </summary>
	protected virtual ToolStripItem GetNewToolStripItem()
	{
		ToolStripItem	newTSItem = null;
		CXGenericCommand newCmdEl = m_cmdElement as CXGenericCommand;

		if (TSType == CXTSType.Toolbar)
		{
			ToolStripButton newTSButton = new ToolStripButton();

			if (newCmdEl != null)
			{
				newTSButton.Checked = newCmdEl.Checked;
			}

			newTSItem = newTSButton;
		}
		else
		{
			ToolStripMenuItem newTSMenuItem = new ToolStripMenuItem();

			if (newCmdEl != null)
			{
				newTSMenuItem.Checked		= newCmdEl.Checked;
				newTSMenuItem.ShortcutKeys	= newCmdEl.ShortcutKeys;
			}

			newTSItem = newTSMenuItem;
		} 

		return newTSItem;
	}


	private void SetItemTexts(
		ToolStripItem	aWTSItem
	)
	{
		// The winform auto tooltip is turned off so only the tooltip chosen below is shown.
		aWTSItem.AutoToolTip = false;

		string buttonText = m_cmdElement.Text;
		string toolTip    = null;

		if (m_cmdElement.AutoToolTip)
		{
			toolTip = m_cmdElement.Text;

			// Mnemonic ampersands are removed so a tooltip for "&Open" reads "Open".
			if (toolTip != null)
				toolTip = toolTip.Replace("&", "");
		} 

		if (TSType == CXTSType.Toolbar && !string.IsNullOrEmpty(m_cmdElement.AbbriviatedText))
		{
			buttonText = m_cmdElement.AbbriviatedText;
		} 

		// A short description takes priority over the text-derived tooltip.
		if (!string.IsNullOrEmpty(m_cmdElement.ShortDesc))
		{
			toolTip = m_cmdElement.ShortDesc;
		} 

		aWTSItem.Text = buttonText;

		// Menu items never get a tooltip.
		if (!(aWTSItem is ToolStripMenuItem))
			aWTSItem.ToolTipText = toolTip;
	} 


	private void SetItemImage(
		ToolStripItem	aWTSItem
	)
	{
		CXTSType	tsType = TSType;

		aWTSItem.Image = CXSystemDesign.GetToolStripImage(
				                                 m_cmdElement.ImageName
		        ,                                tsType
		        ,                                TSStripItemGroup.TSWinType
		        );

		if (tsType == CXTSType.Toolbar)
		{
		}
		else
		{
			// Menu images and the check mark are drawn unscaled; with no image, a checked item
			// still gets no scaling.
			if (aWTSItem.Image != null)
			{
				aWTSItem.ImageScaling = ToolStripItemImageScaling.None;
			}
			else
			{
				ToolStripMenuItem winToolStripMenuItem = aWTSItem as ToolStripMenuItem;

				if (winToolStripMenuItem != null && winToolStripMenuItem.Checked)
				{
					aWTSItem.ImageScaling = ToolStripItemImageScaling.None;
				}
			}
		} 
	}


	private void SetToolBarPars(ToolStripItem aTSItem)
	{
		if (TSType == CXTSType.Toolbar)
		{ 
			if (m_cmdElement.DoToolBarRightAlign)
			{
				aTSItem.Alignment = ToolStripItemAlignment.Right; 
			} 

			// With ChaTBVisibilityOnEnabled set, a disabled toolbar button is hidden rather than
			// greyed.
			if (m_cmdElement.ChaTBVisibilityOnEnabled && !m_cmdElement.isEnabled())
			{
				aTSItem.Visible = false; 
			} 

			aTSItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
			aTSItem.TextImageRelation = TextImageRelation.ImageAboveText;

			CXGenericCommand newCmdEl = m_cmdElement as CXGenericCommand;

			if (newCmdEl != null)
			{
				// None means "not set" here, so the image-only default stays.
				if (newCmdEl.DisplayStyle != ToolStripItemDisplayStyle.None)
				{
					aTSItem.DisplayStyle = newCmdEl.DisplayStyle; 
				} 

				aTSItem.Overflow = newCmdEl.Overflow; 
			}    
		}
	}

// Event methods:
// ==============
    internal override void RefreshItemImages()
    {
        SetItemImage(WinToolStripItem);
    }


	protected virtual void OnCommandPropertyChanged_CmdElement(
		Object	sender
	,	CXCommandPropertyChangedEventArgs	cea
	)
	{
		string propertyKey = cea.Key;

		// The image is looked up by name and cannot be copied by reflection, so it takes its own
		// path.
		if (propertyKey == "ImageName")
		{
			RefreshItemImages(); 
			return;
		}

		// The command's ShortDesc maps to the winform ToolTipText property.
		if (propertyKey == "ShortDesc")
			propertyKey = "ToolTipText";

		// Other keys are copied by name onto the winform item; keys with no matching property are
		// ignored. The new value must fit the property type or SetValue throws.
		PropertyInfo winPropInfo = WinToolStripItem.GetType().GetProperty(propertyKey);

		if (winPropInfo != null)
		{
			winPropInfo.SetValue(WinToolStripItem, cea.NewValue, null);

			if (TSType == CXTSType.Toolbar)
			{
				if (winPropInfo.Name == "Enabled")
				{
					if (m_cmdElement.ChaTBVisibilityOnEnabled)
						WinToolStripItem.Visible = (bool) cea.NewValue;
				}
			}
			else
			{
				if (winPropInfo.Name == "Checked")
				{
					// A menu item's checked state changes its image scaling, so the image is set
					// again.
					RefreshItemImages();
				}
			}
		}
	} 


	protected virtual void OnClick_ToolStripItem(Object sender, System.EventArgs e)
	{
		CXGenericCommand newCmdEl = m_cmdElement as CXGenericCommand;

		// Only generic commands can be executed; clicks on other command kinds do nothing.
		if (newCmdEl != null)
			newCmdEl.perform();
	} 
} 
} 
