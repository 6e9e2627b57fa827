using System;
using System.Collections;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Menu;

namespace Valrozo.CYREZA.Cmd
{
	/// <summary>
	/// Table model with a single column that lists the elements of one command group, inserting
	/// separator rows between subgroups when the group is nested.
	/// </summary>
	public class CXCommandTableModel : CXGenTableModel
	{
		private ArrayList					m_cmdList;
		private CXCommandGroup				cmdGroup;
		// tableColsModel for the CmdTable
		// Note: this is no table model but a model for the table columns of the command table
		private CXSimpleTableColsModel		colsModel;
		// flag to remember if the renderer has been set by the constructor and thus must not be disposed here
		private bool						m_rendererSetByExternal;
		
		public CXCommandTableModel() : base()
		{
			L_Init(null);
		}

		public CXCommandTableModel ( CXMenuItemRenderer aMenItemRend )
		{
			L_Init(aMenItemRend);
		}

		public override void L_Dispose()
		{
			if ( !L_IsDisposed )
			{
				if (m_cmdList != null)
				{
					m_cmdList.Clear();
				}
				if (cmdGroup != null)
				{
					cmdGroup.CommandGroupChangedEvent -= new CXCommandGroupChangedEventHandler(OnCmdGrpChanged_cmdGrp);
				}
				cmdGroup = null;
				if (colsModel != null)
				{
					// A renderer passed in by the caller is owned by the caller, so only the one
					// created here is disposed; the editor and display renderer are always
					// disposed.
					if (!m_rendererSetByExternal) colsModel[0].CellRenderer.L_Dispose();
					colsModel[0].DisplayCellRenderer.L_Dispose();
					colsModel[0].CellEditor.L_Dispose();
					colsModel = null;
				}

				base.L_Dispose ();
			}
		}

		private void L_Init(CXMenuItemRenderer aMenItemRend)
		{
			m_cmdList = new ArrayList();
			cmdGroup = null;
			CreateCmdTableColsModel( aMenItemRend );
		}

		private void CreateCmdTableColsModel(CXMenuItemRenderer aMenItemRend)
		{
			CXSimpleTableColsModel		aTblColsMod = new CXSimpleTableColsModel();
			CXTableColumn				firstColumn = new CXTableColumn ( 0 );
			if ( aMenItemRend == null ) firstColumn.CellRenderer = new CXMenuItemRenderer(typeof(CXGenericCommand));
			else firstColumn.CellRenderer = aMenItemRend;
			// Remembered so L_Dispose knows whether the first column's renderer belongs to this
			// model.
			m_rendererSetByExternal = (aMenItemRend != null);
			firstColumn.CellEditor = new CXCmdEditor(typeof(CXGenericCommand));
			firstColumn.AcceptsAutoInput = false;
			aTblColsMod.addColumn ( firstColumn );
			colsModel = aTblColsMod;
		}

		public override int ColumnCount
		{
			get { return 1; }
		}

		public override int RowCount
		{
			get { return m_cmdList.Count; }
		}

		public override Type getColumnType(int columnIndex)
		{
			return typeof(CXGenericCommand);
		}

		public override string getColumnName(int columnIndex)
		{
			return "";
		}

		public override bool isCellEditable(int rowIndex, int columnIndex)
		{
			// Rows at or past RowCount are never editable.
			if ( rowIndex < RowCount )
			{
				CXCommandElement aCmdEl = (CXCommandElement)m_cmdList[rowIndex];
				CXPassiveCommand aGenCmd = aCmdEl as CXPassiveCommand;
				bool isOptionsGap = false;
				CXCommandGroup aCmdGrp = aCmdEl as CXCommandGroup;
				// An extended group is treated as an options gap and cannot be edited.
				if ( aCmdGrp != null ) isOptionsGap = aCmdGrp.Extended;
				// Passive commands and disabled elements are also not editable.
				return ( aGenCmd == null && aCmdEl.isEnabled() && !isOptionsGap );
			}
			else return false;
		}

		public override bool isCellSelectable(int rowIndex, int columnIndex)
		{
			if ( rowIndex < RowCount )
			{
				CXCommandElement aCmdEl = (CXCommandElement)m_cmdList[rowIndex];
				CXPassiveCommand aGenCmd = aCmdEl as CXPassiveCommand;
				// Passive command rows cannot be selected; rows outside the list fall back to the
				// base rule.
				return ( aGenCmd == null );
			}
			else return base.isCellSelectable(rowIndex, columnIndex);
		}

		/// <summary>
		/// It is responsibility of the table model to present data and to store
		/// data. Thus it is not suitable to access the object stored in the model via strong typing
		/// from outside the model.
		/// This function is used by renderers and editors to access cell 
		/// contents.
		/// </summary>
		/// <param name="rowIndex">
		/// Requested row
		/// </param>
		/// <param name="columnIndex">
		/// Requested column
		/// </param>
		/// <returns>
		/// the data element assigned to this cell
		/// </returns>
		override public object l_getValue(int rowIndex, int columnIndex)
		{
			if ( rowIndex < RowCount )
			{
				return m_cmdList[rowIndex];
			}
			else return null;
		}

