using System.Windows.Forms;


namespace Valrozo.CYREZA.Cmd
{
	/// <summary> This class extends the base class CXGenericCommand by properties and methods to
	/// allow to link the command with system commands, for example menu items or
	/// buttons.
	/// </summary>
	public class CXExpandedCommand : CXGenericCommand
	{
        public CXExpandedCommand()
            : base()
        {
            L_Init();
        }

        /// <summary>Releases the link to the ToolStripItem.</summary>
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                m_tsItem = null;
                base.L_Dispose();
            }
        }

        private void L_Init()
        {
            Name = "";
            Text = "";
            m_tsItem = null;
        }

		/// <summary> Returns the ToolStripItem which is linked to the command.
		/// </summary>
		public ToolStripItem ToolStripItem
		{
			get
			{
                return m_tsItem;
			}			
		}

        /// <summary>
        /// Sets the incoming ToolStripItem as linked control to the command.
        /// </summary>
        /// <param name="aTSItem"></param>
        protected void SetToolStripItem(ToolStripItem aTSItem)
        {
            m_tsItem = aTSItem;
        }


		/// <summary> This method executes the command and has to be overwritten for specific
		/// behaviour.
		/// </summary>
		public override void  perform()
		{
		}

        private ToolStripItem m_tsItem;
    }
}
