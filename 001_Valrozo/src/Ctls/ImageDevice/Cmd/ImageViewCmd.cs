using System;

using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA;


namespace Valrozo.Ctls.ImageDevice.Cmd
{
	/// <summary>
	/// Kommando für die Vergrößerung des Bilds vom vorgegebenen Imagedevice
	/// </summary>
	public class ImageViewCmd: CXCompositeCommand
	{
		#region InternalEnums

		/// <summary>
		/// Says which of the two radio groups the toolbar button toggles.
		/// </summary>
		public enum ToggleGroup
		{
			Size = 0,
			Position = 1
		}

		#endregion


		#region Variablen

		private Valrozo.Ctls.TWin.ImageDevice m_imDevice;		// vorgegebenes STN-Imagedevice

		private CXCommandGroup m_sizeCmdGroup;	// Gruppe zur Vergrößerung
		private CXCommandGroup m_posCmdGroup;	// Gruppe zur Positionseinstellung

		private CmdSimple m_cmdOptSize;		// auf Optimum vergrößern
		private CmdSimple m_cmdOriSize;		// auf Original vergrößern
		private CmdSimple m_cmdPosTopLeft;	// Bild in linker oberer Ecke rausnimmen
		private CmdSimple m_cmdPosCent;		// Bild zentrieren

		private ToggleGroup m_currToggleGroup;	// aktuelle Toogle-Gruppe fest merken

		#endregion


		#region Konstruktion/Destruktion

		/// <summary>
		/// Konstruktor mit dem genannten Imagedevice als Parameter.
		/// </summary>
		/// <param name="anImageDevice">das Imagedevice</param>
		public ImageViewCmd(Valrozo.Ctls.TWin.ImageDevice anImageDevice)
		{
			m_imDevice = anImageDevice;
			L_Init();
		}

		/// <summary>Interne Freigabe.</summary>
		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				if (m_cmdOptSize!=null) m_cmdOptSize.CommandExecuted -= new EventHandler(CmdSize_CommandExecuted);
				if (m_cmdOriSize!=null) m_cmdOriSize.CommandExecuted -= new EventHandler(CmdSize_CommandExecuted);
				if (m_cmdPosCent!=null) m_cmdPosCent.CommandExecuted -= new EventHandler(CmdPos_CommandExecuted);
				if (m_cmdPosTopLeft!=null) m_cmdPosTopLeft.CommandExecuted -= new EventHandler(CmdPos_CommandExecuted);

				m_imDevice = null;
				m_sizeCmdGroup = null;
				m_posCmdGroup = null;

