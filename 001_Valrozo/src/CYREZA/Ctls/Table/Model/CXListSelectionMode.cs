/*
 * Enumerates list selection modes: Single (explicitly 0), Range and MultiRange.
 */
using System;

namespace Valrozo.CYREZA.Ctls.Table.Model
{
  #region Class CXListSelectionMode
  public enum CXListSelectionMode
  {
    Single = 0,
    Range,
    MultiRange
	}
  #endregion
}
