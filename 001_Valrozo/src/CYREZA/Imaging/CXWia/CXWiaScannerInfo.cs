using System;

namespace Valrozo.CYREZA.Imaging.CXWia
{
    /// <summary>
    /// Holds basic information about a scanner in an easy accessible way.
    /// </summary>
    public class CXWiaScannerInfo
    {
        private string m_deviceID;
        private string m_name;
        private string m_description;
        private string m_manufacturer;
        private string m_driverVersion;
        private int m_type;
        private double m_wiaVersion;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CXWiaScannerInfo()
        {
            // Every string starts out empty rather than null, so ToString and callers can test
            // with IsNullOrEmpty without a null check.
            m_deviceID = "";
            m_name = "";
            m_description = "";
            m_manufacturer = "";
            m_driverVersion = "";
            // A Type of 0 and a WiaVersion of 0.0 stand for values that have not been set. No
            // device data has been read yet.
            m_type = 0;
            m_wiaVersion = 0.0;
        }//constr

        /// <summary>
        /// Device Unique ID
        /// </summary>
        public string DeviceID
        {
            get { return m_deviceID; }
            set { m_deviceID = value; }
        }

        /// <summary>
        /// Display Name
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Device Description
        /// </summary>
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// Device Manufacturer
        /// </summary>
        public string Manufacturer
        {
            get { return m_manufacturer; }
            set { m_manufacturer = value; }
        }

        /// <summary>
        /// Driver Version
        /// </summary>
        public string DriverVersion
        {
            get { return m_driverVersion; }
            set { m_driverVersion = value; }
        }

        /// <summary>
        /// Device Type
        /// </summary>
        public int Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// WIA Version of device
        /// </summary>
        public double WiaVersion
        {
            get { return m_wiaVersion; }
            set { m_wiaVersion = value; }
        }

        /// <summary>
        /// To-String.
        /// </summary>
        public override string ToString()
        {
            // Falls back to the device ID when there is no display name, so a scanner list never
            // shows a blank entry for a named device. If both are empty, an empty string is
            // returned.
            if (string.IsNullOrEmpty(m_name))
            {
                return m_deviceID;
            }
            else
            {
                return m_name;
            }
        }//ToString

    }//CXWiaScannerInfo
}//ns
