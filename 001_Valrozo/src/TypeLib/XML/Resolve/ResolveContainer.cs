using System;
using System.Collections;
using System.Xml;
using System.Xml.Schema;

using Valrozo.Model;
using Valrozo.Model.Exc;
using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Exc;

namespace Valrozo.TypeLib.XML.Resolve {

	/// <summary>
	/// Container for particles parsed in option sets or non-select mode.
	/// </summary>
	public class ResolveContainer {

		/// <summary>
		/// Type of container.
		/// </summary>
		public enum ContainerType {
			None = 0,
			Element,
			Sequence, 
			Choice,
			GroupRef};

		//'common' fields
		private			ResolveContainer			m_parent;
		private			ContainerType				m_contType;
		private			ArrayList					m_subContainers;
		//'MyXmlSchema' specific
		private			XMLSchema					m_XMLSchema;
		private			XmlSchemaObject				m_schemaObject;
		private			decimal						m_minOccurs;
		private			decimal						m_maxOccurs;

		#region constructor, Register

		/// <summary>
		/// Creates a new grammer container for use with the given XML schema. <br />
		/// If aParent is specified, the container will be a child of it.
		/// </summary>
		public ResolveContainer( ResolveContainer aParent, XMLSchema anXMLSchema )
		{
			m_XMLSchema				= anXMLSchema;

			m_parent				= aParent;
			m_contType				= ContainerType.None;
			m_subContainers			= new ArrayList();

			if( aParent != null )
				aParent.Add( this ) ;
		}

		/// <summary>
		/// Registers the container at the new parent (or resets the parent). <br />
		/// Parents do not know their children.
		/// </summary>
		public void Register( ResolveContainer aParent )
		{
			if( m_parent != null )
				m_parent.Remove( this );

			m_parent = aParent;
			if( aParent != null )
					aParent.Add( this );
		}

		#endregion

		#region L_Dispose, IndexOf, indexer, GetEnumerator, Count, etc.

		/// <summary>
		/// Disposes container and all sub-containers.
		/// </summary>
		internal void L_Dispose()
		{
			if( m_XMLSchema != null )
			{
				m_XMLSchema				= null;//no disposing here; XMLSchema is disposed at higher level!!
				m_schemaObject			= null ;//no disposing here since we are not owners.
			
				foreach( ResolveContainer aCont in m_subContainers )
				{
					aCont.L_Dispose();
				}//foreach
				m_subContainers.Clear() ;
			
				m_parent				= null;
			}
		}

		/// <summary>
		/// Returns the index of the specified container in the list.
		/// </summary>
		public int IndexOf( ResolveContainer aCont )
		{
			return m_subContainers.IndexOf( aCont );
		}

		/// <summary>
		/// Gives access to the container at specified index.
		/// </summary>
		public ResolveContainer this[ int anIndex ]
		{
			get
			{
				return (ResolveContainer)m_subContainers[anIndex];
			}
		}

		/// <summary>
		/// Returns an enumerator on the container's child containers' list.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_subContainers.GetEnumerator() ;
		}

		/// <summary>
		/// Number of child containers in the list.
		/// </summary>
		public int Count
		{
			get
			{
				return m_subContainers.Count;
			}
		}

		/// <summary>
		/// True, if aCont is found in the list.
		/// </summary>
		public bool Contains( ResolveContainer aCont )
		{
			return m_subContainers.Contains( aCont );
		}

		/// <summary>
		/// Appends the new container to the end 
		/// of the child containers list, and returns
		/// its index value
		/// </summary>
		public int Add( ResolveContainer aCont )
		{
			return m_subContainers.Add( aCont );
		}

		/// <summary>
		/// Removes container from list.
		/// </summary>
		public void Remove( ResolveContainer aCont )
		{
			m_subContainers.Remove( aCont );
		}

		#endregion

		#region SchemaObject, Schema, L_SchemaType, MinOccurs, MaxOccurs, L_Parent

		/// <summary>
		/// Schema object associated with the resolve container.
		/// </summary>
		public XmlSchemaObject SchemaObject
		{
			get
			{ 
				return m_schemaObject;
			}
			set
			{
				m_schemaObject = value;
			}
		}

		/// <summary>
		/// Returns the XMLSchema associated with the resolve container.
		/// </summary>
		public XMLSchema Schema
		{
			get
			{
				return m_XMLSchema;
			}
		}

		/// <summary>
		/// Type of represented schema element.
		/// </summary>
		public ContainerType L_SchemaType
		{
			get
			{
				return m_contType;
			}
			set
			{
				m_contType = value;
			}
		}

		/// <summary>
		/// Value of minOccurs attribute of represented schema element.
		/// </summary>
		public decimal MinOccurs
		{
			get
			{
				return m_minOccurs;
			}
			set
			{
				m_minOccurs = value;
			}
		}

		/// <summary>
		/// Value of maxOccurs attribute of represented schema element.
		/// </summary>
		public decimal MaxOccurs
		{
			get
			{
				return m_maxOccurs;
			}
			set
			{
				m_maxOccurs = value;
			}
		}

		/// <summary>
		/// Parent ResolveContainer (null, if no parent assigned).
		/// </summary>
		public ResolveContainer L_Parent
		{
			get
			{
				return m_parent;
			}
		}

		#endregion

		#region Validation

