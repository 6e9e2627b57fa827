/*
 * Stores named properties in an XML document kept in the default isolated storage, handing every
 * get and set to CXXMLPropStorage. The constructor loads "<name>.xml". If opening or parsing
 * throws, the error is discarded and a new document named "<name>_CONF" is created instead.
 * Changes stay in memory until save is called with the same name, for example "App" round-trips
 * through App.xml.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.PropStore.XML;

namespace Valrozo.CYREZA.PropStore
{
  public class CXPersistProps : ICXPropStorage
  {
    
    private CXXMLPropStorage propStorage;
    
    public CXPersistProps(string anApplicationName)
    {    
      
      propStorage = new CXXMLPropStorage();    
      load(anApplicationName);
    }

    public void save(string aStorageName)
    {      
      IsolatedStorageFileStream vIsStm = null;

      try
      {
        String vFileName = aStorageName + ".xml";
        // FileMode.Create replaces any existing file, so the whole document is written out each
        // time.
        vIsStm =
          new IsolatedStorageFileStream(vFileName, FileMode.Create);
        propStorage.Save(vIsStm);
      }
      finally
      {
        // Closing happens in finally, so the stream is released even if writing fails.
        if (vIsStm != null)
          vIsStm.Close();     
      }    
    }


	
    #region Methods for getting and setting properties of type bool,int,string with a default Value		

    public bool hasPropertyValue(ArrayList compNames, string propName)
    {      
      return propStorage.hasPropertyValue(compNames, propName);    
    }

    public string getPropertyValue(ArrayList compNames, string propName, string defaultVal)
    {      
      return propStorage.getPropertyValue(compNames, propName, defaultVal);   
    }

    public int getPropertyValue(ArrayList compNames, string propName, int defaultVal)
    {      
      return propStorage.getPropertyValue(compNames, propName, defaultVal);      
    }

    public bool getPropertyValue(ArrayList compNames, string propName, bool defaultVal)
    {      
      return propStorage.getPropertyValue(compNames, propName, defaultVal);      
    }

    /// <summary>
    /// The stored value is unboxed by cast, so a value stored under this name with another type
    /// throws InvalidCastException.
    /// </summary>
    public Size getPropertyValue(ArrayList compNames, string propName, Size defaultVal)
    {
      return (Size)propStorage.getPropertyValue(compNames, propName, defaultVal);
    }

    public Point getPropertyValue(ArrayList compNames, string propName, Point defaultVal)
    {
      return (Point)propStorage.getPropertyValue(compNames, propName, defaultVal);
    }

    public System.Drawing.Color getPropertyValue(ArrayList compNames, string propName, System.Drawing.Color defaultVal)
    {
      return (System.Drawing.Color)propStorage.getPropertyValue(compNames, propName, defaultVal);
    }

    public DateTime getPropertyValue(ArrayList compNames, string propName, DateTime defaultVal)
    {
      return (DateTime)propStorage.getPropertyValue(compNames, propName, defaultVal);
    }

    public FormWindowState getPropertyValue(ArrayList compNames, string propName, FormWindowState defaultVal)
    {
      return (FormWindowState)propStorage.getPropertyValue(compNames, propName, defaultVal);
    }

    /// <summary>
    /// Returns nothing; the table object is handed to the store to work with.
    /// </summary>
    public void getPropertyValue(ArrayList compNames, string propName, ICXStorableTable storableTable)
    {
      propStorage.getPropertyValue(compNames, propName, storableTable);
    }

    public void setPropertyValue(ArrayList compNames, string propName, object newVal)
    {      
      propStorage.setPropertyValue(compNames, propName, newVal);    
    }

    #endregion
	
    #region Private Helpermethods
    

    #region lost and found idea of local file metadata store
    
    private void loadFromLocalFile()
    {
    }

    #endregion


    private void load(string aStorageName)
    {
      IsolatedStorageFileStream vIsStm = null;
      try
      {
        String vFileName = aStorageName + ".xml";
        try
        {
          vIsStm =
            new IsolatedStorageFileStream(vFileName, FileMode.Open);       
          propStorage.Load(vIsStm);   
        }
        catch(Exception e)
        {          
          // Any failure, whether a missing file or a bad document, lands here and starts an empty
          // document.
          CXWAUtil.L_Ignore(e);  

          //create a new storage document
          string vConfigName = aStorageName + "_CONF";
          propStorage.create(vConfigName);             
        }
      }
      finally
      {
        // Runs whether or not loading succeeded, including when open failed and the stream is
        // still null.
        if (vIsStm != null)
          vIsStm.Close();
      }
     
      
    }

    #endregion   
  }
}
