// Stand-in for the WMI query classes of System.Management (Windows Management Instrumentation),
// which CYREZA/WinAPI/MMedia/CXMediaUtil.cs uses to find the sound cards ("SELECT * FROM
// Win32_SoundDevice"). WMI is a Windows service; Mono's System.Management throws
// NotImplementedException. The stand-in answers that query with the one sound device the MCI
// stand-in (stubs/NativeMethods) plays and records on; other queries find nothing.
// Only the members the callers use are declared; these types take precedence over the referenced
// System.Management assembly.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
  public class ManagementBaseObject
  {
    readonly Dictionary<string, object> m_props;

    internal ManagementBaseObject(Dictionary<string, object> aProps)
    {
      m_props = aProps;
    }

    public object this[string propertyName]
    {
      get { return m_props[propertyName]; }
    }
  }

  public class ManagementObjectCollection : IEnumerable
  {
    readonly List<ManagementBaseObject> m_objects = new List<ManagementBaseObject>();

    internal void Add(ManagementBaseObject anObject)
    {
      m_objects.Add(anObject);
    }

    public int Count
    {
      get { return m_objects.Count; }
    }

    public IEnumerator GetEnumerator()
    {
      return m_objects.GetEnumerator();
    }
  }

  public class ManagementObjectSearcher : IDisposable
  {
    readonly string m_query;

    public ManagementObjectSearcher(string queryString)
    {
      m_query = queryString;
    }

    public ManagementObjectCollection Get()
    {
      ManagementObjectCollection res = new ManagementObjectCollection();
      if (m_query.EndsWith("Win32_SoundDevice", StringComparison.OrdinalIgnoreCase))
      {
        Dictionary<string, object> props = new Dictionary<string, object>();
        props["DeviceID"] = "STANDIN\\WAVEAUDIO\\0000";
        props["ProductName"] = "Wave audio stand-in";
        res.Add(new ManagementBaseObject(props));
      }
      return res;
    }

    public void Dispose()
    {
    }
  }
}
