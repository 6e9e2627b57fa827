#region Using directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;

using Valrozo.Ctls.TWin;
using Valrozo.Ctls.Tools;

using Valrozo.CYREZA; 
using Valrozo.CYREZA.Cmd; 
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Utils.Screenshot;
using Valrozo.CYREZA.Dialog.MessageBox;

using Valrozo.Connector;

using WPL = WMPLib;

using Valrozo.Exc;

#endregion

namespace Valrozo.Ctls.ImageDevice
{
	/*#########################################################################################
	###  
	### Class ScreenshotCtlr
	###  
	#########################################################################################*/
    public class  ScreenshotCtlr
    {
		internal  const  Valrozo.CYREZA.Utils.Screenshot.ScreenshotMode STN_SCSMODE = Valrozo.CYREZA.Utils.Screenshot.ScreenshotMode.Area;
		internal  const  bool   STN_COPY_TO_CLPBRD  = false;
		internal  const  bool   STN_SHOW_SAVEDLG  = false;
		internal  const  string STN_SCRSHOT_FOLDER  = "screenshots";
		internal  const  string STN_SCRSHOT_FILEEXT = "png";
        private const string STN_SCRSHOT_FILEPREFIX = "scs";


		private  TWin.ImageDevice  m_imDevice;
		private  ImageSaveCtlr  m_imSaveCtlr;


		private  int    m_magnifierPad;
		private  int    m_magnifierFactor;
		private  bool   m_showMagnifierOnStart;

		private  string m_magnifierLbl;

		/*#########################################################################################
		###  
		### Constructor(s)
		###  
		#########################################################################################*/
		public ScreenshotCtlr(TWin.ImageDevice  anImageDevice)
		{
			m_imDevice = anImageDevice;
			
			L_Init();
        }

		/*#########################################################################################
		### 
		### 
		### 
		#########################################################################################*/
		private void  L_Init()
		{
			m_imSaveCtlr = new ImageSaveCtlr(m_imDevice);
			
			m_imSaveCtlr.SetStandards(STN_SCRSHOT_FILEPREFIX, STN_SCRSHOT_FILEEXT, 
									  STN_SCRSHOT_FOLDER, 
									  ImageSaveCtlr.SAVE_IMAGE_FORMATS, 
									  "msgErrScsStnFolderValidation");

			m_magnifierLbl = CXResMan.RM.GetString("cmdImDevScsMagnLbl");
		}
		
		/*#########################################################################################
		 ### 
		 ### 
		 ### 
		 #########################################################################################*/
		internal  void  saveState(ArrayList al, ICXPropStorage  propStore)
		{
			ArrayList  alTmp = new ArrayList(al);
			
			alTmp.Add("Screenshot");

			propStore.setPropertyValue(alTmp, "CpToClpbrd", m_imSaveCtlr.CopyToClipboard);
			propStore.setPropertyValue(alTmp, "ShowSaveDlg", m_imSaveCtlr.ShowSaveDialog);
			propStore.setPropertyValue(alTmp, "MagnPad", m_magnifierPad);
			propStore.setPropertyValue(alTmp, "MagnFact", m_magnifierFactor);
			propStore.setPropertyValue(alTmp, "MagnOnStart", m_showMagnifierOnStart);

			propStore.setPropertyValue(alTmp, "StnScsFolder", m_imSaveCtlr.StnFolder);
			propStore.setPropertyValue(alTmp, "StnScsFileExt", m_imSaveCtlr.StnFileExtension);
			propStore.setPropertyValue(alTmp, "ImgQual", m_imSaveCtlr.ImageQuality);
		}
		
		/*#########################################################################################
		 ### 
		 ### 
		 ### 
		 #########################################################################################*/
		internal  void  restoreState(ArrayList al, ICXPropStorage  propStore)
		{
            string strTmp;
			ArrayList  alTmp = new ArrayList(al);
			
			alTmp.Add("Screenshot");

			m_imSaveCtlr.CopyToClipboard = propStore.getPropertyValue(alTmp, "CpToClpbrd", ScreenshotCtlr.STN_COPY_TO_CLPBRD);
			m_imSaveCtlr.ShowSaveDialog = propStore.getPropertyValue(alTmp, "ShowSaveDlg", ScreenshotCtlr.STN_SHOW_SAVEDLG);
			this.MagnifierPad = propStore.getPropertyValue(alTmp, "MagnPad", -1);
			this.MagnifierFactor = propStore.getPropertyValue(alTmp, "MagnFact", -1);
			m_showMagnifierOnStart = propStore.getPropertyValue(alTmp, "MagnOnStart", false);
			
			strTmp = propStore.getPropertyValue(alTmp, "StnScsFolder", "");
			if (string.IsNullOrEmpty(strTmp))
			{
				m_imSaveCtlr.StnFolder = "";
			}
			else
			{
				m_imSaveCtlr.SilentSetStnFolder(strTmp);
			}

			m_imSaveCtlr.StnFileExtension = propStore.getPropertyValue(alTmp, "StnScsFileExt", ScreenshotCtlr.STN_SCRSHOT_FILEEXT);
			m_imSaveCtlr.ImageQuality = propStore.getPropertyValue(alTmp, "ImgQual", -1);
		}
		
