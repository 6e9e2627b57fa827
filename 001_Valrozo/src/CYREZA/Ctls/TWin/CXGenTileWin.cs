/*
 * Base container control for dockable tile windows that tracks its own visibility, minimum size,
 * image name and short description, and raises an event when any of these changes. When the
 * control sits on a CXTabPage, setting Visible selects that page and shows or hides its enclosing
 * CXMultiTileWin instead of toggling the control itself. Saved state is stored under the caller's
 * key path plus Name, using the key "Vis". A CXWinTileCmd is created on first access and then
 * mirrors Text and ImageName. l_close disposes that command and detaches the theme-colour handler
 * that L_Init attaches, so it must run when the window closes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Ctls.Panel;
using Valrozo.CYREZA.Ctls.TabC;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Cmd;
using Valrozo.Main;


namespace Valrozo.CYREZA.Ctls.TWin {
	public class CXGenTileWin : System.Windows.Forms.ContainerControl, ICXTileWin, ICXMinSize, ICXStatePersistComp {
		#region -- Felder --------------------------------------------------------
		private System.ComponentModel.Container components = null;

		private string m_imageName;
		private System.Windows.Forms.Keys m_shortcutKeys;

        private string shortDesc;

        /// <summary>
        /// Own visibility flag. Only the Visible setter changes it, and only when the control is
        /// not on a CXTabPage. L_Visible exposes it.
        /// </summary>
        private bool l_Visible;

        private int minWidth;
        private int minHeight;

        private CXWinTileCmd winTileCommand;

        /// <summary>
        /// Hidden helper button that takes focus for setInnerFocus. It exists only while
        /// HasUtilFocusElement is set to true.
        /// </summary>
        private Button utilFocusElement;

		#endregion

		#region -- Konstruktoren -------------------------------------------------

		public CXGenTileWin() {
			// Dieser Aufruf ist für den Windows.Forms-Designer erforderlich.
			InitializeComponent();

            // Double buffering, user painting and painting only in WM_PAINT reduce flicker when
            // tiles are resized or redrawn.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            L_Init();
		}
		#endregion

		#region -- Disposition ---------------------------------------------------
		
        /// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Managed components are released only on explicit disposal. The finalizer path goes
			// straight to the base class.
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
		}
		#endregion

        private void L_Init() {
            // Both flags start out true, so the first Visible(false) call counts as a change and
            // raises the event.
            base.Visible = true;
            l_Visible = true;
            minWidth = 0;
            minHeight = 0;
            winTileCommand = null;
            utilFocusElement = null;

            // The singleton theme keeps a reference to this handler, which keeps the window
            // reachable until l_close removes it.
            CXUITheme.SInst.ColorsChangedEvent += new EventHandler(OnColorsChangedEvent_Theme);
        }
		#endregion

		#region ICXTileWin properties
		public string ShortDesc {
			get { return shortDesc; }
			set {
                shortDesc = value;
                // Raises TextChanged instead of a separate event. OnTextChanged then copies Text,
                // not ShortDesc, to the tile command.
                OnTextChanged(new EventArgs());
            }
		}

		public string ImageName {
			get { return m_imageName; }
			set {
                // An equal value returns early, so no event fires and the command is left
                // untouched.
                if (m_imageName != value) {
                    m_imageName = value;
                    if (winTileCommand != null) winTileCommand.ImageName = m_imageName;
                    FireImageNameChanged();
                }
            }
		}
        public virtual IButtonControl AcceptButton {
            get { return null; }
		}

		public virtual CXStatusInfo StatusInfo {
			get { return null; }
		}

		public Keys ShortcutKeys {
			get { return m_shortcutKeys; }
			set { m_shortcutKeys = value; }
		}

        public CXWinTileCmd WinTileCommand {
            get {
                // Created lazily. ImageName and OnTextChanged push values to it only after this
                // first access.
                if (winTileCommand == null) winTileCommand = new CXWinTileCmd(this);
                return winTileCommand;
            }
        }

        public virtual string preferredMultiTileWinName() { return null; }

        public virtual bool preferredVisibleState() { return false; }

        public virtual void setInnerFocus() {
			// Prefers the hidden helper button. Otherwise the control selects itself only if focus
			// is not already on it or a child, so a focused child keeps its focus.
			if (HasUtilFocusElement) utilFocusElement.Select();
			else if (!ContainsFocus) Select();
		}

		public void restoreVisibleState(ArrayList al, ICXPropStorage propStore) {
			// The caller's key path is copied so that appending Name leaves the passed list
			// unchanged. For example, ["Main"] with Name "twCompBox" becomes ["Main",
			// "twCompBox"].
			ArrayList lKeyList = new ArrayList(al);
			lKeyList.Add(Name);
			if (propStore.hasPropertyValue(lKeyList, "Vis")) {
				Visible = propStore.getPropertyValue(lKeyList, "Vis", true);
			}
			else {
				// Without a stored "Vis" entry, the subclass's preferredVisibleState decides,
				// which is false unless overridden.
				Visible = preferredVisibleState();
			}
		}

        public virtual bool l_beforeClose() { return true; }

        public virtual void l_close() {
            if (winTileCommand != null) {
                winTileCommand.L_Dispose();
                winTileCommand = null;
            }

            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in L_Init.
            CXUITheme.SInst.ColorsChangedEvent -= new EventHandler(OnColorsChangedEvent_Theme);
        }

        public virtual bool l_beforeMove(CXMultiTileWin aTargetMTWin, int aTargetIndex) { return true; }

        public virtual void l_afterMove() { }

        public virtual void mtwVisibleChanged(CXMultiTileWin aMTWin) { }

        #region ICXMinSize properties
		/// <summary>
		/// Hides Control.Visible, so this routing applies only to calls made through a
		/// CXGenTileWin-typed reference.
		/// </summary>
		public bool Visible {
			get {
                return base.Visible;
			}
			set {
                // On a tab page, visibility means selecting the page and showing the
                // CXMultiTileWin that hosts the tab panel. l_Visible and L_VisibleChangedEvent are
                // not touched in this branch.
                CXTabPage lTabPage = Parent as CXTabPage;
                if (lTabPage != null) {
                    if (lTabPage.TabColl != null) {
                        CXMultiTileWin lMTWin = lTabPage.TabColl.TabbedPanel.Parent as CXMultiTileWin;
                        if (value) {
                            lTabPage.TabColl.TabbedPanel.CurrentPage = lTabPage;
                            lMTWin.Visible = true;
                        } else {
                            // Hiding has an effect only when this page is the current one and the
                            // multi-tile window auto-hides. Otherwise the request is ignored.
                            if (lTabPage.TabColl.TabbedPanel.CurrentPage == lTabPage) {
                                if (lMTWin.AutoHide) lMTWin.Visible = false;
                            }
                        }
                    }
                } else {
                    // An unchanged value returns early, so L_VisibleChangedEvent fires only on a
                    // real change.
                    if (l_Visible != value) {
                        l_Visible = value;
                        base.Visible = value;
                        OnL_VisibleChangedEvent(new EventArgs());
                    }
                }
			}
		}
        public bool L_Visible {
            get { return l_Visible; }
        }

		public int MinWidth {
			get { return minWidth; }
			set {
                // MinSizeChangedEvent fires only when the width actually changes.
                if (minWidth != value) {
                    minWidth = value;
                    OnMinSizeChangedEvent(new EventArgs());
                }
            }
		}

		public int MinHeight {
			get { return minHeight; }
			set {
                // MinSizeChangedEvent fires only when the height actually changes.
                if (minHeight != value) {
                    minHeight = value;
                    OnMinSizeChangedEvent(new EventArgs());
                }
            }
		}
        #endregion ICXMinSize properties

        public virtual void saveState(ArrayList al, ICXPropStorage propStore) {
			ArrayList lKeyList = new ArrayList(al);
			lKeyList.Add(Name);

			// Writes the current base visibility under the same key path and key that restoreState
			// reads.
			propStore.setPropertyValue(lKeyList, "Vis", Visible);
		}

		public virtual void restoreState(ArrayList al, ICXPropStorage propStore) {
			ArrayList lKeyList = new ArrayList(al);
			lKeyList.Add(Name);
			// Same logic as restoreVisibleState, but virtual so that subclasses can save and
			// restore more.
			if (propStore.hasPropertyValue(lKeyList, "Vis")) Visible = propStore.getPropertyValue(lKeyList, "Vis", true);
			else Visible = preferredVisibleState();
		}
		#endregion ICXTileWin properties

		#region protected Properties -------------------------------------------------
		protected bool HasUtilFocusElement {
			get { return (utilFocusElement != null); }
			set {
				if (value && utilFocusElement == null) {
					utilFocusElement = new Button();
					// The 5×5 button sits at (-10,-10), outside the client area, so it can hold
					// focus without being seen.
					utilFocusElement.Size = new Size(5, 5);
					utilFocusElement.Location = new Point(-10, -10);
					Controls.Add(utilFocusElement);
				} else if (!value && utilFocusElement != null) {
					CXWAUtil.WARemoveCtl(this, utilFocusElement);
					utilFocusElement = null;
				}
			}
		}
		#endregion protected Properties

		#region protected Methoden ---------------------------------------------------
        protected CXMultiTileWin GetMultiTileWin() {
            return GetMultiTileWin(this);
        }

        /// <summary>
        /// Walks up the parent chain, starting with the control itself, and returns the first
        /// CXMultiTileWin. Returns null if the top is reached without finding one.
        /// </summary>
        private CXMultiTileWin GetMultiTileWin(Control aCtl) {
            if (aCtl is CXMultiTileWin) return aCtl as CXMultiTileWin;
            if (aCtl.Parent == null) return null;
            return GetMultiTileWin(aCtl.Parent);
        }

        protected virtual void adjustCtls() { }

        protected virtual void CalcPrefCtlSizes() { }

        protected virtual void OnThemeColorsChanged() { }

		protected virtual void SetTypeHelp() {
			CXWinApplication.CurrentApplication.HelpManager.setTypeHelp(GetType());
		}

        protected void SetStatusInfo() {
            SetStatusInfo(this);
        }

        protected void SetStatusInfo(ICXTileWin aTileWin) {
            MainForm lAppForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;

            lAppForm.SetTWinStatusInfo(aTileWin);
        }

        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);
            // Preferred sizes are recalculated before adjustCtls, so an adjustCtls override can
            // use them.
            CalcPrefCtlSizes();
            adjustCtls();
        }

        protected override void OnResize(EventArgs ea) {
            // Layout is skipped while the parent form is minimized. A control without a parent
            // form always adjusts.
            if (ParentForm == null || (ParentForm != null && ParentForm.WindowState != FormWindowState.Minimized)) {
                // Reading Handle forces the window handle to exist, which BeginInvoke requires.
                // The value itself is not used.
                IntPtr taunichtSchadeTrotzWarning = Handle;
                // adjustCtls runs later from the message queue, after this resize and
                // base.OnResize have finished.
                BeginInvoke(new MethodInvoker(adjustCtls));
            }
            base.OnResize(ea);
        }

        protected override void OnClick(EventArgs ea) {
            base.OnClick(ea);
            // A click registers this window's type with the help manager as the current help
            // context.
            SetTypeHelp();
        }

		protected override void OnMouseDown(MouseEventArgs mea) {
			base.OnMouseDown(mea);
			// Any mouse press inside the tile moves focus through setInnerFocus.
			setInnerFocus();
		}

        protected override void OnTextChanged(EventArgs ea) {
            base.OnTextChanged(ea);
            if (winTileCommand != null) winTileCommand.Text = Text;
        }

        private void OnColorsChangedEvent_Theme(object sender, EventArgs e) {
            OnThemeColorsChanged();
        }

        private Valrozo.CYREZA.Ctls.Panel.CXMinSizeChangedEventHandler minSizeChangedHandler;
        public event CXMinSizeChangedEventHandler MinSizeChangedEvent {
            // The delegate is combined under a lock on this instance. OnMinSizeChangedEvent calls
            // it with the sender set to this control.
            add { lock(this) { minSizeChangedHandler = (CXMinSizeChangedEventHandler) Delegate.Combine(minSizeChangedHandler, value); } }
            remove { lock(this) { minSizeChangedHandler = (CXMinSizeChangedEventHandler) Delegate.Remove(minSizeChangedHandler, value); } }
        }

        protected virtual void OnMinSizeChangedEvent(EventArgs e) {
            if (minSizeChangedHandler != null) minSizeChangedHandler(this, e);
        }

        private CXVisibleChangedEventHandler visibleChangedHandler;
        public event CXVisibleChangedEventHandler L_VisibleChangedEvent {
            add { lock(this) { visibleChangedHandler = (CXVisibleChangedEventHandler) Delegate.Combine(visibleChangedHandler, value); } }
            remove { lock(this) { visibleChangedHandler = (CXVisibleChangedEventHandler) Delegate.Remove(visibleChangedHandler, value); } }
        }

        protected virtual void OnL_VisibleChangedEvent(EventArgs e) {
            if (visibleChangedHandler != null) visibleChangedHandler(this, e);
        }

        private EventHandler imageNameChangedHandler;
        public event EventHandler ImageNameChangedEvent {
            add { lock(this) { imageNameChangedHandler = (EventHandler) Delegate.Combine(imageNameChangedHandler, value); } }
            remove { lock(this) { imageNameChangedHandler = (EventHandler) Delegate.Remove(imageNameChangedHandler, value); } }
        }

        private void FireImageNameChanged() {
            OnImageNameChanded(EventArgs.Empty);
        }
        private void OnImageNameChanded(EventArgs e) {
            if (imageNameChangedHandler != null) imageNameChangedHandler(this, e);
        }
		#endregion protected Methoden

        #region ICXTileWin Members

        /// <summary>
        /// Explicit interface members forward to the inherited Control Name, Enter and TextChanged.
        /// </summary>
        string ICXTileWin.Name {
            get { return Name; }
            set { Name = value; }
        }

        event EventHandler ICXTileWin.Enter {
            add { Enter += value; }
            remove { Enter -= value; }
        }


        event EventHandler ICXTileWin.TextChanged {
            add { TextChanged += value; }
            remove { TextChanged -= value; }
        }

        #endregion
    }
}
