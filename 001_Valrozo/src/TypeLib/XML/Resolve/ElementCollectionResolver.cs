using System;
using System.Text;
using System.Xml.Schema;

using Valrozo.Model;
using Valrozo.CYREZA.Cmd;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.TypeLib.XML.Exc;

namespace Valrozo.TypeLib.XML.Resolve {

	/// <summary>
	/// Builds the ResolveContainer tree of an element's content particle and answers the type
	/// dict's questions about the sub-components: validation, required components, insertion
	/// and the new-component commands.
	/// </summary>
	public class ElementCollectionResolver {

		private			XmlSchemaElement			m_element;
		private			XMLSchema					m_XMLSchema;
		private			bool						m_annotAsAttributes;
		private			ResolveContainer			m_rootContainer;
		private			bool						m_containsElements;

		#region constructor, L_Dispose

		/// <summary>
		/// With annotAsAttributes, schema annotation elements are left out of the tree, because
		/// the component holds them aside instead of among its sub-components.
		/// </summary>
		public ElementCollectionResolver( XmlSchemaElement anElement, XMLSchema anXMLSchema
										, bool annotAsAttributes )
		{
			m_element				= anElement;
			m_XMLSchema				= anXMLSchema;
			m_annotAsAttributes		= annotAsAttributes;

			L_Init();
		}

		private void L_Init()
		{
			m_containsElements		= false;
			m_rootContainer			= null;

			// Like the element dict of the schema, only the particle of the complex type is
			// followed.
			XmlSchemaComplexType cType = m_element.ElementSchemaType as XmlSchemaComplexType;
			if( cType != null && cType.Particle != null )
				m_rootContainer = BuildContainer( null, cType.Particle );
		}

		internal void L_Dispose()
		{
			if( m_rootContainer != null )
			{
				m_rootContainer.L_Dispose();
				m_rootContainer = null;
			}
			m_element		= null;
			m_XMLSchema		= null;
		}

		#endregion

		#region tree building

		/// <summary>
		/// Returns the container for the particle (attached to aParent), or null when the particle
		/// holds nothing to resolve.
		/// </summary>
		private ResolveContainer BuildContainer( ResolveContainer aParent, XmlSchemaParticle aParticle )
		{
			ResolveContainer cont = null;

			XmlSchemaElement elem = aParticle as XmlSchemaElement;
			if( elem != null )
			{
				// A reference stands for the global element, which is the schema element of the
				// components; the occurrence counts come from the reference.
				XmlSchemaElement target = elem;
				if( ! elem.RefName.IsEmpty )
				{
					XMLTypeDict refDict = m_XMLSchema.GetXMLElementTypeDict( "/" + elem.RefName.Name );
					target = ( refDict != null ) ? refDict.Element : null;
				}
				if(		target != null
					&&	!( m_annotAsAttributes && XMLSchemaUtils.IsSchemaAnnotationName( target.QualifiedName ) ) )
				{
					cont = NewContainer( aParent, ResolveContainer.ContainerType.Element, aParticle );
					cont.SchemaObject = target;
					m_containsElements = true;
				}
				return cont;
			}

			XmlSchemaSequence seq = aParticle as XmlSchemaSequence;
			if( seq != null )
			{
				cont = NewContainer( aParent, ResolveContainer.ContainerType.Sequence, aParticle );
				AddItems( cont, seq.Items );
				return cont;
			}

			XmlSchemaChoice choice = aParticle as XmlSchemaChoice;
			if( choice != null )
			{
				cont = NewContainer( aParent, ResolveContainer.ContainerType.Choice, aParticle );
				AddItems( cont, choice.Items );
				return cont;
			}

			XmlSchemaGroupRef grpRef = aParticle as XmlSchemaGroupRef;
			if( grpRef != null && grpRef.Particle != null )
			{
				cont = NewContainer( aParent, ResolveContainer.ContainerType.GroupRef, aParticle );
				BuildContainer( cont, grpRef.Particle );
			}

			return cont;
		}

		private void AddItems( ResolveContainer aCont, XmlSchemaObjectCollection anItems )
		{
			foreach( XmlSchemaObject obj in anItems )
			{
				XmlSchemaParticle particle = obj as XmlSchemaParticle;
				if( particle != null )
					BuildContainer( aCont, particle );
			}
		}

		private ResolveContainer NewContainer( ResolveContainer aParent
								, ResolveContainer.ContainerType aType, XmlSchemaParticle aParticle )
		{
			ResolveContainer cont = new ResolveContainer( aParent, m_XMLSchema );
			cont.L_SchemaType	= aType;
			cont.SchemaObject	= aParticle;
			cont.MinOccurs		= aParticle.MinOccurs;
			cont.MaxOccurs		= aParticle.MaxOccurs;
			return cont;
		}

