/*
 * Prints a table model of an XML element tree by setting up a print table with two extra columns.
 * The first column shows components through an element-type renderer that can show node depth, and
 * the second shows content. Caller-supplied header values replace the default resource strings.
 * Grid lines are turned off, and the first column is fixed to its preferred width.
 */
using System.Drawing;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Theme;
using Valrozo.Model;
using Valrozo.Ctls.DesPage.Edit.XML;

namespace Valrozo.Print.DataObject
{
	/// <summary>
	/// Tabellen Printer fï¿½r einen Knoten in einem XML Dokument.
	/// </summary>
	public class StnElementTablePrinter : CyrezaTablePrinter
	{
		private bool m_visualizeNodeDepth;
		private object m_elColHdrValue;
		/// <summary>
		/// Header values for the element and content columns; null means the resource string is
		/// used.
		/// </summary>
		private object m_contColHdrValue;

		/// <summary>
		/// Depth visualisation is on and both headers come from resources.
		/// </summary>
		public StnElementTablePrinter(ICXTableModel aTableModel, Font aFont) : base(aTableModel, aFont)
		{
			m_visualizeNodeDepth = true;
			m_elColHdrValue      = null;
			m_contColHdrValue    = null;
			L_Init();
		}

		public StnElementTablePrinter(ICXTableModel aTableModel, Font aFont, bool visualizeNodeDepth, object anElementColHeaderValue, object aContentColHeaderValue) : base(aTableModel, aFont)
		{
			m_visualizeNodeDepth = visualizeNodeDepth;
			m_elColHdrValue      = anElementColHeaderValue;
			m_contColHdrValue    = aContentColHeaderValue;
			L_Init();
		}

		protected override void L_Init()
		{
			base.L_Init();
		}

		protected override void SetTableViewController()
		{
			PrintTable .BasicDataView .CellViewController = new XMLElementTableViewController();
		}

		protected override void FillColsModel(CXSimpleTableColsModel aColsModel)
		{
			base.FillColsModel(aColsModel);

			// Column 0 holds the element, with a minimum width of 50 and the theme's window
			// background.
			CXTableColumn tcol = new CXTableColumn(0);
			tcol .MinWidth = 50;
			if (m_elColHdrValue == null)
				tcol .HeaderValue = Valrozo.CYREZA.CXResMan.RM .GetString("ctlXMLEditComponent");
			else
				tcol .HeaderValue = m_elColHdrValue;
			tcol .BackColor = CXUITheme.Colors .GetWindow(true);
			// No table is passed to the renderer; the cast picks which constructor is called.
			tcol .CellRenderer = new XMLElementTypeRenderer(typeof(Component), (XMLElementTable)null, m_visualizeNodeDepth);

			// Column 1 holds the content, with a minimum width of 50 and the theme's small-control
			// background.
			CXTableColumn tcolCont = new CXTableColumn(1);
			if (m_contColHdrValue == null)
				tcolCont .HeaderValue = Valrozo.CYREZA.CXResMan.RM .GetString("ctlXMLEditContent");
			else
				tcolCont .HeaderValue = m_contColHdrValue;
			tcolCont .MinWidth = 50;
			tcolCont .BackColor = CXUITheme.Colors .GetWinLittleControl(true);
			
			aColsModel .addColumn(tcol);
			aColsModel .addColumn(tcolCont);
		}

		protected override void SetTableParameters()
		{
			base.SetTableParameters();
			PrintTable .GridLineWidth = 0;
			PrintTable .BasicDataView .ShowColHeaderGridLine = false;
			// Column 0 is fixed to its preferred width, so the element column does not stretch.
			PrintTable .SetColumnWidthFixToPrefWidth(0);
			PrintTable .IndependentFixedWidthCalc = true;
		}

		public override void L_Dispose()
		{
			// Releases the header objects before the base class disposes the rest.
			m_elColHdrValue = null;
			m_contColHdrValue = null;
			base .L_Dispose();
		}
	}

}
