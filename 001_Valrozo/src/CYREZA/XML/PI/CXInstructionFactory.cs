/*
 * Registers instruction types by name for one XML namespace and creates configured instances of
 * them on request. Instances are built through the type's public parameterless constructor, and
 * the given attribute list is then applied to the new instruction.
 */
using System;
using System.Collections.Generic;
using Valrozo.CYREZA.WinAPI;

namespace Valrozo.CYREZA.XML.PI
{
	public class CXInstructionFactory
	{
		#region Declarations
		private string m_namespaceURI;
		private Dictionary<string, Type> m_instrDictionary;
		#endregion // Declarations

		#region Lifecycle
        public CXInstructionFactory(string aNamespaceURI)
		{
			// A factory without a namespace is refused at construction.
			if (string.IsNullOrEmpty(aNamespaceURI))
			{
				throw new CXStnException("No namespaceURI for instruction factory.");
			}
			m_namespaceURI = aNamespaceURI;
			L_Init();
		}

		private void L_Init()
		{
			m_instrDictionary = new Dictionary<string, Type>();
		}
		#endregion // Lifecycle

		public string NamespaceURI
		{
			get { return m_namespaceURI; }
		}

		public void AddInstructionType(string anInstructionTypeName, Type aSysType)
		{
			// A null or empty name is silently ignored. The type is stored as given, without
			// checks.
			if (!string.IsNullOrEmpty(anInstructionTypeName))
			{
				Type keyInstType = null;
				if (!m_instrDictionary.TryGetValue(anInstructionTypeName, out keyInstType))
				{
					m_instrDictionary.Add(anInstructionTypeName, aSysType);
				}
				else
				{
					// A name can be registered only once; a second registration throws instead of
					// replacing the first.
					string sMsg = string.Format("Instruction \"{0}\" already exists.",
						anInstructionTypeName);
					throw new CXStnException(sMsg);
				}
			}
		}

		public Type GetInstructionType(string anInstructionTypeName)
		{
			Type keyInstType = null;
			m_instrDictionary.TryGetValue(anInstructionTypeName, out keyInstType);

			// Null when the name is unknown.
			return keyInstType;
		}

		public CXGenInstruction GetNewInstruction(string anInstructionTypeName, 
			Dictionary<string, string> anAttList)
		{
			CXGenInstruction result = null;
			Type keyInstType = null;
			if (m_instrDictionary.TryGetValue(anInstructionTypeName, out keyInstType))
			{
				try
				{
					// Creation failures, including a type that is not a CXGenInstruction, are
					// wrapped in a CXStnException with a localized message formatted with the
					// instruction name.
					result = (CXGenInstruction)
						System.Activator.CreateInstance(keyInstType);
				}
				catch (Exception exc)
				{
					string message = CXResMan.RM.GetString("msgProcInstrCreateError");
					message = string.Format(message, anInstructionTypeName);
					throw new CXStnException(message, exc);
				}
				result.SetAttributes(anAttList);
			}
			// An unknown name gives null rather than an error.
			return result;
		}

		public string[] GetPermittedInstructionNames()
		{
			// Returns a new array, so changing it does not change the registry.
			string[] permittedInstrNames = new string[m_instrDictionary.Count];
			int ipIndex = 0;
			foreach (string key in m_instrDictionary.Keys)
			{
				permittedInstrNames[ipIndex] = key;
				ipIndex++;
			}

			return permittedInstrNames;
		}
	}
}
