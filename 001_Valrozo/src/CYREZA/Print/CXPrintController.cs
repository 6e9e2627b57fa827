using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Print {
    // ######################################################################################
    // ##### Implementation of class CXPrintController                                  #####
    // ######################################################################################

    /// <summary>
    /// This is the central controller class for printings.
    /// </summary>
    public class CXPrintController {
        private String m_documentName;
        private Font m_font;
        private int m_fromPage;
        private int m_toPage;
        private int m_pageCounter;
        private DateTime m_printTimeStamp;
        private ICXPrintDataProvider m_dataProvider;
        private ICXPrintableObject m_docHeader;
        private ICXPrintableObject m_pageHeader;
        private ICXPrintableObject m_pageFooter;
        private ICXPrintableObject m_currPrintObject;
        private Object m_lastPrintedMarker;

        // First public methods, because they need some of the other methods
        // to be defined previous to their definition.

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDocumentName">The logical name of the document to be printed.</param>
        /// <param name="aFont">The base font for the printing.</param>
        /// <param name="aDataProvider">The provider object for getting the PrintObjects as the major data part of the document.</param>
        /// <param name="aDocumentHeader">The printable object to be used as the document header. This may be 'null'.</param>
        /// <param name="aPageHeader">The printable object to be used as the page header or 'null'.</param>
        /// <param name="aPageFooter">The printable object to be used as the page footer.</param>
        public CXPrintController(String aDocumentName, Font aFont, ICXPrintDataProvider aDataProvider,
                                 ICXPrintableObject aDocumentHeader, ICXPrintableObject aPageHeader, ICXPrintableObject aPageFooter) {

            m_documentName = aDocumentName;
            m_font = aFont;
            m_dataProvider = aDataProvider;
            m_docHeader = aDocumentHeader;
            m_pageHeader = aPageHeader;
            m_pageFooter = aPageFooter;
            m_currPrintObject = null;
            m_lastPrintedMarker = null;

            L_Init();
        }

        // The L_ methods do the real work for their public counterparts.
        // If one wants to call a L_ method very often, he or she should think twice.
        // If the public counterpart does nothing else than calling the L_ method,
        // the L_ methods functionality is directly implemented in the public one instead.

        internal void L_Dispose() {
            m_font = null;
            m_dataProvider = null;
            m_docHeader = null;
            m_pageHeader = null;
            m_pageFooter = null;
            m_currPrintObject = null;
            m_lastPrintedMarker = null;
        }

        private void L_Init() {}

        // Public properties

        /// <summary>
        /// Returns the font to be used for printing. The variants like bold or italic, which can be defined
        /// by means of flags and marker will take the basic font object and derive new font objects from it.
        /// Therefore, the font set needs only one physical font. There are different font sizes to be used
        /// instead of sticking to the same size for everything.
        /// </summary>
        public Font Font {
            get {
                return m_font;
            }

        }

        /// <summary>
        /// Returns the page number currently being printed.
        /// </summary>
        public int CurrentPageNo {
            get {
                return m_pageCounter;
            }
        }

        /// <summary>
        /// Returns the timestamp of the print start.
        /// </summary>
        public DateTime PrintTimeStamp {
            get {
                return m_printTimeStamp;
            }
        }

        // Public methods

        /// <summary>
        /// Starts the print process.
        /// </summary>
        public void Print(Option aPrnOption) {
            PrintDocument prnDoc = new PrintDocument();
            prnDoc.DefaultPageSettings = CXPrintManager.Inst.CurrentPageSettings;
            prnDoc.PrinterSettings = CXPrintManager.Inst.CurrentPrinterSettings;
            System.Text.StringBuilder docNameBuilder = new System.Text.StringBuilder();
            docNameBuilder.Append(CXWinApplication.CurrentApplication.Name);
            docNameBuilder.Append(" - ");
            docNameBuilder.Append(m_documentName);
            prnDoc.DocumentName = docNameBuilder.ToString();
            prnDoc.BeginPrint += new PrintEventHandler(OnBeginPrint);
            prnDoc.PrintPage += new PrintPageEventHandler(OnPrintPage);

            // The page range starts at zero so an immediate print or a preview prints every page;
            // only the setup dialog sets a real range.
            prnDoc.PrinterSettings.FromPage = 0;
            prnDoc.PrinterSettings.ToPage = 0;
            m_fromPage = 0;
            m_toPage = 0;

            try {
                switch (aPrnOption) {
                    case Option.Immediate: {
                            prnDoc.Print();
                            break;
                        }
                    case Option.Preview: {
                            PrintPreviewDialog prnPreview = new PrintPreviewDialog();
                            prnPreview.Icon = CXWinApplication.CurrentApplication.StartWindow.Icon;
                            prnPreview.Document = prnDoc;
                            prnPreview.WindowState = FormWindowState.Maximized;
                            prnPreview.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
                            break;
                        }
                    case Option.SetUp: {
                            PrintDialog prnDialog = new PrintDialog();
                            prnDialog.Document = prnDoc;
                            prnDialog.AllowSomePages = true;
                            DialogResult dlgResult = prnDialog.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
                            if (dlgResult == DialogResult.OK) {
                                m_fromPage = prnDialog.PrinterSettings.FromPage;
                                m_toPage = prnDialog.PrinterSettings.ToPage;
                                prnDoc.Print();
                            }
                            break;
                        }
                }
            }
            catch (Exception err) {
                // Rethrowing this way resets the exception's stack trace to this line, but the
                // finally block still unsubscribes and disposes the document.
                throw err;
            }
            finally {
                // The handlers are detached and the document disposed on every path, including a
                // cancelled setup dialog, so this controller's page state is never driven by a
                // stale document.
                prnDoc.BeginPrint -= new PrintEventHandler(OnBeginPrint);
                prnDoc.PrintPage -= new PrintPageEventHandler(OnPrintPage);
                prnDoc.Dispose();
            }
        }

        private void OnBeginPrint(Object sender, PrintEventArgs pea) {
            // BeginPrint runs once per print run. A preview followed by printing from the preview
            // window starts a fresh run, so the counter, timestamp and print position must be
            // reset here.
            m_pageCounter = 0;
            m_printTimeStamp = DateTime.Now;
            m_currPrintObject = null;
            m_lastPrintedMarker = null;
        }


        private void OnPrintPage(Object sender, PrintPageEventArgs pea) {
            try {
                // Pages before the selected start page are laid out in loop mode, which advances
                // the print objects but skips the footer. For example, with FromPage 3, pages 1
                // and 2 are consumed before page 3 is printed onto the same Graphics.
                if (m_pageCounter == 0) { // This has to be done only if the first page is to be printed.
                    // First we have to skip some pages if a start page was selected.
                    // This has to be done w/o any updating of print object data.
                    for (int i = 1; i < m_fromPage; i++) {
                        PrintPage(pea, true);
                    }
                }
                if (m_toPage == 0) {
                    PrintPage(pea, false);
                }
                else {
                    // With a set end page, HasMorePages is forced to false once the counter
                    // reaches ToPage. A range such as 2 to 4 therefore stops after page 4 even if
                    // data remains.
                    if (m_pageCounter < m_toPage) {
                        PrintPage(pea, false);
                        // If a end page was selected, we have to check if we are at the end of the print run.
                        if (pea.HasMorePages) {
                            pea.HasMorePages = m_pageCounter < m_toPage;
                        }
                    }
                }
            }
            catch (CXPrintException err) {
                Valrozo.CYREZA.Dialog.MessageBox.CXMessageBox.ShowMessage(err.Message, err.Explanation, err.HelpTopic);
                pea.HasMorePages = false;
                pea.Cancel = true;
            }
        }

        private void PrintPage(PrintPageEventArgs pea, bool isLoopPage) {
            float currYPos = pea.MarginBounds.Y;

            // The counter is incremented before the header is drawn, so the header logic sees 1 on
            // the first page and can choose the document header.
            m_pageCounter++;

            currYPos = PrintHeader(pea, isLoopPage);
            PrintData(pea, currYPos, isLoopPage);
            if (!isLoopPage) {
                PrintFooter(pea);
            }

            // More pages are needed exactly when a print object is still pending, either partly
            // printed or not yet started.
            pea.HasMorePages = (m_currPrintObject != null);
        }

        private float PrintHeader(PrintPageEventArgs pea, bool isLoopPage) {
            float returnVal = pea.MarginBounds.Y;
            RectangleF totalRect = new RectangleF(pea.MarginBounds.Location, pea.MarginBounds.Size);
            float minHeight;
            String msg;
            float requiredHeight;

            // On page 1 the document header replaces the page header; the page header is used only
            // from page 2 on. If there is no document header, page 1 gets the page header instead.
            if ((m_pageCounter == 1) && (m_docHeader != null)) { // On the first page we can print a document header.
                minHeight = m_docHeader.GetRequiredMinHeight(pea.Graphics, pea.MarginBounds.Width, this, null);
                // A header taller than the whole margin area could never be printed, so it fails
                // rather than paging forever.
                if (minHeight > totalRect.Height) {
                    msg = CXResMan.RTM.GetString("msgErrPrnDocHeaderTooBig");
                    throw new CXPrintException(CXResMan.RTM.GetString("msgErrPrnDocElSizeM"),
                        String.Format(msg, minHeight, totalRect.Height),
                        new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrPrnDocElSize"));
                }
                returnVal = m_docHeader.Print(pea, totalRect, this, null, isLoopPage).NextYPosition;
            }
            else { // On all other pages we may use the page header.
                if (m_pageHeader != null) {
                    requiredHeight = m_pageHeader.GetRequiredMinHeight(pea.Graphics, pea.MarginBounds.Width, this, null);
                    if (requiredHeight > totalRect.Height) {
                        msg = CXResMan.RTM.GetString("msgErrPrnPageHeaderTooBig");
                        throw new CXPrintException(CXResMan.RTM.GetString("msgErrPrnDocElSizeM"),
                            String.Format(msg, requiredHeight, totalRect.Height),
                            new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrPrnDocElSize"));
                    }
                    returnVal = m_pageHeader.Print(pea, totalRect, this, null, isLoopPage).NextYPosition;
                }
            }
            return returnVal;
        }

        private void PrintData(PrintPageEventArgs pea, float anYPos, bool isLoopPage) {
            RectangleF availableRect = GetAvailableDataRect(pea, anYPos);
            // A null current object means a new run or a finished object, so the next object is
            // fetched with a null marker to start it from the beginning.
            if (m_currPrintObject == null) {
                m_currPrintObject = m_dataProvider.GetNextPrintObject(m_currPrintObject);
                m_lastPrintedMarker = null;
            }

            while (m_currPrintObject != null) {
                CXPrintReturnValues prnRetVal = m_currPrintObject.Print(pea, availableRect, this, m_lastPrintedMarker, isLoopPage);
                if (prnRetVal.PrintCompleted) { // The PrintObject was printed completely, so we need the next one.

                    m_currPrintObject = m_dataProvider.GetNextPrintObject(m_currPrintObject);
                    m_lastPrintedMarker = null;
                    if (m_currPrintObject != null) { // Are there any more PrintObjects?
                                                     // Prepare next available rect.
                        availableRect = GetAvailableDataRect(pea, prnRetVal.NextYPosition);
                    }
                }
                else { // The current PrintObject isn't completely printed and therefore we must leave this loop.
                    // No progress on a page after the first means the object cannot fit even on an
                    // empty page, and continuing would loop endlessly. Page 1 is excluded because
                    // its document header may have consumed the space.
                    if ((prnRetVal.NextYPosition == anYPos) && (m_pageCounter > 1)) {
                        // If the NextYPosition is unchanged we have to determine if the PrintObject is too big to fit
                        // on an empty page. This could be decided easily by comparing the AvailableHeight and
                        // the RequiredPreferedHeight. This decision is only valid if we printed on a empty page
                        // right now (pageCounter > 1).
                        String msg = CXResMan.RTM.GetString("msgErrPrnObjectTooBig");
                        float requiredHeight = m_currPrintObject.GetRequiredMinHeight(pea.Graphics, pea.MarginBounds.Width, this, m_lastPrintedMarker);
                        throw new CXPrintException(CXResMan.RTM.GetString("msgErrPrnDocElSizeM"),
                            String.Format(msg, requiredHeight, availableRect.Height),
                            new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrPrnDocElSize"));
                    }

                    // The marker lets the same object resume on the next page where it stopped.
                    m_lastPrintedMarker = prnRetVal.LastPrintedMarker; // Save the marker for the last printed line.

                    return; // return to the caller where the new run for page printing will be started.
                }
            }
        }

        private void PrintFooter(PrintPageEventArgs pea) {
            if (m_pageFooter != null) {
                float requiredHeight = m_pageFooter.GetRequiredMinHeight(pea.Graphics, pea.MarginBounds.Width, this, null);
                // The footer is anchored to the bottom margin, independent of where the data
                // ended.
                float startY = pea.MarginBounds.Y + pea.MarginBounds.Height - requiredHeight;
                RectangleF totalRect = new RectangleF(pea.MarginBounds.X, startY, pea.MarginBounds.Width, requiredHeight);
                m_pageFooter.Print(pea, totalRect, this, null, false);
            }
        }

        private RectangleF GetAvailableDataRect(PrintPageEventArgs pea, float anYPos) {
            float dataRectX = pea.MarginBounds.X;
            // The height includes the bottom line, hence +1. For example, a bottom of 1000 and a Y
            // of 200 give 801, minus the footer height.
            float dataRectH = pea.MarginBounds.Bottom - anYPos + 1;
            if (m_pageFooter != null) {
                dataRectH -= m_pageFooter.GetRequiredMinHeight(pea.Graphics, pea.MarginBounds.Width, this, null);
            }
            return new RectangleF(dataRectX, anYPos, pea.MarginBounds.Width, dataRectH);
        }

    } // End of class CXPrintController

} // End of namespace Valrozo.CYREZA.Print
