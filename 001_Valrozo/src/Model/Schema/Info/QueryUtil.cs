/*
 * Static helpers that keep the names of XML Schema components unique when components are renamed,
 * inserted or replaced in a schema tree, and that find the sibling elements and attributes of a
 * component. Each search first climbs from a component to its enclosing sequence or choice, or to
 * its complexType, extension or named attributeGroup. It then flattens the content downward and
 * follows the 'ref' attribute of unnamed groups into the schema file's global group definitions.
 * The Check methods throw on a clash. The Synch entry points rename inserted elements, attributes
 * and global components by a numeric '_n' suffix, but throw when inserted group references clash.
 * The replace variants pass the component being replaced into the searches over the target, so its
 * old name doesn't count as taken, and no state is kept between calls.
 */
using System;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Exc;

namespace Valrozo.Model.Schema.Info
{

	/// <summary>
	/// Sealed, and its only constructor is private, so it is used solely through its static
	/// members.
	/// </summary>
	public sealed class QueryUtil
	{
		private QueryUtil()
		{
		}



		#region Synch. names after replacing in a collection.

		/// <summary>
		/// Synchronize a collection of new schema root components and element group declarations, 
		/// when they replace a schema component.
		/// </summary>
		/// <param name="aGenSComp">The root schema component of the collection (or it's parent).</param>
		/// <param name="aCompToReplace">Later to this component, the collection is inserted.</param>
		/// <param name="anInsertCollection">The collection with the new schema components.</param>
		public static void SynchSchemaNameAttForReplace( GenSchemaCmp aGenSComp,
			GenSchemaCmp aCompToReplace, ComponentCollection anInsertCollection )
		{
			// Element names in a sequence or a choice component must be unique.
			SynchElementNameAtt( aGenSComp, anInsertCollection, aCompToReplace );

			// Attribute names in complexType must be unique.
			SynchAttributeNameAtt( aGenSComp, anInsertCollection, aCompToReplace );
		}

		/// <summary>
		/// Synchronize a collection of new schema root components and element group declarations.
		/// </summary>
		/// <param name="aGenSComp">The schema component, where the collection is inserted (e.g. root schema component is an example).</param>
		/// <param name="anInsertCollection">The collection with the new schema components.</param>
		public static void SynchSchemaNameAttForInsert( GenSchemaCmp aGenSComp,
			ComponentCollection anInsertCollection )
		{
			// Element names in a sequence or a choice component must be unique.
			SynchElementNameAtt( aGenSComp, anInsertCollection, null );

			// Attribute names in complexType must be unique.
			SynchAttributeNameAtt( aGenSComp, anInsertCollection, null );
		}

		/// <summary>
		/// Synchronize a collection of new global schema declarations, when one component
		/// will be replaced.
		/// </summary>
		/// <param name="aSchemaFile">The schema file.</param>
		/// <param name="aCompToReplace">The component, which will be replaced.</param>
		/// <param name="anInsertCollection">The collection with the new schema components.</param>
		public static void SynchSchemaGlobalNameAttForReplace( SchemaFile aSchemaFile,
			GenSchemaCmp aCompToReplace, ComponentCollection anInsertCollection )
		{
			// Name attributes have to be unique for all global schema components, except for element group refs.
			SynchGlobalNameAtt( aSchemaFile, anInsertCollection, aCompToReplace );
		}

		/// <summary>
		/// Synchronize a collection of insert global schema declarations.
		/// </summary>
		/// <param name="aSchemaFile">The schema file.</param>
		/// <param name="anInsertCollection">The collection with the new schema components.</param>
		public static void SynchSchemaGlobalNameAttForInsert(SchemaFile aSchemaFile,
			ComponentCollection anInsertCollection)
		{
			// Name attributes have to be unique for all global schema components, except for element group refs.
			SynchGlobalNameAtt(aSchemaFile, anInsertCollection, null);
		}


		/// <summary>
		/// Get all schema element sibling components.
		/// </summary>
		/// <param name="aSchemaElementComp">A schema element sibling.</param>
		/// <param name="aSchemaFile">File with this element.</param>
		/// <returns>A list with schema component siblings.</returns>
		public static System.Collections.Generic.List<GenSchemaCmp> GetElementSiblings(GenSchemaCmp aSchemaElementComp,
			SchemaFile aSchemaFile)
		{
			// Stays empty unless the component is an element or element group that sits in a
			// sequence or choice below a complexType or element group.
			System.Collections.Generic.List<GenSchemaCmp> slist = new System.Collections.Generic.List<GenSchemaCmp>();
			if( aSchemaElementComp.SchemaComponentType == SchemaCmpType.Element ||
				aSchemaElementComp.SchemaComponentType == SchemaCmpType.ElementGroup )
			{
				// Climbs to the outermost sequence or choice below the nearest complexType or
				// element group, so nested sequences and choices are searched as one set of
				// siblings.
				GenSchemaCmp top = GetTopSequenceOrChoice( aSchemaElementComp );
				if( top != null )
				{
					// Flattens that set, expanding named groups and resolving group refs through
					// the schema file; nothing is excluded, so the component itself is part of the
					// result.
					slist = GetNextSetElements( top, aSchemaFile, null );
				}
			}
			return slist;
		}


		/// <summary>
		/// Get all schema attribute sibling components.
		/// </summary>
		/// <param name="aSchemaAttributeComp">A schema attribute sibling.</param>
		/// <returns>A list with schema component siblings.</returns>
		public static System.Collections.Generic.List<GenSchemaCmp> GetAttributeSiblings(GenSchemaCmp aSchemaAttributeComp)
		{
			// Only attributes have siblings here; any other component type gets an empty list.
			System.Collections.Generic.List<GenSchemaCmp> slist = new System.Collections.Generic.List<GenSchemaCmp>();
			if( aSchemaAttributeComp.SchemaComponentType == SchemaCmpType.Attribute )
			{
				// Finds the nearest complexType, extension or named attributeGroup at or above the
				// attribute.
				GenSchemaCmp top = GetTopSetAttributeComp( aSchemaAttributeComp );
				if( top != null )
				{
					// The schema file comes from the container itself and is needed to resolve
					// attributeGroup refs; if the result isn't a SchemaFile, any attributeGroup
					// child makes the search throw.
					SchemaFile sfile = top.GetSchemaComponent() as SchemaFile;
					slist = GetNextSetAttributes( top, sfile, null );
				}
			}
			return slist;
		}


		/// <summary>
		/// Starts with the component itself, not its parent: it is returned when it is a
		/// complexType, an extension or a named attributeGroup, otherwise the parent is tried. An
		/// unnamed attributeGroup and a simpleType never stop the climb, and null comes back once
		/// the top of the tree is passed. Example: for an attribute under an extension under a
		/// simpleContent under a complexType, the extension is returned.
		/// </summary>
		private static GenSchemaCmp GetTopSetAttributeComp(GenSchemaCmp aSchemaCmp)
		{
			GenSchemaCmp schemaComp = null;

			switch( aSchemaCmp.SchemaComponentType )
			{
				case SchemaCmpType.ComplexType:
				case SchemaCmpType.Extension:
					schemaComp = aSchemaCmp;
					break;
				case SchemaCmpType.AttributeGroup:
				{
					string aname = aSchemaCmp.getXmlAttributeValue("name");
					// A named attributeGroup is a definition that holds attributes; an unnamed one
					// is only a reference and is climbed past.
					if( !string.IsNullOrEmpty(aname) ) schemaComp = aSchemaCmp;
					break;
				}
				case SchemaCmpType.SimpleType:
					// For attributes in simpleType are restrictions necessary.
					break;
			}

			// Nothing matched at this level, so the search moves one level up.
			if( schemaComp == null )
			{
				GenSchemaCmp parent = aSchemaCmp.Parent as GenSchemaCmp;
				if( parent != null ) schemaComp = GetTopSetAttributeComp( parent );
			}

			return schemaComp;
		}


