/*
 * Runs project backups and restores and reports each run in three places: the application output
 * under a coordinator key, a backup protocol object, and, on failure, an error message box.
 * StartBackup picks a branch by mode. It either runs an automatic main and sub generation pass or
 * makes a manual generation, writing a start entry before the work and an end entry with the
 * elapsed time after it. StartRestore follows the same pattern around restoring a chosen
 * generation. A single CXBackupController is kept for the object's lifetime, and each operation
 * rewrites its settings before use, since backup and restore configure it differently. Validation
 * failures are thrown as CXGenBackupException and turned into a message box by the matching
 * handler.
 */
using System;
using System.IO;
//
using Valrozo.CYREZA;
using Valrozo.CYREZA.Backup;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Utils;
//
using Valrozo.Model;
//
using Valrozo.Main;
using Valrozo.Ctls.TWin;


namespace Valrozo.Backup
{
	////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+------------+
	public class ProjectBackupController
	{
		
		#region CONSTANTS --------------------------------------------------------------------------
		/// <summary>
		/// Selects the branch in StartBackup. AutoGen and ForcedMain both depend on the project's
		/// HasAutoGenBackup setting and differ only in the protocol message type and in whether an
		/// additional generation is forced; Manual runs regardless of that setting.
		/// </summary>
		public enum BackupMode { AutoGen, ForcedMain, Manual }
		
		/// <summary>
		/// Name of the subfolder under a project or restore target that each operation excludes
		/// from copying and that the error handlers use as the log folder.
		/// </summary>
		internal const string STN_BACKUPDIR_NAME  = "backup";
		#endregion --- CONSTANTS -----------------------------------------------------------------
		
		
		#region FIELDS -----------------------------------------------------------------------------
		/// <summary>
		/// The project whose paths, counts and identifiers configure each operation; L_Dispose sets
		/// it to null, after which a backup or restore call would dereference null.
		/// </summary>
		private Project                m_project;
        /// <summary>
        /// Engine shared by backup and restore; each caller assigns the settings it needs, so any
        /// setting it does not assign keeps the value left by the previous operation.
        /// </summary>
        private CXBackupController     m_buCtl;
		#endregion --- FIELDS --------------------------------------------------------------------
		
		#region CONSTRUCTORS -----------------------------------------------------------------------
        public ProjectBackupController(Project aProject)
        {
			m_project = aProject;
            m_buCtl = new CXBackupController();
		}

		public void L_Dispose()
		{
			// The null check makes repeated L_Dispose calls do nothing after the first.
			if (m_buCtl != null)
			{
				m_buCtl.L_Dispose();
				m_buCtl = null;
			}
            m_project = null;
		}
		#endregion --- CONSTRUCTORS --------------------------------------------------------------


