using System;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.Theme;


namespace Valrozo.Ctls.DesPage.Cmd
{
	/// <summary>Eine Basisklasse für Kommandos eines Designfensters.</summary>
	public class ExpandedDesWinCmd: CXExpandedCommand
	{
		private Design m_desWin;


		/// <summary>Konstruktor mit einem Designfenster als Parameter.</summary>
		/// <param name="aDesWin">das Designfenster</param>
		public ExpandedDesWinCmd(Design aDesWin)
		{
			m_desWin = aDesWin;

			// L_Init is private here, so the derived L_Init methods run separately after this one.
			L_Init();
		}

		/// <summary>Interne Freigabe.</summary>
		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				// Detach from the theme singleton first; it outlives this command and would
				// otherwise keep calling SetUIColors on a released command.
				CXUITheme.SInst.ColorsChangedEvent -= new EventHandler(OnColorsChangedEvent_Theme);

				m_desWin = null;

				base.L_Dispose();
			}
		}

		/// <summary>Initialisierung der Variablen und des UI-Input-Handlings</summary>
		private void L_Init()
		{
			// Every theme color change reaches SetUIColors for as long as the command is not
			// disposed.
			CXUITheme.SInst.ColorsChangedEvent += new EventHandler(OnColorsChangedEvent_Theme);
		}

		/// <summary>Diese Method kümmert sich um die Einstellung aller UI-Farben.</summary>
		protected virtual void SetUIColors()
		{ }



		/// <summary>Liefert das Designfenster, für das dieser Befehl gilt.</summary>
		internal Design DesignWindow
		{
			get { return m_desWin; }
		}

		#region Event Handler

		private void OnColorsChangedEvent_Theme(Object sender, EventArgs e)
		{
			SetUIColors();
		}

		#endregion
	}
}
