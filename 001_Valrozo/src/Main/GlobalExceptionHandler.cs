/*
 * Installs a process-wide handler for unhandled exceptions on the Windows Forms UI thread. Init
 * must run to create the single instance, which subscribes itself to Application.ThreadException.
 * Each such exception shows an error dialog and then ends the application.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using Valrozo.Dialog;

namespace Valrozo.Main
{
	internal class GlobalExceptionHandler
	{
		private static GlobalExceptionHandler sm_glbExcHdl = null;
		private string			m_appName = null;
		private	bool			m_isHandlingExc = false;

		private GlobalExceptionHandler(string anAppName)
		{
			m_appName = anAppName;
			m_isHandlingExc = false;

			// Add the event handler for handling UI thread exceptions to the event.
			Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
		}

		internal static void Init(string anAppName)
		{
			sm_glbExcHdl = new GlobalExceptionHandler(anAppName);
		}

		internal static GlobalExceptionHandler Inst
		{
			get { return sm_glbExcHdl; }
		}

		internal static bool IsHandlingException
		{
			get 
			{ 
				// Before Init has run there is no instance, so this reports false.
				if (sm_glbExcHdl != null)
				{
					return sm_glbExcHdl.m_isHandlingExc;
				}
				else
				{
					return false;
				}
			}
		}

		internal void OnThreadException(object sender, ThreadExceptionEventArgs t)
		{
			ShowThreadExceptionDialog(t.Exception);		
		}

		internal void ShowThreadExceptionDialog(Exception e)
		{
			try
			{
				m_isHandlingExc = true;
				GlobalExceptionDialog errDlg = new GlobalExceptionDialog();
				errDlg.SetException(e);
				errDlg.ShowDialog();
			}
			catch (Exception t)
			{   
				// If the dialog itself fails, a plain message box shows both messages with the
				// original first, and the finally block still exits the application even if the
				// message box throws.
				try
				{
					string errorMsg = "Exception defect";
					if (t != null && t.Message != null)
					{
						errorMsg = t.Message;
					}
					if (e != null && e.Message != null)
					{
						errorMsg = e.Message + "\n\n" + errorMsg;
					}
					MessageBox.Show("Fatal Error" + "\n\n" + errorMsg,
						m_appName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
				finally
				{
					Application.Exit();
				}
			}
			// Exit the program when the throws an exception.
			Application.Exit();
		}
	}
}
