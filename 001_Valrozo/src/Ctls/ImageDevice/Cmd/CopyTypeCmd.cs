/*
 * Command bound to one image device and one CopyType. Performing it first marks this command as
 * checked in its parent command group, then asks the device to perform that copy type. The static
 * GetText lets other code fetch the same display text without creating a command.
 */
using Valrozo.Ctls.TWin;

using Valrozo.CYREZA.Cmd;
using static Valrozo.CYREZA.CXResMan;



namespace Valrozo.Ctls.ImageDevice.Cmd {
	public class CopyTypeCmd: CXGenericCommand {

		////////////////////////////////////////////
		// Constants
		////////////////////////////////////////////
		private const string STN_CMDNAME_PART="cmdImDevCopyCall";
	
		
		////////////////////////////////////////////
		// Member fields
		////////////////////////////////////////////
		private Valrozo.Ctls.TWin.ImageDevice m_imDevice=null;
		private CopyType m_copyType;
		
	
		////////////////////////////////////////////
		// Constructors
		////////////////////////////////////////////
		
		public CopyTypeCmd( Valrozo.Ctls.TWin.ImageDevice anImageDevice, CopyType aCopyMode) {
			m_imDevice=anImageDevice;
			m_copyType=aCopyMode;
			
			
			L_Init();
		}//Constructor
		
	
		////////
		// L_Dispose
		//
		public override void L_Dispose() {
			if(!L_IsDisposed) {
				// After disposal the device reference is gone, so perform only updates the group
				// check.
				m_imDevice=null;
				base.L_Dispose();
			}//if
		}//L_Dispose
		
		
		////////
		// L_Init
		//
		private void L_Init() {
			// Concatenating the enum yields its member name, so a member M gives the name
			// "cmdImDevCopyCallM" and the text key "cmdImDevCopyCallMTxt".
			string nameStr=STN_CMDNAME_PART+m_copyType;
			Name=nameStr;
			Text=GetText( m_copyType);
		}//L_Init
		
		
		////
		// GetText
		//
		public static string GetText( CopyType aCopyMode) {
			string nameStr=STN_CMDNAME_PART+aCopyMode+"Txt";
			return RM.GetString( nameStr);
		}//GetText
		
		
		
		////////////////////////////////////////////
		// Predicats
		////////////////////////////////////////////
		
		////
		// FileCopyType
		//
		public CopyType FileCopyType {
			get {
				return m_copyType;
			}
		}//FileCopyType
		
		
		////////////////////////////////////////////
		// Actions
		////////////////////////////////////////////
		
		////
		// SetAsCurrentMode
		//
		public void SetAsCurrentMode() {
			if (ParentGroup!=null) {
				ParentGroup.check( this);
			}
		}//SetAsCurrentMode
		
		
		
		////
		// perform
		//
		public override void perform() {
			SetAsCurrentMode();
			
			if (m_imDevice!=null) {
				m_imDevice.Perform( m_copyType);
			}
		}//perform
	}	
}