		#endregion

		/// <summary>
		/// True when the content particle declares at least one element.
		/// </summary>
		internal bool ContainsElements
		{
			get { return m_containsElements; }
		}

		#region validation, generation

		/// <summary>
		/// Validates the components against the content particle. Components left after the
		/// particle is done do not fit it and are reported as unexpected.
		/// </summary>
		internal void L_Validate( ComponentCollection comps, bool checkForSchemaTypeIdentity )
		{
			XmlValidationException xValEx = null;
			int endIndex = 0;

			if( m_rootContainer != null )
			{
				try
				{
					endIndex = m_rootContainer.L_Validate( comps, 0, checkForSchemaTypeIdentity );
				}
				catch( XmlValidationException xex )
				{
					xValEx = xex;
					if( xex.HasNewStartIndex )
						endIndex = xex.NewStartIndex;
				}
			}

			if( endIndex < comps.Count )
			{
				string errMsg = string.Format( RM.GetString( "msgXValErrUnexpectedEl" )
												, comps[ endIndex ].DisplayName );
				XmlValidationException xUnexp = new XmlValidationException( errMsg, endIndex );
				if( xValEx == null )
					xValEx = xUnexp;
				else
					xValEx.AddError( xUnexp );
			}

			if( xValEx != null )
				throw xValEx;
		}

		internal void GenerateRequiredComponents( Component aTargetComponent )
		{
			if( m_rootContainer != null )
				m_rootContainer.GenerateRequiredComponents( aTargetComponent );
		}

		internal void GenerateRequiredComponents( Component aTargetComponent
												, ComponentCollection aTargetCompColl )
		{
			if( m_rootContainer != null )
				m_rootContainer.GenerateRequiredComponents( aTargetComponent, aTargetCompColl );
		}

		#endregion

		#region insertion, commands

		private SlotContainer GetPossibleSlots( ComponentCollection aTargetColl )
		{
			if( m_rootContainer != null )
				return m_rootContainer.GetPossibleSlots( aTargetColl );
			return null;
		}

		/// <summary>
		/// Inserts the components of anInsertColl into aTargetColl where the content particle has
		/// room for them (at anInsertPos, or anywhere when it is negative), then validates the
		/// result. Components that find no slot make the insert fail.
		/// </summary>
		internal void ValidatingInsertComps( ComponentCollection aTargetColl
											, ComponentCollection anInsertColl
											, int anInsertPos
											, String aTargCmpDisplayName )
		{
			SlotContainer slots = GetPossibleSlots( aTargetColl );
			if( slots != null )
				slots.ValidatingInsertSubComps( aTargetColl, anInsertColl, anInsertPos );

			if( anInsertColl.Count > 0 )
			{
				StringBuilder sb = new StringBuilder();
				sb.Append( string.Format( RM.GetString( "msgXValErrInsNotAllowed" ), aTargCmpDisplayName ) );
				sb.Append( "\n" );
				foreach( Component comp in anInsertColl )
				{
					sb.Append( "\n" );
					sb.Append( comp.DisplayName );
				}
				throw new XmlValidationException( sb.ToString() );
			}

			L_Validate( aTargetColl, true );
		}

		/// <summary>
		/// Adds a new-component command for each element that may be inserted into aTargetColl.
		/// </summary>
		internal void AddNewCompsCmds( ComponentCollection aTargetColl
									, Component aTargetComp
									, CXCommandGroup aTargetCmdGrp
									, int anInsertPos
									, bool aReplState
									, bool aTestForAllowInMnuState )
		{
			SlotContainer slots = GetPossibleSlots( aTargetColl );
			if( slots != null )
				slots.GetCommands( aTargetCmdGrp, aTargetComp, anInsertPos, aReplState, aTestForAllowInMnuState );
		}

		/// <summary>
		/// Returns the first index of aTargetColl where aTargetComp may be inserted, or -1 when
		/// no slot takes it.
		/// </summary>
		internal int GetFirstPossiblePosition( ComponentCollection aTargetColl, Component aTargetComp )
		{
			int pos = -1;

			SlotContainer slots = GetPossibleSlots( aTargetColl );
			if( slots != null )
			{
				SlotContainer slot = slots.GetFirstPossibleSlot( aTargetComp );
				if( slot != null && slot.PossibleSlotCount > 0 )
					pos = slot.SlotEndIndex;
			}

			return pos;
		}

		#endregion

	}//class
}//namespace
