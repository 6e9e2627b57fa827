using System;
using System.Collections.Generic;
using Valrozo.CYREZA;

namespace Valrozo.CYREZA.XML {
    /// <summary>
    /// Helper to realize process instructions for XML that are grouped by namepaces in an XML
    /// stream.
    /// </summary>
    public class CXExecEnvironment {

        public CXExecEnvironment () {
            L_Init ();
        }

        public void L_Dispose () {
            Clear ();
        }

        private void L_Init () {
            m_execProps = new Dictionary<string, string> ();
        }

        /// <summary>
        /// Clears environment (properties and controller)
        /// </summary>
        public void Clear () {
            // The controller is dropped together with the properties, so a reused environment
            // starts empty.
            m_execProps.Clear ();
            m_execCtlr = null;
        }

        /// <summary>
        /// Puts keyword-value into environment .
        /// If keyword exists, its value is replaced
        /// </summary>
        /// <param name="aKey">keyword (case sensitive)</param>
        /// <param name="aValue">original value</param>
        public void SetProperty (string aKey, string aValue) {
            // Null or empty keys are ignored silently rather than stored.
            if (!String.IsNullOrEmpty (aKey)) {
                if (m_execProps.ContainsKey (aKey)) {
                    m_execProps[aKey] = aValue;
                } else {
                    m_execProps.Add (aKey, aValue);
                }
            }
        }

        /// <summary>
        /// Retrieves original value associated with given identifier (keyword).
        /// </summary>
        /// <param name="aKey">keyword (case sensitive)</param>
        /// <returns>original value</returns>
        public String GetProperty (String aKey) {
            String xView = null;
            // A missing key yields null rather than an exception; a null key makes TryGetValue
            // throw.
            m_execProps.TryGetValue (aKey, out xView);
            return xView;
        }

        public ICXExecController ExecController {
            get {
                return m_execCtlr;
            }
            set {
                m_execCtlr = value;
            }
        }


        #region fields

        private Dictionary<string, string> m_execProps;
        private ICXExecController m_execCtlr;

        #endregion

    }
}
