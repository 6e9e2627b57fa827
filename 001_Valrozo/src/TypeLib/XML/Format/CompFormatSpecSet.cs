/*
 * Holds per-component format specs for the display cell, the title header and the detail header,
 * and the multi-line setting. Each spec is created on first access and given this set as its
 * owner. GetDisplayMultiLine resolves an inherit setting by walking up the component's parents and
 * stores the result.
 */
using Valrozo.CYREZA.Ctls.Table.UI;

namespace Valrozo.TypeLib.XML.Format
{
	public class CompFormatSpecSet
	{
		#region fields

		/// <summary>
		/// inherit means the value is taken from the parent component the first time
		/// GetDisplayMultiLine is called.
		/// </summary>
		private CellIsMultiLine m_displayMultiLine = CellIsMultiLine.inherit;
		private CompDisplayFormatSpec m_displayFormatSpec;
		private CompHeaderFormatSpec m_titleFormatSpec;
		private CompHeaderFormatSpec m_detailFormatSpec;

		#endregion

		#region c'tors and de'ctor

		public CompFormatSpecSet()
		{
			L_Init();
		}

		/// <summary>
		/// Disposes only the specs that have been created. The fields keep their references
		/// afterwards.
		/// </summary>
		public void L_Dispose()
		{
			if (m_displayFormatSpec != null)
			{
				m_displayFormatSpec.L_Dispose();
			}

			if (m_titleFormatSpec != null)
			{
				m_titleFormatSpec.L_Dispose();
			}

			if (m_detailFormatSpec != null)
			{
				m_detailFormatSpec.L_Dispose();
			}
		}

		private void L_Init()
		{
			m_displayMultiLine = CellIsMultiLine.inherit;
		}

		#endregion


		/// <summary>
		/// Created lazily on first access, so reading this property always allocates a spec if none
		/// exists yet.
		/// </summary>
		public CompDisplayFormatSpec DisplayFormatSpec
		{
			get
			{
				if (m_displayFormatSpec == null)
				{
					m_displayFormatSpec = new CompDisplayFormatSpec(this);
				}

				return m_displayFormatSpec;
			}
		}

		public CompHeaderFormatSpec TitleFormatSpec
		{
			get
			{
				if (m_titleFormatSpec == null)
				{
					m_titleFormatSpec = new CompHeaderFormatSpec(this, CompHeaderFormat.HeaderType.Title);
				}
				
				return m_titleFormatSpec;
			}
		}

		public CompHeaderFormatSpec DetailFormatSpec
		{
			get
			{
				if (m_detailFormatSpec == null)
				{
					m_detailFormatSpec = new CompHeaderFormatSpec(this, CompHeaderFormat.HeaderType.Detail);
				}
				
				return m_detailFormatSpec;
			}
		}

		internal CellIsMultiLine DisplayMultiLine
		{
			get {return m_displayMultiLine;}
			set {m_displayMultiLine = value;}
		}

		/// <summary>
		/// If the setting is inherit, the value is resolved through aComp's parent and written back
		/// into m_displayMultiLine. Later calls then return the stored value without walking again.
		/// With no parent, inherit is returned unchanged.
		/// </summary>
		public CellIsMultiLine GetDisplayMultiLine(Valrozo.Model.Component aComp)
		{
			if (m_displayMultiLine == CellIsMultiLine.inherit)
			{
				// aComp must be non-null because its Parent is read straight away.
				Valrozo.Model.Component lH = aComp.Parent;
				if (lH != null)
				{
					// A Project parent ends the chain with no. For example, a component directly
					// under the project resolves to no.
					Valrozo.Model.Project lP = lH as Valrozo.Model.Project;
					if (lP != null)
					{
						m_displayMultiLine = CellIsMultiLine.no;
					}
					else
					{
						// A component parent is asked recursively. If the parent holds yes, this
						// set stores yes; if the parent also inherits, the walk continues upward.
						m_displayMultiLine = lH.UIFormatSpecs.GetDisplayMultiLine(lH);
					}
				}
			}

			// The value may be inherit only when the component has no parent.
			return m_displayMultiLine;
		}
	}
}