		//--- L_Validate Element,Sequence,Choice... -------------------------
		internal int L_Validate( ComponentCollection comps, int startIndex
								, bool checkForSchemaTypeIdentity		)
		{
			// A container still of type None falls through the switch and consumes nothing,
			// returning startIndex unchanged.
			int currIndex = startIndex;

			switch( m_contType )
			{
				case ContainerType.Element:
					currIndex = ValidateElement( comps, startIndex, checkForSchemaTypeIdentity );
					break;

				case ContainerType.Sequence:
					currIndex = ValidateSequence( comps, startIndex, checkForSchemaTypeIdentity );
					break;

				case ContainerType.Choice:
					currIndex = ValidateChoice( comps, startIndex, checkForSchemaTypeIdentity );
					break;

				case ContainerType.GroupRef:
					currIndex = ValidateGroupRef( comps, startIndex, checkForSchemaTypeIdentity );
					break;
			}//switch

			return currIndex;
		}
		
		//--- NoOfNextElements  ----------------------------------------------

		private int NoOfNextElements( ComponentCollection comps, int startIndex
										, bool checkForSchemaTypeIdentity		)
		{
			// Counts consecutive components from startIndex that belong to this element
			// declaration; a mismatch ends the count rather than being skipped.
			int count = 0;

			for( int x = startIndex; x < comps.Count; x++ )
			{
				//check for same Element or, leniently, same Element Type ...
				if( comps[ x ].SchemaElement != m_schemaObject )
				{
					// With the lenient check, a different element object still counts when both
					// its type name and its qualified name match this declaration; an empty type
					// or qualified name never matches leniently.
					if( checkForSchemaTypeIdentity )
					{
						XmlQualifiedName typeName = comps[ x ].SchemaElement.SchemaTypeName;
						XmlSchemaElement targetElem = m_schemaObject as XmlSchemaElement;
						if(		targetElem != null									 
							&&	! typeName.IsEmpty
							&&	typeName.Equals( targetElem.SchemaTypeName )		)
						{
							//... type needs to be equal, but Element is a different object;
							//	 if the QName is equal as well, we are lenient and express equality;
							//	 additionally, set the same XMLTypeDict as current node has
							if(		! comps[ x ].SchemaElement.QualifiedName.IsEmpty
								&&	comps[ x ].SchemaElement.QualifiedName.Equals(
										targetElem.QualifiedName					)	)
							{
								// A leniently matched component is rebound to this declaration's
								// type dictionary, so counting has the side effect of changing the
								// component.
								XMLTypeDict seldict = Schema.GetXMLElementTypeDict( m_schemaObject );
								if( seldict != null )
									comps[ x ].SetTypeDict( seldict );
							}
							else
							{
								break;
							}
						}
						else
						{
							break;
						}
					}//if( checkForSchemaType )
					else
					{
						break;
					}
				}//if SchemaObject !=

				count++;
			}//for

			return count;
		}

		//--- L_Validate Element --------------------------------------------

		private int ValidateElement( ComponentCollection comps, int startIndex
										, bool checkForSchemaTypeIdentity		 )
		{
			// Counting stops at the first component that does not match this element, so only a
			// contiguous run from startIndex counts; an empty collection or a startIndex at the
			// end gives zero.
			int currCount = NoOfNextElements( comps, startIndex ,checkForSchemaTypeIdentity );
			decimal targetCount = currCount;
			// Surplus matches beyond maxOccurs are not consumed here; they stay for the next
			// container, which then reports them as unexpected. Example: 5 matches with maxOccurs
			// 3 advance the index by 3.
			if( targetCount > m_maxOccurs )
			{
				targetCount = m_maxOccurs;
			}

			int newStartIndex = startIndex + (int)targetCount;

			//if targetCount < minOccurs
			string errMsg = null;
			// The exception carries newStartIndex so a caller collecting errors can resume
			// validation after the matched run instead of aborting the whole tree.
			if( targetCount < m_minOccurs )
			{
				// maxOccurs equal to minOccurs means an exact count is required, so a different
				// message is chosen.
				if( m_maxOccurs > m_minOccurs )
								errMsg = RM.GetString( "msgXValErrMinTypeEls" );
				else
								errMsg = RM.GetString( "msgXValErrExactTypeEls" );
				errMsg = string.Format( errMsg, m_minOccurs
												, GetElementDisplayString()	);
				throw new XmlValidationException( errMsg , newStartIndex );
			}

			return newStartIndex;
		}


		//--- L_Validate Sequence -------------------------------------------