		/*#########################################################################################
		 ### 
		 ### 
		 ### 
		 #########################################################################################*/
		internal  ImageSaveCtlr  ImageSaveController
		{
            get  	{  return m_imSaveCtlr;  } 
        }

		/*#########################################################################################
		 ### 
		 ### 
		 ### 
		 #########################################################################################*/
		public  int  MagnifierPad
		{
			get  	
			{ 
				if (m_magnifierPad < 0)
				{
					return 12;
				}

				return m_magnifierPad;
			} 
			set  	
			{ 
				if (m_magnifierPad != value)
				{
					if ((value >= 4)  &&  (value <= 20))
					{
						m_magnifierPad = value;
					}
					else
					{
						m_magnifierPad = -1;
					}
				}
			} 
		}
		
		internal  int  CoreMagnifierPad
		{
			get  {  return m_magnifierPad;  }
		}

		/*#########################################################################################
		 ### 
		 ### 
		 ### 
		 #########################################################################################*/
		public  int  MagnifierFactor
		{
			get  	
			{ 
				if (m_magnifierFactor < 0)
				{
					return 6;
				}

				return m_magnifierFactor;
			} 
			set  	
			{  
				if (m_magnifierFactor != value)
				{
					if ((value >= 2)  &&  (value <= 10))
					{
						m_magnifierFactor = value;
					}
					else
					{
						m_magnifierFactor = -1;
					}
				}
			}
		}
		
		internal  int  CoreMagnifierFactor
		{
			get  {  return m_magnifierFactor;  }
		}

		/*#########################################################################################
		 ### 
		 ### 
		 ### 
		 #########################################################################################*/
		public  bool  ShowMagnifierOnStart
		{
			get  	
			{ 
				return m_showMagnifierOnStart;
			} 
			set  	
			{  
				m_showMagnifierOnStart = value;
			}
		}
		
		/*#########################################################################################
		 ### 
		 ### 
		 ### 
		 #########################################################################################*/
		public  void  Perform(Valrozo.CYREZA.Utils.Screenshot.ScreenshotMode  aScsType, bool  hideMainWin)
        {
			Bitmap bmp = null;
			
			try 
			{
				bmp = GetScreenshot(aScsType, hideMainWin);
				
				if (bmp != null)
				{
					if (m_imSaveCtlr.CopyToClipboard)
					{
						Clipboard.SetImage((Image) bmp);
					}
					
					if (AppConnector.Inst.CheckForExistingLinkFile())
					{
						m_imSaveCtlr.SaveNewImage(bmp, "dlgImDevScsSaveDlgTitle", "dlgImDevFileSaveDlgFlt", null);
					}
				}
			}
			catch (Exc.SavePermException  ex)
			{
                CXMessageBox.ShowMessage(ex.Message, ex.Explanation);
			}
            catch (CXStnException ex)
            {
				// ---WANTED core exception ---
                CXMessageBox.ShowAppExceptionError(ex);
            }
			catch (Exception ex)
			{
				// ---WANTED core exception ---
				CXMessageBox.ShowSysExceptionError(ex);
			}
			finally
			{
				if (bmp != null)
				{
					bmp.Dispose();
				}
			}
		}
		
		/*#########################################################################################
		 ### 
		 ### 
		 ### 
		 #########################################################################################*/
		private Bitmap  GetScreenshot(Valrozo.CYREZA.Utils.Screenshot.ScreenshotMode  aScrshotMode, bool  hideMainWin)
        {
			Bitmap bmp = null;
			Form   mainForm = m_imDevice.FindForm();
			
			if (mainForm != null)
			{
				try
				{
					Valrozo.CYREZA.Utils.Screenshot.CXScreenshot scsCore = new Valrozo.CYREZA.Utils.Screenshot.CXScreenshot();
					
					scsCore.Mode = aScrshotMode;
					scsCore.MagnifierSizeLabel = m_magnifierLbl;
					scsCore.MagnifierPad = this.MagnifierPad;
					scsCore.MagnifierFactor = this.MagnifierFactor;
					scsCore.ShowMagnifierOnStart = m_showMagnifierOnStart;
					
					bmp = scsCore.MakeScreenShot(mainForm, hideMainWin);
				}
				catch (CXScreenshotExc ex)
				{
					CXMessageBox.ShowMessage(CXIconType.Warning, ex.Message, ex.Explanation, CXMessageType.Close, ex.HelpTopic);
				}
                catch (CXStnException ex)
                {
    				// ---WANTED core exception ---
                    CXMessageBox.ShowAppExceptionError(ex);
                }
				catch (Exception ex)
				{
    				// ---WANTED core exception ---
					CXMessageBox.ShowSysExceptionError(ex);
				}
			}

			return bmp;
		}
	}
}