		/// <summary>
		/// It is responsibility of the table model to present data and to store
		/// data. Thus it is not suitable to set the object stored in the model via strong typing
		/// from outside the model.
		/// This function is used by renderers and editors to change cell 
		/// contents.
		/// </summary>
		/// <param name="aValue">
		/// The value to be set at the specified position
		/// </param>
		/// <param name="rowIndex">
		/// Requested position
		/// </param>
		/// <param name="columnIndex">
		/// Requested position
		/// </param>
		override public void l_setValue(object aValue, int rowIndex, int columnIndex)
		{
		}
		
		public IEnumerator GetEnumerator()
		{
			return m_cmdList.GetEnumerator();
		}

		/// <summary>
		/// Command group property
		/// </summary>
		/// <value>
		/// getter: the command group
		/// setter: sets the new command group and fires model changed
		/// </value>
		public CXCommandGroup CmdGroup
		{
			get { return cmdGroup; }
			// Assigning the same group again does nothing, so no rebuild or structure event is
			// fired.
			set { if (cmdGroup != value) SetCmdGroup ( value ); }
		}

		/// <summary>
		/// Property for the table columns model of the command group
		/// </summary>
		public CXSimpleTableColsModel CmdTableColsModel
		{
			get { return colsModel; }
		}

		/// <summary>
		/// This function finds out the row index of the specified command element
		/// </summary>
		/// <param name="aCmdEl">The element to search the row index for</param>
		/// <returns>The row index if found, -1 otherwise</returns>
		public int GetRowIndexOf( CXCommandElement aCmdEl )
		{
			int retVal = -1;
			for ( int i=0; i<RowCount; i++ )
			{
				CXCommandElement currEl = (CXCommandElement)m_cmdList[i];
				if (currEl == aCmdEl)
				{
					retVal = i;
					break;
				}
			}
			return retVal;
		}

		private void SetCmdGroup ( CXCommandGroup aCmdGroup )
		{
			// The handler is detached from the old group first so that its later changes no longer
			// refill this table.
			if (cmdGroup != null)
			{
				cmdGroup.CommandGroupChangedEvent -= new CXCommandGroupChangedEventHandler(OnCmdGrpChanged_cmdGrp);
			}
			cmdGroup = aCmdGroup;
			if (cmdGroup != null)
			{
				cmdGroup.CommandGroupChangedEvent += new CXCommandGroupChangedEventHandler(OnCmdGrpChanged_cmdGrp);
			}
			// The list is rebuilt before the structure event so listeners read the new rows.
			FillCmdList();
			fireTableStructureChanged();
		}

		/// <summary>
		/// This function fills the CmdList
		/// </summary>
		private void FillCmdList()
		{
			m_cmdList.Clear();
			if ( cmdGroup != null )
			{
				// A group without subgroups is copied element by element with no separator rows.
				if ( IsSimpleGrp() )
				{
					foreach ( CXCommandElement aCmdEl in cmdGroup ) m_cmdList.Add(aCmdEl);
				}
				else
				{
					// if the grp contains at least 1 subgrp, we need a menu to have the separators
					CXContextMenu ctxMen = new CXContextMenu();
					// Subgroups are flattened through a temporary context menu so separators land
					// where the menu would place them.
					CXMenuHelper.fill ( ctxMen, cmdGroup );
					ctxMen.checkSeparators();
					for ( int i=0; i<ctxMen.MenuItems.Count; i++ )
					{
						CXMenuItem menIt = (CXMenuItem)ctxMen.MenuItems[i];
						if ( menIt.CmdElement != null )
						{
							// Menu items with a command element become rows; those without one are
							// separators.
							m_cmdList.Add ( menIt.CmdElement );
						}
						else
						{
							// element is a separator; due to check, we now that only a single separator is present
							// between 2 real menuitems or at the beginning or at the end
							// If the list is not empty we must add the separator unless the last added object is also
							// a separator
							if ( m_cmdList.Count > 0 && !(m_cmdList[m_cmdList.Count-1] is CXManSepCommand) ) m_cmdList.Add(new CXManSepCommand());
						}
					}
					// remove separators at the end
					for ( int i=RowCount-1; i >= 0; i-- )
					{
						if ( m_cmdList[i] is CXManSepCommand ) m_cmdList.RemoveAt(i);
						else break;
					}
					// The temporary menu is released after its elements have been copied out.
					ctxMen.L_Dispose();
					ctxMen.Dispose();
				}
			}
		}

		private bool IsSimpleGrp()
		{
			// Only direct children are checked; a single subgroup is enough to need separators.
			foreach ( CXCommandElement aCmdEl in cmdGroup ) if (aCmdEl is CXCommandGroup) return false;
			return true;
		}

		// event handlers from command group
		private void OnCmdGrpChanged_cmdGrp(object sender, CXCommandGroupChangedEventArgs e)
		{
			// Any change in the group rebuilds the whole list rather than patching it.
			FillCmdList();
			fireTableStructureChanged();
		}
	}
}