		/// <summary>
		/// Validates all subcontainers of the current sequence node.<br/>
		/// Validation is allowed to throw several validation exceptions.<br/>
		/// They get collected in one newly generated multi-error
		/// validation exception object. This object also cumulates
		/// the new-start-indexes determined by the children's validation
		/// process and joins them to the parent's new-start-index.
		/// </summary>
		/// <param name="comps">
		/// Root component with the collection of content elements
		/// against which to compares the element declarations of
		/// the RESOLVE instance.
		/// </param>
		/// <param name="startIndex">
		/// Index value where to start with validation.
		/// </param>
		/// <param name="checkForSchemaTypeIdentity">
		/// Specifies whether to check the SchemaElement against be identical.
		/// True, if this is the case. If false, all component SchemaElements
		/// are allowed, which have identical SchemaTypeNames.
		/// </param>
		/// <returns>
		/// New start index of next processible element after this node.
		/// </returns>
		private int ValidateSequence( ComponentCollection comps, int startIndex
										, bool checkForSchemaTypeIdentity		 )
		{
			XmlValidationException xValEx = null;

			int newStartIndex  = startIndex;
			int currSeqCounter = 0;
			bool currIterate = true;
			while( currIterate )
			{
				//checks whether after this sequence, still
				//content is available, or required by minOccurs...
				bool hasContent = HasContent( comps, newStartIndex, checkForSchemaTypeIdentity );
				// A sequence runs once with no matching content only when it is mandatory, so
				// missing required children produce errors; that empty pass is not counted as an
				// occurrence.
				if( hasContent|| currSeqCounter==0 && m_minOccurs > 0 )
				{
					foreach( ResolveContainer cont in m_subContainers )
					{
						try
						{
							newStartIndex = cont.L_Validate( comps, newStartIndex
																, checkForSchemaTypeIdentity);
							// Once an error has been collected, its resume index is kept in step
							// with progress made by later children, so the combined exception
							// reports the furthest position reached.
							if( xValEx!=null && xValEx.HasNewStartIndex )
								xValEx.NewStartIndex = newStartIndex;
						}
						catch( XmlValidationException xex )
						{
							if( xValEx == null )
								xValEx = xex;
							else
								xValEx.AddError( xex );

							// After a child fails, validation continues from the resume index the
							// failure recorded, letting later siblings still be checked.
							if( xValEx.HasNewStartIndex )
								newStartIndex = xValEx.NewStartIndex;
						}
					}//foreach

					if( hasContent )
						currSeqCounter++;
				}
				
				// The loop ends at maxOccurs or when nothing further at the current index matches;
				// a sequence that made no progress therefore cannot loop forever unless content
				// keeps matching.
				if( currSeqCounter >= m_maxOccurs )
								currIterate = false;
				else
								currIterate = HasContent( comps, newStartIndex
													, checkForSchemaTypeIdentity );
			}

			//check final counter vs minOccurs and maxOccurs
			XmlValidationException xTempX = CheckSeqOccurr( currSeqCounter, newStartIndex );
			if( xTempX != null )
				xValEx = xTempX;

			if( xValEx != null )
				throw xValEx;

			return newStartIndex;
		}


		private XmlValidationException CheckSeqOccurr( int aCount, int aStartIndex )
		{
			XmlValidationException xEx = null;

			if( aCount < m_minOccurs )
			{
				//counter < minOccurs -> exception
				string resID = null;
				if( m_maxOccurs > m_minOccurs )
				{
					resID = "msgXValErrSeqMinSeqs";
				}
				else
				{
					// For an exact count, a separate message distinguishes exactly one occurrence
					// from exactly N.
					if( m_minOccurs == 1 )
						resID = "msgXValErrSeqExaOneSeq";
					else
						resID = "msgXValErrSeqExaNSeqs";
				}
				xEx = GetXValException( resID, m_minOccurs, aStartIndex  );
			}
			else if( aCount > m_maxOccurs )
			{
				//counter > maxOccurs -> exception
				string resID = null;
				if( m_maxOccurs > m_minOccurs )
				{
					resID = "msgXValErrSeqMaxSeqs";
				}
				else
				{
					if( m_minOccurs == 1 )
						resID = "msgXValErrSeqExaOneSeq";
					else
						resID = "msgXValErrSeqExaNSeqs";
				}
				xEx = GetXValException( resID, m_maxOccurs, aStartIndex );
			}

			return xEx;
		}


		private XmlValidationException GetXValException( string aMsgID,
															decimal aFailedCounter,
															int aNewStartIndex )
		{
			string errMsg = RM.GetString( aMsgID );
			errMsg = string.Format( errMsg, aFailedCounter );
			errMsg = errMsg + "\n\n" + GetDescriptionString();

			return new XmlValidationException( errMsg, aNewStartIndex );
		}

		//--- L_Validate Choice -------------------------------------------

		private int ValidateChoice( ComponentCollection comps, int startIndex
										, bool checkForSchemaTypeIdentity )
		{
			XmlValidationException xValEx = null;

			int newStartIndex = startIndex;

			bool currIterate	= true;
			int currChoCounter	= 0;

			while( currIterate )
			{
				// Only the first alternative with matching content at the current index is taken
				// per occurrence; order of the alternatives decides ties.
				bool contentFound = false;
				foreach( ResolveContainer cont in m_subContainers )
				{
					if( cont.HasContent( comps, newStartIndex
											, checkForSchemaTypeIdentity	))
					{
						try
						{
							newStartIndex = cont.L_Validate(comps, newStartIndex
																, checkForSchemaTypeIdentity );
							if( xValEx!=null && xValEx.HasNewStartIndex )
								xValEx.NewStartIndex = newStartIndex;
						}
						catch( XmlValidationException xex )
						{
							if( xValEx == null )
								xValEx = xex;
							else
								xValEx.AddError( xex );

							if( xValEx.HasNewStartIndex )
								newStartIndex = xValEx.NewStartIndex;
						}

						contentFound = true;
						currChoCounter ++;
						break;
					}//if
				}//foreach

				//check loop condition
				if( currChoCounter >= m_maxOccurs )
								currIterate = false;
				else
								currIterate = contentFound;
			}//while

			//check final counter vs minOccurs and maxOccurs
			XmlValidationException xTempX = CheckChoiceOccurr( currChoCounter, newStartIndex );
			if( xTempX != null )
				xValEx = xTempX;

			if( xValEx != null )
				throw xValEx;
		
			return newStartIndex;
		}


