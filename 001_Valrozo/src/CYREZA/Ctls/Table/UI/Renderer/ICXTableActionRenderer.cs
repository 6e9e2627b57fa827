/*
 * Declares a cloneable renderer that reports whether selection and editing are enabled.
 */
using System;

namespace Valrozo.CYREZA.Ctls.Table.UI.Renderer
{
	public interface ICXTableActionRenderer : ICloneable
	{
		bool SelectionEnabled{get;}
		bool EditEnabled{get;}
	}
}
