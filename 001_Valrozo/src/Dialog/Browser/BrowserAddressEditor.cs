/*
 * Dialog that edits the title and URL of one entry in a caller's list of browser addresses and
 * shows the entry's build time read-only. The constructor picks the entry by index, and L_Init
 * fills the controls from it, so the controls built in AddMaskControls must already exist when the
 * constructor body runs. On OK the trimmed values are checked for emptiness and against every
 * other entry in the list. Only if both checks pass are they written straight into the shared
 * entry object; otherwise the dialog stays open.
 */
using System.Windows.Forms;
using System.Drawing;
using Valrozo.CYREZA.Help;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Dialog;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.Ctls.Browser;
using Valrozo.CYREZA;

namespace Valrozo.Dialog.Browser
{
    public class BrowserAddressEditor : CXGenStnDialog
    {
        private Label   m_lblBldDateTxt;
        private Label   m_lblBldDateVal;

        private Label   m_lblAddrTitle;
        private TextBox m_txbAddrTitle;
        private Label   m_lblAddrUrl;
        private TextBox m_txbAddrUrl;

        // Data
        private List<BrowserAddress> m_addrList;
        private BrowserAddress  m_currAddress;

        private IContainer components; // Necessary

        /// <summary>
        /// Throws ArgumentException for a null list or an index outside 0..Count-1; for example, a
        /// list of 3 entries admits indexes 0, 1 and 2.
        /// </summary>
        public BrowserAddressEditor( List<BrowserAddress> anAddrList, int anEditIndex)
        {
            // If null, do not show the dialog
            if (anAddrList == null || anEditIndex < 0 || anEditIndex >= anAddrList.Count)
            {
                throw new ArgumentException( "Calling BrowserAddressEditor");
            }

            m_addrList = anAddrList;
            m_currAddress = m_addrList[ anEditIndex];
            
            L_Init();
        }

        /// <summary>
        /// Disposes the container created in L_Init, then lets the base dialog release the rest.
        /// </summary>
        protected override void Dispose( bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing);
        }

        private void L_Init()
        {
            components = new System.ComponentModel.Container();

            // The title joins the application name and the localized dialog title with " - ".
            L_Title = CXWinApplication.CurrentApplication.Name + " - " + RM.GetString("ctlBrwsAddrEditorTitle");

            SetHelpAttribute( new CXHelpAttribute( "hdlgBrwsAddrEditor"));

            m_lblBldDateVal.Text = CXDateTime.FormatDateTimeForCurrCulture( m_currAddress.BuildTime);
            m_txbAddrTitle.Text = m_currAddress.Title;
            m_txbAddrUrl.Text = m_currAddress.AbsUrl;
        }

        /// <summary>
        /// Lays out three rows inside the mask. Labels are 90 by 23 at x 0 with rows 10 pixels
        /// apart, so the date row starts at y 3, the title row at 36 and the URL row at 69. Each
        /// text box sits 2 pixels lower than its label.
        /// </summary>
        protected override void AddMaskControls( object aCoordParam)
        {
            MaskControl.SuspendLayout();

            // Label: Build Date
            m_lblBldDateTxt = new Label();
            m_lblBldDateTxt.Text = RM.GetString( "ctlBrwsAddrEditorLblDate");
            m_lblBldDateTxt.TextAlign = ContentAlignment.MiddleLeft;
            m_lblBldDateTxt.Size = new Size( 90, 23);
            m_lblBldDateTxt.Location = new Point( 0, 3);
            m_lblBldDateTxt.TabIndex = 0;

            // Label: Build Date
            m_lblBldDateVal = new Label();
            m_lblBldDateVal.Text = "";
            m_lblBldDateVal.TextAlign = ContentAlignment.MiddleLeft;
            m_lblBldDateVal.Size = new Size( 110, 23);
            m_lblBldDateVal.Location = new Point( m_lblBldDateTxt.Width, m_lblBldDateTxt.Location.Y);
            m_lblBldDateVal.TabIndex = 1;

            // label
            m_lblAddrTitle = new Label();
            m_lblAddrTitle.Text = RM.GetString( "ctlBrwsAddrEditorLblTitle");
            m_lblAddrTitle.TextAlign = ContentAlignment.MiddleLeft;
            m_lblAddrTitle.Size = new Size( 90, 23);
            m_lblAddrTitle.Location = new Point( 0, m_lblBldDateTxt.Bottom + 10);
            m_lblAddrTitle.TabIndex = 2;

            // textbox
            m_txbAddrTitle = new TextBox();
            // The width fills the rest of the mask less one pixel: 394 - 90 - 1 gives 303, which
            // the URL box copies.
            m_txbAddrTitle.Size = new Size( GetMaskSize().Width - m_lblAddrTitle.Width - 1, 22);
            m_txbAddrTitle.Location = new Point( m_lblAddrTitle.Width, m_lblAddrTitle.Top + 2);
            m_txbAddrTitle.TabIndex = 3;

            // label
            m_lblAddrUrl = new Label();
            m_lblAddrUrl.Text = RM.GetString( "ctlBrwsAddrEditorLblUrl");
            m_lblAddrUrl.TextAlign = ContentAlignment.MiddleLeft;
            m_lblAddrUrl.Size = new Size( 90, 23);
            m_lblAddrUrl.Location = new Point( 0, m_lblAddrTitle.Bottom + 10);
            m_lblAddrUrl.TabIndex = 4;

            // textbox
            m_txbAddrUrl = new TextBox();
            m_txbAddrUrl.Size = m_txbAddrTitle.Size;
            m_txbAddrUrl.Location = new Point( m_lblAddrUrl.Width, m_lblAddrUrl.Top + 2);
            m_txbAddrUrl.TabIndex = 5;

            // Add controls
            MaskControl.Controls.AddRange(
                new Control[] {
                            m_txbAddrUrl, // order is very important
                            m_lblAddrUrl,
                            m_txbAddrTitle,
                            m_lblAddrTitle,
                            m_lblBldDateVal,
                            m_lblBldDateTxt});

            MaskControl.ResumeLayout();
        }