		private XmlValidationException CheckChoiceOccurr( int aCount, int aStartIndex )
		{
			XmlValidationException xEx = null;

			if( aCount < m_minOccurs )
			{
				//counter < minOccurs -> exception
				string resID = null;
				if( m_maxOccurs > m_minOccurs )
				{
					resID = "msgXValErrChMinEls";
				}
				else
				{
					if( m_minOccurs == 1 )
						resID = "msgXValErrChExaOneEls";
					else
						resID = "msgXValErrChExaNEls";
				}
				xEx = GetXValException( resID, m_minOccurs, aStartIndex  );
			}
			else if( aCount > m_maxOccurs )
			{
				//counter > maxOccurs -> exception
				string resID = null;
				if( m_maxOccurs > m_minOccurs )
				{
					resID = "msgXValErrChMaxEls";
				}
				else
				{
					if( m_minOccurs == 1 )
						resID = "msgXValErrChExaOneEls";
					else
						resID = "msgXValErrChExaNEls";
				}
				xEx = GetXValException( resID, m_maxOccurs, aStartIndex  );
			}

			return xEx;
		}

		//--- L_Validate GroupRef -------------------------------------------

		private int ValidateGroupRef( ComponentCollection comps, int startIndex
										, bool checkForSchemaTypeIdentity )
		{
			int newStartIndex = startIndex;

			// A group reference is expected to wrap exactly one child; any other count makes it
			// consume nothing.
			if( m_subContainers.Count == 1 )
			{
				ResolveContainer cont = m_subContainers[ 0 ] as ResolveContainer;
				if( cont != null )
				{
					newStartIndex = cont.L_Validate( comps, startIndex
										, checkForSchemaTypeIdentity		);
				}
			}

			return newStartIndex;
		}

		#endregion //Validation

		#region GetPossibleSlots

		/// <summary>
		/// Returns a resolve container tree with the available unbounded
		/// validation on the target components.
		/// 
		/// Used for a content predicition algorithm.
		/// </summary>
		internal SlotContainer GetPossibleSlots( ComponentCollection targetComps )
		{
			// The throwaway root collects the slot tree; the first child slot attached to it is
			// the result, or null when nothing more can be inserted.
			SlotContainer posSlot = new SlotContainer( null, this );
			GetPossibleSlots( targetComps, 0, posSlot );

			if( posSlot.Count > 0 )
				return posSlot[ 0 ];
			else
				return null;
		}
		
		/// <summary>
		/// Returns a resolve container tree with the available unbounded
		/// validation on the target components. Doesn't produce a valid tree,
		/// since the container doesn't know how often the unbounded elements
		/// are allowed to occur.
		/// </summary>
		/// <param name="targetComps">
		/// Root component with the collection of content elements
		/// from which to compares the element declarations of
		/// the validation algorithm.
		/// </param>
		/// <param name="startIndex">
		/// Index value where to start with validation.
		/// </param>
		/// <param name="aParentSlotContainer">
		/// Parent SlotContainer where to collect newly found indexed content
		/// slots.
		/// </param>
		/// <returns>
		/// New start index of next processible element after this node.
		/// </returns>
		internal int GetPossibleSlots( ComponentCollection targetComps, int startIndex
													, SlotContainer aParentSlotContainer )
		{
			int newStartIndex = startIndex;

			switch( m_contType )
			{
				case ContainerType.Element:
					newStartIndex = GetPossibleElementSlots( targetComps, newStartIndex, aParentSlotContainer );
					break;

				case ContainerType.Sequence:
					newStartIndex = GetPossibleSequenceSlots( targetComps, newStartIndex, aParentSlotContainer );
					break;

				case ContainerType.Choice:
					newStartIndex = GetPossibleChoiceSlots( targetComps, newStartIndex, aParentSlotContainer );
					break;

				case ContainerType.GroupRef:
					newStartIndex = GetPossibleGroupRefSlots( targetComps, newStartIndex, aParentSlotContainer );
					break;
			}//switch

			return newStartIndex;
		}	

		//--- GetPossibleElementSlots ----------------------------------------

		/// <summary>
		/// Adds a new slot for the element to the parent slot container,
		/// if further occurrences are possible.
		/// </summary>
		private int GetPossibleElementSlots( ComponentCollection targetComps, int startIndex
													, SlotContainer aParentSlotContainer )
		{
			// Prediction always uses the exact element match, never the lenient type match used in
			// validation.
			int currCount = NoOfNextElements( targetComps, startIndex, false );
			decimal targetCount = currCount;
			if( targetCount > m_maxOccurs )
			{
				targetCount = m_maxOccurs;
			}

			int newStartIndex = startIndex + (int)targetCount;

			//only if not fulfilled to the left...
			if( targetCount < m_maxOccurs )
			{
				//parent container must be sequential
				//add a new slot to parent container
				SlotContainer currSlot = new SlotContainer( aParentSlotContainer, this );
				currSlot.PossibleSlotCount = m_maxOccurs - targetCount;
				currSlot.SlotStartIndex = startIndex;
				currSlot.SlotEndIndex = newStartIndex;
			}

			return newStartIndex;
		}

		//--- GetPossibleSequenceSlots ----------------------------------------