		/// <summary>
		/// Decides by the parent's type, not the component's own: the component is returned when
		/// its parent is an element group or complexType, the climb continues through element,
		/// sequence and choice parents, and any other parent, or none, gives null. Example: an
		/// element in a sequence that sits in a choice under a complexType yields the choice.
		/// </summary>
		private static GenSchemaCmp GetTopSequenceOrChoice(GenSchemaCmp aSchemaCmp)
		{
			GenSchemaCmp schemaComp = null;

			GenSchemaCmp parent = aSchemaCmp.Parent as GenSchemaCmp;
			if( parent != null )
			{
				switch( parent.SchemaComponentType )
				{
					case SchemaCmpType.ElementGroup:
					case SchemaCmpType.ComplexType:
						schemaComp = aSchemaCmp;
						break;
					case SchemaCmpType.Element:
					case SchemaCmpType.Sequence:
					case SchemaCmpType.Choice:
						schemaComp = GetTopSequenceOrChoice( parent );
						break;
				}
			}

			return schemaComp;
		}


		/// <summary>
		/// Same climb as GetTopSequenceOrChoice, but it returns the element group or complexType
		/// enclosing the outermost sequence or choice instead of that sequence or choice. The
		/// nearest such container is returned, whether it is global or nested.
		/// </summary>
		private static GenSchemaCmp GetGlobalElementContainer(GenSchemaCmp aSchemaCmp)
		{
			GenSchemaCmp schemaComp = null;

			GenSchemaCmp parent = aSchemaCmp.Parent as GenSchemaCmp;
			if( parent != null )
			{
				switch( parent.SchemaComponentType )
				{
					case SchemaCmpType.ElementGroup:
					case SchemaCmpType.ComplexType:
						schemaComp = parent;
						break;
					case SchemaCmpType.Element:
					case SchemaCmpType.Sequence:
					case SchemaCmpType.Choice:
						schemaComp = GetGlobalElementContainer( parent );
						break;
				}
			}

			return schemaComp;
		}


