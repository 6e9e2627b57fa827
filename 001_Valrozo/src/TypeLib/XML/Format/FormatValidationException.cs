/*
 * An exception type that adds no members of its own; it offers a parameterless constructor and one
 * that takes a message.
 */
using System;

namespace Valrozo.TypeLib.XML.Format
{
	public class FormatValidationException : Exception
	{
		public FormatValidationException() : base()
		{
		}
        public FormatValidationException(string aMessage)
            : base(aMessage)
		{
		}	
	}
}