		private int GetPossibleSequenceSlots( ComponentCollection targetComps, int startIndex
													, SlotContainer aParentSlotContainer )
		{
			// The local slot starts detached and is attached to the parent only if it ends up with
			// child slots.
			SlotContainer localSlot = new SlotContainer( null, this );

			int newStartIndex = startIndex;
			int currSeqCounter = 0;

			bool currIterate = true;
			ArrayList candPositions = new ArrayList();
			candPositions.Add( newStartIndex );
			while( currIterate )
			{
				//checks whether after this sequence, still
				//content is available...
				bool hasContent = HasContent( targetComps, newStartIndex, false );

				foreach( ResolveContainer cont in m_subContainers )
				{
					//concat this particle elements slot to local slot
					newStartIndex = cont.GetPossibleSlots( targetComps, newStartIndex
															, localSlot				  );
				}

				if( hasContent )
					currSeqCounter++;

				// Positions are recorded only when an iteration advanced, giving the distinct
				// boundaries between sequence occurrences where a new occurrence could be
				// inserted.
				if( newStartIndex != (int)candPositions[candPositions.Count-1] )
					candPositions.Add( newStartIndex );

				if( currSeqCounter >= m_maxOccurs )
								currIterate = false;
				else
								currIterate = hasContent;
			}

			// When the sequence is already full it offers no repetition of itself, though its
			// children's slots may still be attached.
			if( currSeqCounter >= m_maxOccurs )
			{
				//set storage to be empty
				localSlot.PossibleSlotCount = 0;
			}
			else
			{
				localSlot.PossibleSlotCount = m_maxOccurs - currSeqCounter;
				localSlot.ParticleSlotPositions = candPositions;
			}

			//concat to parent...
			if( localSlot.Count > 0 )
			{
				localSlot.SlotStartIndex = startIndex;
				localSlot.SlotEndIndex = newStartIndex;
				localSlot.L_Parent = aParentSlotContainer;
			}

			return newStartIndex;
		}

		//--- GetPossibleChoiceSlots ----------------------------------------

		private int GetPossibleChoiceSlots( ComponentCollection targetComps, int startIndex
													, SlotContainer aParentSlotContainer )
		{
			SlotContainer currSlot = new SlotContainer( null, this );

			int newStartIndex	= startIndex;

			bool currIterate	= true;
			int currChoCounter	= 0;
			ArrayList candPositions = new ArrayList();
			candPositions.Add( newStartIndex );

			while( currIterate )
			{
				bool contentFound = false;
				foreach( object obj in m_subContainers )
				{
					ResolveContainer cont = (ResolveContainer)obj;
					if( cont.HasContent( targetComps, newStartIndex, false ) )
					{
						//concat this particle elements slot to local slot
						newStartIndex = cont.GetPossibleSlots( targetComps, newStartIndex
																, currSlot				  );

						contentFound = true;
						currChoCounter ++;
						break;
					}//if
				}//foreach

				if( newStartIndex != (int)candPositions[candPositions.Count-1] )
					candPositions.Add( newStartIndex );

				//check loop condition
				if( currChoCounter >= m_maxOccurs )
								currIterate = false;
				else
								currIterate = contentFound;
			}//while

			if( currChoCounter >= m_maxOccurs )
			{
				//set storage to be empty
				currSlot.PossibleSlotCount = 0;
			}
			else
			{
				//add the slots of all choice alternatives at the end position
				foreach( object obj in m_subContainers )
				{
					ResolveContainer cont = (ResolveContainer)obj;
					//concat this particle elements slot to local slot
					cont.GetPossibleSlots( targetComps, newStartIndex, currSlot );
				}

				currSlot.PossibleSlotCount = m_maxOccurs - currChoCounter;
				currSlot.ParticleSlotPositions = candPositions;
			}

			//concat to parent...
			if( currSlot.Count > 0 )
			{
				currSlot.SlotStartIndex = startIndex;
				currSlot.SlotEndIndex = newStartIndex;
				currSlot.L_Parent = aParentSlotContainer;
			}

			return newStartIndex;
		}

		//--- GetPossibleGroupRefSlots ----------------------------------------

		private int GetPossibleGroupRefSlots( ComponentCollection targetComps, int startIndex
													, SlotContainer aParentSlotContainer )
		{
			int newStartIndex = startIndex;

			if( m_subContainers.Count == 1 )
			{
				ResolveContainer cont = m_subContainers[ 0 ] as ResolveContainer;
				if( cont != null )
					newStartIndex = cont.GetPossibleSlots( targetComps, startIndex
													, aParentSlotContainer		);
			}

			return newStartIndex;
		}

		#endregion //GetPossibleSlots

		#region GenerateRequiredComponents

		/// <summary>
		/// Generates the required components to satisfy the semantic of
		/// this resolve container node (e.g., fulfills minOccurs).
		/// </summary>
		/// <param name="aTargetComponent">
		/// Root component to which to add required new components.
		/// </param>
		/// <remarks>
		/// Algorithm is here the same as in the L_Validate methods!
		/// </remarks>
		internal void GenerateRequiredComponents( Component aTargetComponent )
		{
			GenerateRequiredComponents( aTargetComponent
						,(ComponentCollection)aTargetComponent.L_Components, 0	 );
		}