        protected override string GetHintText()
        {
            return RM.GetString( "hnmBrwsAddrEditor");
        }


        /// <summary>
        /// Both values are trimmed first, so leading or trailing blanks neither make a value count
        /// as filled nor make it differ from a stored one.
        /// </summary>
        protected override void OK_Clicked() 
        {   
            string title = m_txbAddrTitle.Text;
            if (title != null)
            {
                title = title.Trim();
            }

            string strUrl = m_txbAddrUrl.Text;
            if (strUrl != null)
            {
                strUrl = strUrl.Trim();
            }

            // An empty or blank title or address keeps the dialog open, because OK is refused.
            if (string.IsNullOrEmpty( title) || string.IsNullOrEmpty( strUrl))
            {
                CXMessageBox.ShowInputErrorMessage( 
                    RM.GetString("msgBrwsAddrEditorTextNotEmptyM"),
                    RM.GetString("msgBrwsAddrEditorTextNotEmptyH")); 

                RefuseOK();
            }
            else
            {
                string exceptionMsg = null;
                string hintForException = null;

                string currTitle;
                string currUrl;
                // Other entries are compared after trimming, with exact, case-sensitive string
                // equality. The edited entry is skipped by reference, and null entries are
                // ignored.
                foreach (BrowserAddress currAddr in m_addrList)
                {
                    if (currAddr != null && currAddr != m_currAddress)
                    {
                        currTitle = currAddr.Title;
                        if (currTitle != null)
                        {
                            currTitle = currTitle.Trim();
                        }

                        currUrl = currAddr.AbsUrl;
                        if (currUrl != null)
                        {
                            currUrl = currUrl.Trim();
                        }

                        // A title clash wins over a URL clash on the same entry. The loop does not
                        // stop at a clash, so the message shown comes from the last conflicting
                        // entry: if entry B shares the title and a later entry C shares the URL,
                        // the URL message naming C's title is shown.
                        if (currTitle == title)
                        {
                            exceptionMsg = RM.GetString( "msgBrwsAddrEditorTitleExistsM");
                            hintForException = RM.GetString( "msgBrwsAddrEditorTitleExistsH");
                            hintForException = string.Format( hintForException, currAddr.AbsUrl);
                        }
                        else if (currUrl == strUrl)
                        {
                            exceptionMsg = RM.GetString( "msgBrwsAddrEditorUrlExistsM");
                            hintForException = RM.GetString( "msgBrwsAddrEditorUrlExistsH");
                            hintForException = string.Format( hintForException, currAddr.Title);
                        }
                    }
                }

                // Only fully valid input changes the entry. Since it is the same object as in the
                // caller's list, the list sees the new title and URL without being replaced.
                if (exceptionMsg == null)
                {
                    m_currAddress.Title = title;
                    m_currAddress.AbsUrl = strUrl;
                }
                else
                {
                    CXMessageBox.ShowInputErrorMessage(
                        exceptionMsg,
                        hintForException);

                    RefuseOK();
                }
            }
        }

        /// <summary>
        /// Fixed mask size, which also sets the text box width in AddMaskControls.
        /// </summary>
        protected override Size GetMaskSize() 
        {
            return new Size( 394, 100); 
        }
    }
}
