/*
 * Cell view controller for the messages table that reports every cell as multi-line, whatever its
 * row or column.
 */
namespace Valrozo.Ctls.Output
{
	using Valrozo.CYREZA.Ctls.Table.UI;

	public class MessagesTableViewController: CXGenTableCellViewController
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MessagesTableViewController()
		{
		}

		public override CellIsMultiLine GetCellMultiLineState( int rowIndex, int columnIndex )
		{
			return CellIsMultiLine.yes;
		}
	}
}
