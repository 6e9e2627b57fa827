//###########################################################
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Valrozo.Ctls.DesPage
{
    /// <summary>
    /// Base-Class of all Tools shown in the TWin-DesignWindow
    /// </summary>
    public class GenTool : ContainerControl
    {
        // Ctor
        //##########
        /// <summary>
        /// Ctor
        /// </summary>
        public GenTool(TWin.Design aDesWin)
        {
            // Tools are not selectable, so clicking them does not take focus as a control.
            InitializeComponent();

            SetStyle(ControlStyles.Selectable, false);

            // Kept for derived tools, which reach it through DesignWindow.
            m_desWin = aDesWin;

            L_Init();
        }

        //# Overrides I_Disposable
        //######################################################################
        /// <summary>
        /// 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private Container components = null;

        //# I N I T I A L I Z E 
        //###################################################################
        //###################################################################
        //###################################################################
        //###################################################################
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly",
            Justification = "For internal, windows interface based classes implement I_Disposable and IDisposable")]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// 
        /// </summary>
        private void L_Init()
        {
            Margin = new Padding(0);
            Padding = new Padding(0);
            // A tool starts hidden; whoever owns it decides when to show it.
            Visible = false;
        }

        //#  O V E R R I D E S
        //###################################################################
        //###################################################################
        //###################################################################
        //###################################################################
        /// <summary>
        /// 
        /// </summary>
        public virtual void SaveState(Dictionary<String, String> aValDict)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        public virtual void RestoreState(Dictionary<String, String> aValDict)
        {
        }

        // PROPS
        //###################################################################
        /// <summary>
        /// 
        /// </summary>
        internal String PageTypeName
        {
            get { return m_pageTypeName; }
            set { m_pageTypeName = value; }
        }
        

        /// <summary>
        /// 
        /// </summary>
        protected TWin.Design DesignWindow { get { return m_desWin; } }
        #region Multicast
        // MultiCasten see on your own risk
        //##-------------------------------
        /// <summary>
        /// Multicast from sender to all GenDesPages...
        /// </summary>
        public virtual void register(GenDesPage aDesPage) { }
        /// <summary>
        /// Multicast from sender to all GenDesPages...
        /// </summary>
        public virtual void unregister(GenDesPage aDesPage) { }
        /// <summary>
        /// Multicast from sender to all GenDesPages...
        /// </summary>
        public virtual void synchronizeWith(GenDesPage aDesPage) { }
        #endregion Multicast

        //#  M E M B E R S
        //###################################################################
        //###################################################################
        //###################################################################
        //################################################################### 
        TWin.Design    m_desWin;
        /// <summary>
        /// Set from inside the assembly only; nothing in this class reads it.
        /// </summary>
        String         m_pageTypeName;

    }
}
