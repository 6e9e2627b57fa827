using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.TabC
{
    /// <summary>
    /// Clasa care descrie o pagina pentru controlul tabbed pane
    /// </summary>
	public class CXTabPage : System.Windows.Forms.ContainerControl {
        #region - Constructori

        /// <summary>
		/// Constructorul fara parametri al clasei
		/// </summary>
		public CXTabPage() {
			InitializeComponent();
			// The label must exist before Text and Visible are set below, because both setters use
			// it.
			myTabLabel = new CXTabLabel(this);
			myTabColl = null;
			m_tabImageName = null;
			toolTipTxt = null;
			// calls page property changed
			Text = null;
			// calls page property changed
			Visible = true;
		}

		/// <summary>
		/// Constructorul cu un parametru al clasei, textul paginii
		/// </summary>
		/// <param name="aPageTitle"></param>
		public CXTabPage(String aPageTitle)
			: this() {
			// calls page property changed
			Text = aPageTitle;
		}
        #endregion

        #region - Disposing

        /// <summary>
		/// Eliberarea resurselor
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Proprietate ce specifica ca resursele componentei au fost eliberate
		/// </summary>
		protected bool L_Disposed {
			get { return m_disposed; }
		}

		/// <summary>
		/// Metoda ce poate fi suprascrisa pentru a elibera resursele unui control ce mosteneste
		/// clasa CXTabPage
		/// </summary>
		public virtual void L_Dispose() {
			if (!L_Disposed) {
				myTabColl = null;

				// The label is used by Text, Visible and the context menu; after L_Dispose those
				// members throw.
				myTabLabel.L_Dispose();
				myTabLabel = null;

				m_tabImageName = null;
				
				m_disposed = true;
			}
		}
		#endregion

		#region component designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

        #region - Membri proprietati

        /// <summary>
		/// Proprietate pentru textul tabului
		/// </summary>
		public String Text {
			// The new modifier hides Control.Text, so only a reference typed as CXTabPage triggers
			// the tab recalculation.
			get { return base.Text; }
			set {
				base.Text = value;
				pagePropertyChanged("Text");
			}
		}

		/// <summary>
		/// Proprietate pentru vizibilitatea paginii
		/// </summary>
		public bool Visible {
			// This is logical tab visibility, separate from the control's own visibility, which is
			// reached through L_CoreVisible.
			get { return l_Visible; }
			set {
				if (l_Visible != value) {
					// aici am de tratat remove / add la colectie ...
					l_Visible = value;
					TabLabel.Visible = l_Visible;

					// daca am folderul de taburi ..
					if (myTabColl != null) {
						if (l_Visible) {
							// l-am facut vizibil -> daca abscent, devine tab curent
							if (myTabColl.TabbedPanel != null && myTabColl.TabbedPanel.CurrentPage == null)
								myTabColl.TabbedPanel.CurrentPage = this;
						} else {
							// am facut tabul invizibil -> trec la urmatorul vizibil din dreapta
							// sau la urmatorul vizibil din stanga
							myTabColl.chooseNextValidCurrentPageFrom(this);
						}
					}
				}
			}
		}


		/// <summary>
		/// Proprietate ce furnizeaza meniul de context pentru tab pagina
		/// </summary>
		public ContextMenu TabContextMenu {
			get { return myTabLabel.ContextMenu; }
			set { myTabLabel.ContextMenu = value; }
		}

		/// <summary>
		/// Proprietate pentru iconul tab paginii
		/// </summary>
		public String TabImageName {
			get { return m_tabImageName; }
			set {
				if (m_tabImageName != value) {
					m_tabImageName = value;
					pagePropertyChanged("TabImageName");
				}
			}
		}

		/// <summary>
		/// Proprietate pentru pagina curenta
		/// </summary>
		public int CurrIndex {
			get {
				if (TabColl != null)
					return TabColl.IndexOf(this);
				else
					return -1;
			}
		}

		/// <summary>
		/// Proprietate pentru textul tab tooltip-ului
		/// </summary>
		public String ToolTipText {
			get { return toolTipTxt; }
			set {
				toolTipTxt = value;
				pagePropertyChanged("TTipText");
			}
		}		
		#endregion

		#region - Proprietati internale

		/// <summary>
		/// Proprietate pentru vizibilitatea suport a paginii
		/// </summary>
		internal bool L_CoreVisible {
			// This is the real control visibility, used to show only the selected page's content.
			get { return base.Visible; }
			set { base.Visible = value; }
		}

		/// <summary>
		/// Proprietate ce pastreaza referinta catre colectoarul de taburi
		/// </summary>
		internal CXTabPageColl TabColl {
			get { return myTabColl; }
			set { myTabColl = value; }
		}

		/// <summary>
		/// Proprietate ce furnizeaza label-ul tabului
		/// </summary>
		internal CXTabLabel TabLabel {
			get { return myTabLabel; }
		}

		#region - Metode interne

		/// <summary>
		/// Metoda ce determina daca tabul curent este selectat curent in control
		/// </summary>
		/// <returns></returns>
		internal bool isCurrentPage() {
			if (myTabColl != null && myTabColl.TabbedPanel != null)
				return (myTabColl.TabbedPanel.CurrentPage == this);
			else
				return false;
		}
		#endregion
		#endregion

		#region - Event Handlers

		/// <summary>
		/// Handler-ul ajutator pentru reactionarea la schimbarile aparute in tab 
		/// </summary>
		/// <param name="aName"></param>
		private void pagePropertyChanged(String aName) {
			// A tooltip change does not affect tab size, so it causes no recalculation.
			if (myTabLabel.TabControl != null && !aName.Equals("TTipText"))
				myTabLabel.TabControl.RecalcTabsSizes();
		}
		#endregion

		// memebri privati

		private CXTabPageColl myTabColl;

		private CXTabLabel myTabLabel;

		private bool l_Visible;

		private string m_tabImageName;

		private string toolTipTxt;

		/// <summary>
		/// Indica daca obiectul a fost eliberat de resurse
		/// </summary>
		private Boolean m_disposed = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
	}
}
