using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.CYREZA.Ctls.CtxMenu
{
	/// <summary>
	/// Represents a custom context menu item.
	/// </summary>
    public class CXCustomCtxMenuItem : CXGenCustCtxMenuEntry
    {
        /// <summary>
        /// Id which is used at the @Problems
        /// </summary>
        internal const String CYREZA_CTXMNU_ID = "I";

        /// <summary>
        /// Used in the (inner defined) @Problems
        /// </summary>
        private const String CYREZA_PROPNAME_MTX = "mtx";

        /// <summary>
        /// Used in the (inner defined) @Problems
        /// </summary>
        private const String CYREZA_PROPNAME_IMU = "imu";

        /// <summary>
        /// Used in the (inner defined) @Problems
        /// </summary>
        private const String CYREZA_PROPNAME_CCN = "ccn";

        /// <summary>
        /// Url to the item (16 * 16) Icon to use.
        /// </summary>
        private String m_imageUrl;

        /// <summary>
        /// List of commands the item executes when clicked
        /// </summary>
        private List<CXCustomCtxCommand> m_cmdList;

        /// <summary>
        /// Constructs a menu item with item command, caption and codepage.
        /// </summary>
        /// <param name="aMenuText">Menu item caption.</param>
        /// <param name="aCommand">Command to execute when item is clicked.</param>
        public CXCustomCtxMenuItem(String aMenuText, String aCommand)
            : this(null, aMenuText, aCommand, null, null, 0)
        {
        }

        /// <summary>
        /// Constructs a menu item with item command, caption and codepage.
        /// </summary>
        /// <param name="aMenuText">Menu item caption.</param>
        /// <param name="aCommand">Command to execute when item is clicked.</param>
		/// <param name="aCodePage">Codepage for using. 0 suppoted.</param>
        public CXCustomCtxMenuItem(String aMenuText, String aCommand, int aCodePage)
            : this(null, aMenuText, aCommand, null, null, aCodePage)
        {
        }

        /// <summary>
        /// Full favorite constructor.
        /// </summary>
        /// <param name="aName">Internal name of item.</param>
        /// <param name="aMenuText">Menu item caption.</param>
        /// <param name="aCommand">Command to execute when item is clicked.</param>
        /// <param name="aSpaceReplacement">Expression replacement for space in users path (if any).</param>
        /// <param name="anImageUrl">Url to icon image.</param>
        /// <param name="aCodePage">Codepage for using. 0 suppoted.</param>
        public CXCustomCtxMenuItem(String aName, String aMenuText, String aCommand, String aSpaceReplacement, String anImageUrl, int aCodePage)
            : base(aName, aMenuText)
        {
            this.m_cmdList = new List<CXCustomCtxCommand>(5);
            CXCustomCtxCommand cmd = new CXCustomCtxCommand(aCommand, aSpaceReplacement, aCodePage);
            m_cmdList.Add(cmd);
            this.m_imageUrl = anImageUrl;
        }

        /// <summary>
        /// Full and internal constructor.
        /// </summary>
        /// <param name="aName"></param>
        /// <param name="aMenuText"></param>
        /// <param name="aCmdList"></param>
        /// <param name="anImageUrl"></param>
        public CXCustomCtxMenuItem(String aName, String aMenuText, List<CXCustomCtxCommand> aCmdList, String anImageUrl)
            : base(aName, aMenuText)
        {
            this.m_cmdList = aCmdList;
            if (m_cmdList == null)
            {
                this.m_cmdList = new List<CXCustomCtxCommand>(5);
            }
            this.m_imageUrl = anImageUrl;
        }

        /// <summary>
        /// Gets a new entry from the list of strings.
        /// </summary>
        /// <param name="aPropDict">Properties of item.</param>
        /// <param name="anItemList">List of entries.</param>
        /// <param name="aStartIndex">Start index for parsing.</param>
        /// <returns>New custom context menu item.</returns>
        /// <remarks>You may want to take a look at @Problems</remarks>
        internal static CXGenCustCtxMenuEntry GetNewEntry(Dictionary<String, String> aPropDict, List<String> anItemList, ref int aStartIndex)
        {
            CXCustomCtxMenuItem mnuItem = null;
            String mnuText = GetPropValue(CYREZA_PROPNAME_MTX, aPropDict);
            String imageUrl = GetPropValue(CYREZA_PROPNAME_IMU, aPropDict);
            String cmdCount = GetPropValue(CYREZA_PROPNAME_CCN, aPropDict);
            int cmdCnt = 0;
            try
            {
                // A missing or non-numeric count parses as 0, so no commands are read.
                cmdCnt = Int32.Parse(cmdCount);
            }
            catch (Exception e)
            {
                CXWAUtil.L_Ignore(e);
            }
            // A null command list gives an empty list, so the item starts with no commands.
            mnuItem = new CXCustomCtxMenuItem(null, mnuText, null, imageUrl);
            for (int i = 0; i < cmdCnt; i++)
            {
                // The command count is trusted. If a "T" marker is missing, the loop index i still
                // advances without consuming anything from the list.
                if (anItemList[aStartIndex] == "T")
                {
                    Dictionary<String, String> cmdValueDict = GetNextEntryItems(anItemList, ref aStartIndex);
                    CXCustomCtxCommand cmd = CXCustomCtxCommand.GetNewCommand(cmdValueDict);
                    if (cmd != null)
                    {
                        mnuItem.m_cmdList.Add(cmd);
                    }
                }
            }
            return mnuItem;
        }

        /// <summary>
        /// Test this item for equivalence with another item.
        /// </summary>
        /// <param name="obj">Other item to test for.</param>
        /// <returns>True in case of equality.</returns>
        public override bool Equals(Object obj)
        {
            bool resFlag = false;
            if (base.Equals(obj))
            {
                CXCustomCtxMenuItem otherMnuItem = obj as CXCustomCtxMenuItem;
                if ((otherMnuItem != null)
                    && ((this.m_imageUrl == otherMnuItem.m_imageUrl) ))
                {
                    // Commands must match one for one, in order.
                    if (this.m_cmdList.Count == otherMnuItem.m_cmdList.Count)
                    {
                        bool innerResFlag = true;
                        for (int i = 0; i < m_cmdList.Count; i++)
                        {
                            if (!this.m_cmdList[i].Equals(otherMnuItem.m_cmdList[i]))
                            {
                                innerResFlag = false;
                                break;
                            }
                        }
                        resFlag = innerResFlag;
                    }
                }
            }
            return resFlag;
        }

        /// <summary>
        /// Gets hashcode for item
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode()
        {
            int hashCode = base.GetHashCode();
            if (this.m_imageUrl != null)
            {
                hashCode = hashCode ^ m_imageUrl.GetHashCode();
            }

            foreach (CXCustomCtxCommand cmd in m_cmdList)
            {
                hashCode = hashCode ^ cmd.GetHashCode();
            }
            return hashCode;
        }

        /// <summary>
        /// List of commands this item executes
        /// </summary>
        public List<CXCustomCtxCommand> CmdList
        {
            get { return m_cmdList; }
        }

        /// <summary>
        /// Gets this item as a toolstrip item.
        /// </summary>
        /// <returns>toolstrip item</returns>
        public override ToolStripItem GetToolStripItem()
        {
            Image img = null;
            if (!String.IsNullOrEmpty(m_imageUrl))
            {
                // Image.FromFile throws for a missing or invalid file. Images other than 16 by 16
                // are dropped and not scaled.
                img = Image.FromFile(m_imageUrl);
                if ((img.Height != 16) || (img.Width != 16))
                {
                    img = null;
                }
            }
            ToolStripMenuItem mnuItem = new ToolStripMenuItem(MenuText, img);
            mnuItem.Name = Name;
            mnuItem.Tag = this;
            return mnuItem;
        }

        /// <summary>
        /// Execute this custom context menu item with anm explorer parameter value.
        /// </summary>
        /// <param name="aParamValue">EXplorer parameter string.</param>
        public void Execute(String aParamValue)
        {
            try
            {
                foreach (CXCustomCtxCommand cmd in m_cmdList)
                {
                    // An exception from one command stops the commands after it; only
                    // CXStnException is shown to the user.
                    cmd.Execute(aParamValue);
                    // sleep a bit to give the execution some time
                    // easy implementation for filnding last command (without lookahead)
                    System.Threading.Thread.Sleep(200);
                }
            }
            catch (CXStnException ex)
            {
                CXMessageBox.ShowAppExceptionError(ex);
            }
        }

        internal override CXGenCustCtxMenuEntry Clone()
        {
            CXCustomCtxMenuItem clonedItem = new CXCustomCtxMenuItem(this.Name,
                this.MenuText, null, m_imageUrl);
            // The clone starts with an empty list and gets copies of each command, so the two
            // items never share command objects.
            clonedItem.CopyMembers(this);
            return clonedItem;
        }

        protected override void CopyMembers(CXGenCustCtxMenuEntry aSourceEntry)
        {
            CXCustomCtxMenuItem otherItem = aSourceEntry as CXCustomCtxMenuItem;
            if (otherItem != null)
            {
                foreach (CXCustomCtxCommand otherCmd in otherItem.m_cmdList)
                {
                    m_cmdList.Add(otherCmd.Clone());
                }
            }
        }

        /// <summary>
        /// The output is read back by GetMenuEntry: the "I" marker, then mtx=, imu= and ccn=count
        /// lines, followed by the commands. A null text or URL is written as an empty value after
        /// '='.
        /// </summary>
        internal override void Persist(List<string> aTxtList)
        {
            aTxtList.Add(CYREZA_CTXMNU_ID);
            aTxtList.Add(CYREZA_PROPNAME_MTX + "=" + MenuText);
            aTxtList.Add(CYREZA_PROPNAME_IMU + "=" + m_imageUrl);
            aTxtList.Add(CYREZA_PROPNAME_CCN + "=" + m_cmdList.Count);
            foreach (CXCustomCtxCommand cmd in m_cmdList)
            {
                cmd.Persist(aTxtList);
            }
        }
    }
}