		/// <summary>
		/// Generates the required components to satisfy the semantic of
		/// this resolve container node (e.g., fulfills minOccurs), adds
		/// them to the given target component at the right place.
		/// </summary>
		/// <param name="aTargetComponent">
		/// Root component to which to add required new components.
		/// </param>
		/// <param name="aTargetCompColl">
		/// Target comp collection from which to count which elements already are
		/// available.
		/// </param>
		internal void GenerateRequiredComponents( Component aTargetComponent,
												  ComponentCollection aTargetCompColl)
		{
			GenerateRequiredComponents( aTargetComponent, aTargetCompColl, 0 );
		}


		/// <summary>
		/// Generates the required components depending on the subtree of this
		/// resolve container node.
		/// </summary>
		/// <param name="aTargetComponent">
		/// Root component to which to add required new components.
		/// </param>
		/// <param name="aTargetCompColl">
		/// Target comp collection from which to count which elements already are
		/// available.
		/// </param>
		/// <param name="startIndex">
		/// Index value where to start with validation.
		/// </param>
		/// <returns>
		/// New start index of next processible element after this node.
		/// </returns>
		internal int GenerateRequiredComponents( Component aTargetComponent,
												 ComponentCollection aTargetCompColl,
												 int startIndex						   )
		{
			int newStartIndex = startIndex;

			switch( m_contType )
			{
				case ContainerType.Element:
					newStartIndex = GenerateCompsFromElements( aTargetComponent
												, aTargetCompColl, newStartIndex );
					break;

				case ContainerType.Sequence:
					newStartIndex = GenerateCompsFromSequence( aTargetComponent
												, aTargetCompColl, newStartIndex );
					break;

				case ContainerType.Choice:
					newStartIndex = GenerateCompsFromChoice( aTargetComponent
												, aTargetCompColl, newStartIndex );
					break;

				case ContainerType.GroupRef:
					newStartIndex = GenerateCompsFromGroupRef( aTargetComponent
												, aTargetCompColl, newStartIndex );
					break;
			}//switch
			
			return newStartIndex;
		}

		//--- GenerateCompsFromElements ---------------------------------

		private int GenerateCompsFromElements( Component aTargetComponent,
											   ComponentCollection aTargetCompColl,
											   int startIndex )
		{
			int newStartIndex = startIndex;

			//compute all components from current position.
			int currCount = NoOfNextElements( aTargetCompColl, startIndex, false );
			decimal targetCount = currCount;
			if( targetCount > m_maxOccurs )
			{
				targetCount = m_maxOccurs;
			}

			//Generate missing minOccurs elements for this Element...
			int nextStartIndex = startIndex + (int)targetCount;
			if( targetCount < m_minOccurs )
			{
				// The missing count is inserted right after the existing run, in schema order.
				// Example: minOccurs 3 with 1 present inserts 2 components and returns an index
				// past them.
				int missingCount = (int)( m_minOccurs - targetCount );
				XmlSchemaElement elem = m_schemaObject as XmlSchemaElement;
				if( elem != null )
				{
					for( int i = 0; i < missingCount; i++ )
					{
						Component comp = Component.CreateComponent( elem, this.m_XMLSchema, aTargetComponent );
						aTargetCompColl.Insert( nextStartIndex, comp ) ;
						nextStartIndex++;
					}
				}
			}

			return nextStartIndex;
		}
		
		//--- GenerateCompsFromSequence ---------------------------------

		/// <summary>
		/// Iterates into every sequence's child element until
		/// minOccurs is reached.
		/// </summary>
		/// <param name="aTargetComponent">
		/// Root component to which to add required new components.
		/// </param>
		/// <param name="aTargetCompColl">
		/// Target comp collection from which to count which elements already are
		/// available for re-use.
		/// </param>
		/// <param name="startIndex">
		/// Index value where to start with validation.
		/// </param>
		/// <returns>
		/// New start index of next processible element after this node.
		/// </returns>
		private int GenerateCompsFromSequence( Component aTargetComponent,
											   ComponentCollection aTargetCompColl,
											   int startIndex )
		{
			int newStartIndex = startIndex;

			int currSeqCounter = 0;

			bool currIterate = true;
			// hasContent is computed once and never refreshed inside the loop, so after the first
			// pass only the minOccurs and HasContent checks at the loop end decide repetition.
			bool hasContent = HasContent( aTargetCompColl, newStartIndex, false );
			while( currIterate )
			{
				//checks whether after this sequence, still
				//content is available, or needed by minOccurs...
				if(		( currSeqCounter < m_minOccurs )
					 || ( hasContent )					)
				{
					//do nested generation...
					foreach( ResolveContainer cont in m_subContainers )
					{
						newStartIndex =  cont.GenerateRequiredComponents( aTargetComponent
						, aTargetCompColl, newStartIndex );
					}

					currSeqCounter++;

					//condition for loop
					if( currSeqCounter >= m_maxOccurs )
					{
						if( currSeqCounter > m_maxOccurs )
						throw GetXNewCmpException( "msgXValErrSeqMaxSeqs", m_maxOccurs );
						currIterate = false;
					}
					else
					{
						currIterate =	( currSeqCounter < m_minOccurs )
									 || HasContent( aTargetCompColl, newStartIndex, false );
					}
				}
				else
				{
					currIterate = false;
				}
			}
			
			return newStartIndex;
		}
		
		//--- GenerateCompsFromChoice ---------------------------------

