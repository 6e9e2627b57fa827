using System.Text;

using Valrozo.CYREZA;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.DesPage.Cmd
{
    /// <summary>
    /// A command that requests a hierarchical design page to expand all its nodes.
    /// </summary>
    /// 
    /// <remarks>
    /// If the design page is not hierarchical, this command does nothing.
    /// </remarks>
    public class FullExpandCmd : GenCmd
    {
        #region CLASS MANAGEMENT

        /// <summary>
        /// Creates a new instance of <see cref="FullExpandCmd"/> that belongs to the specified design window.
        /// </summary>
        /// 
        /// <param name="aDesWin">
        /// The design window to which the command will apply or execute from.
        /// </param>
        public FullExpandCmd(Design aDesWin)
            : base(aDesWin)
        {
            L_Init();
        }

        private void L_Init()
        {
            Name = "cmdDPExpElFullExp";
            Text = CXResMan.RM.GetString("cmdDPExpElFullExp");
            // A shorter label is given for places with little room.
            AbbriviatedText = CXResMan.RM.GetString("cmdDPExpElFullExpAbb");
            ImageName = "imIcoHierFullExpand#it#";
            ToolbarGroupName = "cmdGrpDesWinXDefExpColl";
        }

        #endregion CLASS MANAGEMENT

        public override void perform()
        {
            // A page that is not expandable makes the command do nothing.
            I_ExpandableElementsPage expandablePage = DesignWindow.ActiveDesPage as I_ExpandableElementsPage;

            if (expandablePage != null) expandablePage.FullExpand();
        }

    }
}
