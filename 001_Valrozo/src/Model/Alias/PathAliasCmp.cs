using System;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using Valrozo.TypeLib.XML;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Undo;
using Valrozo.TypeLib;
using Valrozo.Model.Exc;

namespace Valrozo.Model.Alias
{
	/// <summary>
	/// Component for a named path alias; when its value changes, path values across the project are
	/// rewritten to or from the "&lt;id&gt;" form.
	/// </summary>
	public class PathAliasCmp : Component
	{
		public PathAliasCmp(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy) : 
			base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
		{
		}

		public PathAliasCmp(System.Xml.Schema.XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument) :
			base (anXmlSchemaElement, aSchema, aTargetXmlDocument)
		{
			NewCmpInit();
		}

		#region Disposing

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();
			}
		}

		#endregion Disposing

		private void NewCmpInit()
		{
		}

		/// <summary>
		/// Synchronise referenced path values with alias value.
		/// </summary>
		/// <param name="anOldVal">Old alias value before change.</param>
		/// <param name="aNewVal">New alias value.</param>
		internal void SyncPathsWithAlias(string anOldVal, string aNewVal)
		{
			List<Valrozo.TypeLib.XML.XMLTypeDict> notDepTDictList = new List<Valrozo.TypeLib.XML.XMLTypeDict>();
			Project proj = this.getProject();
			this.SyncPathsWithAlias(anOldVal, aNewVal, proj, notDepTDictList);
			notDepTDictList.Clear();
		}

		/// <summary>
		/// Recursively synchronise referenced path values with alias value.
		/// </summary>
		/// <param name="anOldVal">Old alias value before change.</param>
		/// <param name="aNewVal">New alias value.</param>
		/// <param name="aCmp">The parent component to work with.</param>
		/// <param name="aNotDepTDictList">A list containing all type dicts which are not dependant on a path value.</param>
		private void SyncPathsWithAlias(string anOldVal, string aNewVal, Component aCmp, List<Valrozo.TypeLib.XML.XMLTypeDict> aNotDepTDictList)
		{
			// Alias components and everything below them are skipped, so aliases are never
			// rewritten by this pass.
			if (!(aCmp is PathAliasCmp))
			{
				// The skip list is keyed by type dict, so once one component of a type is found to
				// hold no path value, every later component of that type is skipped too.
				if (! aNotDepTDictList.Contains(aCmp.TypeDict))
				{	// Skip check if one of the parents was already checked and not depending on a path value.
					if (aCmp.IsEditable)
					{
						bool pathValTypeFound = this.SyncElementValueWithAlias(anOldVal, aNewVal, aCmp);
						bool attrPathValTypeFound = this.SyncAttributeValuesWithAlias(anOldVal, aNewVal, aCmp);
						if (!(pathValTypeFound || attrPathValTypeFound))
						{	// None of the properties depend on a path value so skip all child properties.
							aNotDepTDictList.Add(aCmp.TypeDict);
						}
					}
					else
					{	// Current parent is not editable so skip all child properties.
						aNotDepTDictList.Add(aCmp.TypeDict);
					}
				}
				// Children are still visited even when this type dict is skipped, since a child's
				// own type may hold path values.
				foreach (Component childCmp in aCmp.L_Components)
				{
					this.SyncPathsWithAlias(anOldVal, aNewVal, childCmp, aNotDepTDictList);
				}
			}
		}

		/// <summary>
		/// Synchronize the Element value depending on path value type 
		/// </summary>
		/// <param name="anOldVal">Old alias value before change.</param>
		/// <param name="aNewVal">New alias value.</param>
		/// <param name="aCmp">the parent component to work with</param>
		/// <returns>true if type is depending on a path value type</returns>
		private bool SyncElementValueWithAlias(string anOldVal, string aNewVal, Component aCmp)
		{
			bool pathValTypeFound = false;
			if (XMLSchemaUtils.ContainsPathValue(aCmp.TypeDict.ElementSpec.XMLSchemaObject))
			{
				pathValTypeFound = true;
				string xmlVal = aCmp.getXmlValue();
				if (!(string.IsNullOrEmpty(xmlVal)))
				{
					// Reads the alias id from this component, not from aCmp. With id "Base", the
					// prefix is "<Base>".
					string currPathAlias = '<' + this.getXmlAttributeValue(@"id") + '>';
					if (xmlVal.StartsWith(currPathAlias))
					{
						// Only clearing the alias expands references. A rename from one non-empty
						// value to another leaves "<id>" values as they are.
						if (string.IsNullOrEmpty(aNewVal))
						{
							xmlVal = xmlVal.Substring(currPathAlias.Length);
							if (CXIOUtils.PathStartsWithDirSeparator(xmlVal))
							{
								// Drops the separator that follows the prefix so Path.Combine does
								// not treat the rest as rooted and discard anOldVal. Example:
								// "<Base>\sub\a.xml" with old value "C:\Data" gives
								// "C:\Data\sub\a.xml".
								xmlVal = xmlVal.Substring(1);
							}
							xmlVal = System.IO.Path.Combine(anOldVal, xmlVal);
							aCmp.setXmlValue(xmlVal);
						}
					}
					else
					{
						// Only when an alias first gets a value are existing absolute paths under
						// it turned into alias form. Values already starting with '<' use some
						// alias and are left alone.
						if ( (string.IsNullOrEmpty(anOldVal)) && (xmlVal[0] != '<') && (!(string.IsNullOrEmpty(aNewVal))) &&
						     (CXIOUtils.IsPathASubPathOf(xmlVal, aNewVal, true)))
						{
							// Replace swaps every occurrence of aNewVal, not only the leading one.
							xmlVal = xmlVal.Replace(aNewVal, currPathAlias);
							aCmp.setXmlValue(xmlVal);
						}
					}
				}
			}
			// True as soon as the element type can hold a path, even if nothing was changed, so
			// the caller keeps searching its children.
			return pathValTypeFound;
		}
		
		/// <summary>
		/// Synchronize the Attribute values depending on path value type 
		/// </summary>
		/// <param name="anOldVal">Old alias value before change.</param>
		/// <param name="aNewVal">New alias value.</param>
		/// <param name="aCmp">the parent component to work with</param>
		/// <returns>true if a type is depending on a path value type</returns>
		private bool SyncAttributeValuesWithAlias(string anOldVal, string aNewVal, Component aCmp)
		{
			bool pathValTypeFound = false;
			string currPathAlias = '<' + this.getXmlAttributeValue(@"id") + '>';
			foreach (GenMemberSpec attrSpec in aCmp.getPublicProperties())
			{
				// Read-only attributes are neither rewritten nor counted as path dependent.
				if (!attrSpec.IsReadOnly)
				{
					if (XMLSchemaUtils.ContainsPathValue(attrSpec.XMLSchemaObject))
					{
						pathValTypeFound = true;
						// Assumes every path-typed public property is an XMLAttributeSpec.
						XMLAttributeSpec attrXmlSpec = attrSpec as XMLAttributeSpec;
						string attrVal = aCmp.getXmlAttributeValue(attrXmlSpec);
						if (!string.IsNullOrEmpty(attrVal))
						{
							if (attrVal.StartsWith(currPathAlias))
							{
								if (string.IsNullOrEmpty(aNewVal))
								{
									attrVal = attrVal.Substring(currPathAlias.Length);
									if (CXIOUtils.PathStartsWithDirSeparator(attrVal))
									{
										attrVal = attrVal.Substring(1);
									}
									attrVal = System.IO.Path.Combine(anOldVal, attrVal);
									aCmp.setXmlAttributeValue(attrSpec, attrVal);
								}
							}
							else
							{
								if ( (string.IsNullOrEmpty(anOldVal)) && (attrVal[0] != '<') && (!(string.IsNullOrEmpty(aNewVal))) &&
								     (CXIOUtils.IsPathASubPathOf(attrVal, aNewVal, true)))
								{
									attrVal = attrVal.Replace(aNewVal, currPathAlias);
									aCmp.setXmlAttributeValue(attrSpec, attrVal);
								}
							}
						}
					}
				}
			}
			return pathValTypeFound;
		}
		
		/// <summary>
		/// Synchronise referenced path values within all schema files with alias value.
		/// </summary>
		/// <param name="anOldVal">Old alias value before change.</param>
		/// <param name="aNewVal">New alias value.</param>
		private void SyncSchemaFilesWithAlias(string anOldVal, string aNewVal)
		{
			Project proj = this.getProject();
			if (proj != null)
			{
				string aliasId = this.getXmlAttributeValue(@"id");
				foreach (SchemaFile aSchemaFile in proj.SchemaFiles)
				{
					if (aSchemaFile.DataSchema != null)
						aSchemaFile.DataSchema.OnPathAliasChanges(aliasId, anOldVal, aNewVal);
				}
			}
		}

		/// <summary>
		/// Informs the component directly before its named property is to be changed.
		/// </summary>
		/// <param name="aMemberSpec">The Component MemberSpec (GenAttributeSpec or GenElementSpec) of the attribute of the Component which is about to be changed.</param>
		/// <param name="newValue">The Value to which the attribute is to be set.</param>
		///     <returns>Whether the property change is allowed to continue.</returns>
		protected override
		bool BeforePropertyChanged(Valrozo.TypeLib.GenMemberSpec aMemberSpec, object oldValue, object newValue)
		{
			Project proj = getProject();
			if ( (proj != null) && (proj.MementoHolder.Enabled) )
			{
				// Rejects an alias value the project does not accept before anything is changed.
				// This check only runs while undo recording is enabled.
				if (aMemberSpec.Name == @"pathAlias")
				{	// Path alias value changes
					string aliasVal = newValue as string;
					if ( ((proj != null)) && (!proj.IsValidProjPathAliasValue(this, aliasVal)) )
					{
						string msg = String.Format(CXResMan.RM.GetString("msgProjPathAliasValueExistsM"), aliasVal);
						ICXHelpTopic helpTopic = new CXHelpAttribute(@"hmsgProjPathAliasNameExists");
						throw new PropChaException(msg, CXResMan.RM.GetString("msgProjPathAliasValueExistsH"), helpTopic);
					}
				}
			}
			return base.BeforePropertyChanged(aMemberSpec, oldValue, newValue);
		}
		
		protected override bool PropertyChanged(Valrozo.TypeLib.GenMemberSpec aMemberSpec, object oldValue, object newValue,
		                                         ICXMemento aMemento)
		{
			bool changeIsValid = true;
			Project proj = this.getProject();
			try
			{
				if (proj != null)
				{
					// Any property change can change alias names, so the name cache is cleared
					// first.
					proj.ClearPathAliasNameCache();
					if (aMemberSpec.Name == @"pathAlias")
					{
						string oldAliasValue = oldValue as string;
						string newAliasValue = newValue as string;
						// Schema files are updated even while undo is disabled. Path values in
						// components are only synced while it is enabled.
						this.SyncSchemaFilesWithAlias(oldAliasValue, newAliasValue);
						if (proj.MementoHolder.Enabled)
						{
							// All path rewrites made by the sync are gathered into one recording
							// started for this component, not stored as separate property changes.
							proj.MementoHolder.StartRecording(this);	// Don't record single property changes.
							this.SyncPathsWithAlias(oldAliasValue, newAliasValue);
						}
					}
					else
					{
						// Other property changes, such as the alias id, only repaint the start
						// window. Existing "<id>" references are not renamed here.
						CXWinApplication.CurrentApplication.StartWindow.Invalidate(true);
					}
				}
				
				changeIsValid = base.PropertyChanged(aMemberSpec, oldValue, newValue, aMemento);
			}
			finally
			{
				// Uses the same conditions as the start so StopRecording pairs with StartRecording
				// even if the sync or the base call throws.
				if ( (proj != null) && (proj.MementoHolder.Enabled) && (aMemberSpec.Name == @"pathAlias") )
				{
					proj.MementoHolder.StopRecording(this);	// Don't record single property changes.
				}
			}
			return changeIsValid;
		}
	}
}