		/// <summary>
		/// Iterates through all occurences of the choice node and lets
		/// the first child with available content generate its required
		/// components. Missing occurences up to minOccurs are generated
		/// from the first child.
		/// </summary>
		/// <param name="aTargetComponent">
		/// Root component to which to add required new components.
		/// </param>
		/// <param name="aTargetCompColl">
		/// Target comp collection from which to count which elements already are
		/// available for re-use.
		/// </param>
		/// <param name="startIndex">
		/// Index value where to start with validation.
		/// </param>
		/// <returns>
		/// New start index of next processible element after this node.
		/// </returns>
		private int GenerateCompsFromChoice( Component aTargetComponent,
											 ComponentCollection aTargetCompColl,
											 int startIndex )
		{
			int newStartIndex = startIndex;

			//
			//iterate through all occurences of choice, and decide
			//which children to use finally (only one child per occurence
			//is generated).
			//
			int currChoCounter = 0;

			// Existing occurrences are processed first, each by the first alternative with
			// content; missing mandatory ones are added afterwards.
			while( HasContent( aTargetCompColl, newStartIndex, false ) )
			{
				ResolveContainer cont = null;
				foreach( object obj in m_subContainers )
				{
					cont = (ResolveContainer)obj;
					if( cont.HasContent( aTargetCompColl, newStartIndex, false ) )
					{
						newStartIndex = cont.GenerateRequiredComponents( aTargetComponent
														, aTargetCompColl, newStartIndex );
						break;
					}//if HasContent
				}//foreach children

				currChoCounter ++;
				// Reaching maxOccurs stops further matching; the later over-limit check can only
				// fire if maxOccurs is not reached exactly.
				if( currChoCounter == m_maxOccurs)
				{
					break;
				}
				else if( currChoCounter > m_maxOccurs )
					throw GetXNewCmpException( "msgXValErrChMaxEls"
														, m_maxOccurs );
			}//while

			if( currChoCounter < m_minOccurs )
			{
				//generate missing occurences of the first child, if empty,
				//we silently ignore this thing... it's up to the user to create
				//missing components.
				int missingCount = (int)m_minOccurs - currChoCounter;
				if( m_subContainers.Count > 0 )
				{
					ResolveContainer cont = m_subContainers[ 0 ] as ResolveContainer;
					for( int i = 0; i < missingCount; i++ )
						newStartIndex = cont.GenerateRequiredComponents( aTargetComponent
														, aTargetCompColl, newStartIndex );
				}//if
			}//if currChoCounter

			return newStartIndex;
		}
		
		//--- GenerateCompsFromGroupRef ---------------------------------

		/// <summary>
		/// Generates the required components of the single child
		/// of the current group reference node.
		/// </summary>
		/// <param name="aTargetComponent">
		/// Root component to which to add required new components.
		/// </param>
		/// <param name="aTargetCompColl">
		/// Target comp collection from which to count which elements already are
		/// available for re-use.
		/// </param>
		/// <param name="startIndex">
		/// Index value where to start with validation.
		/// </param>
		/// <returns>
		/// New start index of next processible element after this node.
		/// </returns>
		private int GenerateCompsFromGroupRef( Component aTargetComponent,
											   ComponentCollection aTargetCompColl,
											   int startIndex )
		{
			int newStartIndex = startIndex;

			if( m_subContainers.Count == 1 )
			{
				ResolveContainer cont = m_subContainers[ 0 ] as ResolveContainer;
				if( cont != null )
				{
					newStartIndex = cont.GenerateRequiredComponents( aTargetComponent
												, aTargetCompColl, startIndex	);
				}
			}

			return newStartIndex;
		}
	
		private NewCompGenException GetXNewCmpException( string aMsgID
														, decimal aFailedCounter )
		{
			string errMsg = RM.GetString( aMsgID );
			errMsg = string.Format( errMsg, aFailedCounter );
			errMsg = errMsg + "\n\n" + GetDescriptionString();

			return new NewCompGenException( errMsg );
		}

		#endregion

		#region HasContent

		//--- HasContent ----------------------------------------------
		
		/// <summary>
		/// Checks whether the given components includes elements
		/// which satisfy this resolve container node anyhow.
		/// </summary>
		/// <param name="comps">
		/// Root component collection that is to be checked.
		/// </param>
		/// <param name="startIndex">
		/// Index value where to start with checking.
		/// </param>
		/// <param name="checkForSchemaTypeIdentity">
		/// Specifies iff to use an exact match of the corresponding
		/// schema element (e.g., SchemaTypeName). Used in validation
		/// to support loose element type checking.
		/// </param>
		/// <returns>
		/// True, if such an element placement could be identified.
		/// </returns>
		private bool HasContent( ComponentCollection comps, int startIndex
									, bool checkForSchemaTypeIdentity	  )
		{
			bool found = false;

			switch( m_contType )
			{
				case ContainerType.Element:
					found = ElementHasContent( comps, startIndex
										, checkForSchemaTypeIdentity );
					break;

				case ContainerType.Sequence:
				case ContainerType.Choice:
				case ContainerType.GroupRef:
					found = ParticleElementHasContent( comps, startIndex
										, checkForSchemaTypeIdentity );
					break;
			}//switch

			return found;
		}
		
