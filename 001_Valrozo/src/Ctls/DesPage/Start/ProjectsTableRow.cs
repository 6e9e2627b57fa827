/*
 * Holds one project entry for the start page: the time it was last accessed, plus an OpenProj
 * command. That command stores the project's name and path, so the ProjectName and ProjectPath
 * properties read and write straight through it. L_Dispose disposes the command once and then
 * clears the reference.
 */
using System;
using System.Windows.Forms;
using Valrozo.Cmd.FileCmp;
using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.Ctls.DesPage.Start
{
    /// <summary>
    /// Represents a single row in the ProjectsTable of the StartPage
    /// </summary>
    public class ProjectsTableRow
    {
        private OpenProj m_cmdOpenProj;
        private DateTime m_lastAccess;
        private Boolean m_disposed;

        public ProjectsTableRow( DateTime aLastAccess, string aName, string aPath )
        {
            m_cmdOpenProj = new OpenProj( ProjHandler.Inst, aName, aPath );
            m_lastAccess = aLastAccess;
        }

        protected Boolean L_IsDisposed
        {
            get { return m_disposed; }
        }

        /// <summary>
        /// Free resources
        /// </summary>
        public virtual void L_Dispose()
        {
            if( !L_IsDisposed )
            {
                // After this the command reference is null. ProjectName and ProjectPath would then
                // throw a NullReferenceException, and OpenCommand returns null, so a disposed row
                // must not be read.
                m_cmdOpenProj.L_Dispose();
                m_cmdOpenProj = null;

                m_disposed = true;
            }
        }

        public DateTime LastAccess
        {
            get { return m_lastAccess; }
            set { m_lastAccess = value; }
        }
        public String ProjectName
        {
            get { return m_cmdOpenProj.ProjectName; }
            set { m_cmdOpenProj.ProjectName = value; }
        }
        public String ProjectPath
        {
            get { return m_cmdOpenProj.ProjectPath; }
            set { m_cmdOpenProj.ProjectPath = value; }
        }

        internal OpenProj OpenCommand
        {
            get { return m_cmdOpenProj; }
        }
    }
}
