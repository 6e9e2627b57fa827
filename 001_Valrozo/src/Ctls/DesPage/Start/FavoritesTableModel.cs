/*
 * Table model for the start page's favorites list that keeps the size handling of
 * CXSimpleTableModel but makes the whole table read-only.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;

namespace Valrozo.Ctls.DesPage.Start
{
    /// <summary>
    /// Model der Liste der Favoriten im StartPage 
    /// </summary>
    public class FavoritesTableModel : CXSimpleTableModel
    {
        public FavoritesTableModel(int aRowCount, int aColumnCount)
            : base(aRowCount, aColumnCount)
        {
        }

        /// <summary>
        /// Every cell reports itself as not editable, whatever indexes are passed.
        /// </summary>
        public override bool isCellEditable(int rowIndex, int columnIndex)
        {
            return false;
        }
    }
}
