/*
 * Kinds of named XML Schema components: elements, attributes, groups and types.
 */
using System;

namespace Valrozo.TypeLib.XML.TypeEditor {

  public enum SchemaNameType 
  {
    Element, Attribute, ElementGroup, AttributeGroup, SimpleType, ComplexType
  } // enum SchemaNameType

} // namespace Valrozo.TypeLib.XML.TypeEditor 
