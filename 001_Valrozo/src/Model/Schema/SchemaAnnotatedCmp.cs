/*
 * Extends the generic schema component so that attribute values can live in a nested schema
 * annotation rather than on the element itself. When the type dictionary treats annotations as
 * attributes, an annotation child is kept apart in m_annotationCmp instead of joining the ordinary
 * sub-components. Reading an attribute tries the annotation's appinfo parameter components first
 * and falls back to the element. Writing goes to the element for properties outside the
 * annotation, and otherwise to a parameter component; the annotation, appinfo and parameter
 * components are created on demand by the Ensured helpers.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;

using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Undo;
using Valrozo.Exc;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.Model.Exc;

namespace Valrozo.Model.Schema {
	public class SchemaAnnotatedCmp : GenSchemaCmp {
		/// <summary>
		/// Set by AddSubComp or created by GetAnnotCompEnsured; disposed together with this
		/// component.
		/// </summary>
		private Component m_annotationCmp;

		#region constructor region
		public SchemaAnnotatedCmp (XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy) : base (anXmlNode, aSchema, aTypeDict, isDeepCopy) {
		}

		public SchemaAnnotatedCmp (XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument) : base (anXmlSchemaElement, aSchema, aTargetXmlDocument) {
		}
		#endregion

		#region instance methods
		#region Disposable implementation

		public override void L_Dispose() {
			if (!L_IsDisposed) {
				if (m_annotationCmp != null)	m_annotationCmp.L_Dispose();
				base.L_Dispose();
			}
		}
		#endregion

		protected override void AddSubComp(Component aCmp) {
			XmlQualifiedName lQN	= aCmp.SchemaElement.QualifiedName;
			// The annotation child gets its Parent set but is not passed to the base, so it is
			// absent from the ordinary sub-components. A later annotation child replaces the
			// stored one.
			if (TypeDict.AnnotAsAttributes && XMLSchemaUtils.IsSchemaAnnotationName(aCmp.SchemaElement.QualifiedName)) {
				m_annotationCmp	= aCmp;
				aCmp.Parent		= this;
			}
			else {
				base.AddSubComp(aCmp);
			}
		}
		
		/// <summary>
		/// For itself it defers to the base. For another component, the result is true only when
		/// that component is non-null, descends from this one and the member is among this type's
		/// public properties.
		/// </summary>
		public override bool HasPropertyFor(Component aCmp, GenMemberSpec aMemSpec) {
			if (this == aCmp) return base.HasPropertyFor(aCmp, aMemSpec);
			else return ((aCmp != null) && (aCmp.HasAsAncestor(this)) && TypeDict.PublicProperties.Contains(aMemSpec));
		}

		/// <summary>
		/// The annotation is read first, so an appinfo parameter value wins over an element
		/// attribute of the same name.
		/// </summary>
		protected override XmlAttribute getXmlAttribute(XMLAttributeSpec anAttSpec) {
			XmlAttribute lXmlAtt = getXmlAttributeFromAnnotation(anAttSpec);
			if (lXmlAtt == null) lXmlAtt	= base.getXmlAttribute(anAttSpec);
			return lXmlAtt;
		}

		private XmlAttribute getXmlAttributeFromAnnotation(XMLAttributeSpec anAttSpec) {
			XmlAttribute lRetAttr = null;
			Component lAnnotComp;
			
			lAnnotComp		= GetAnnComp(anAttSpec);
			if (lAnnotComp != null) lRetAttr	= lAnnotComp.getXmlAttribute(anAttSpec.Name);
			return lRetAttr;
		}

		/// <summary>
		/// Non-attribute specs return false. Properties listed in PubPropsExcAnnot are written on
		/// the element. Others go to an existing parameter component holding the spec, or to one
		/// created from the dictionary GetAnnotDict returns. If neither exists, nothing is written
		/// and false is returned.
		/// </summary>
		protected override bool innerSetXmlAttributeValue(GenMemberSpec aMemberSpec, string aValue, bool rawset) {
			bool lRetRes			= false;
			XMLAttributeSpec lAttrSpec	= aMemberSpec as XMLAttributeSpec;
			
			if (lAttrSpec != null) {
				if (TypeDict.PubPropsExcAnnot.Contains(lAttrSpec)) return baseInnerSetXmlAttributeValue(aMemberSpec, aValue, rawset);
				Component lAnnotComp			= GetAnnComp(lAttrSpec);
				if (lAnnotComp == null) {
					XMLTypeDict lAnnotDict		= TypeDict.GetAnnotDict(aMemberSpec);
					if (lAnnotDict != null) lAnnotComp		= GetLAppParamComponentEnsured(lAnnotDict);
				}
				if (lAnnotComp != null)	{
					lRetRes								= lAnnotComp.baseInnerSetXmlAttributeValue(aMemberSpec, aValue, rawset, this);
				}
			}
			return lRetRes;
		}

		/// <summary>
		/// The annotation is processed even when the base already returned true. The result is true
		/// if either call reported true, and only then is Dirty set.
		/// </summary>
		internal override bool AssignNewCmpID(Project aProj) {
			bool res;
			res			=  base.AssignNewCmpID(aProj);

			if (m_annotationCmp != null) {
				bool nres	= m_annotationCmp.AssignNewCmpID(aProj);
				if (!res)	{
					res	= nres;
				}
			}
			
			if (res) Dirty	= true;
			return res;
		}
		
		/// <summary>
		/// Returns the first parameter component under an appinfo child whose public properties
		/// contain the spec, or null when there is no annotation or no match.
		/// </summary>
		private Component GetAnnComp(XMLAttributeSpec anAttSpec) {
			Component lRetComp		= null;

  			if (m_annotationCmp != null) {
				foreach (Component lApps in m_annotationCmp.L_Components) {
					if (XMLSchemaUtils.IsSchemaAppInfoName (lApps.SchemaElement.QualifiedName)) {
						foreach (Component lParamCmp in lApps.L_Components) {
							if (lParamCmp.TypeDict.PublicProperties.Contains(anAttSpec)) {
								lRetComp	= lParamCmp;
								break;
							}
						}
					}
					if (lRetComp != null) break;
				}
			}
			return lRetComp;
		}

		private Component GetLAppParamComponentEnsured(XMLTypeDict aDict) {
			Component lRetComp			= null;
			Component lAppInfoComp;
			Component lAnnotComp;
			
			lAnnotComp	= GetAnnotCompEnsured();
			if (lAnnotComp != null) {
				lAppInfoComp		= GetAppInfoCompEnsured();				
				if (lAppInfoComp == null) return null;
				lRetComp			= Component.CreateComponent (aDict.Element, lAppInfoComp.TypeDict.Schema, lAppInfoComp);
				
				// If no position is allowed (a negative index), the new component is returned
				// without being inserted.
				int lInsIndex		= lAppInfoComp.TypeDict.GetFirstPossiblePosition(lAppInfoComp.L_Components, lRetComp);
				if (lInsIndex >= 0) {
					Project lProj	= lAppInfoComp.getProject();
					// DirtyMarkerActiv is switched off only for the insertion, and its previous
					// value is restored afterwards.
					bool lOldMarkerStat	= false; 
					if (lProj != null) {
						lOldMarkerStat		= lProj.DirtyMarkerActiv;
						lProj.DirtyMarkerActiv		= false;
					}
					
					lAppInfoComp.L_Components.Insert(lInsIndex, lRetComp);
					
					if (lProj != null) {
						lProj.DirtyMarkerActiv		= lOldMarkerStat;
					}
				}
			}
			
			return lRetComp;
		}

		/// <summary>
		/// Creates the annotation only when the element's complex type is a sequence whose first
		/// item is an annotation element; otherwise the result stays null. AfterInsert runs after
		/// Parent has been set.
		/// </summary>
		private Component GetAnnotCompEnsured() {
			if (m_annotationCmp == null) {
				XmlQualifiedName lSchemaTypeName	= TypeDict.Element.SchemaTypeName;
				if (!lSchemaTypeName.IsEmpty) {
					XmlSchemaType lSchType			= TypeDict.Schema.GetXmlSchemaType(lSchemaTypeName);
					XmlSchemaComplexType lSchCT		= lSchType as XmlSchemaComplexType;
					if (lSchCT != null) {
						XmlSchemaSequence lSSeq	= lSchCT.Particle as XmlSchemaSequence;
						if (lSSeq != null && lSSeq.Items.Count > 0) {
							XmlSchemaElement lAnnotSE	= lSSeq.Items[0] as XmlSchemaElement;
							if (lAnnotSE != null && XMLSchemaUtils.IsSchemaAnnotationName(lAnnotSE.QualifiedName)) {
								m_annotationCmp	= Component.CreateComponent (lAnnotSE, TypeDict.Schema, this);
								m_annotationCmp.Parent		= this;
								m_annotationCmp.AfterInsert();
							}
						}
					}
				}
			}
			return m_annotationCmp;
		}

		/// <summary>
		/// Needs m_annotationCmp to be non-null; its caller obtains it from GetAnnotCompEnsured
		/// first. An existing appinfo child is reused. Otherwise one is created only if the
		/// annotation's type sequence starts with an appinfo element, and it is appended under a
		/// paused dirty marker.
		/// </summary>
		private Component GetAppInfoCompEnsured() {
			Component lRetComp			= null;
			foreach (Component lApp in m_annotationCmp.L_Components) {
				if (XMLSchemaUtils.IsSchemaAppInfoName (lApp.SchemaElement.QualifiedName)) {
					lRetComp					= lApp;
					break;
				}
			}
			
			if (lRetComp == null) {
				XmlQualifiedName lSchemaTypeName	= m_annotationCmp.TypeDict.Element.SchemaTypeName;
				if (!lSchemaTypeName.IsEmpty) {
					XmlSchemaType lSchType			= m_annotationCmp.TypeDict.Schema.GetXmlSchemaType(lSchemaTypeName);
					XmlSchemaComplexType lSchCT		= lSchType as XmlSchemaComplexType;
					if (lSchCT != null) {
						XmlSchemaSequence lSSeq	= lSchCT.Particle as XmlSchemaSequence;
						if (lSSeq != null && lSSeq.Items.Count > 0) {
							XmlSchemaElement lAppInfoSE	= lSSeq.Items[0] as XmlSchemaElement;
							if (lAppInfoSE != null && XMLSchemaUtils.IsSchemaAppInfoName(lAppInfoSE.QualifiedName)) {
								lRetComp	= Component.CreateComponent (lAppInfoSE, m_annotationCmp.TypeDict.Schema, m_annotationCmp);
								Project lProj	= m_annotationCmp.getProject();
								bool lOldMarkerStat	= false;
								if (lProj != null) {
									lOldMarkerStat		= lProj.DirtyMarkerActiv;
									lProj.DirtyMarkerActiv		= false;
								}
								
								m_annotationCmp.L_Components.Add(lRetComp);
								
								if (lProj != null)	{
									lProj.DirtyMarkerActiv	= lOldMarkerStat;
								}
							}
						}
					}
				}
			}
			
			return lRetComp;
		}
		#endregion
	}
}
