using System;
using Valrozo.CYREZA.Backup;

namespace Valrozo.Backup {
    // --------------------------------------------------
    public class BUProtocolException : CXGenBackupException {
        // -------------------------------------------------------------
        public BUProtocolException(String aMessage) : 
            base(aMessage) {
        }
    }
}
