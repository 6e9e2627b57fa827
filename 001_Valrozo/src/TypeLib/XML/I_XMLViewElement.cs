using System;
using System.Drawing;

namespace Valrozo.TypeLib.XML {
  
  
  
  ////////////////////////////
   /// <summary>
  /// interface um Typeinfos zur besseren Darstellung in XMLViewElementen zuzuführen
  /// </summary>
  public interface I_XMLViewElement {

    // properties
    Font L_Font {get; set;}

    /// <summary>
    /// set the referenced schema object
    /// </summary>
    /// <param name="aSchemaObjectInfo"></param> the referenced schema object from the XML-Schema file
    /// <param name="onlyRendering"></param> flag to indicate, that the obect is used only for rendering
    ///                                      and not for value edit usage
    void SetSchemaObject(XMLSchemaObjectInfo aSchemaObjectInfo, bool onlyRendering);

  } // interface I_XMLViewElement

  /// <summary>
  /// Display Component type
  /// </summary>
  public enum DisplayCompType { Element, Attribute }


} // namespace Valrozo.TypeLib.XML 
