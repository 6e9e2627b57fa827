// Stand-in for WIA, the Windows Image Acquisition automation library (COM, wiaaut.dll, interop
// namespace WIA) that CYREZA/Imaging/CXWia/CXWiaScanner.cs uses to reach scanners.
// Windows Image Acquisition and scanners are not present here. The stand-in offers one flatbed
// scanner device whose item delivers a blank white page (A4 at the set resolution, cut to the set
// start position and extent); the common dialog shows no window: it selects that device and
// transfers its page. Only the members the callers use are declared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace WIA
{
  /// <summary>
  /// The interop types share one object: DeviceManager hands out a new DeviceInfos with a single
  /// DeviceInfo, and its Connect, like CommonDialog.ShowSelectDevice, returns WiaService.Scanner,
  /// so property values set on the scanner's item stay set for later calls. Properties are found by
  /// ID or name. A transfer reads the item's resolution (6147, 6148), start (6149, 6150) and extent
  /// (6151, 6152) to size a blank bitmap: at the default 200 dpi and an extent of 0 the page is
  /// 1653 by 2338 pixels.
  /// </summary>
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
    internal const int DISP_E_MEMBERNOTFOUND = unchecked((int)0x80020003);
    // WIA_ERROR_... for SaveFile onto an existing file (HRESULT_FROM_WIN32(ERROR_FILE_EXISTS))
    internal const int FILE_EXISTS = unchecked((int)0x80070050);
    internal const string FORMAT_BMP = "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}";
    internal const string SCANNER_ID = "{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0000";
    internal const string SCANNER_NAME = "WIA stand-in scanner";

    // the one scanner of this machine; its settings last as long as the program
    internal static readonly Device Scanner = new Device();

    // A4 in inches
    const double PAGE_WIDTH = 210 / 25.4;
    const double PAGE_HEIGHT = 297 / 25.4;

    internal static ImageFile Transfer(Item anItem, string aFormatID)
    {
      int xres = Convert.ToInt32(anItem.Properties.Value(6147));
      int yres = Convert.ToInt32(anItem.Properties.Value(6148));
      Rectangle page = new Rectangle(0, 0, (int)(PAGE_WIDTH * xres), (int)(PAGE_HEIGHT * yres));
      Rectangle area = page;
      int xext = Convert.ToInt32(anItem.Properties.Value(6151));
      int yext = Convert.ToInt32(anItem.Properties.Value(6152));
      if (xext > 0 && yext > 0)
      {
        area = new Rectangle(Convert.ToInt32(anItem.Properties.Value(6149)), Convert.ToInt32(anItem.Properties.Value(6150)), xext, yext);
        area.Intersect(page);
      }
      using (Bitmap bmp = new Bitmap(Math.Max(1, area.Width), Math.Max(1, area.Height)))
      using (MemoryStream ms = new MemoryStream())
      {
        using (Graphics g = Graphics.FromImage(bmp))
        {
          g.Clear(Color.White);
        }
        bmp.SetResolution(xres, yres);
        // Any format ID other than the BMP one yields PNG data here, whereas WIA converts to the
        // requested format, such as JPEG or TIFF.
        bmp.Save(ms, aFormatID == FORMAT_BMP ? ImageFormat.Bmp : ImageFormat.Png);
        return new ImageFile(bmp.Width, bmp.Height, ms.ToArray());
      }
    }

    static Property Range(int anID, string aName, int aValue, int aMin, int aMax)
    {
      return new Property(anID, aName, aValue, false, WiaSubType.RangeSubType, aMin, aMax, 1);
    }

    static Property List(int anID, string aName, WiaSubType aSubType, int aValue, params object[] aValues)
    {
      Property prop = new Property(anID, aName, aValue, false, aSubType, 0, 0, 0);
      prop.SubTypeValues.AddRange(aValues);
      return prop;
    }

    internal static void FillDeviceInfo(Properties aProps)
    {
      aProps.Add(new Property(2, "Unique Device ID", SCANNER_ID));
      aProps.Add(new Property(3, "Manufacturer", "CRoadX"));
      aProps.Add(new Property(4, "Description", SCANNER_NAME));
      aProps.Add(new Property(5, "Type", 0x10000));
      aProps.Add(new Property(7, "Name", SCANNER_NAME));
      aProps.Add(new Property(15, "WIA Version", "2.0"));
      aProps.Add(new Property(16, "Driver Version", "1.0"));
    }

    internal static void FillDevice(Properties aProps)
    {
      FillDeviceInfo(aProps);
      aProps.Add(new Property(3086, "Document Handling Capabilities", 0x2));
      aProps.Add(new Property(3087, "Document Handling Status", 0x2));
      aProps.Add(List(3088, "Document Handling Select", WiaSubType.FlagSubType, 0x2, 0x2));
      aProps.Add(Range(3096, "Pages", 1, 0, 1));
    }

    internal static void FillItem(Properties aProps)
    {
      aProps.Add(new Property(4103, "Data Type", 3));
      aProps.Add(new Property(4104, "Bits Per Pixel", 24));
      aProps.Add(new Property(4107, "Compression", 0));
      aProps.Add(new Property(4109, "Channels Per Pixel", 3));
      aProps.Add(List(6146, "Current Intent", WiaSubType.FlagSubType, 1, 0, 1, 2, 4));
      aProps.Add(List(6147, "Horizontal Resolution", WiaSubType.ListSubType, 200, 75, 100, 150, 200, 300, 600));
      aProps.Add(List(6148, "Vertical Resolution", WiaSubType.ListSubType, 200, 75, 100, 150, 200, 300, 600));
      aProps.Add(Range(6149, "Horizontal Start Position", 0, 0, (int)(PAGE_WIDTH * 600)));
      aProps.Add(Range(6150, "Vertical Start Position", 0, 0, (int)(PAGE_HEIGHT * 600)));
      aProps.Add(Range(6151, "Horizontal Extent", 0, 0, (int)(PAGE_WIDTH * 600)));
      aProps.Add(Range(6152, "Vertical Extent", 0, 0, (int)(PAGE_HEIGHT * 600)));
    }
  }

  public class DeviceManager
  {
    public DeviceInfos DeviceInfos
    {
      get { return new DeviceInfos(); }
    }
  }

  public class CommonDialog
  {
    /// <summary>
    /// There is one scanner: it is selected without asking.
    /// </summary>
    public Device ShowSelectDevice(WiaDeviceType DeviceType, bool AlwaysSelectDevice, bool CancelError)
    {
      return DeviceType == WiaDeviceType.ScannerDeviceType ? WiaService.Scanner : null;
    }

    public object ShowTransfer(Item Item, string FormatID, bool CancelError)
    {
      return WiaService.Transfer(Item, FormatID);
    }

    public ImageFile ShowAcquireImage(WiaDeviceType DeviceType, WiaImageIntent Intent, WiaImageBias Bias,
      string FormatID, bool AlwaysSelectDevice, bool UseCommonUI, bool CancelError)
    {
      Device dev = ShowSelectDevice(DeviceType, AlwaysSelectDevice, CancelError);
      return dev == null ? null : WiaService.Transfer(dev.Items[1], FormatID);
    }
  }

  public class DeviceInfos : IEnumerable
  {
    readonly List<DeviceInfo> m_infos = new List<DeviceInfo> { new DeviceInfo() };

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

    public DeviceInfo()
    {
      WiaService.FillDeviceInfo(m_props);
    }

    public string DeviceID
    {
      get { return WiaService.SCANNER_ID; }
    }

    public WiaDeviceType Type
    {
      get { return WiaDeviceType.ScannerDeviceType; }
    }

    public Properties Properties
    {
      get { return m_props; }
    }

    public Device Connect()
    {
      return WiaService.Scanner;
    }
  }

  public class Device
  {
    readonly Properties m_props = new Properties();
    readonly Items m_items = new Items();

    internal Device()
    {
      WiaService.FillDevice(m_props);
      m_items.Add(new Item());
    }

    public string DeviceID
    {
      get { return WiaService.SCANNER_ID; }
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

    internal void Add(Item anItem)
    {
      m_items.Add(anItem);
    }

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

    internal Item()
    {
      WiaService.FillItem(m_props);
    }

    public Properties Properties
    {
      get { return m_props; }
    }
  }

  public class Properties : IEnumerable
  {
    readonly List<Property> m_props = new List<Property>();

    internal void Add(Property aProp)
    {
      m_props.Add(aProp);
    }

    internal object Value(int anID)
    {
      object id = anID;
      return get_Item(ref id).get_Value();
    }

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
    readonly int m_id;
    readonly string m_name;
    readonly bool m_readOnly;
    readonly WiaSubType m_subType;
    readonly object m_default;
    readonly int m_min, m_max, m_step;
    object m_value;
    readonly Vector m_subTypeValues = new Vector();

    internal Property(int anID, string aName, object aValue)
      : this(anID, aName, aValue, true, WiaSubType.UnspecifiedSubType, 0, 0, 0)
    {
    }

    internal Property(int anID, string aName, object aValue, bool isReadOnly, WiaSubType aSubType, int aMin, int aMax, int aStep)
    {
      m_id = anID;
      m_name = aName;
      m_value = aValue;
      m_default = aValue;
      m_readOnly = isReadOnly;
      m_subType = aSubType;
      m_min = aMin;
      m_max = aMax;
      m_step = aStep;
    }

    public string Name
    {
      get { return m_name; }
    }

    public int PropertyID
    {
      get { return m_id; }
    }

    public bool IsReadOnly
    {
      get { return m_readOnly; }
    }

    public bool IsVector
    {
      get { return false; }
    }

    public WiaSubType SubType
    {
      get { return m_subType; }
    }

    public object SubTypeDefault
    {
      get { return m_default; }
    }

    public int SubTypeMin
    {
      get { return m_min; }
    }

    public int SubTypeMax
    {
      get { return m_max; }
    }

    public int SubTypeStep
    {
      get { return m_step; }
    }

    public Vector SubTypeValues
    {
      get { return m_subTypeValues; }
    }

    public object get_Value()
    {
      return m_value;
    }

    /// <summary>
    /// Like a driver, the property takes only values it offers.
    /// </summary>
    public void set_Value(ref object pvResult)
    {
      int val = Convert.ToInt32(pvResult);
      bool valid = !m_readOnly;
      if (valid && m_subType == WiaSubType.RangeSubType)
      {
        valid = val >= m_min && val <= m_max;
      }
      else if (valid && m_subType == WiaSubType.ListSubType)
      {
        valid = m_subTypeValues.Contains(val);
      }
      if (!valid)
      {
        throw new COMException("The value is not valid for the property.", unchecked((int)0x80070057));
      }
      m_value = val;
    }
  }

  public class ImageFile
  {
    readonly int m_width;
    readonly int m_height;
    readonly byte[] m_data;

    internal ImageFile(int aWidth, int aHeight, byte[] aData)
    {
      m_width = aWidth;
      m_height = aHeight;
      m_data = aData;
    }

    public int Width
    {
      get { return m_width; }
    }

    public int Height
    {
      get { return m_height; }
    }

    public int FrameCount
    {
      get { return 1; }
    }

    public int ActiveFrame { get; set; }

    public Vector ARGBData
    {
      // ARGBData here is a Vector with Count 0 whose get_BinaryData gives the encoded file bytes,
      // unlike WIA, where it holds one ARGB value per pixel.
      get { return new Vector(this); }
    }

    public Vector FileData
    {
      get { return new Vector(this); }
    }

    /// <summary>
    /// Like WIA, an existing file is not overwritten.
    /// </summary>
    public void SaveFile(string Filename)
    {
      if (File.Exists(Filename))
      {
        throw new COMException("The file exists.", WiaService.FILE_EXISTS);
      }
      File.WriteAllBytes(Filename, m_data);
    }

    internal byte[] Data
    {
      get { return m_data; }
    }
  }

  public class Vector : IEnumerable
  {
    readonly List<object> m_items = new List<object>();
    readonly ImageFile m_image;

    internal Vector()
    {
    }

    internal Vector(ImageFile anImage)
    {
      m_image = anImage;
    }

    internal void AddRange(object[] aValues)
    {
      m_items.AddRange(aValues);
    }

    internal bool Contains(int aValue)
    {
      return m_items.Contains(aValue);
    }

    public int Count
    {
      get { return m_items.Count; }
    }

    public object get_BinaryData()
    {
      return m_image == null ? new byte[0] : m_image.Data;
    }

    public ImageFile get_ImageFile(int Width, int Height)
    {
      // Width and Height are ignored here and the vector's own image is returned, which is null
      // for a property's value list, unlike WIA, which can build an image of the given size from
      // ARGB values in the vector.
      return m_image;
    }

    public IEnumerator GetEnumerator()
    {
      return m_items.GetEnumerator();
    }
  }
}
