/*
 * Command that collapses every expandable element of the active design page. It does nothing when
 * that page does not implement I_ExpandableElementsPage. Its constructor sets the command's name,
 * localized texts, image and toolbar group.
 */
using System.Text;
using Valrozo.CYREZA;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.DesPage.Cmd
{
    /// <summary>
    /// Collapses the whole Xml tree fully
    /// </summary>
    public class FullCollapseCmd : GenCmd
    {
        public FullCollapseCmd( Design aDesWin )
            : base(aDesWin)
        {
            L_Init();
        }

        private void L_Init()
        {
            Name = "cmdDPExpElFullColl";
            Text = CXResMan.RM.GetString( "cmdDPExpElFullColl" );
            AbbriviatedText = CXResMan.RM.GetString( "cmdDPExpElFullCollAbb" );
            ImageName = "imIcoHierFullCollapse#it#";
            ToolbarGroupName = "cmdGrpDesWinXDefExpColl";
        }

        public override void perform()
        {
            I_ExpandableElementsPage l_ep = DesignWindow.ActiveDesPage as I_ExpandableElementsPage;
            if( l_ep != null )
                l_ep.FullCollapse();
        }
    }
}