				base.L_Dispose();
			}
		}

		/// <summary>
		/// Initialisierungen des Kommandos
		/// </summary>
		private void L_Init()
		{
			Name = "cmdImDevImageView";
			Text = CXResMan.RM.GetString("cmdImDevImgViewTxt");

			AutoToolTip = false;
			ImageName="imIcoImageView#it#";
			CanDoPerform = true;

			AddSubCommands();
			// The size group is the one toggled until a command from either group runs.
			m_currToggleGroup = ToggleGroup.Size;
		}

		/// <summary>
		/// Subcommandos dem genannten Kommando hinzufuegen
		/// </summary>
		private void AddSubCommands()
		{
			// Kommandos für die Vergrößerung des Bildes bereitstellen
			m_sizeCmdGroup = new CXCommandGroup("sizeCmds", false, true);
			// With AllowAllUp false, exactly one size mode stays checked; check(0) below picks
			// optimal size.
			m_sizeCmdGroup.AllowAllUp = false;

			// Kommando für die Optimalgröße des Bildes
			m_cmdOptSize = new CmdSimple(m_imDevice, CmdType.OptSize);
			m_cmdOptSize.CommandExecuted += new EventHandler(CmdSize_CommandExecuted);
			m_sizeCmdGroup.add(m_cmdOptSize);

			// Kommando für die Originalgröße des Bildes
			m_cmdOriSize = new CmdSimple(m_imDevice, CmdType.OriSize);
			m_cmdOriSize.CommandExecuted += new EventHandler(CmdSize_CommandExecuted);
			m_sizeCmdGroup.add(m_cmdOriSize);
			
			// Defaultwert für die Vergrößerung einstellen
			m_sizeCmdGroup.check(0);

			CoreSubCommands.add(m_sizeCmdGroup);

			// Kommandos für die Position des Bildes bereitstellen
			m_posCmdGroup = new CXCommandGroup("posCmds", false, true);
			// Same rule for position: one mode always checked, centered by default through
			// check(0).
			m_posCmdGroup.AllowAllUp = false;

			// Kommando für zentrierte Position des Bildes
			m_cmdPosCent = new CmdSimple(m_imDevice, CmdType.PosCent);
			m_cmdPosCent.CommandExecuted += new EventHandler(CmdPos_CommandExecuted);
			m_posCmdGroup.add(m_cmdPosCent);

			// Kommando für linke obere Ecke des Bildes
			m_cmdPosTopLeft = new CmdSimple(m_imDevice, CmdType.PosTopLeft);
			m_cmdPosTopLeft.CommandExecuted += new EventHandler(CmdPos_CommandExecuted);
			m_posCmdGroup.add(m_cmdPosTopLeft);
			
			// Defaultwert für die Position einstellen
			m_posCmdGroup.check(0);

			CoreSubCommands.add(m_posCmdGroup);
		}
		#endregion
		

		#region Operationen

		/// <summary>
		/// Diese Methode schaltet innerhalb der aktuellen Gruppe auf den jeweils anderen Modus um.
		/// </summary>
		public override void perform()
		{
			if (m_sizeCmdGroup!=null && m_posCmdGroup!=null && m_imDevice!=null) 
			{
				// Performs the other mode of the active group; a sub-command run this way fires
				// CommandExecuted, keeping the same group active.
				switch (CurrentMode)
				{
					case CmdType.OptSize:
						m_cmdOriSize.perform();
						break;
					case CmdType.OriSize:
						m_cmdOptSize.perform();
						break;
					case CmdType.PosTopLeft:
						m_cmdPosCent.perform();
						break;
					case CmdType.PosCent:
						m_cmdPosTopLeft.perform();
						break;
				}
			}
		}
		#endregion


		#region Member

		internal ToggleGroup CurrentGroup
		{
			get { return m_currToggleGroup; }
			set { m_currToggleGroup = value; }
		}

		internal CmdType CurrentSizeMode
		{
			// When nothing is checked, optimal size is reported for the size group and centered
			// for the position group.
			get { return BaseGetCurrentMode(CmdType.OptSize, m_sizeCmdGroup); }
			set	{ BaseSetCurrentMode(value, m_sizeCmdGroup); }
		}



		internal CmdType CurrentPosMode
		{
			get { return BaseGetCurrentMode(CmdType.PosCent, m_posCmdGroup); }
			set { BaseSetCurrentMode(value, m_posCmdGroup); }
		}



		internal CmdType CurrentMode
		{
			get
			{
				CmdType type = CmdType.OptSize;
				
				switch (m_currToggleGroup)
				{
					case ToggleGroup.Size:
						type = BaseGetCurrentMode(CmdType.OptSize, m_sizeCmdGroup);
						break;
					case ToggleGroup.Position:
						type = BaseGetCurrentMode(CmdType.PosCent, m_posCmdGroup);
						break;
				}
				
				return type;
			}
		}
		
		internal string GetCurrentModeText()
		{
			string retStr = null;
			CXCommandGroup cmdGroup = null;
			switch (m_currToggleGroup)
			{
				case ToggleGroup.Size:
					cmdGroup = m_sizeCmdGroup;
					break;
				case ToggleGroup.Position:
					cmdGroup = m_posCmdGroup;
					break;
			}

			if (cmdGroup != null)
			{
				CmdSimple cmdSimple = cmdGroup.GetFirstCheckedCommand() as CmdSimple;
				if (cmdSimple != null)
					retStr = cmdSimple.Text;
			}

			return retStr;
		}

		private CmdType BaseGetCurrentMode(CmdType aDefaultType, CXCommandGroup aCmdGroup)
		{
			CmdType type = aDefaultType;
			// aCmdGroup must not be null here, unlike in BaseSetCurrentMode.
			CmdSimple cmdSimple = aCmdGroup.GetFirstCheckedCommand() as CmdSimple;
			if (cmdSimple != null)
				type = cmdSimple.SimpleCmdType;
			
			return type;
		}

		private void BaseSetCurrentMode(CmdType aTypeValue, CXCommandGroup aCmdGroup)
		{
			if (aCmdGroup!=null && m_imDevice!=null)
			{
				for (int i=0; i<aCmdGroup.Count; i++)
				{
					CmdSimple cmd = aCmdGroup[i] as CmdSimple;
					// Only the first command with the matching type is set; no match changes
					// nothing.
					if (cmd!=null && cmd.SimpleCmdType == aTypeValue)
					{
						cmd.SetAsCurrentMode();
						break;
					}
				}
			}
		}
		#endregion

		#region EventHandler

		private void CmdSize_CommandExecuted(Object sender, EventArgs e)
		{
			// Whichever group ran last becomes the group perform toggles next.
			m_currToggleGroup = ToggleGroup.Size;
		}

		private void CmdPos_CommandExecuted(Object sender, EventArgs e)
		{
			m_currToggleGroup = ToggleGroup.Position;
		}
		#endregion

	}	// class ImageViewCmd : CXCompositeCommand
}	// namespace Valrozo.Ctls.ImageDevice.Cmd