		#region EXEC METHODS -----------------------------------------------------------------------
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Erstellt eine normale oder erzwungene Auto-Generation
		/// </summary>
		/// <param name="aBUMode"></param>
		/// <returns>True falls es keine Fehler oder Warnungen gab</returns>
		public Boolean StartBackup(BackupMode aBUMode)
		{
			// Stays false only when a CXGenBackupException is caught; a mode that does no work
			// still returns true.
			Boolean result = false;
			BUProtocol BUProt = null;
			
            // Routes BackupExec output to this object until the finally block resets it, so the
            // reset also happens when an uncaught exception type leaves the method.
            Output.Inst.SetMessageCoordinator(this, "BackupExec");
			try
			{
                // The protocol is created inside try, so a CXGenBackupException raised here is
                // handled while BUProt is still null, and no abort entry is attempted.
                BUProt = new BUProtocol(new DirectoryInfo(m_project.Path));
                
                //-- Protokollstart --
                DateTime startTime = DateTime.Now;
                
                //-- BUGen erstellen
                String hintMessageConstant = null;
                BUProtocol.MessageType msgType = BUProtocol.MessageType.AutoBU;
                //
                switch (aBUMode)
                {
                    case BackupMode.AutoGen:
                        // With automatic backups switched off, no protocol entry and no backup are
                        // made, and hintMessageConstant stays null, so no end message is produced.
                        if (m_project.HasAutoGenBackup)
                        {
                            msgType = BUProtocol.MessageType.AutoBU;
                            // The start entry is written before DoFullGensBackup validates the
                            // targets, so a rejected backup leaves its start entry followed by the
                            // abort entry from the catch block.
                            AddFullGenBUProtMsg(BUProt, msgType);
                            //
                            DoFullGensBackup(false);
                            hintMessageConstant = "msgBUCtlAutoGenPerformed";
                        }
                        break;
                    case BackupMode.ForcedMain:
                        if (m_project.HasAutoGenBackup)
                        {
                            msgType = BUProtocol.MessageType.AddBU;
                            AddFullGenBUProtMsg(BUProt, msgType);
                            //
                            DoFullGensBackup(true);
                            hintMessageConstant = "msgBUCtlAddonMainPerformed";
                        }
                        break;
                    case BackupMode.Manual:
                        msgType = BUProtocol.MessageType.ManBU;
                        AddManGenBUProtMsg(BUProt);
                        //
                        DoManualGensBackup();
                        hintMessageConstant = "msgBUCtlManMainPerformed";
                        break;
                }
                
                //
                if (hintMessageConstant != null)
                {
                    //-- Protokollende --
                    DateTime endTime = DateTime.Now;
                    // Example: a start at 10:00:00.0 and an end at 10:00:12.5 give a span of 12.5
                    // seconds, which the culture-aware formatter turns into text for placeholder
                    // {0} of the resource format.
                    TimeSpan execTimeSpan = endTime.Subtract(startTime);
                    //  Ausgabe
                    String endMessageFormat = CXResMan.RM.GetString(hintMessageConstant);
                    String execTimeSpanS = CXDateTime.FormatTimeSpanToSecsForCurrCulture(execTimeSpan);
                    String endMessage = String.Format(endMessageFormat, execTimeSpanS);
                    Output.Inst.AddMessage("BackupExec", endMessage);
                    //  Protokoll
                    BUProt.AddMessage(msgType, DateTime.Now, endMessage);
                }
				result = true;
			}
			catch (CXGenBackupException aBUExc)
			{
				String bupAbortedMessage = CXResMan.RM.GetString("msgBUCtlBackupAborted");
                Output.Inst.AddMessage("BackupExec", bupAbortedMessage);

                // A protocol exception is not answered with another protocol write; every other
                // backup exception adds a BUError entry, but only once the protocol object exists.
                if (BUProt != null && ! (aBUExc is BUProtocolException))
                {
                    BUProt.AddMessage(
                        BUProtocol.MessageType.BUError, 
                        DateTime.Now, 
                        bupAbortedMessage);
                }

                //-- Fehlerbehandlung
                HandleBackupException(aBUExc);
			}
			finally
			{
                Output.Inst.ResetMessageCoordinator(this, "BackupExec");
			}
			return result;
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Fügt eine Protokollmeldung für die Auto-Gen-Sicherung hinzu.
		/// Wird von der Methode StartBackup aufgerufen.
		/// </summary>
		/// <param name="aBUProt">Das Protokollobjekt welches die Meldung erhalten soll</param>
		/// <param name="aMsgType">Der anzugebende Protokoll-Meldungstyp</param>
		private void AddFullGenBUProtMsg(BUProtocol aBUProt, BUProtocol.MessageType aMsgType)
		{
			// The resource key is built from the message type plus a path suffix. For example,
			// AutoBU with two distinct paths gives msgBUCtlPtcAutoBUStartBothPaths, which is
			// formatted with both directories.
			String autoMainTargetDir = m_project.AutoMainGenBackupFullDir;
			String autoSubTargetDir  = m_project.AutoSubGenBackupFullDir;
            //
            String constName = null;
            if (aMsgType == BUProtocol.MessageType.AutoBU)
                constName = "msgBUCtlPtcAutoBUStart";
            else
                constName = "msgBUCtlPtcAddBUStart";

            // Pfadangaben
            String targetDirs = null;
            // String.Equals compares ordinally and case-sensitively, so paths that differ only in
            // letter case count as distinct and use the two-path text.
            if (   (! String.IsNullOrEmpty(autoMainTargetDir) )
                && (! String.IsNullOrEmpty(autoSubTargetDir) )
                && ! autoMainTargetDir.Equals(autoSubTargetDir) )
            {   // beide Autopfade vorhanden und verschieden
                constName += "BothPaths";
                targetDirs = CXResMan.RM.GetString(constName);
                targetDirs = String.Format(targetDirs, autoMainTargetDir, autoSubTargetDir);
            }
            else
            {   // nur ein Pfad vorhanden oder Pfade identisch
                constName += "OnePath";
                targetDirs = CXResMan.RM.GetString(constName);
                // With an empty main path the sub path is used, even if it is empty as well; no
                // path has been validated at this point.
                if (! String.IsNullOrEmpty(autoMainTargetDir))
                    targetDirs = String.Format(targetDirs, autoMainTargetDir);
                else
                    targetDirs = String.Format(targetDirs, autoSubTargetDir);
            }
            //
            aBUProt.AddMessage(aMsgType, DateTime.Now, targetDirs);
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Fügt eine Protokollmeldung für die manuelle Sicherung hinzu
		/// Wird von der Methode StartBackup() aufgerufen
		/// </summary>
		/// <param name="aBUProt">Das Protokollobjekt welches die Meldung erhalten soll</param>
		private void AddManGenBUProtMsg(BUProtocol aBUProt)
		{
			// The path is formatted into the message as it is; an empty path is rejected only
			// afterwards, by DoManualGensBackup.
			String manTargetDir = m_project.ManualGenBackupFullDir;

			String message = CXResMan.RM.GetString("msgBUCtlPtcManBUStart");
			message = String.Format(message, manTargetDir);
            //
            aBUProt.AddMessage(BUProtocol.MessageType.ManBU, DateTime.Now, message);
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Eine CXGenBackupException abfangen und eine Fehlermeldung anzeigen.
		/// </summary>
		/// <param name="aBUExc">Die zu behandelnde BackupException</param>
		private void HandleBackupException(CXGenBackupException aBUExc)
		{
			//-- Fehlerprotokollierung
			if (aBUExc.InnerException != null)
			{
                // Only exceptions that wrap an inner cause are logged to the project's backup
                // folder; a logging failure is swallowed so that the message box below still
                // appears.
                try
                {
                    String backupDir = Path.Combine(m_project.Path, STN_BACKUPDIR_NAME);
                    ApplicationLogging.WriteBackupError(backupDir, aBUExc);
                }
                catch {}
            }
			//-- Fehlermeldung anzeigen
			String message = "";
			// The headline depends on the kind of file that failed; a value not matched by any
			// case leaves the message as an empty string.
			switch (aBUExc.BackupFileType)
			{
				case CXGenBackupException.CXBackupFileType.None:
				case CXGenBackupException.CXBackupFileType.Manual:
					message = CXResMan.RM.GetString("msgBUErrMainMessage");
					break;
				case CXGenBackupException.CXBackupFileType.Main:
					message = CXResMan.RM.GetString("msgBUErrMainMsgTypeMain");
					break;
				case CXGenBackupException.CXBackupFileType.Sub:
					message = CXResMan.RM.GetString("msgBUErrMainMsgTypeSub");
					break;
			}
			//
			String explanation = aBUExc.Explanation;
			// The dialog is built from a new exception carrying the headline, the explanation (or
			// the original message when there is none), and the exception's help topic with a
			// generic fallback.
			if (String.IsNullOrEmpty(explanation))
				explanation = aBUExc.Message;
			//
			ICXHelpTopic hT = aBUExc.HelpTopic;
			if (hT == null)
				hT = new CXHelpAttribute("hdlgBUErrGen");
			//
			CXGenBackupException exc = new CXGenBackupException(message, explanation, hT);
			CXMessageBox.ShowAppExceptionError(exc);
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Erstellt eine Sicherung, welche sowohl eine Haupt- als
		/// auch eine Hilfs-Generation beinhaltet
		/// </summary>
		/// <param name="aForceMainGenFlag">
		/// True = Hauptgeneration wird auf jeden Fall erstellt.
		/// </param>
		private void DoFullGensBackup(Boolean aForceMainGenFlag)
		{
			// CheckAutoTargets throws when either path is empty; if it returned false instead, the
			// backup would be skipped without any exception or message.
			String autoSubTargetDir  = m_project.AutoSubGenBackupFullDir;
			String autoMainTargetDir = m_project.AutoMainGenBackupFullDir;
        
			if (CheckAutoTargets(autoMainTargetDir, autoSubTargetDir))
			{
				int maxMainGenCount = m_project.MaxMainGenCount;
				int maxSubGenCount = m_project.MaxSubGenCount;
				
				// Any count of zero or below aborts before the engine is touched; for example,
				// main 5 and sub 0 throws with the generation-count help topic.
				if ( (maxSubGenCount <= 0) || (maxMainGenCount <= 0) )
				{
					String message1 = CXResMan.RM.GetString("msgBUErrGenCountInvalid");
					String message2 = CXResMan.RM.GetString("msgPropErrCorrection");
					String explanation =  message1 + " " + message2;
					throw new CXGenBackupException(
						CXResMan.RM.GetString("msgBUErrMainMessage"),
						explanation,
						new CXHelpAttribute("hdlgBUErrGenCount")
					);
				}
				
				// Every setting is assigned again here because DoRestore clears the identifier,
				// the description and the counts on the same engine.
				m_buCtl.BackupId = m_project.BackupId;
				m_buCtl.BackupDescription = m_project.Name;
				m_buCtl.MaxSubGenerations = maxSubGenCount;
				m_buCtl.MaxGenerations = maxMainGenCount;
				m_buCtl.SourceDirectoriesAndFiles = new string[] { m_project.Path };
                
                // Ausnahmen festlegen
                String backupPathStr = Path.Combine(m_project.Path, STN_BACKUPDIR_NAME);
                String ccFilePath = Project.GetFullConcurrCtlFilePath(m_project.Path);
                // Excludes the project's own backup folder and the file returned by
                // Project.GetFullConcurrCtlFilePath, so earlier backups and that file are not
                // copied into the new generation.
                m_buCtl.ExceptList = new string[] { backupPathStr, ccFilePath };

				// Forced mode calls the additional-generation method and the normal mode calls the
				// regular one; both receive the main and the sub target.
				if (aForceMainGenFlag)
					m_buCtl.CreateAdditionalAutoGeneration(
						autoMainTargetDir, 
						autoSubTargetDir
					 );
				else
					m_buCtl.CreateAutoGeneration(autoMainTargetDir, autoSubTargetDir);
			}
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Test der Pfadangabe für Auto-Sicherungen
		/// </summary>
		/// <param name="anAutoMainTargetDir">Der Ablagepfad für Hauptgenerationen</param>
		/// <param name="anAutoSubTargetDir">Der Ablagepfad für Hilfsgenerationen</param>
		/// <returns>True = Test war erfolgreich</returns>
		private Boolean CheckAutoTargets(String anAutoMainTargetDir, String anAutoSubTargetDir)
		{
			Boolean result = false;
			
			// An empty target throws rather than returning false, so the message box comes from
			// StartBackup's catch block.
			if (String.IsNullOrEmpty(anAutoSubTargetDir) || String.IsNullOrEmpty(anAutoMainTargetDir))
			{
				String message1 = CXResMan.RM.GetString("msgBUErrTargetDirInvalid");
				String message2 = CXResMan.RM.GetString("msgPropErrCorrection");
				String explanation =  message1 + " " + message2;
				throw new CXGenBackupException(
					CXResMan.RM.GetString("msgBUErrMainMessage"),
					explanation,
					new CXHelpAttribute("hdlgBUErrTargetDir")
				);
			}
			
			if (CheckTarget(anAutoMainTargetDir))
				{
				// Identical main and sub paths are checked only once; distinct paths each go
				// through CheckTarget.
				if (anAutoMainTargetDir.Equals(anAutoSubTargetDir) || CheckTarget(anAutoSubTargetDir))
				{
					result = true;
				}
			}
			return result;
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Erstellt eine manuell generierte oder nachgetragene Sicherung
		/// </summary>
		private void DoManualGensBackup()
		{
			// Checks run in this order, each throwing on failure: empty path, target admission,
			// then generation count.
			String manTargetDir = m_project.ManualGenBackupFullDir;
			if (String.IsNullOrEmpty(manTargetDir))
			{
				String message1 = CXResMan.RM.GetString("msgBUErrManTargetDirInvalid");
				String message2 = CXResMan.RM.GetString("msgPropErrCorrection");
				String explanation =  message1 + " " + message2;
				throw new CXGenBackupException(
					CXResMan.RM.GetString("msgBUErrMainMessage"),
					explanation,
					new CXHelpAttribute("hdlgBUErrTargetDir")
				);
			}

			if (CheckTarget(manTargetDir))
			{
				int maxManGenCount = m_project.MaxManualGenCount;
				if (maxManGenCount <= 0)
				{
					String message1 = CXResMan.RM.GetString("msgBUErrManGenCountInvalid");
					String message2 = CXResMan.RM.GetString("msgPropErrCorrection");
					String explanation =  message1 + " " + message2;
					throw new CXGenBackupException(
						CXResMan.RM.GetString("msgBUErrMainMessage"),
						explanation,
						new CXHelpAttribute("hdlgBUErrGenCount")
					);
				}
				
				m_buCtl.BackupId = m_project.BackupId;
				m_buCtl.BackupDescription = m_project.Name;
				// MaxSubGenerations is not assigned here, so the shared engine keeps whatever
				// value the previous operation set.
				m_buCtl.MaxGenerations = maxManGenCount;
				m_buCtl.SourceDirectoriesAndFiles = new string[] { m_project.Path };

                // Ausnahmen festlegen
                String backupPathStr = Path.Combine(m_project.Path, STN_BACKUPDIR_NAME);
                String ccFilePath = Project.GetFullConcurrCtlFilePath(m_project.Path);
                m_buCtl.ExceptList = new string[] { backupPathStr, ccFilePath };

                m_buCtl.CreateManualGeneration(manTargetDir);
			}
		}
		
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Testet einen Sicherungs-Ablagepfad <br/>
		/// </summary>
		/// <param name="aTargetDir">Zielordner der Sicherung</param>
		/// <returns>True = Test war erfolgreich</returns>
		private Boolean CheckTarget(String aTargetDir)
		{
			// Returns true on every path that reaches the return; a rejection from
			// Project.IsAdmittedBackupDir can reach the caller only as an exception.
			Boolean result = true;
			//-- Konflikt-Prüfung
			Project.IsAdmittedBackupDir(m_project.Path, aTargetDir, m_project);
			//-- Exceptions werden durchgereicht

			return result;
		}
        
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Ein Projekt aus der Sicherung wiederherstellen.
		/// Vor der Wiederherstellung wird ein Backup des zu überschreibenden Projektes erstellt.
		/// </summary>
		/// <param name="aSourceDir">Sicherungsquelle</param>
		/// <param name="aTargetDir">Zielordner für die Wiederherstellung</param>
		/// <param name="anExceptList">Ausnahmeliste</param>
		public Boolean StartRestore(DirectoryInfo aSourceDir, DirectoryInfo aTargetDir, String[] anExceptList)
		{
			// Becomes true only after the restore and both protocol entries have succeeded.
			Boolean result = false;
			BUProtocol BUProt = null;

            // Uses the RestoreExec key, which is separate from BackupExec, and resets it in the
            // finally block.
            Output.Inst.SetMessageCoordinator(this, "RestoreExec");
			try
			{
				//-- Protokollstart --
				BUProt = StartRestoreProtocol(aSourceDir, aTargetDir);
					
                //-- Ausführungszeit Start --
				DateTime buRestStartTime = DateTime.Now;

                // The start notice is output after the protocol entry, so a failure while reading
                // the generation info produces no start notice.
                Output.Inst.AddMessageID("RestoreExec", "msgBUCtlRestoreStarted");
				
                // Ausnahmen festlegen
                // -- bei Reloads wird er Backup-Ordner beibehalten
                // -- backup- und restore-protocol.xml sollen immer zielgerichtet
                // geschrieben werden.
                String[] expListFull = ExpandExcList(anExceptList, BUProt.ProtocolPath);

                //-- Reload --
				DoRestore(aSourceDir, aTargetDir, expListFull);
				
				//-- Ausführungszeit Stopp --
				DateTime buRestStopTime = DateTime.Now;
				// The elapsed time covers building the exclusion list and DoRestore, not the
				// protocol setup.
				TimeSpan execTimeSpan = buRestStopTime.Subtract(buRestStartTime);
                
				// -- Protokollende --
				// Ausgabe
                String endMessageFormat = CXResMan.RM.GetString("msgBUCtlRestorePerformed");
                String execTimeSpanS = CXDateTime.FormatTimeSpanToSecsForCurrCulture(execTimeSpan);
                String endMessage = String.Format(endMessageFormat, execTimeSpanS );
				Output.Inst.AddMessage("RestoreExec", endMessage, true);
				// Protokoll
                BUProt.AddMessage(
                    BUProtocol.MessageType.Restore, DateTime.Now, endMessage
                    );
				//
				result = true;
			}
			catch (CXGenBackupException aBUExc)
			{
				String bupRestAbortedMessage = CXResMan.RM.GetString("msgBUCtlRestoreAborted");
                Output.Inst.AddMessage("RestoreExec", bupRestAbortedMessage, true);

                // Follows the same rule as the backup path: no abort entry is written for a
                // protocol exception or when no protocol object exists.
                if (BUProt != null && ! (aBUExc is BUProtocolException))
                {
                    BUProt.AddMessage(
                        BUProtocol.MessageType.RestoreErr, 
                        DateTime.Now, 
                        bupRestAbortedMessage);
                }

                //-- Fehlerbehandlung
                HandleRestoreException(aBUExc, aTargetDir);
			}
			finally
			{
                Output.Inst.ResetMessageCoordinator(this, "RestoreExec");
			}
			return result;
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		private BUProtocol StartRestoreProtocol(DirectoryInfo aSourceDir, DirectoryInfo aTargetDir)
		{
			// Protokoll-Objekt erzeugen
            BUProtocol result = new BUProtocol(aTargetDir);
			//
			CXBackupGenInfo genInfo = CXBackupController.GetGenerationInfo(aSourceDir);
            // The generation's backup time and the source folder fill placeholders {0} and {1}; an
            // exception from GetGenerationInfo leaves StartRestore without a protocol object.
            String orientF = CXResMan.RM.GetString("msgBUCtlPtcRestStart");
            String message = string.Format(orientF, genInfo.BackupTime, aSourceDir.FullName);
			//
			// Projekt-Backup-Protokoll
			result.AddMessage(
                BUProtocol.MessageType.Restore, DateTime.Now, message
			);
			//
			return result;
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Eine CXGenBackupException abfangen und eine Fehlermeldung anzeigen
		/// </summary>
		/// <param name="aBUExc">Die zu behandelnde Backup-Exception</param>
		/// <param name="aTargetDirInfo">Das Zielverzeichnis der Sicherung</param>
		private void HandleRestoreException(CXGenBackupException aBUExc, DirectoryInfo aTargetDirInfo)
		{
			//-- Fehlerprotokollierung
			if (aBUExc.InnerException != null)
			{
                try
                {
                    // Logs into the backup folder of the restore target, not into that of
                    // m_project.
                    String backupDir = Path.Combine(aTargetDirInfo.FullName, STN_BACKUPDIR_NAME);
                    ApplicationLogging.WriteRestoreError(backupDir, aBUExc);
                }
                catch {}
			}
			//-- Fehlermeldung anzeigen
			String message = CXResMan.RM.GetString("msgBURestErrMainMessage");
			//
			String explanation = aBUExc.Explanation;
			// Every restore failure gets the same headline, whatever kind of file failed.
			if (String.IsNullOrEmpty(explanation))
				explanation = aBUExc.Message;
			//
			ICXHelpTopic hT = aBUExc.HelpTopic;
			if (hT == null)
				hT = new CXHelpAttribute("hdlgBURestErrGen");
			//
			CXGenBackupException exc = new CXGenBackupException(message, explanation, hT);
			CXMessageBox.ShowAppExceptionError(exc);
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		/// <summary>
		/// Das Projekt aus einer Backup-Generation im übergebenen Projektverzeichnis wiederherstellen
		/// </summary>
		/// <param name="aSourceDir">Das Wiederherstellungs-Quellverzeichnis</param>
		/// <param name="aTargetDir">Das Wiederherstellungs-Zielverzeichnis</param>
		/// <param name="anExceptList">Ausnahmeliste</param>
		private void DoRestore(DirectoryInfo aSourceDir, DirectoryInfo aTargetDir, String[] anExceptList)
		{
			// Clears the identifier, description and generation limits left by an earlier backup;
			// the only source is the chosen generation folder.
			m_buCtl.BackupId = null;
			m_buCtl.BackupDescription = null;
			m_buCtl.MaxGenerations = 0;
			m_buCtl.MaxSubGenerations = 0;
			m_buCtl.SourceDirectoriesAndFiles = new string[] { aSourceDir.FullName };

            // Ausnahmen festlegen
            String backupPathStr = Path.Combine(aTargetDir.FullName, STN_BACKUPDIR_NAME);
			// Appends the target's backup folder. For example, a caller list ["x"] reaches the
			// engine as ["x", protocol path from StartRestore, this folder], that is, n+2 entries.
			m_buCtl.ExceptList = ExpandExcList(anExceptList, backupPathStr);

			m_buCtl.RestoreBUGeneration(aTargetDir.FullName);
			
			// Backup-Ordner erstellen falls hierdurch inexistent geworden
			if ( Directory.Exists(aTargetDir.FullName) && (! Directory.Exists(backupPathStr)) )
            {
                // Recreated only when the target folder itself still exists, so no folder tree is
                // created for a target the restore did not leave behind.
                Directory.CreateDirectory(backupPathStr);
            }
		}
		
		////------------+--------------+--------------+--------------+--------------+--------------+--------------+--------------+
		private String[] ExpandExcList(String[] aList, String anAddStr)
		{
            // Copies the list into an array one element longer and puts the extra entry last; for
            // example, [a, b] plus c gives [a, b, c]. The input array is left unchanged, and a
            // null list throws.
            String[] result = new String[aList.Length + 1];
            for (int i = 0; i < aList.Length; i++)
                result[i] = aList[i];
            //
            result[result.Length-1] = anAddStr;
            //
            return result;
		}
		#endregion --- EXEC METHODS --------------------------------------------------------------
	}
}
