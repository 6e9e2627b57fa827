/*
 * Describes one table column: its model index, width limits, header value, colors, renderers,
 * editor and sort state. Widths are clamped to the minWidth..maxWidth range, and changes to Width,
 * HeaderValue and CurrentSortOrder are reported through ColPropertyChangedEvent with the property
 * name and the old and new values. The internal no-event width methods report under the name
 * WidthNE. Setting a header or cell renderer also fills an empty display renderer slot with a
 * clone, and L_Dispose releases all renderers and the editor once.
 */
using System;
using System.Drawing;

namespace Valrozo.CYREZA.Ctls.Table.Model {
	public class CXTableColumn  {

		#region event/listener
	
		public event CXColPropertyChangedEventHandler ColPropertyChangedEvent;		

		#endregion
		

		#region Member
		
		// Status
		private bool m_disposed;

		// TableModel
		private int modelIndex;
		
		// size
		private int width;
		/// <summary>
		/// Width limits; the setters keep width and preferredWidth inside them.
		/// </summary>
		private int minWidth;
		private int preferredWidth;		
		private int maxWidth;
		/// <summary>
		/// Set by FixedWidth, which pins minWidth, maxWidth and preferredWidth to one value.
		/// </summary>
		private bool hasFixedWidth;

		// Some columns size are known depending on the rendered content.
		private bool m_hasCellDependentFixedWidth;

		// resize		
		private bool resizable;

		// multiline
		private bool isMultiLine;

		/// If true then incrementItem function allows to autocomplete input on this column
		private bool m_acceptsAutoInput;

		/// If true then column is sortable
		private bool m_isSortable;
		public enum SortOrder { None, Asc, Desc };
		private SortOrder m_currSortOrder;


		// appearance				
		private Object headerValue;

		private Color backColor;
		private Color foreColor;


		// renderer and editor

		/// Renderer for header
		private Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer headerCellRenderer;

		/// Renderer on cell
		private Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer cellRenderer;
		
		// renderer and editor that are really used
		/// Renderer for header, that is really used
		private Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer displayHeaderCellRenderer;
		/// <summary>
		/// Working copies, cloned from the renderers set through HeaderCellRenderer and
		/// CellRenderer or assigned directly.
		/// </summary>
		private Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer displayCellRenderer;
		private Valrozo.CYREZA.Ctls.Table.UI.Editor.ICXCellEditor cellEditor;
		private bool hasCellSpecificValueType;
		
		#endregion		
			
		#region constructor
		

		/// <summary>
		/// Defaults to model index 0 and width 75 with no renderer or editor.
		/// </summary>
		public CXTableColumn() :
		  this(0, 75, null, null ) {
		}
		
		public CXTableColumn( int aModelIndex) :
		  this(aModelIndex, 75, null, null ) {
		}
		
		public CXTableColumn( int aModelIndex, int aWidth) :
		  this(aModelIndex, aWidth, null, null ) {
		}
		
		/// <summary>
		/// The width is stored as given here, not clamped to the 15..2000 limits set below, and
		/// preferredWidth starts equal to it.
		/// </summary>
		public CXTableColumn( int aModelIndex, int aWidth, Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer aCellRenderer, Valrozo.CYREZA.Ctls.Table.UI.Editor.ICXCellEditor aCellEditor) {
		
			m_disposed = false;

			modelIndex = aModelIndex;
			width = aWidth;
			cellRenderer = aCellRenderer;
			cellEditor = aCellEditor;

			minWidth = 15;
			preferredWidth	= aWidth;
			maxWidth = 2000;
			hasFixedWidth = false;
			resizable = true;
			isMultiLine = false;
			

			// do not set default header
			headerValue = null;
			
			
			// default appearance
			backColor = Color.Empty;
			foreColor = Color.Empty;
			
			// general flags			
			hasCellSpecificValueType = false;

			// Is input auto completed if using editor incrementItem functions
			m_acceptsAutoInput = true;

			// Sorting
			m_isSortable = false;
			m_currSortOrder = SortOrder.None;

		}
		#endregion
		
		#region properties
		
		protected bool L_IsDisposed { 
			get {
				return m_disposed;
			}
		}
		
