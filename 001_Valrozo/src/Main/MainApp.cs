/*
 * Two event-argument types carry the data for change notifications. One holds the project before
 * and after a change, the other a single schema component, and each exposes its values through
 * read-only properties.
 */
using System;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.Exc;
using Valrozo.Model;
using Valrozo.Model.Text;
using Valrozo.Model.Query;
using Valrozo.CYREZA.XML;
using Valrozo.CYREZA.XML.XPPI;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Help;

namespace Valrozo.Main
{
    /// <summary>
    /// Both references are stored exactly as passed to the constructor, and nothing checks them for
    /// null.
    /// </summary>
    public class ProjectChangedEventArgs : EventArgs
    {
        Project oldProj;
        Project newProj;

        public ProjectChangedEventArgs(Project anOldProj, Project aNewProj)
        {
            oldProj = anOldProj;
            newProj = aNewProj;
        }
        public Project OldProj          { get { return oldProj; } }
        public Project NewProj          { get { return newProj; } }
    }

    /// <summary>Event Args to associate with a SchemaChanged event.
    /// </summary>
    public class SchemaChangedEventArgs : EventArgs
    {
        I_SchemaComponent m_schemaComp;

        public SchemaChangedEventArgs(I_SchemaComponent aSchemaComp)
        { m_schemaComp = aSchemaComp; }
        public I_SchemaComponent SchemaComponent { get { return m_schemaComp; } }
    }
}