		/// <summary>
		/// Checks whether the given components includes elements
		/// which satisfy this resolve container element anyhow.
		/// </summary>
		/// <param name="comps">
		/// Root component collection that is to be checked.
		/// </param>
		/// <param name="startIndex">
		/// Index value where to start with checking.
		/// </param>
		/// <param name="checkForSchemaTypeIdentity">
		/// Specifies iff to use an exact match of the corresponding
		/// schema element (e.g., SchemaTypeName). Used in validation
		/// to support loose element type checking.
		/// </param>
		/// <returns>
		/// True, if such an element placement could be identified.
		/// </returns>
		private bool ElementHasContent( ComponentCollection comps, int startIndex
									, bool checkForSchemaTypeIdentity	)
		{
			return ( NoOfNextElements( comps, startIndex, checkForSchemaTypeIdentity ) > 0 );
		}
		
		/// <summary>
		/// Checks whether the given components includes elements
		/// which satisfy this resolve container particle element anyhow.
		/// </summary>
		/// <param name="comps">
		/// Root component collection that is to be checked.
		/// </param>
		/// <param name="startIndex">
		/// Index value where to start with checking.
		/// </param>
		/// <param name="checkForSchemaTypeIdentity">
		/// Specifies iff to use an exact match of the corresponding
		/// schema element (e.g., SchemaTypeName). Used in validation
		/// to support loose element type checking.
		/// </param>
		/// <returns>
		/// True, if such an element placement could be identified.
		/// </returns>
		private bool ParticleElementHasContent( ComponentCollection comps
									, int startIndex, bool checkForSchemaTypeIdentity )
		{
			bool found = false;

			foreach( ResolveContainer cont in m_subContainers )
			{
				if( cont.HasContent( comps, startIndex, checkForSchemaTypeIdentity ) )
				{
					found = true;
					break;
				}
			}

			return found;
		}

		#endregion

		#region GetDescriptionString

		/// <summary>
		/// Returns a dot tree representation of the remaining (particle)
		/// element that is described by this Container and its children.
		/// </summary>
		private string GetDescriptionString()
		{
			// Lines are joined with newlines, with no trailing newline.
			ArrayList sa = GetDescription( );

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach( string s in sa )
			{
				if( sb.Length > 0 )
						sb.Append( '\n' );
				sb.Append( s );
			}

			return sb.ToString() ;
		}

		//--- GetDescription -------------------------------------------

		private static string DESC_INDENT = "   ";

		/// <summary>
		/// Returns a list of strings forming a dot tree representation
		/// of the remaining (particle) element that is described by
		/// this Container and its children.
		/// </summary>
		private ArrayList GetDescription()
		{
			ArrayList aList = new ArrayList( 1 );

			switch( m_contType )
			{
				case ContainerType.Element:
					aList = GetElementDescription();
					break;

				case ContainerType.Sequence:
					aList = GetSequenceDescription();
					break;

				case ContainerType.Choice:
					aList = GetChoiceDescription();
					break;

				case ContainerType.GroupRef:
					aList = GetGroupDescription();
					break;
			}//switch

			return aList;
		}


		private ArrayList GetElementDescription()
		{
			ArrayList aList = new ArrayList( 1 );

			string desc = GetElementDisplayString();
			// Elements without a display name are left out of the description entirely.
			if( desc != null && desc.Length > 0 )
			{
				if( m_minOccurs == 0 )
				{
					desc = desc + " (" + RM.GetString( "msgXValDescOpt" ) + ")";
				}
				aList.Add( desc );
			}

			return aList;
		}


		private ArrayList GetSequenceDescription()
		{
			ArrayList aList = new ArrayList();

			string pattName = RM.GetString( "msgXValDescSequ" );
			if( m_minOccurs == 0 )
			{
				pattName = pattName + " (" + RM.GetString( "msgXValDescOpt" ) + ")";
			}
			aList.Add( pattName );

			foreach( ResolveContainer cont in m_subContainers )
			{
				// Each nesting level adds one indent to every line of the child's description,
				// producing the tree layout.
				foreach( string desc in cont.GetDescription() )
						aList.Add( desc.Insert( 0, DESC_INDENT ) );
			}

			return aList;
		}


		private ArrayList GetChoiceDescription()
		{
			ArrayList aList = new ArrayList();

			string pattName = RM.GetString( "msgXValDescChoice" );
			if( m_minOccurs == 0 )
			{
				pattName = pattName + " (" + RM.GetString( "msgXValDescOpt" ) + ")";
			}
			aList.Add( pattName );

			foreach( ResolveContainer cont in m_subContainers )
			{
				foreach( string desc in cont.GetDescription() )
						aList.Add( desc.Insert( 0, DESC_INDENT ) );
			}

			return aList;
		}


		private ArrayList GetGroupDescription()
		{
			ArrayList aList = new ArrayList();

			if( m_subContainers.Count == 1 )
			{
				ResolveContainer cont = m_subContainers[ 0 ] as ResolveContainer;
				if( cont != null )
					aList = cont.GetDescription( );
			}

			return aList;
		}


		private string GetElementDisplayString()
		{
			string display = null;

			// The type dictionary's display name is preferred; the raw schema element name is the
			// fallback, and null results when neither exists.
			XMLTypeDict tdict = m_XMLSchema.GetXMLElementTypeDict( m_schemaObject );
			if( tdict != null )
			{
				display = tdict.ElementSpec.DisplayName;
			}
			else
			{
				XmlSchemaElement elem = m_schemaObject as XmlSchemaElement;
				if( elem != null )
				{
					display = elem.Name;
				}
			}

			return display;
		}

		#endregion //GetDescriptionString


	}//class
}//namespace
