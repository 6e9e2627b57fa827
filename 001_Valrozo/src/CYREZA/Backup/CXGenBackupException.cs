/*
 * Serializable base exception for backup errors that extends CXStnException with a settable
 * BackupFileType tag. Each constructor passes its arguments straight to the matching base
 * constructor. These include the plain message forms, the forms with an explanation and a help
 * topic, and the serialization constructor used for remoting. The file type is never set by a
 * constructor, so callers assign it after creating the exception.
 */
using System;
using System.Runtime.Serialization;

namespace Valrozo.CYREZA.Backup{
    [Serializable]
    public class CXGenBackupException : CXStnException {

    // -------------------------------------------------------------
    public enum CXBackupFileType {
        /// <summary>
        /// None is the value every new exception reports until BackupFileType is assigned.
        /// </summary>
        None     = 0,
        Main   = 1,
        Sub    = 2,
        Manual = 3
    }
    
    /// <summary>
    /// Plain field with no validation, so any CXBackupFileType value, including undefined casts,
    /// can be stored.
    /// </summary>
    private CXBackupFileType m_buFType = CXBackupFileType.None;

    // -------------------------------------------------------------
    public CXGenBackupException() : base() { }
    // -------------------------------------------------------------
    public CXGenBackupException(String message, Exception innerException) : base(message, innerException) { }
    // used for remoting
    // -------------------------------------------------------------
    protected CXGenBackupException(SerializationInfo info, StreamingContext context) : base(info, context) {	}
    // -------------------------------------------------------------
    public CXGenBackupException(String message) : base(message) { }	
    // -------------------------------------------------------------
    public CXGenBackupException(String message, String explanation, Valrozo.CYREZA.Help.ICXHelpTopic helpTopic) : 
        base(message, explanation, helpTopic) { }

    // -------------------------------------------------------------
    public CXGenBackupException(String message, String explanation, Valrozo.CYREZA.Help.ICXHelpTopic helpTopic, Exception innerException) :
        base(message, explanation, helpTopic, innerException) { }

    // -------------------------------------------------------------
    public CXBackupFileType BackupFileType {
        // Getter and setter pass the value through unchanged.
        get { return m_buFType; }
        set { m_buFType = value; }
    }
}

}
