#region Using directives

using System;
using System.Runtime.CompilerServices;

using Valrozo.CYREZA; 
using Valrozo.CYREZA.Cmd; 

using CDev = Valrozo.Ctls.ImageDevice;

#endregion

namespace Valrozo.Ctls.ImageDevice.Cmd
{
	/*#########################################################################################
	###  
	### Class CDev.Cmd.CmdSimple
	###  
	#########################################################################################*/
	public class CmdSimple : CXGenericCommand
	{
        private EventHandler m_commandExecuted = null;

		private TWin.ImageDevice  m_imDevice;
		private CmdType  m_CmdType;

		/*#########################################################################################
		### 
		### 
		### 
		#########################################################################################*/
		public  event  EventHandler  CommandExecuted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add     {  m_commandExecuted += value;   }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove  {  m_commandExecuted -= value;   }
		}

		/*#########################################################################################
		###  
		### Constructor(s)
		###  
		#########################################################################################*/
		public CmdSimple(TWin.ImageDevice aDevice, CmdType  aCmdType)
		{
			m_imDevice = aDevice;
			m_CmdType = aCmdType;
			
			L_Init();
		}

		
		/*#########################################################################################
		### 
		### 
		### 
		#########################################################################################*/
		public override void  L_Dispose()
		{
			if (!L_IsDisposed)
			{
				m_imDevice = null;
				
				base.L_Dispose();
			}
		}
		
		/*#########################################################################################
		### 
		### 
		### 
		#########################################################################################*/
		private void  L_Init()
		{
			string pr = "cmdImDev" + m_CmdType.ToString();
			
			Name = pr;
			Text = CXResMan.RM.GetString(pr + "Txt");

			switch (m_CmdType)
			{
				case  CmdType.RotRight:
					ImageName = "imIcoDevRotRight#it#"; break;
				case  CmdType.RotLeft:	
					ImageName = "imIcoDevRotLeft#it#"; break;
				case  CmdType.HorFlip:		
					ImageName = "imIcoDevHorFlip#it#"; break;
				case  CmdType.VerFlip:	
					ImageName = "imIcoDevVerFlip#it#"; break;
				case  CmdType.OptSize:	
					ImageName = "imIcoDevOptSize#it#"; break;
				case  CmdType.OriSize:	
					ImageName = "imIcoDevOriSize#it#"; break;
				case  CmdType.PosTopLeft:		
					ImageName = "imIcoDevPosTopLeft#it#"; break;
				case  CmdType.PosCent:		
					ImageName = "imIcoDevPosCenter#it#"; break;
				case  CmdType.ScalFunc:	
					ImageName = "imIcoDevScaleFunc#it#"; break;
			}
		}
		
		/*#########################################################################################
		### 
		### 
		### 
		#########################################################################################*/
		public override void  perform()
		{
			SetAsCurrentMode();
			
			if (m_imDevice != null)
			{
				m_imDevice.Perform(m_CmdType);
			}
			
			FireCommandExecuted();
		}

		
		/*#########################################################################################
		### 
		### 
		### 
		#########################################################################################*/
		public CmdType SimpleCmdType
		{
            get  	{  return m_CmdType;  }
        }

		
		/*#########################################################################################
		### 
		### 
		### 
		#########################################################################################*/
		public void  SetAsCurrentMode()
		{
			if (ParentGroup != null)
			{
				ParentGroup.check(this);
			}
		}

		/*#########################################################################################
		### 
		### 
		### 
		#########################################################################################*/
		private void  FireCommandExecuted()
		{
			if (m_commandExecuted != null)
			{
				m_commandExecuted(this, EventArgs.Empty);
			}
		}
 	}
}