		/// <summary>
		/// Disposes the configured and display renderers and the editor, then nulls them; later
		/// calls do nothing because of the disposed flag.
		/// </summary>
		public virtual void L_Dispose() {
			
			if( !L_IsDisposed) {
				if( headerCellRenderer != null )
					headerCellRenderer.L_Dispose();
				headerCellRenderer = null;

				if( cellRenderer != null)
					cellRenderer.L_Dispose();
				cellRenderer = null;
				
				if( displayHeaderCellRenderer != null )
					displayHeaderCellRenderer.L_Dispose();
				displayHeaderCellRenderer = null;
				
				if( displayCellRenderer != null)
					displayCellRenderer.L_Dispose();
				displayCellRenderer = null;
				
				if( cellEditor != null)
					cellEditor.L_Dispose();
				cellEditor = null;
				
				m_disposed = true;
			}
			
		}
		
		
		public int ModelIndex { 
			set {
				modelIndex = value;
			}
			get {
					return modelIndex;
			}
		}
	
		public int Width {
			get {
				return width;
			}		
			set {
				int oldW = width;
				// With the default limits, setting 10 gives 15 and setting 3000 gives 2000; the
				// event fires only when the clamped value differs from the old one.
				width = Math.Min(Math.Max(value, minWidth), maxWidth);
				if( width != oldW)
					this.fireColPropChanged("Width", oldW, width);
			}
		}
		
		/// <summary>
		/// Listeners are still called, but under the property name WidthNE so they can tell it
		/// apart from a Width change.
		/// </summary>
		internal void setWidthWithoutEvent(int aWidth) {
			int oldW = width;
			width = Math.Min(Math.Max(aWidth, minWidth), maxWidth);
			if( width != oldW)
				this.fireColPropChanged("WidthNE", oldW, width);
		}
		
		
		public int MinWidth {
			get {
				return minWidth;
			}
			// Negative values become 0; width and preferred width are raised through their setters
			// if now below the minimum, so a raised width fires a Width event.
			set {
				minWidth = Math.Max(value, 0);
				if( width < minWidth)
					Width = minWidth;
				if( preferredWidth < minWidth)
					PreferredWidth = minWidth;				
			}
		}
		

		public int PreferredWidth {
			get {
				return preferredWidth;
			}
			set {
				preferredWidth = Math.Min(Math.Max(value, minWidth), maxWidth);
			}
		}
		
			
		/// <summary>
		/// Never set below minWidth; width and preferred width are lowered if they exceed the new
		/// maximum.
		/// </summary>
		public int MaxWidth {
			get {
				return maxWidth;
			} 
			set {
				maxWidth = Math.Max(minWidth,  value);
				if( width > maxWidth)
					Width = maxWidth;			
				if( preferredWidth > maxWidth)
					PreferredWidth = maxWidth;
			}
		}
		
		/// <summary>
		/// A negative value clears the fixed flag and allows resizing again but leaves the pinned
		/// limits as they are; any other value pins min, max and preferred width and disables
		/// resizing. The getter returns -1 when not fixed.
		/// </summary>
		public int FixedWidth {
			set {
				if( value < 0) {
					hasFixedWidth = false;
					resizable = true;
				} else {
					hasFixedWidth = true;				
					maxWidth = value;
					minWidth = value;					
					preferredWidth = value;
					resizable = false;
					
					// to set the with
					Width = value;
				}
			}
			
			get {
				if( hasFixedWidth)
					return maxWidth;
				else
					return -1;
			}
		}
	
		/// <summary>
		/// Same pinning as FixedWidth, but the width change is reported as WidthNE.
		/// </summary>
		internal void SetFixedWidthWithoutEvent(int aWidth) {			
			hasFixedWidth = true;
			maxWidth = aWidth;
			minWidth = aWidth;			
			preferredWidth = aWidth;
			resizable = false;			
			setWidthWithoutEvent( aWidth );
		}
		
		/// <summary>
		/// True fixes the column at its current width; false has the same effect as FixedWidth =
		/// -1.
		/// </summary>
		public bool HasFixedWidth {
			set {
				this.FixedWidth = value ? width : -1;
			}
			get {
				return hasFixedWidth;
			}
		}

		public bool HasCellDependentFixedWidth {
			set {
				m_hasCellDependentFixedWidth = value;
			}
			get {
				return m_hasCellDependentFixedWidth;
			}
		}

		
		public bool Resizable {
			set {
				resizable = value;
			}
			get {
				return resizable;
			}
		}
		

