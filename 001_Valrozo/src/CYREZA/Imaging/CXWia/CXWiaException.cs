using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Management;

using Valrozo.CYREZA.Imaging.CXWia;

namespace Valrozo.CYREZA.Imaging.CXWia
{
    /// <summary>
    /// Represents a WIA exception.
    /// </summary>
    [Serializable()]
    public class CXWiaException : Exception
    {
        private CXWiaError m_errorCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="CXWiaException"/> class.
        /// </summary>
        /// <param name="anErrorCode">The WIA error code.</param>
        public CXWiaException(CXWiaError anErrorCode) : base()
        {
            this.ErrorCode = anErrorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CXWiaException"/> class that contains a specified error message.
        /// </summary>
        /// <param name="aMessage">A message that describes the exception.</param>
        /// <param name="anErrorCode">The WIA error code.</param>
        public CXWiaException(string aMessage, CXWiaError anErrorCode) : base(aMessage)
        {
            this.ErrorCode = anErrorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CXWiaException"/> class that contains a specified error message.
        /// </summary>
        /// <param name="aMessage">A message that describes the exception.</param>
        /// <param name="anInnerException">The <see cref="Exception"/> instance that caused the current exception.</param>
        public CXWiaException(string aMessage, Exception anInnerException)
            : base(aMessage, anInnerException)
        {
            // Check for a COM exception.
            COMException comException = anInnerException as COMException;
            // Only COM error codes that are defined in CXWiaError are kept. Anything else becomes
            // Undefined, and GetErrorCode then shows the raw COM code instead.
            if ((comException != null) && Enum.IsDefined(typeof(CXWiaError), comException.ErrorCode))
            {
                this.ErrorCode = (CXWiaError)comException.ErrorCode;
            }
            else
            {
                this.ErrorCode = CXWiaError.Undefined;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CXWiaException"/> class that contains a specified error message, the inner exceptions and error code.
        /// </summary>
        /// <param name="aMessage">A message that describes the exception.</param>
        /// <param name="anInnerException">The <see cref="Exception"/> instance that caused the current exception.</param>
        /// <param name="anErrorCode">The WIA error code.</param>
        public CXWiaException(string aMessage, Exception anInnerException, CXWiaError anErrorCode)
            : base(aMessage, anInnerException)
        {
            this.ErrorCode = anErrorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CXWiaException"/> class...
        /// </summary>
        /// <param name="anInfo">The serialization info containing the serialized <see cref="CXWiaException"/> object.</param>
        /// <param name="aContext">The streaming context containing information about the source of the serialized object.</param>
        public CXWiaException(System.Runtime.Serialization.SerializationInfo anInfo, System.Runtime.Serialization.StreamingContext aContext)
            : base(anInfo, aContext)
        {
            // Reads the key that GetObjectData writes. An unknown stored value maps to Undefined
            // rather than to an out-of-range enum.
            Int32 errorCode = anInfo.GetInt32("ErrorCode");
            if (Enum.IsDefined(typeof(CXWiaError), errorCode))
            {
                this.ErrorCode = (CXWiaError)errorCode;
            } else
            {
                this.ErrorCode = CXWiaError.Undefined;
            }
        }

        /// <summary>
        /// Gets or sets the WIA error code.
        /// </summary>
        public CXWiaError ErrorCode
        {
            get { return this.m_errorCode; }
            protected set { this.m_errorCode = value; }
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", (Int32)this.m_errorCode);
        }

        /// <summary>
        /// Gets the error message of this <see cref="CXWiaException"/>.
        /// </summary>
        /// <returns>The error message.</returns>
        public string GetErrorMessage()
        {
            String message = "";

            if (!String.IsNullOrEmpty(this.Message))
            {
                message = this.Message + "\n\n";
            }

            // Try to get the error message.
            string key = "wiaErr" + m_errorCode.ToString();
            // The message is looked up by enum name, such as "wiaErr" followed by the member name,
            // so renaming a member needs a matching resource key.
            message += CXResMan.RTM.GetString(key);

            if (this.m_errorCode == CXWiaError.Undefined && this.InnerException != null)
            {
                message = message + "\n\n" + this.InnerException.Message;
            }

            return message;
        }

        /// <summary>
        /// Gets the error code of this <see cref="CXWiaException"/> as string.
        /// </summary>
        /// <returns>The error code.</returns>
        public string GetErrorCode()
        {
            string format = CXResMan.RTM.GetString("wiaErrCodeFormat");
            Int32 code = (Int32)this.m_errorCode;
            bool isComCode = false;

            // Get the actual COM exception value if available.
            if (this.ErrorCode == CXWiaError.Undefined && this.InnerException != null)
            {
                COMException comException = this.InnerException as COMException;
                if (comException != null)
                {
                    code = comException.ErrorCode;
                    isComCode = true;
                }
            }

            string sCode = null;
            try
            {
                // Casting to UInt32 prints negative HRESULTs as eight hex digits, for example -1
                // becomes FFFFFFFF. The "COM-" prefix marks a raw COM code rather than a
                // CXWiaError value.
                sCode = ((UInt32)code).ToString("X");
            }
            catch (Exception)
            {
                sCode = code.ToString();
            }
           
            if (isComCode)
            {
                sCode = "COM-" + sCode;
            }
            
            return string.Format(format, sCode);
        }
    }
}
