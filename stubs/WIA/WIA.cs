// Stand-in for WIA, the Windows Image Acquisition automation library (COM, wiaaut.dll, interop
// namespace WIA) that CYREZA/Imaging/CXWia/CXWiaScanner.cs uses to reach scanners.
// Windows Image Acquisition is not present here. Like a machine whose WIA service is missing,
// creating the DeviceManager or the CommonDialog fails with a COMException (class not registered),
// so the callers take their own "WIA is not available" path. Only the members the callers use
// are declared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WIA
{
  public enum WiaDeviceType
  {
    UnspecifiedDeviceType = 0,
    ScannerDeviceType = 1,
    CameraDeviceType = 2,
    VideoDeviceType = 3
  }

  public enum WiaImageIntent
  {
    UnspecifiedIntent = 0,
    ColorIntent = 1,
    GrayscaleIntent = 2,
    TextIntent = 4
  }

  public enum WiaImageBias
  {
    MinimizeSize = 65536,
    MaximizeQuality = 131072
  }

  public enum WiaSubType
  {
    UnspecifiedSubType = 0,
    RangeSubType = 1,
    ListSubType = 2,
    FlagSubType = 3,
    UnknownSubType = UnspecifiedSubType
  }

  static class WiaService
  {
    // REGDB_E_CLASSNOTREG: what COM reports when the WIA automation classes are not registered
    internal const int CLASS_NOT_REGISTERED = unchecked((int)0x80040154);
    internal const int DISP_E_MEMBERNOTFOUND = unchecked((int)0x80020003);

    internal static COMException NotAvailable()
    {
      return new COMException("Windows Image Acquisition is not available on this system.", CLASS_NOT_REGISTERED);
    }
  }

  public class DeviceManager
  {
    public DeviceManager()
    {
      throw WiaService.NotAvailable();
    }

    public DeviceInfos DeviceInfos
    {
      get { return new DeviceInfos(); }
    }
  }

  public class CommonDialog
  {
    public CommonDialog()
    {
      throw WiaService.NotAvailable();
    }

    public Device ShowSelectDevice(WiaDeviceType DeviceType, bool AlwaysSelectDevice, bool CancelError)
    {
      return null;
    }

    public object ShowTransfer(Item Item, string FormatID, bool CancelError)
    {
      return null;
    }

    public ImageFile ShowAcquireImage(WiaDeviceType DeviceType, WiaImageIntent Intent, WiaImageBias Bias,
      string FormatID, bool AlwaysSelectDevice, bool UseCommonUI, bool CancelError)
    {
      return null;
    }
  }

  public class DeviceInfos : IEnumerable
  {
    readonly List<DeviceInfo> m_infos = new List<DeviceInfo>();

    public int Count
    {
      get { return m_infos.Count; }
    }

    public IEnumerator GetEnumerator()
    {
      return m_infos.GetEnumerator();
    }
  }

  public class DeviceInfo
  {
    readonly Properties m_props = new Properties();

    public string DeviceID
    {
      get { return string.Empty; }
    }

    public WiaDeviceType Type
    {
      get { return WiaDeviceType.UnspecifiedDeviceType; }
    }

    public Properties Properties
    {
      get { return m_props; }
    }

    public Device Connect()
    {
      throw WiaService.NotAvailable();
    }
  }

  public class Device
  {
    readonly Properties m_props = new Properties();
    readonly Items m_items = new Items();

    public string DeviceID
    {
      get { return string.Empty; }
    }

    public Properties Properties
    {
      get { return m_props; }
    }

    public Items Items
    {
      get { return m_items; }
    }
  }

  public class Items : IEnumerable
  {
    readonly List<Item> m_items = new List<Item>();

    /// <summary>
    /// WIA collections are 1-based.
    /// </summary>
    public Item this[int Index]
    {
      get { return m_items[Index - 1]; }
    }

    public int Count
    {
      get { return m_items.Count; }
    }

    public IEnumerator GetEnumerator()
    {
      return m_items.GetEnumerator();
    }
  }

  public class Item
  {
    readonly Properties m_props = new Properties();

    public Properties Properties
    {
      get { return m_props; }
    }
  }

  public class Properties : IEnumerable
  {
    readonly List<Property> m_props = new List<Property>();

    public int Count
    {
      get { return m_props.Count; }
    }

    /// <summary>
    /// Index is the property ID (as text or number) or the property name.
    /// </summary>
    public Property get_Item(ref object Index)
    {
      string key = Convert.ToString(Index);
      foreach (Property prop in m_props)
      {
        if (prop.PropertyID.ToString() == key || prop.Name == key)
        {
          return prop;
        }
      }
      throw new COMException("The property was not found.", WiaService.DISP_E_MEMBERNOTFOUND);
    }

    public IEnumerator GetEnumerator()
    {
      return m_props.GetEnumerator();
    }
  }

  public class Property
  {
    object m_value;
    readonly Vector m_subTypeValues = new Vector();

    public string Name
    {
      get { return string.Empty; }
    }

    public int PropertyID
    {
      get { return 0; }
    }

    public bool IsReadOnly
    {
      get { return true; }
    }

    public bool IsVector
    {
      get { return false; }
    }

    public WiaSubType SubType
    {
      get { return WiaSubType.UnspecifiedSubType; }
    }

    public object SubTypeDefault
    {
      get { return null; }
    }

    public int SubTypeMin
    {
      get { return 0; }
    }

    public int SubTypeMax
    {
      get { return 0; }
    }

    public int SubTypeStep
    {
      get { return 0; }
    }

    public Vector SubTypeValues
    {
      get { return m_subTypeValues; }
    }

    public object get_Value()
    {
      return m_value;
    }

    public void set_Value(ref object pvResult)
    {
      m_value = pvResult;
    }
  }

  public class ImageFile
  {
    public int Width
    {
      get { return 0; }
    }

    public int Height
    {
      get { return 0; }
    }

    public int FrameCount
    {
      get { return 0; }
    }

    public int ActiveFrame { get; set; }

    public Vector ARGBData
    {
      get { return new Vector(); }
    }

    public Vector FileData
    {
      get { return new Vector(); }
    }

    public void SaveFile(string Filename)
    {
      throw WiaService.NotAvailable();
    }
  }

  public class Vector : IEnumerable
  {
    readonly List<object> m_items = new List<object>();

    public int Count
    {
      get { return m_items.Count; }
    }

    public object get_BinaryData()
    {
      return new byte[0];
    }

    public ImageFile get_ImageFile(int Width, int Height)
    {
      return new ImageFile();
    }

    public IEnumerator GetEnumerator()
    {
      return m_items.GetEnumerator();
    }
  }
}