		/// <summary>
		/// Flattens the element content of a sequence, choice or element group into a list of
		/// element components; any other component type, and the excluded component, give an empty
		/// list.
		/// </summary>
		private static System.Collections.Generic.List<GenSchemaCmp> GetNextSetElements(GenSchemaCmp aSchemaElementComp,
			SchemaFile aSchemaFile, GenSchemaCmp aSchemaCmpToExclude)
		{
			System.Collections.Generic.List<GenSchemaCmp> glist = new System.Collections.Generic.List<GenSchemaCmp>();
			if( aSchemaElementComp != aSchemaCmpToExclude )
			{
				switch( aSchemaElementComp.SchemaComponentType )
				{
					case SchemaCmpType.Sequence:
					case SchemaCmpType.Choice:
						AddAllSetElements( glist, aSchemaElementComp, aSchemaFile, aSchemaCmpToExclude );
						break;
					case SchemaCmpType.ElementGroup:
					{
						// A named group is a definition and is searched directly; an unnamed one
						// is a reference and is replaced by the global group it names.
						string aname = aSchemaElementComp.getXmlAttributeValue("name");
						if( !string.IsNullOrEmpty(aname) )
						{
							AddAllSetElements( glist, aSchemaElementComp, aSchemaFile, aSchemaCmpToExclude );
						}
						else
						{
							// For an unnamed group the schema file is required even if the group
							// has no ref attribute; without a file the search throws.
							if (aSchemaFile != null)
							{
								string aref = aSchemaElementComp.getXmlAttributeValue("ref");
								if( !string.IsNullOrEmpty(aref) )
								{
									// Drops the first five characters and expects the ref to read
									// 'ldsc:Name'; for example 'ldsc:Address' becomes 'Address'.
									aref = aref.Substring( "ldsc".Length + 1 );
									GenSchemaCmp gref = aSchemaFile.GetElementGroup( aref );
									if( gref != null )
									{
										// The global definition is named, so the recursion takes
										// the named branch above and searches its children.
										glist.AddRange( GetNextSetElements(gref, aSchemaFile, aSchemaCmpToExclude ) );
									}
									else
									{
										// A ref to a group the file doesn't define makes the whole
										// search fail instead of returning a partial list.
										string amsg = string.Format( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdGlobalElGrpNotFoundH"), aref );
										throw new XmlValidationException(amsg);
									}
								}
							}
							else
							{
								throw new XmlValidationException("No schema file");
							}
						}
						break;
					}
				}
			}
			return glist;
		}

		/// <summary>
		/// Element children are added as they are, without entering their own content, so elements
		/// of nested types never count as siblings. All other children are flattened through
		/// GetNextSetElements, which adds nothing for types it doesn't handle.
		/// </summary>
		private static void AddAllSetElements(System.Collections.Generic.List<GenSchemaCmp> targetList, GenSchemaCmp anElSetSchemaComp,
			SchemaFile aSchemaFile, GenSchemaCmp aSchemaCmpToExclude)
		{
			foreach( Component comp in anElSetSchemaComp.L_Components )
			{
				// Skipping the excluded component here is what keeps a replaced element's old name
				// out of the list.
				if( comp == aSchemaCmpToExclude ) continue;
				GenSchemaCmp gc = comp as GenSchemaCmp;
				if( gc != null )
				{
					if( gc.SchemaComponentType == SchemaCmpType.Element )
					{
						targetList.Add( gc );
					}
					else
					{
						targetList.AddRange( GetNextSetElements(gc, aSchemaFile, aSchemaCmpToExclude ) );
					}
				}

			}
		}


		/// <summary>
		/// Collects the attributes of a complexType, extension or attributeGroup: direct attribute
		/// children are added, attributeGroup children are followed to their global definitions,
		/// and all other children are ignored.
		/// </summary>
		private static System.Collections.Generic.List<GenSchemaCmp> GetNextSetAttributes(GenSchemaCmp aSchemaSetComp,
			SchemaFile aSchemaFile, GenSchemaCmp aSchemaCmpToExclude)
		{
			System.Collections.Generic.List<GenSchemaCmp> glist = new System.Collections.Generic.List<GenSchemaCmp>();
			if( aSchemaSetComp != aSchemaCmpToExclude && 
				(aSchemaSetComp.SchemaComponentType == SchemaCmpType.AttributeGroup ||
				aSchemaSetComp.SchemaComponentType == SchemaCmpType.ComplexType ||
				aSchemaSetComp.SchemaComponentType == SchemaCmpType.Extension) )
			{
				foreach( Component comp in aSchemaSetComp.L_Components )
				{
					if( comp == aSchemaCmpToExclude ) continue;
					GenSchemaCmp gc = comp as GenSchemaCmp;
					if( gc != null )
					{
						switch( gc.SchemaComponentType )
						{
							case SchemaCmpType.Attribute:
								glist.Add(gc);
								break;
							case SchemaCmpType.AttributeGroup:
								// Any attributeGroup child needs the schema file, whether or not
								// it carries a ref; an attributeGroup child without a ref adds
								// nothing.
								if (aSchemaFile != null)
								{
									string aref = gc.getXmlAttributeValue("ref");
									if( !string.IsNullOrEmpty(aref) )
									{
										// Same prefix handling as for element groups:
										// 'ldsc:CommonAtts' becomes 'CommonAtts'.
										aref = aref.Substring( "ldsc".Length + 1 );
										GenSchemaCmp gref = aSchemaFile.GetAttributeGroup( aref );
										if( gref != null )
										{
											// The global group has the type AttributeGroup, so the
											// recursion iterates its children directly.
											glist.AddRange( GetNextSetAttributes(gref, aSchemaFile, aSchemaCmpToExclude ) );
										}
										else
										{
											string amsg = string.Format( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdGlobalAttGrpNotFoundH"), aref );
											throw new XmlValidationException(amsg);
										}
									}
								}
								else
								{
									throw new XmlValidationException("No schema file");
								}
								break;
						}
					}
				}
			}
			return glist;
		}

		/// <summary>
		/// Gathers the named element groups reachable from a component: a named group adds itself
		/// and then the groups inside it, a ref is replaced by the global group it names, and
		/// sequences and choices pass the search to their children.
		/// </summary>
		private static System.Collections.Generic.List<GenSchemaCmp> GetAllGlobalElementGroups(GenSchemaCmp aGenSchemaComp,
			SchemaFile aSchemaFile, GenSchemaCmp aSchemaCmpToExclude)
		{
			System.Collections.Generic.List<GenSchemaCmp> glist = new System.Collections.Generic.List<GenSchemaCmp>();
			if( aGenSchemaComp != aSchemaCmpToExclude )
			{

				switch( aGenSchemaComp.SchemaComponentType )
				{
					case SchemaCmpType.Sequence:
					case SchemaCmpType.Choice:
						glist.AddRange( GetAllGlobalElementGroupsFromElColl( aGenSchemaComp, aSchemaFile, aSchemaCmpToExclude ) );
						break;
					case SchemaCmpType.ElementGroup:
					{
						string aname = aGenSchemaComp.getXmlAttributeValue("name");
						if( !string.IsNullOrEmpty(aname) )
						{
							glist.Add(aGenSchemaComp);
							glist.AddRange( GetAllGlobalElementGroupsFromElColl( aGenSchemaComp, aSchemaFile, aSchemaCmpToExclude ) );
						}
						else
						{
							string aref = aGenSchemaComp.getXmlAttributeValue("ref");
							if( !string.IsNullOrEmpty(aref) )
							{
								// Unlike GetNextSetElements, a missing schema file doesn't throw
								// here; the ref is simply not followed.
								if (aSchemaFile != null)
								{
									aref = aref.Substring( "ldsc".Length + 1 );
									GenSchemaCmp gref = aSchemaFile.GetElementGroup( aref );
									if( gref != null )
									{
										// The resolved global group is named, so it is added
										// first; when the search starts at a ref, the referenced
										// group therefore sits at index 0, which
										// CheckForElementGroupRef uses.
										glist.AddRange( GetAllGlobalElementGroups(gref, aSchemaFile, aSchemaCmpToExclude ) );
									}
									else
									{
										string amsg = string.Format( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdGlobalElGrpNotFoundH"), aref );
										throw new XmlValidationException(amsg);
									}
								}
							}
							else
							{
								// We have a local element or group without name and without ref. This is valid.
							}
						}
						break;
					}
				}
			}
			return glist;
		}


		/// <summary>
		/// Attribute counterpart of GetAllGlobalElementGroups: named attributeGroups add themselves
		/// and their inner groups, refs are resolved to global groups, and complexTypes and
		/// extensions pass the search to their attributeGroup children.
		/// </summary>
		private static System.Collections.Generic.List<GenSchemaCmp> GetAllGlobalAttributeGroups(GenSchemaCmp aGenSchemaComp,
			SchemaFile aSchemaFile, GenSchemaCmp aSchemaCmpToExclude)
		{
			System.Collections.Generic.List<GenSchemaCmp> glist = new System.Collections.Generic.List<GenSchemaCmp>();
			if( aGenSchemaComp != aSchemaCmpToExclude )
			{

				switch( aGenSchemaComp.SchemaComponentType )
				{
					case SchemaCmpType.ComplexType:
					case SchemaCmpType.Extension:
						glist.AddRange( GetAllGlobalAttributeGroupsFromAttColl( aGenSchemaComp, aSchemaFile, aSchemaCmpToExclude ) );
						break;
					case SchemaCmpType.AttributeGroup:
					{
						string aname = aGenSchemaComp.getXmlAttributeValue("name");
						if( !string.IsNullOrEmpty(aname) )
						{
							glist.Add(aGenSchemaComp);
							glist.AddRange( GetAllGlobalAttributeGroupsFromAttColl( aGenSchemaComp, aSchemaFile, aSchemaCmpToExclude ) );
						}
						else
						{
							string aref = aGenSchemaComp.getXmlAttributeValue("ref");
							if( !string.IsNullOrEmpty(aref) )
							{
								if (aSchemaFile != null)
								{
									// Strips the 'ldsc:' prefix before the lookup, as in the
									// element group searches.
									aref = aref.Substring( "ldsc".Length + 1 );
									GenSchemaCmp gref = aSchemaFile.GetAttributeGroup( aref );
									if( gref != null )
									{
										glist.AddRange( GetAllGlobalAttributeGroups(gref, aSchemaFile, aSchemaCmpToExclude ) );
									}
									else
									{
										string amsg = string.Format( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdGlobalAttGrpNotFoundH"), aref );
										throw new XmlValidationException(amsg);
									}
								}
							}
							else
							{
								// We have a local attributeGroup without name and without ref. This is invalid.
							}
						}
						break;
					}
					case SchemaCmpType.SimpleType:
						// We need no restriction, because we don't insert an attribute in the components.
						break;
				}
			}
			return glist;
		}


		/// <summary>
		/// Only element group, sequence and choice children are searched; element children are
		/// skipped, so groups used inside local element types are not collected.
		/// </summary>
		private static System.Collections.Generic.List<GenSchemaCmp> GetAllGlobalElementGroupsFromElColl(GenSchemaCmp aGenSchemaComp,
			SchemaFile aSchemaFile, GenSchemaCmp aSchemaCmpToExclude)
		{
			System.Collections.Generic.List<GenSchemaCmp> glist = new System.Collections.Generic.List<GenSchemaCmp>();
			foreach( Component comp in aGenSchemaComp.L_Components )
			{
				if( comp == aSchemaCmpToExclude ) continue;
				GenSchemaCmp gc = comp as GenSchemaCmp;
				if( gc != null )
				{
					switch( gc.SchemaComponentType )
					{
						case SchemaCmpType.ElementGroup:
						case SchemaCmpType.Sequence:
						case SchemaCmpType.Choice:
							{
								glist.AddRange( GetAllGlobalElementGroups(gc, aSchemaFile, aSchemaCmpToExclude ) );
								break;
							}
					}
				}
			}
			return glist;
		}


		/// <summary>
		/// Only attributeGroup children are searched; attributes and other children add nothing.
		/// </summary>
		private static System.Collections.Generic.List<GenSchemaCmp> GetAllGlobalAttributeGroupsFromAttColl(GenSchemaCmp aGenSchemaComp,
			SchemaFile aSchemaFile, GenSchemaCmp aSchemaCmpToExclude)
		{
			System.Collections.Generic.List<GenSchemaCmp> glist = new System.Collections.Generic.List<GenSchemaCmp>();

			foreach( Component comp in aGenSchemaComp.L_Components )
			{
				if( comp == aSchemaCmpToExclude ) continue;
				GenSchemaCmp gc = comp as GenSchemaCmp;
				if( gc != null && gc.SchemaComponentType == SchemaCmpType.AttributeGroup )
				{
					glist.AddRange( GetAllGlobalAttributeGroups(gc, aSchemaFile, aSchemaCmpToExclude ) );
				}
			}

			return glist;
		}


		/// <summary>
		/// Checks, if the element is defined by a simpleType.
		/// </summary>
		/// <param name="aSchemaElementComp">A schema element.</param>
		/// <param name="aSchemaFile">The file with the complexType reference, otherwise null.</param>
		/// <returns>True, if the element has a simpleType base, otherwise false.</returns>
		public static bool HasSimpleBaseType(GenSchemaCmp aSchemaElementComp, SchemaFile aSchemaFile)
		{
			// A null component gives false.
			bool res = false;
			if( aSchemaElementComp != null )
			{
				// Without a given file the element's own schema file is used; it is needed only to
				// resolve 'ldsc:' type names.
				SchemaFile sfile = aSchemaFile;
				if( sfile == null )
				{
					sfile = aSchemaElementComp.GetSchemaComponent() as SchemaFile;
				}
				switch( aSchemaElementComp.SchemaComponentType )
				{
					// These component types count as simple content without any further check.
					case SchemaCmpType.Attribute:
					case SchemaCmpType.SimpleType:
					case SchemaCmpType.SimpleContent:
					case SchemaCmpType.Restriction:
					case SchemaCmpType.Extension:
						res = true;
						break;
					case SchemaCmpType.ComplexType:
						// A complexType is judged solely by its first schema child: a
						// simpleContent first child gives true, a sequence gives false.
						foreach( Component comp in aSchemaElementComp.L_Components )
						{
							GenSchemaCmp gc = comp as GenSchemaCmp;
							if( gc != null )
							{
								res = HasSimpleBaseType( gc, sfile );
								break;
							}
						}
						break;
					case SchemaCmpType.Element:
					{
						// An element without a type attribute gives false; an inline type
						// definition under the element is not inspected.
						string atype = aSchemaElementComp.getXmlAttributeValue("type");
						if( atype != null )
						{
							string bstr = "xs" + ':';
							// Built-in types need the 'xs:' prefix and must be in the supported
							// list, so 'xs:string' counts if supported, while 'xsd:string' never
							// does.
							res = atype.StartsWith( bstr ) && XMLSchema.IsSupportedSimpleSchemaType( atype );
							if( !res )
							{
								// Otherwise a type with the 'ldsc' prefix is looked up by its
								// local name among the file's global components and checked
								// recursively, e.g. 'ldsc:AddrType' resolves AddrType. A name that
								// isn't found, or a bare 'ldsc:', leaves false.
								bstr = "ldsc" + ':';
								if( atype.StartsWith( bstr ) && atype.Length > bstr.Length )
								{
									string typename = atype.Substring( bstr.Length );
									GenSchemaCmp gtc = sfile.GetNamedGlobalSchemaComponent( typename );
									if( gtc != null )
									{
										res = HasSimpleBaseType( gtc, sfile );
									}
								}
							}
						}
						break;
					}
					default:
						res = false;
						break;
				}
			}
			return res;
		}
		#endregion


		#region Check for valid names of schema components.

		/// <summary>
		/// Checks, whether the name for the element is unique.
		/// </summary>
		/// <param name="aName">The new name, which must be checked (XML-Name without namespace).
		/// Must not be null or an empty string.</param>
		/// <param name="aSchemaElementComp">The schema component to be set.</param>
		public static void CheckForElementName(string aName, GenSchemaCmp aSchemaElementComp)
		{
			// Acts on elements only; for any other component the method returns without a check.
			if( aSchemaElementComp.SchemaComponentType == SchemaCmpType.Element )
			{
				bool isValid = true;
				SchemaFile sfile = aSchemaElementComp.GetSchemaComponent() as SchemaFile;
				// The sibling list also holds the element itself, hence the reference comparison
				// below.
				System.Collections.Generic.List<GenSchemaCmp> ellist = GetElementSiblings(aSchemaElementComp,sfile);
				foreach( GenSchemaCmp gs in ellist )
				{
					// Names are compared exactly; any other sibling already called aName makes the
					// new name invalid.
					if( gs != aSchemaElementComp && gs.getXmlAttributeValue("name") == aName )
					{
						isValid = false;
						break;
					}
				}
				ellist.Clear();
				if( !isValid )
				{
					throw new Valrozo.Exc.StnException( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElmNameInvalidNameM"),
						Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElmNameInvalidNameH"),
						new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrEdElNameInvalid") );
				}

				// The wider check needs the file and takes effect only when the nearest container
				// is an element group, since CheckNameForGlobalGroupedElement ignores
				// complexTypes.
				if( sfile != null )
				{
					GenSchemaCmp globalElCont = GetGlobalElementContainer(aSchemaElementComp);
					if( globalElCont != null ) CheckNameForGlobalGroupedElement( aName, globalElCont, sfile );
				}
			}
		}


		/// <summary>
		/// Renaming an element inside an element group can clash with the elements placed beside
		/// every reference to that group, direct or through other groups. Index 0 of glist is the
		/// group itself, followed by all groups that include it transitively; their prefixed names
		/// are the refs looked for inside each dependent group, each named global complexType and
		/// the root element.
		/// </summary>
		private static void CheckNameForGlobalGroupedElement(string aName, GenSchemaCmp aGlobalElGroupSComp,
			SchemaFile aSchemaFile)
		{
			if( aGlobalElGroupSComp.SchemaComponentType == SchemaCmpType.ElementGroup )
			{
				System.Collections.Generic.List<GenSchemaCmp> glist = new System.Collections.Generic.List<GenSchemaCmp>();
				glist.Add( aGlobalElGroupSComp );
				AddAllDependantGlobalElGroups( glist, aGlobalElGroupSComp, aSchemaFile );

				// Refence name string without counter.
				System.Collections.Generic.List<string> elGrpNameList = new System.Collections.Generic.List<string>();
				// Unnamed groups in the list add no name, since only named groups can be
				// referenced.
				foreach( GenSchemaCmp gc in glist )
				{
					string gname = gc.getXmlAttributeValue("name");
					if( !string.IsNullOrEmpty(gname) )
					{
						// Refs are stored with the prefix, so group 'Addr' is looked for as
						// 'ldsc:Addr'.
						string elGrpName = "ldsc" + ":" + gname;
						elGrpNameList.Add( elGrpName );
					}
				}

				// Check for element name in element groups
				for( int i=1; i<glist.Count; i++ )
				{
					// Starts at index 1, because the group itself was covered by the sibling check
					// in CheckForElementName. Example: group B refs A and A holds the element, so
					// B is searched for elements placed beside its ref to A.
					if( !CheckNameInSComp( aName, elGrpNameList, glist[i], aSchemaFile ) )
					{
						string aref = glist[i].getXmlAttributeValue("name");
						string amsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElmNameExistsInGrpH");
						amsg = string.Format( amsg, aName, aref );
						throw new Valrozo.Exc.StnException( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElmNameExistsInGrpM"),
							amsg,
							new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrEdElNameExistsInGrp") );
					}
				}

				// Check for element name in the complexType components
				System.Collections.Generic.List<GenSchemaCmp> ctlist = aSchemaFile.GetAllNamedGlobalSchemaComponents( SchemaCmpType.ComplexType );
				// Every named global complexType is searched for refs to any of the collected
				// groups.
				foreach( GenSchemaCmp gc in ctlist )
				{
					if( !CheckNameInSComp( aName, elGrpNameList, gc, aSchemaFile ) )
					{
						string aref = gc.getXmlAttributeValue("name");
						string amsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElmNameExistsInCmplxTypeH");
						amsg = string.Format( amsg, aName, aref );
						throw new Valrozo.Exc.StnException( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElmNameExistsInCmplxTypeM"),
							amsg,
							new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrEdElNameExistsInCmplxType") );
					}
				}

				// Check for element name in the root element
				GenSchemaCmp rootEl = aSchemaFile.GetRootElement();
				// The root element is checked the same way when the file has one.
				if( rootEl != null && !CheckNameInSComp( aName, elGrpNameList, rootEl, aSchemaFile ) )
				{
					string amsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElmNameExistsInRootElmH");
					amsg = string.Format( amsg, aName );
					throw new Valrozo.Exc.StnException( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElmNameExistsInRootElmM"),
						amsg,
						new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrEdElNameExistsInRootElm") );
				}
			}
		}


		/// <summary>
		/// Adds every named global element group that refers, anywhere in its content, to this
		/// group, then repeats for each newly added group so that indirect users are found as well.
		/// Example: C refs B and B refs A; starting at A adds B, then C.
		/// </summary>
		private static void AddAllDependantGlobalElGroups(System.Collections.Generic.List<GenSchemaCmp> anElGroupList,
			GenSchemaCmp anElGroupSComp, SchemaFile aSchemaFile)
		{
			if( anElGroupSComp.SchemaComponentType == SchemaCmpType.ElementGroup )
			{
				string aname = anElGroupSComp.getXmlAttributeValue("name");
				if( !string.IsNullOrEmpty(aname) )
				{
					string refName = "ldsc" + ":" + aname;
					System.Collections.Generic.List<GenSchemaCmp> elGroupList = aSchemaFile.GetAllNamedGlobalSchemaComponents( SchemaCmpType.ElementGroup );
					System.Collections.Generic.List<GenSchemaCmp> depGroupList = new System.Collections.Generic.List<GenSchemaCmp>();
					foreach( GenSchemaCmp gc in elGroupList )
					{
						// The Contains check keeps each group once and ends the recursion when
						// groups refer to each other.
						if( !anElGroupList.Contains( gc ) && ContainsElGroupRef( refName, gc ) )
						{
							anElGroupList.Add( gc );
							depGroupList.Add( gc );
						}
					}
					foreach( GenSchemaCmp gc in depGroupList )
					{
						AddAllDependantGlobalElGroups( anElGroupList, gc, aSchemaFile );
					}
				}
			}
		}


		/// <summary>
		/// Depth-first search for an element group child whose ref equals the prefixed name. Group
		/// children are compared but not entered, every other child is searched recursively, and
		/// the search stops at the first hit.
		/// </summary>
		private static bool ContainsElGroupRef(string aGlobalElGrpQName, GenSchemaCmp aGenSComp)
		{
			bool hasRef = false;
			foreach( Component cmp in aGenSComp.L_Components )
			{
				GenSchemaCmp gc = cmp as GenSchemaCmp;
				if(gc != null && gc.SchemaComponentType == SchemaCmpType.ElementGroup  )
				{
					string aref = gc.getXmlAttributeValue("ref");
					if( aGlobalElGrpQName.Equals( aref ) )
					{
						hasRef = true;
					}
				}
				else
				{
					hasRef = ContainsElGroupRef( aGlobalElGrpQName, gc );
				}
				if( hasRef ) break;
			}

			return hasRef;
		}


		/// <summary>
		/// Returns false when aName is already used by an element placed beside any ref, inside
		/// anSComp, to one of the listed groups.
		/// </summary>
		private static bool CheckNameInSComp(string aName, System.Collections.Generic.List<string> aDepElGroupNameList,
			GenSchemaCmp anSComp, SchemaFile aSchemaFile)
		{
			bool isValid = true;
			// List of all element group refs in the anSComp.
			System.Collections.Generic.List<GenSchemaCmp> refGrpList = new System.Collections.Generic.List<GenSchemaCmp>();
			AddAllElGroupRefs( refGrpList, aDepElGroupNameList, anSComp );

			foreach( GenSchemaCmp gc in refGrpList )
			{
				// The siblings of a ref come from its outermost sequence or choice, including the
				// flattened content of every group referenced there.
				System.Collections.Generic.List<GenSchemaCmp> ellist = GetElementSiblings( gc, aSchemaFile );
				foreach( GenSchemaCmp gs in ellist )
				{
					string elName = gs.getXmlAttributeValue("name");
					// Elements without a name attribute never clash.
					if( !string.IsNullOrEmpty(elName) && aName.Equals( elName ) )
					{
						isValid = false;
						break;
					}
				}
				if( !isValid ) break;
			}
			return isValid;
		}


		/// <summary>
		/// Collects element group children whose ref is in the name list; group children themselves
		/// are not entered, while every other child is searched recursively.
		/// </summary>
		private static void AddAllElGroupRefs(System.Collections.Generic.List<GenSchemaCmp> anElGroupList,
			System.Collections.Generic.List<string> aDepElGroupNameList, GenSchemaCmp aGenSComp)
		{
			foreach( Component cmp in aGenSComp.L_Components )
			{
				GenSchemaCmp gc = cmp as GenSchemaCmp;
				if( gc != null && gc.SchemaComponentType == SchemaCmpType.ElementGroup  )
				{
					string aref = gc.getXmlAttributeValue("ref");
					if( aDepElGroupNameList.Contains( aref ) )
					{
						anElGroupList.Add( gc );
					}
				}
				else
				{
					AddAllElGroupRefs( anElGroupList, aDepElGroupNameList, gc );
				}
			}
		}

		/// <summary>
		/// Renames inserted elements so that no two elements in the target's sequence or choice
		/// share a name. The target is the outermost sequence or choice around aGenSComp, or
		/// aGenSComp itself when the climb finds none; any other target type leaves the collection
		/// unchanged.
		/// </summary>
		private static void SynchElementNameAtt(GenSchemaCmp aGenSComp, ComponentCollection anInsertCollection, GenSchemaCmp aSchemaCmpToExclude)
		{
			GenSchemaCmp top = GetTopSequenceOrChoice( aGenSComp );
			if( top == null ) top = aGenSComp;

			if( top.SchemaComponentType == SchemaCmpType.Sequence ||
				top.SchemaComponentType == SchemaCmpType.Choice )
			{
				SchemaFile sfile = top.GetSchemaComponent() as SchemaFile;
				// The existing elements minus the replaced one; the list grows with each renamed
				// insert, so inserts are unique among themselves too. Example: an existing 'item'
				// and two inserted 'item' elements make the inserts 'item_1' and 'item_2'.
				System.Collections.Generic.List<GenSchemaCmp> elList = GetNextSetElements(top, sfile, aSchemaCmpToExclude);

				foreach( Component cmp in anInsertCollection )
				{
					GenSchemaCmp gc = cmp as GenSchemaCmp;
					if( gc != null )
					{
						switch( gc.SchemaComponentType )
						{
							case SchemaCmpType.Element:
								SyncSchemaCompNameAtt( elList, gc );
								break;
							case SchemaCmpType.Sequence:
							case SchemaCmpType.Choice:
							{
								// An inserted sequence or choice is flattened and each of its
								// elements is renamed against the target list; null is passed
								// because nothing in a new subtree is being replaced.
								System.Collections.Generic.List<GenSchemaCmp> aelList = GetNextSetElements(gc, sfile, null);
								foreach( GenSchemaCmp gsc in aelList ) SyncSchemaCompNameAtt( elList, gsc );
								break;
							}
							case SchemaCmpType.ElementGroup:
								// Group refs are not renamed; a clash makes
								// CheckForElementGroupRef throw instead.
								CheckForElementGroupRef( top, gc, elList, sfile, aSchemaCmpToExclude );
								break;
						}
					}
				}
			}
		}


		/// <summary>
		/// Throws when the inserted group brings in a named group that is already reachable from
		/// the target, or an element whose name is already in the target list.
		/// </summary>
		private static void CheckForElementGroupRef(GenSchemaCmp aTargetSchemaComp, 
			GenSchemaCmp anInsertSchemaComp, System.Collections.Generic.List<GenSchemaCmp> aTargetElList, SchemaFile aSchemaFile,
			GenSchemaCmp aSchemaCmpToExclude)
		{
			System.Collections.Generic.List<GenSchemaCmp> allTagetGroupRef = GetAllGlobalElementGroups(aTargetSchemaComp, aSchemaFile, aSchemaCmpToExclude );
			// No schema file ref allowed, because anInsertSchemaComp must not be part of the schema yet.
			System.Collections.Generic.List<GenSchemaCmp> allInsertGroupRef = GetAllGlobalElementGroups(anInsertSchemaComp, aSchemaFile, null);
			foreach( GenSchemaCmp gc in allInsertGroupRef )
			{
				string aInsRef = gc.getXmlAttributeValue("name");
				if( !string.IsNullOrEmpty(aInsRef) )
				{
					foreach( GenSchemaCmp gtrc in allTagetGroupRef )
					{
						string aTargetRef = gtrc.getXmlAttributeValue("name");
						if( aInsRef == aTargetRef )
						{
							string amsg = string.Format( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElGrpAlreadyReferredH"), aTargetRef );
							throw new XmlValidationException(amsg);
						}
					}
				}
			}
			// Index 0 is the group the insert names or references. Its flattened elements,
			// including those of the groups it references, are compared with the target's
			// elements.
			if( allInsertGroupRef.Count > 0 )
			{
				GenSchemaCmp grpPart = allInsertGroupRef[0];
				// No schema file ref allowed, because anInsertSchemaComp must not be part of the schema yet.
				System.Collections.Generic.List<GenSchemaCmp> grpElList = GetNextSetElements(grpPart, aSchemaFile, null);
				foreach( GenSchemaCmp gc in grpElList )
				{
					string aInsEl = gc.getXmlAttributeValue("name");
					if( !string.IsNullOrEmpty(aInsEl) )
					{
						foreach( GenSchemaCmp gtel in aTargetElList )
						{
							string gterName = gtel.getXmlAttributeValue("name");
							// Inserted elements without a name attribute are skipped before this
							// comparison.
							if( aInsEl == gterName )
							{
								string amsg = string.Format( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElAlreadyExistsH"), gterName );
								throw new XmlValidationException(amsg);
							}
						}
					}
				}
			}
		}
		#endregion


		#region Check schema components for valid names of attributes.
		/// <summary>
		/// Checks whether the name of the attribute is valid in all sibling attribute definitions.
		/// </summary>
		/// <param name="aName">The new name, which must be checked (XML-Name without namespace).
		/// Must not be null or an empty string.</param>
		/// <param name="aSchemaAttributeComp">The schema component with attribute type definition.</param>
		public static bool HasValidAttributeName(string aName, GenSchemaCmp aSchemaAttributeComp)
		{
			// Components other than attributes are always reported as valid.
			bool isValid = true;
			if( aSchemaAttributeComp.SchemaComponentType == SchemaCmpType.Attribute )
			{
				System.Collections.Generic.List<GenSchemaCmp> atlist = GetAttributeSiblings(aSchemaAttributeComp);
				foreach( GenSchemaCmp gs in atlist )
				{
					// Exact name match against any other attribute of the same container,
					// including attributes pulled in through attributeGroup refs.
					if( gs != aSchemaAttributeComp && gs.getXmlAttributeValue("name") == aName )
					{
						isValid = false;
						break;
					}
				}
				atlist.Clear();
			}
			return isValid;
		}


		/// <summary>
		/// Same scheme as for elements: the target is the nearest complexType, extension or named
		/// attributeGroup at or above aGenSComp, or aGenSComp itself. Inserted attributes are
		/// renamed against the existing attributes, inserted attribute groups are checked, and
		/// other inserts are ignored.
		/// </summary>
		private static void SynchAttributeNameAtt(GenSchemaCmp aGenSComp, ComponentCollection anInsertCollection,
			GenSchemaCmp aSchemaCmpToExclude)
		{
			GenSchemaCmp top = GetTopSetAttributeComp( aGenSComp );
			if( top == null ) top = aGenSComp;

			if( top.SchemaComponentType == SchemaCmpType.ComplexType ||
				top.SchemaComponentType == SchemaCmpType.Extension ||
				top.SchemaComponentType == SchemaCmpType.AttributeGroup )
			{
				SchemaFile sfile = top.GetSchemaComponent() as SchemaFile;
				// Shared across the loop so that renamed inserts become part of the list for the
				// ones after them.
				System.Collections.Generic.List<GenSchemaCmp> atList = GetNextSetAttributes(top, sfile, aSchemaCmpToExclude);

				foreach( Component cmp in anInsertCollection )
				{
					GenSchemaCmp gc = cmp as GenSchemaCmp;
					if( gc != null )
					{
						switch( gc.SchemaComponentType )
						{
							case SchemaCmpType.Attribute:
								SyncSchemaCompNameAtt( atList, gc );
								break;
							case SchemaCmpType.AttributeGroup:
								CheckForAttributeGroupRef( top, gc, atList, sfile, aSchemaCmpToExclude );
								break;
						}
					}
				}
			}
		}


		/// <summary>
		/// For every named group reachable from the insert, throws when a group of that name is
		/// already reachable from the target, or when one of the group's own attributes has a name
		/// already in the target list. Attributes of nested groups are covered because those groups
		/// are in the insert list as well.
		/// </summary>
		private static void CheckForAttributeGroupRef(GenSchemaCmp aTargetSchemaComp, 
			GenSchemaCmp anInsertSchemaComp, System.Collections.Generic.List<GenSchemaCmp> aTargetAttList, SchemaFile aSchemaFile,
			GenSchemaCmp aSchemaCmpToExclude)
		{
			System.Collections.Generic.List<GenSchemaCmp> allTagetGroupRef = GetAllGlobalAttributeGroups(aTargetSchemaComp, aSchemaFile, aSchemaCmpToExclude );
			// No schema file ref allowed, because anInsertSchemaComp must not be part of the schema yet.
			System.Collections.Generic.List<GenSchemaCmp> allInsertGroupRef = GetAllGlobalAttributeGroups(anInsertSchemaComp, aSchemaFile, null);
			foreach( GenSchemaCmp gc in allInsertGroupRef )
			{
				string aInsRef = gc.getXmlAttributeValue("name");
				if( !string.IsNullOrEmpty(aInsRef) )
				{
					foreach( GenSchemaCmp gtrc in allTagetGroupRef )
					{
						string aTargetRef = gtrc.getXmlAttributeValue("name");
						if( aInsRef == aTargetRef )
						{
							string amsg = string.Format( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdAttGrpAlreadyReferredH"), aTargetRef );
							throw new XmlValidationException(amsg);
						}
					}
				}

				// No schema file ref allowed, because anInsertSchemaComp must not be part of the schema yet.
				foreach( Component atc in gc.L_Components )
				{
					// Only direct attribute children of the group are compared; the groups it
					// includes are examined on their own turn of the outer loop.
					GenSchemaCmp atSc = atc as GenSchemaCmp;
					if( atSc != null && (atSc.SchemaComponentType == SchemaCmpType.Attribute) )
					{
						string aInsAttName = atSc.getXmlAttributeValue("name");
						if( !string.IsNullOrEmpty(aInsAttName) )
						{
							foreach( GenSchemaCmp gta in aTargetAttList )
							{
								string aTargetAttName = gta.getXmlAttributeValue("name");
								if( aInsAttName == aTargetAttName )
								{
									string aInsAttRef = gc.getXmlAttributeValue("name");
									string amsg = string.Format( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdAttAlreadyReferredInGrpH"), aInsAttRef, aTargetAttName );
									throw new XmlValidationException(amsg);
								}
							}
						}
					}
				}
			}
		}
		#endregion


		#region Check schema components for valid refs.

		/// <summary>
		/// Checks whether the name of the element group referres to a unique group ref definition.
		/// </summary>
		/// <param name="aNameWithoutNamespace">The new name, which must be checked (XML-Name without namespace).
		/// Must not be null or an empty string.</param>
		/// <param name="aSElGroupRefComp">The schema element group component with name attribute.</param>
		public static void CheckForElementGroupRefName(string aNameWithoutNamespace, GenSchemaCmp aSElGroupRefComp)
		{
			// Rejects pointing a group ref at aNameWithoutNamespace when that group, or a group it
			// includes, is already referenced within the same top sequence or choice. Nothing is
			// checked when the name is empty, the component isn't an element group, no container
			// is found, or no global group of that name exists.
			if( !string.IsNullOrEmpty(aNameWithoutNamespace) && aSElGroupRefComp.SchemaComponentType == SchemaCmpType.ElementGroup )
			{
				GenSchemaCmp top = GetTopSequenceOrChoice( aSElGroupRefComp );
				if( top != null )
				{
					SchemaFile sfile = aSElGroupRefComp.GetSchemaComponent() as SchemaFile;

					// Get all group refs in complexType or elementGroup component
					System.Collections.Generic.List<GenSchemaCmp> allRefGroups = new System.Collections.Generic.List<GenSchemaCmp>();
					// The component being changed is excluded, so its current ref cannot clash
					// with itself.
					AddAllDirectElementGroupRefs( allRefGroups, top, sfile, aSElGroupRefComp );

					// all refs for the whole group tree
					System.Collections.Generic.List<GenSchemaCmp> allNewRefGroups = new System.Collections.Generic.List<GenSchemaCmp>();
					// Index 0 is the global group being pointed to; the following entries are the
					// ref nodes found inside it and inside the groups those refs reach.
					GenSchemaCmp ref1 = sfile.GetNamedGlobalSchemaComponent( aNameWithoutNamespace, SchemaCmpType.ElementGroup );
					if( ref1 != null )
					{
						allNewRefGroups.Add( ref1 );
						AddAllDirectElementGroupRefs( allNewRefGroups, ref1, sfile, null );

						for( int i=0; i<allNewRefGroups.Count; i++ )
						{
							string newRef = null;
							if( i == 0 )
							{
								// Index 0 is a definition with no ref attribute, so it is compared
								// by its prefixed name instead, e.g. 'ldsc:Addr'.
								newRef = "ldsc" + ":" + aNameWithoutNamespace;
							}
							else
							{
								newRef = allNewRefGroups[i].getXmlAttributeValue("ref");
							}

							foreach( GenSchemaCmp gc in allRefGroups )
							{
								string gref = gc.getXmlAttributeValue("ref");
								// Refs are compared as full strings, prefix included.
								if( newRef.Equals( gref ) )
								{
									string rstr = newRef;
									// Strips the prefix for the message, which tells whether the
									// target itself or a group inside it is already referenced.
									// Example: the top already refs 'ldsc:B' and group A refs B,
									// so pointing at A reports B as an inner duplicate.
									int idx = rstr.IndexOf( ':' );
									if( idx >= 0 && idx < rstr.Length-1 ) rstr = rstr.Substring(idx+1);
									string amsg = null;
									if( rstr.Equals( aNameWithoutNamespace ) )
									{
										amsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElGrpRefExistsH");
										amsg = string.Format( amsg, aNameWithoutNamespace );
									}
									else
									{
										amsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgEdInnerElGrpRefExistsH");
										amsg = string.Format( amsg, aNameWithoutNamespace, rstr );
									}
									throw new Valrozo.Exc.StnException( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdElGrpRefExistsM"),
										amsg,
										new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrEdElGrpRefExists") );
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Collects element group ref nodes below a component: sequences and choices pass the
		/// search to every child, a ref is added and then followed into its global group, and a
		/// named group is searched through its first sequence or choice. Element children are not
		/// entered, so refs inside local element types are not collected.
		/// </summary>
		private static void AddAllDirectElementGroupRefs(System.Collections.Generic.List<GenSchemaCmp> aGrpRefList, GenSchemaCmp aSchemaComp, SchemaFile aSchemaFile, GenSchemaCmp anExceptComp)
		{
			// The excluded component and its whole subtree are skipped.
			if( aSchemaComp != anExceptComp )
			{
				switch( aSchemaComp.SchemaComponentType )
				{
					case SchemaCmpType.Sequence:
					case SchemaCmpType.Choice:
					{
						foreach( Component cmp in aSchemaComp.L_Components )
						{
							GenSchemaCmp gcmp = cmp as GenSchemaCmp;
							if( gcmp != null ) AddAllDirectElementGroupRefs( aGrpRefList, gcmp, aSchemaFile, anExceptComp );
						}
						break;
					}
					case SchemaCmpType.ElementGroup:
					{
						string aref = aSchemaComp.getXmlAttributeValue("ref");
						if( !string.IsNullOrEmpty(aref) )
						{
							// Strips any prefix up to the first colon before the lookup; a ref
							// ending in a colon is used unchanged.
							int idx = aref.IndexOf( ':' );
							if( idx >= 0 && idx < aref.Length-1 ) aref = aref.Substring(idx+1);
							// The ref node itself, not the global group, is stored, because
							// callers compare ref attribute values.
							aGrpRefList.Add( aSchemaComp );
							GenSchemaCmp ref1 = aSchemaFile.GetNamedGlobalSchemaComponent( aref, SchemaCmpType.ElementGroup );
							if( ref1 != null )
							{
								AddAllDirectElementGroupRefs( aGrpRefList, ref1, aSchemaFile, anExceptComp );
							}
						}
						else
						{
							// A named group definition: only its first sequence or choice child is
							// searched.
							foreach( Component cmp in aSchemaComp.L_Components )
							{
								GenSchemaCmp gcmp = cmp as GenSchemaCmp;
								if( gcmp != null && (gcmp.SchemaComponentType == SchemaCmpType.Sequence || gcmp.SchemaComponentType == SchemaCmpType.Choice ) )
								{
									AddAllDirectElementGroupRefs( aGrpRefList, gcmp, aSchemaFile, anExceptComp );
									break; // There is only one Sequence or Choice contained by element group.
								}
							}
						}
						break;
					}
				}
			}
		}


		/// <summary>
		/// Checks, whether the name of the attribute group referres to an unique group ref definition.
		/// </summary>
		/// <param name="aNameWithoutNamespace">The new name, which must be checked (XML-Name without namespace).
		/// Must not be null or an empty string.</param>
		/// <param name="aSAttGroupRefComp">The schema attribute group component with name attribute.</param>
		public static void CheckForAttributeGroupRefName(string aNameWithoutNamespace, GenSchemaCmp aSAttGroupRefComp)
		{
			// Same check as CheckForElementGroupRefName, applied to attribute groups under the
			// nearest complexType, extension or named attributeGroup.
			if( !string.IsNullOrEmpty(aNameWithoutNamespace) && aSAttGroupRefComp.SchemaComponentType == SchemaCmpType.AttributeGroup )
			{
				GenSchemaCmp top = GetTopSetAttributeComp(aSAttGroupRefComp);
				if( top != null )
				{
					SchemaFile sfile = aSAttGroupRefComp.GetSchemaComponent() as SchemaFile;

					// Get all group refs in complexType or attributeGroup component
					System.Collections.Generic.List<GenSchemaCmp> allRefGroups = new System.Collections.Generic.List<GenSchemaCmp>();
					// The component being changed is excluded, so its current ref is not counted
					// as a duplicate.
					AddAllDirectAttGroupRefs( allRefGroups, top, sfile, aSAttGroupRefComp );

					// all refs for the whole group tree
					System.Collections.Generic.List<GenSchemaCmp> allNewRefGroups = new System.Collections.Generic.List<GenSchemaCmp>();
					// Index 0 is the global attribute group being pointed to; the following
					// entries are the ref nodes reachable from it.
					GenSchemaCmp ref1 = sfile.GetNamedGlobalSchemaComponent( aNameWithoutNamespace, SchemaCmpType.AttributeGroup );
					if( ref1 != null )
					{
						allNewRefGroups.Add( ref1 );
						AddAllDirectAttGroupRefs( allNewRefGroups, ref1, sfile, null );

						for( int i=0; i<allNewRefGroups.Count; i++ )
						{
							string newRef = null;
							if( i == 0 )
							{
								// The global definition has no ref attribute, so it is compared by
								// its prefixed name.
								newRef = "ldsc" + ":" + aNameWithoutNamespace;
							}
							else
							{
								newRef = allNewRefGroups[i].getXmlAttributeValue("ref");
							}

							foreach( GenSchemaCmp gc in allRefGroups )
							{
								string gref = gc.getXmlAttributeValue("ref");
								if( newRef.Equals( gref ) )
								{
									string rstr = newRef;
									int idx = rstr.IndexOf( ':' );
									// The prefix is removed only for the message text; the
									// comparison above used the full ref.
									if( idx >= 0 && idx < rstr.Length-1 ) rstr = rstr.Substring(idx+1);
									string amsg = null;
									if( rstr.Equals( aNameWithoutNamespace ) )
									{
										amsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgEdAttGrpRefExistsH");
										amsg = string.Format( amsg, aNameWithoutNamespace );
									}
									else
									{
										amsg = Valrozo.CYREZA.CXResMan.RM.GetString("msgEdInnerAttGrpRefExistsH");
										amsg = string.Format( amsg, aNameWithoutNamespace, rstr );
									}
									throw new Valrozo.Exc.StnException( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdAttGrpRefExistsM"),
										amsg,
										new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrEdAttGrpRefExists") );
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Attribute groups, complexTypes and extensions are examined. Refs are followed into their
		/// global definitions, and the others are searched through their attributeGroup children.
		/// </summary>
		private static void AddAllDirectAttGroupRefs(System.Collections.Generic.List<GenSchemaCmp> aGrpRefList, GenSchemaCmp aSchemaComp, SchemaFile aSchemaFile, GenSchemaCmp anExceptComp)
		{
			// The excluded component and its subtree are skipped.
			if( aSchemaComp != anExceptComp )
			{
				if( aSchemaComp.SchemaComponentType == SchemaCmpType.AttributeGroup ||
					aSchemaComp.SchemaComponentType == SchemaCmpType.ComplexType ||
					aSchemaComp.SchemaComponentType == SchemaCmpType.Extension )
				{
					// Only attributeGroups can carry a ref; complexTypes and extensions go
					// straight to their children, and children of other types, such as a
					// simpleContent, are not entered.
					string aref = aSchemaComp.SchemaComponentType == SchemaCmpType.AttributeGroup ? aSchemaComp.getXmlAttributeValue("ref") : null;
					if( !string.IsNullOrEmpty(aref) )
					{
						int idx = aref.IndexOf( ':' );
						if( idx >= 0 && idx < aref.Length-1 ) aref = aref.Substring(idx+1);
						// The ref node is stored, then its global group is searched for further
						// refs.
						aGrpRefList.Add( aSchemaComp );
						GenSchemaCmp ref1 = aSchemaFile.GetNamedGlobalSchemaComponent( aref, SchemaCmpType.AttributeGroup );
						if( ref1 != null )
						{
							AddAllDirectAttGroupRefs( aGrpRefList, ref1, aSchemaFile, anExceptComp );
						}
					}
					else
					{
						foreach( Component cmp in aSchemaComp.L_Components )
						{
							GenSchemaCmp gcmp = cmp as GenSchemaCmp;
							if( gcmp != null )
							{
								AddAllDirectAttGroupRefs( aGrpRefList, gcmp, aSchemaFile, anExceptComp );
							}
						}
					}
				}
			}
		}
		#endregion

		#region Global schema name attributes

		/// <summary>
		/// Checks, whether the new name for the global schema component is unique.
		/// </summary>
		/// <param name="aName">The new name without namespace.</param>
		/// <param name="aSchemaGlobalComp">The schema version of a global schema component.</param>
		/// <returns>True, if the new name is valid, otherwise false.</returns>
		public static bool HasValidGlobalSchemaCompName(string aName, GenSchemaCmp aSchemaGlobalComp)
		{
			return IntHasValidGlobalSchemaCompName( aName, aSchemaGlobalComp );
		}


		/// <summary>
		/// Looks up by name and by the component's own type, so a component of another type with
		/// the same name doesn't make the name invalid. A component without a schema file, or whose
		/// lookup finds only itself, is valid.
		/// </summary>
		private static bool IntHasValidGlobalSchemaCompName(string aName, GenSchemaCmp aSchemaGlobalCmp)
		{
			bool isValid = true;

			SchemaFile schemaFile = aSchemaGlobalCmp.GetSchemaComponent() as SchemaFile;
			if( schemaFile != null )
			{
				GenSchemaCmp sameNameComp = schemaFile.GetNamedGlobalSchemaComponent( aName, aSchemaGlobalCmp.SchemaComponentType );
				if( sameNameComp != null && sameNameComp != aSchemaGlobalCmp ) isValid = false;
			}
			return isValid;
		}


		/// <summary>
		/// Checks, whether the new name for the global schema component is unique and throws an
		/// exception, if it isn't unique.
		/// </summary>
		/// <param name="aName">The new name without namespace.</param>
		/// <param name="aSchemaGlobalCmp">The schema version of a global schema component.</param>
		public static void CheckForValidGlobalSchemaCompName(string aName, GenSchemaCmp aSchemaGlobalCmp)
		{
			// Unlike HasValidGlobalSchemaCompName, the lookup is by name alone, so a global
			// component of any type with that name causes the exception.
			SchemaFile schemaFile = aSchemaGlobalCmp.GetSchemaComponent() as SchemaFile;
			if( schemaFile != null )
			{
				GenSchemaCmp sameNameComp = schemaFile.GetNamedGlobalSchemaComponent( aName );
				if( sameNameComp != null && sameNameComp != aSchemaGlobalCmp )
				{
					throw new Valrozo.Exc.StnException( Valrozo.CYREZA.CXResMan.RM.GetString("msgEdGlbCompNameInvalidNameM"),
						Valrozo.CYREZA.CXResMan.RM.GetString("msgEdGlbCompNameInvalidNameH"),
						new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrEdGlbCompNameInvalidName") );
				}
			}
		}


		/// <summary>
		/// Renames each named insert against the file's top-level components of the same type;
		/// unnamed inserts are left alone.
		/// </summary>
		private static void SynchGlobalNameAtt(SchemaFile aSchemaFile, ComponentCollection anInsertCollection, GenSchemaCmp aSchemaCmpToExclude)
		{
			foreach( Component comp in anInsertCollection )
			{
				GenSchemaCmp gc = comp as GenSchemaCmp;
				if( gc != null )
				{
					string aname = gc.getXmlAttributeValue("name");
					if( !string.IsNullOrEmpty(aname) )
					{
						// The list is rebuilt from the file for each insert, so it holds only
						// components already in the file.
						System.Collections.Generic.List<GenSchemaCmp> glist = GetGlobalSchemaComps( aSchemaFile, gc.SchemaComponentType, aSchemaCmpToExclude );
						SyncSchemaCompNameAtt( glist, gc );
						glist.Clear();
					}
				}
			}
		}


		/// <summary>
		/// Only direct children of the file are considered, which are its global components; the
		/// excluded one is skipped.
		/// </summary>
		private static System.Collections.Generic.List<GenSchemaCmp> GetGlobalSchemaComps(SchemaFile aSchemaFile,
			SchemaCmpType aSchemaCompType, GenSchemaCmp aSchemaCmpToExclude)
		{
			System.Collections.Generic.List<GenSchemaCmp> glist = new System.Collections.Generic.List<GenSchemaCmp>();
			foreach( Component comp in aSchemaFile.L_Components )
			{
				if( comp == aSchemaCmpToExclude ) continue;
				GenSchemaCmp gc = comp as GenSchemaCmp;
				if( gc != null && gc.SchemaComponentType == aSchemaCompType )
				{
					glist.Add(gc);
				}
			}
			return glist;
		}



		/// <summary>
		/// Gives the insert a name unique within the list, then appends it. Names are grouped by
		/// their base, the part before a trailing '_n'; if the exact name is taken, the smallest
		/// positive n not used by any same-base name is chosen.
		/// </summary>
		private static void SyncSchemaCompNameAtt(System.Collections.Generic.List<GenSchemaCmp> aSchemaCompList, GenSchemaCmp anInsertSchemaComp)
		{
			string aname = anInsertSchemaComp.getXmlAttributeValue("name");
			// Example: 'item_3' has base 'item' and counter 3, while 'item' has base 'item' and no
			// counter.
			string nameExcCounter = GetNameExcCounter(aname);

			// Determine, if the name is already unique.
			bool isInsertNameUsed = false;
			System.Collections.Generic.List<int> insNameExistsList = new System.Collections.Generic.List<int>(aSchemaCompList.Count);
			foreach( GenSchemaCmp gc in aSchemaCompList )
			{
				string aname2 = gc.getXmlAttributeValue("name");
				string nameExcCounter2 = GetNameExcCounter(aname2);
				if( nameExcCounter2 == nameExcCounter )
				{
					// Only an exact match of the full name forces a rename; 'item_1' alone doesn't
					// block a new 'item'.
					if( !isInsertNameUsed && aname2 == aname ) isInsertNameUsed = true;

					int counter = GetCounter(aname2);
					// Collects the counters of all same-base names, e.g. 'item', 'item_1' and
					// 'item_3' give 1 and 3.
					if( counter > -1 ) insNameExistsList.Add(counter);
				}
			}

			if( isInsertNameUsed)
			{
				int validCnt = -1;
				// With at most Count counters, one of the values 1 to Count+1 is always free, so a
				// counter is always found. Example: counters 1 and 3 in a list of three try 1 to 4
				// and pick 2, giving 'item_2'.
				int allCnt = aSchemaCompList.Count+1;
				for( int idx=1; idx <= allCnt; idx++ )
				{
					bool nameExists = false;
					foreach( int colCounter in insNameExistsList )
					{
						if( colCounter == idx )
						{
							nameExists = true;
							break;
						}
					}
					if( !nameExists )
					{
						validCnt = idx;
						break;
					}
				}

				if(validCnt > 0)
				{
					string newName = nameExcCounter + "_" + validCnt;

					// The insert's name attribute is changed in place.
					anInsertSchemaComp.setXmlAttributeValue("name", newName);
				}
			}
			// Added even when its name is unchanged, so later inserts checked against the same
			// list see it.
			aSchemaCompList.Add( anInsertSchemaComp );
		}


		/// <summary>
		/// Returns the integer after the last underscore, or -1 when there is none. Example:
		/// 'item_12' gives 12, while 'item_', 'ab' and '_12' give -1, the last because the
		/// underscore must not be the first character.
		/// </summary>
		private static int GetCounter(string aName)
		{
			int counter = -1;
			if( !string.IsNullOrEmpty(aName) && aName.Length > 2 )
			{
				int idx = aName.LastIndexOf('_');
				if(idx > 0 && idx < aName.Length-1)
				{
					string acounter = aName.Substring( idx+1 );
					try
					{
						// A parse failure, e.g. 'item_x' or a value too large for an int, leaves
						// -1; a negative suffix such as 'a_-2' parses to -2, which
						// SyncSchemaCompNameAtt does not record.
						counter = int.Parse(acounter);
					}
					catch(Exception exc)
					{
						Valrozo.CYREZA.CXWAUtil.L_Ignore( exc );
					}
				}
			}
			return counter;
		}


		/// <summary>
		/// Removes a trailing '_n' when n parses as an integer, using the same position rules as
		/// GetCounter: 'item_3' gives 'item', while 'item_x' and 'item_' stay unchanged.
		/// </summary>
		private static string GetNameExcCounter(string aName)
		{
			string nameExcCounter = aName;
			if( !string.IsNullOrEmpty(aName) && aName.Length > 2 )
			{
				int idx = aName.LastIndexOf('_');
				if(idx > 0 && idx < aName.Length-1)
				{
					string acounter = aName.Substring( idx+1 );
					try
					{
						int counter = int.Parse(acounter);
						// The parsed value is not used; the parse only decides whether the suffix
						// is numeric.
						nameExcCounter = aName.Substring(0,idx);
					}
					catch(Exception exc)
					{
						Valrozo.CYREZA.CXWAUtil.L_Ignore( exc );
					}
				}
			}
			return nameExcCounter;
		}

		#endregion
	}
}
