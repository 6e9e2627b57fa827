/*
 * Enumerates XML schema component kinds from Element to Enumeration; None is explicitly zero.
 */
using System;

namespace Valrozo.Model.Schema
{
  public enum SchemaCmpType
  {
    None = 0,
    Element,
    ElementGroup,
    Attribute,
    AttributeGroup,
    SimpleType,
    ComplexType,
    SimpleContent,
    Sequence,
    Choice,
    Restriction,
    Extension,
    Enumeration
  }
}
