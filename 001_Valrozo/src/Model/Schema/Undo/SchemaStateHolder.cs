/*
 * Snapshot of an XML schema's lookup tables for undo. The constructor keeps shallow copies of the
 * four hashtables and of the schema-object info dictionary, and each getter returns a fresh
 * shallow copy, so callers never change the stored tables. The schema object itself is held by
 * reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;

using Valrozo.TypeLib.XML;
using Valrozo.CYREZA;

namespace Valrozo.Model.Schema.Undo {
	public class SchemaStateHolder {
		private bool m_isDisposed;
		private XmlSchema m_xmlSchema;
		private Hashtable m_xmlElementTypes;
		private Hashtable m_xmlSchemaTypes;
		private Hashtable m_xmlAttributes;
		private Hashtable m_xmlAttributeGroups;
		private Dictionary<XmlSchemaObject, XMLSchemaObjectInfo> m_xmlSchemaObjectInfos;
		public SchemaStateHolder(XmlSchema anXmlSchema, Hashtable anElementTable, Hashtable aTypeTable, Hashtable anAttributeTable, Hashtable anAttGrpTable, Dictionary<XmlSchemaObject, XMLSchemaObjectInfo> aSchemaObjectInfoDict) {
			m_isDisposed = false;
			m_xmlSchema = anXmlSchema;
			m_xmlElementTypes = (Hashtable) anElementTable.Clone();
			m_xmlSchemaTypes = (Hashtable) aTypeTable.Clone();
			m_xmlAttributes = (Hashtable) anAttributeTable.Clone();
			m_xmlAttributeGroups = (Hashtable) anAttGrpTable.Clone();
			m_xmlSchemaObjectInfos = L_Clone(aSchemaObjectInfoDict);
		}
		/// <summary>
		/// A full dispose hands the tables' contents to XMLSchema.TableContentDispose; otherwise
		/// the tables are only emptied and the objects they held are left alone. In both cases
		/// every reference is dropped and later calls do nothing; the getters must not be used
		/// afterwards, because the tables are null.
		/// </summary>
		internal void L_Dispose(bool isFullDispose) {
			if(!m_isDisposed) {
				if(isFullDispose) {
					XMLSchema.TableContentDispose(m_xmlElementTypes, m_xmlSchemaTypes, m_xmlAttributes, m_xmlAttributeGroups, m_xmlSchemaObjectInfos);
				}
				else {
					m_xmlElementTypes.Clear();
					m_xmlSchemaTypes.Clear();
					m_xmlAttributes.Clear();
					m_xmlAttributeGroups.Clear();
					m_xmlSchemaObjectInfos.Clear();
				}
				m_xmlSchema = null;
				m_xmlElementTypes = null;
				m_xmlSchemaTypes = null;
				m_xmlAttributes = null;
				m_xmlAttributeGroups = null;
				m_xmlSchemaObjectInfos = null;
				m_isDisposed = true;
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		// Properties
		////////////////////////////////////////////////////////////////////////////////
		internal XmlSchema XSchema { get { return m_xmlSchema; } }
		internal Hashtable ElementTypes { get { return (Hashtable) m_xmlElementTypes.Clone(); } }
		internal Hashtable SchemaTypes { get { return (Hashtable) m_xmlSchemaTypes.Clone(); } }
		internal Hashtable Attributes { get { return (Hashtable) m_xmlAttributes.Clone(); } }
		internal Hashtable AttributeGroups { get { return (Hashtable) m_xmlAttributeGroups.Clone(); } }
		internal Dictionary<XmlSchemaObject, XMLSchemaObjectInfo> SchemaObjectInfos { get { return L_Clone(m_xmlSchemaObjectInfos); } }

		/// <summary>
		/// Rebuilds the dictionary keyed by each info's SchemaObject rather than by the original
		/// keys. The info objects are shared, not copied, and two infos with the same SchemaObject
		/// would make Add throw.
		/// </summary>
		private Dictionary<XmlSchemaObject, XMLSchemaObjectInfo> L_Clone(Dictionary<XmlSchemaObject, XMLSchemaObjectInfo> aSchemaObjectInfoDict) {
			Dictionary<XmlSchemaObject, XMLSchemaObjectInfo> cloneDict = new Dictionary<XmlSchemaObject, XMLSchemaObjectInfo>(aSchemaObjectInfoDict.Count);
			foreach(XMLSchemaObjectInfo objInfo in aSchemaObjectInfoDict.Values)
				cloneDict.Add(objInfo.SchemaObject, objInfo);
			return cloneDict;
		}
	}
}