		public bool IsMultiLine {
			set {
				isMultiLine = value;
			}
			get {
				return isMultiLine;
			}
		}
		
		
		/// <summary>
		/// Object != compares references, so a new but equal boxed value still fires the event.
		/// </summary>
		public Object HeaderValue {
			set {
				if( headerValue != value) {
					Object oldVal = headerValue;
					headerValue = value;
					this.fireColPropChanged("HeaderValue", oldVal, headerValue);
				}
			}
			
			get {
			 	return headerValue;
			}
			
		}
		
		
		
		public Color BackColor {
			set {
				backColor = value;
			}
			
			get {
				return backColor;
			}
		}
		
		public Color ForeColor {
			set {
				foreColor = value;
			}
			
			get {
				return foreColor;
			}
		}

		
		/// <summary>
		/// A null renderer also clears the display renderer; a non-null one is cloned into the
		/// display slot only if that slot is empty, so replacing a renderer keeps any existing
		/// display renderer.
		/// </summary>
		public Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer HeaderCellRenderer {
			set {
				headerCellRenderer = value;
				if( headerCellRenderer == null)
					displayHeaderCellRenderer = null;
				else if( displayHeaderCellRenderer == null)
					displayHeaderCellRenderer = (Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer ) headerCellRenderer.Clone();
			}
			
			get {
				return headerCellRenderer;
			}
		}
	
	
		/// <summary>
		/// Same cloning rule as HeaderCellRenderer.
		/// </summary>
		public Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer CellRenderer {
			set {
				cellRenderer = value;
				if( cellRenderer == null)
					displayCellRenderer = null;
				else if( displayCellRenderer == null)
					displayCellRenderer = (Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer ) cellRenderer.Clone();
			}
					
			get {
				return cellRenderer;
			}
		}
		
		public Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer DisplayHeaderCellRenderer {
			set {
				displayHeaderCellRenderer = value;
			}
			
			get {
				return displayHeaderCellRenderer;
			}
		}
		
		public Valrozo.CYREZA.Ctls.Table.UI.Renderer.ICXTableCellRenderer DisplayCellRenderer {
			set {
				displayCellRenderer = value;
			}
			
			get {
				return displayCellRenderer;
			}
		}
		
		public Valrozo.CYREZA.Ctls.Table.UI.Editor.ICXCellEditor CellEditor {
			set {
				cellEditor = value;
			} 
			
			get {
				return cellEditor;
			}
		}
		
		
		public bool HasCellSpecificValueType {
			set {
				hasCellSpecificValueType = value;
			}
			
			get {
				return hasCellSpecificValueType;
			}
		}


		public bool AcceptsAutoInput {
			set {
				m_acceptsAutoInput = value;
			}

			get {
				return m_acceptsAutoInput;
			}
		}

		public bool IsSortable {
			set {
				m_isSortable = value;
			}

			get {
				return m_isSortable;
			}
		}

		/// <summary>
		/// Fires under the name CurrentSortOrder only when the order actually changes.
		/// </summary>
		public SortOrder CurrentSortOrder {
			set {
				if( m_currSortOrder != value) {
					SortOrder oldVal = m_currSortOrder;
					m_currSortOrder = value;
					// fire the event
					this.fireColPropChanged( "CurrentSortOrder", oldVal, m_currSortOrder);
				}
			}

			get {
				return m_currSortOrder;
			}
		}

		#endregion

		#region functions
	
		/// Computes the width for the column that would be changed by aDelta
		public int getPossibleWidthChange(int aDelta) {
			// Returns the clamped change, not the new width: width 100, limits 15..2000 and delta
			// -90 gives 10, clamped to 15, so the result is -85.
			int newW = width + aDelta;
			newW = Math.Min(Math.Max(newW, minWidth), maxWidth);
			return newW - width;
		}
		#endregion
		
		#region eventHandling
		/// <summary>
		/// Virtual so a subclass can intercept every property change before ColPropertyChangedEvent
		/// is raised.
		/// </summary>
		protected virtual  void fireColPropChanged( String aName, Object anOldVal, Object aNewVal) {
			CXColPropertyChangedEventArgs ea = new CXColPropertyChangedEventArgs(aName, anOldVal, aNewVal);
			OnColPropertyChangedEvent( ea);
		}
		
		private void OnColPropertyChangedEvent( CXColPropertyChangedEventArgs e) {
			if( ColPropertyChangedEvent != null)
				ColPropertyChangedEvent(this, e);
		}
		#endregion
	}
  
}
