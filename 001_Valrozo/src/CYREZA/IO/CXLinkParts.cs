/*
 * Holds a Link and a RightPart string as two public fields.
 */
using System;

namespace Valrozo.CYREZA.IO
{  
  public struct CXLinkParts
  {
    public String Link;
    public String RightPart;
  }
}
