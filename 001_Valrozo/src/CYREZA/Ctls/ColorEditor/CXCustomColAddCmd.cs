using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.ColorEditor
{
	/// <summary>
	/// Represents a 'add custom color command', used in the color control context menu.
    /// </summary>
    public class CXCustomColAddCmd : Valrozo.CYREZA.Cmd.CXGenericCommand
    {
        /// <summary>
        /// The user color control.
        /// </summary>
        private CXUserColorCtl m_colCtl;

        /// <summary>
		/// Constructor.
		/// </summary>
        public CXCustomColAddCmd(CXUserColorCtl aColCtl)
		{
            m_colCtl = aColCtl;
			// The name is fixed; the text comes from resources under "cmdColCtlCustomColAdd".
			L_Init();
		}

		
		/// <summary>
		/// Overload for the L_Dispose method.
		/// </summary>
		public override void L_Dispose()
		{
			if( !L_IsDisposed )
			{
                m_colCtl = null;
				base.L_Dispose ();
			}
		}
	

		/// <summary>
		/// Initalisation. Called from the ctor.
		/// </summary>
		private void L_Init()
		{
			this.Name = "cmd" + "CustomColNew";
			this.Text = CXResMan.RTM.GetString ("cmdColCtlCustomColAdd");
		}


		/// <summary>
		/// Overload for the abstract method from the base class.
		/// Performs the correct action.
		/// </summary>
		public override void perform()
		{
            // Throws after L_Dispose, which clears the control reference.
            m_colCtl.AddCurrentColorToCustomColors();
		}
    }
}
