/*
 * Models the insertion slots of an XML schema content model as a tree: each node wraps a
 * ResolveContainer for one element, sequence or choice, and records how many more occurrences it
 * can take and the inclusive range of positions in the target component list where they may go.
 * Pasting walks the tree from a node and dispatches on the schema type: element nodes consume a
 * leading run of matching components, while sequence and choice nodes hand work to their children
 * and, while slots remain, spawn fresh child copies for each further occurrence. After every
 * element insertion the whole tree's indices are shifted from the root so that later positions
 * stay valid. Menu building follows the same tree and range checks to produce NewComponent
 * commands grouped per sequence or choice, dropping commands whose schema element is already
 * offered.
 */
namespace Valrozo.TypeLib.XML.Resolve
{
    using System;
    using System.Collections;
    using System.Xml;
    using System.Xml.Schema;
    using Cmd.ProjEdit;
    using Valrozo.Main;
    using Valrozo.Model;
    using Valrozo.CYREZA.Cmd;

    public class SlotContainer
    {
        /// <summary>
        /// Owner in the slot tree; the L_Parent setter keeps it in step with the parent's
        /// m_subContainers.
        /// </summary>
        private SlotContainer m_parent = null;
        /// <summary>
        /// Child nodes in schema order; pasting and command building visit them in this order, so
        /// the order decides which child gets components first.
        /// </summary>
        private ArrayList m_subContainers = null;
        /// <summary>
        /// How many more occurrences this node can still take; element pastes decrement it per
        /// inserted component, sequence and choice pastes once per round, and fresh copies reset it
        /// to MaxOccurs.
        /// </summary>
        private decimal m_possibleSlotCount = 0;
        /// <summary>
        /// Inclusive range of positions in the target collection where this node may insert; -1
        /// means not set, and any non-negative insert position then fails the range checks.
        /// </summary>
        private int m_slotStartIndex = -1;
        private int m_slotEndIndex = -1;
        /// <summary>
        /// Extra insert positions at which a sequence or choice offers its children's commands even
        /// outside their own ranges; null disables that.
        /// </summary>
        private ArrayList m_possibleParticlePositions = null;
        private ResolveContainer m_resolveCont = null;

        public SlotContainer(SlotContainer aParent, ResolveContainer aResCont)
        {
            m_subContainers = new ArrayList();
            m_resolveCont = aResCont;
            m_possibleSlotCount = 0;
            m_slotStartIndex = -1;
            m_slotEndIndex = -1;
            m_possibleParticlePositions = null;

            // Set through the property so that the new node is also added to the parent's child
            // list.
            L_Parent = aParent;
        }

        // CONTAINER MANAGEMENT

        // arraylist methods
        public int IndexOf(SlotContainer aCont)
        { return m_subContainers.IndexOf(aCont); }
        public SlotContainer this[int anIndex]
        { get { return (SlotContainer) m_subContainers[anIndex]; } }
        public IEnumerator GetEnumerator()
        { return m_subContainers.GetEnumerator(); }
        public int Count { get { return m_subContainers.Count; } }
        public bool Contains(SlotContainer aCont)
        { return m_subContainers.Contains(aCont); }
        public int Add(SlotContainer aCont)
        { return m_subContainers.Add(aCont); }
        public void Remove(SlotContainer aCont)
        { m_subContainers.Remove(aCont); }

        // container methods
        public SlotContainer L_Parent
        {
            get { return m_parent; }
            // Moving a node detaches it from the old parent's list before attaching it to the new
            // one, so reparenting through this setter leaves it listed under one parent only; null
            // detaches without attaching.
            set { if(m_parent != null) m_parent.Remove(this); m_parent = value; if(m_parent != null) m_parent.Add(this); }
        }

        public decimal PossibleSlotCount 
        {
            get { return m_possibleSlotCount; }
            set { m_possibleSlotCount = value; }
        }
        public int SlotStartIndex
        {
            get { return m_slotStartIndex; }
            set { m_slotStartIndex = value; }
        }
        public int SlotEndIndex
        {
            get { return m_slotEndIndex; }
            set { m_slotEndIndex = value; }
        }
        public ArrayList ParticleSlotPositions
        {
            get { return m_possibleParticlePositions; }
            set { m_possibleParticlePositions = value; }
        }

        /// <summary>
        /// Schema data comes from the wrapped ResolveContainer, which copies made by L_FreshCopy
        /// share.
        /// </summary>
        public XmlSchemaObject SchemaObject
        { get { return m_resolveCont.SchemaObject;} }
        public XMLSchema Schema
        { get {return m_resolveCont.Schema;} }
        public ResolveContainer.ContainerType L_SchemaType
        { get { return m_resolveCont.L_SchemaType;} }
        public decimal MinOccurs
        { get { return m_resolveCont.MinOccurs;} }
        public decimal MaxOccurs
        { get { return m_resolveCont.MaxOccurs;} }

        #region INSERTION

        /// <summary>
        /// Entry point for pasting: anInsertColl is consumed from its start, matched components
        /// move into aTargetColl, and a negative anInsertPos lets each element node use its own
        /// slot end index.
        /// </summary>
        internal void ValidatingInsertSubComps(ComponentCollection aTargetColl, ComponentCollection anInsertColl, int anInsertPos)
        {
            PasteSubComps(aTargetColl, anInsertColl, anInsertPos);
        }

        private int PasteSubComps(ComponentCollection aTargetColl, ComponentCollection anInsertColl, int anInsertPos)
        {
            int lInsertCount = 0;
            // Any other container type inserts nothing and returns 0.
            switch(L_SchemaType)
            {
                case ResolveContainer.ContainerType.Element :
                        lInsertCount = PasteInElements(aTargetColl, anInsertColl, anInsertPos);
                    break;
                case ResolveContainer.ContainerType.Sequence :
                        lInsertCount = PasteInSequence(aTargetColl, anInsertColl, anInsertPos);
                    break;
                case ResolveContainer.ContainerType.Choice :
                        lInsertCount = PasteInChoice(aTargetColl, anInsertColl, anInsertPos);
                    break;
            }
            return lInsertCount;
        }

        private int PasteInElements(ComponentCollection aTargetColl, ComponentCollection anInsertColl, int anInsertPos)
        {
            int lInsertCount = 0;
            // An element takes components only while it has slots left and the requested position
            // lies in its inclusive range; a negative position skips the range check and inserts
            // at the slot end index.
            if(m_possibleSlotCount > 0 && (anInsertPos < 0 || (anInsertPos >= m_slotStartIndex && anInsertPos <= m_slotEndIndex)) )
            {
                int lPosition = m_slotEndIndex;
                if(anInsertPos >= 0) lPosition = anInsertPos; 

                ArrayList lInsertedComps = new ArrayList();
                foreach(Component lComp in anInsertColl)
                {
                    // A component matches if it carries this very schema object, or else if its
                    // element has the same non-empty type name and qualified name as this one and
                    // a type dictionary exists for it; the dictionary is then assigned to the
                    // component.
                    bool isMatching = lComp.SchemaElement == SchemaObject;
                    if(!isMatching)
                    {
                        XmlQualifiedName lSchemaTypeName = lComp.SchemaElement.SchemaTypeName;
                        XmlSchemaElement lSchemaElem = SchemaObject as XmlSchemaElement;
                        if(lSchemaElem != null && !lSchemaTypeName.IsEmpty && lSchemaTypeName.Equals(lSchemaElem.SchemaTypeName))
                        { 
                            if(!lComp.SchemaElement.QualifiedName.IsEmpty && lComp.SchemaElement.QualifiedName.Equals(lSchemaElem.QualifiedName))
                            {
                                XMLTypeDict lTypeDict = this.Schema.GetXMLElementTypeDict(this.SchemaObject);
                                if(lTypeDict != null) { lComp.SetTypeDict(lTypeDict); isMatching = true; }
                            }
                        }
                    }

                    // Only a leading run of matching components is taken: the first mismatch ends
                    // the loop, so later matches stay in anInsertColl.
                    if(isMatching)
                    {
                        // Offsetting by the count keeps inserted components in their original
                        // order, e.g. position 4 with three matches fills 4, 5 and 6.
                        int lInsertPos = lPosition + lInsertCount;
                        aTargetColl.Insert(lInsertPos, lComp);
                        lInsertedComps.Add(lComp);
                        lInsertCount++;
                        this.m_possibleSlotCount--;
                        // Stops once the occurrence limit is reached, leaving further matching
                        // components in anInsertColl.
                        if(m_possibleSlotCount <= 0) { break; }
                    }
                    else { break; }
                }

                // Removal happens after the loop so that anInsertColl is not changed while it is
                // being enumerated.
                foreach(Component lComp in lInsertedComps)
                {
                    anInsertColl.Remove(lComp);
                }
                
                // Shifts from the root, not from this node, so the ranges of siblings and
                // ancestors also move past the new components.
                if(lInsertCount > 0)
                    GetRootSlotContainer().ShiftIndices(lPosition, lInsertCount);
            }
            return lInsertCount;
        }

        private int PasteInSequence(ComponentCollection aTargetColl, ComponentCollection anInsertColl, int anInsertPos)
        {
            int lInsertCount = 0;
            // Unlike an element, a sequence only checks the range here; the slot count decides
            // whether it delegates once or repeats occurrences.
            if(anInsertPos < 0 || (anInsertPos >= m_slotStartIndex && anInsertPos <= m_slotEndIndex))
            {
                // With zero remaining occurrences the children still get one pass each, each
                // positioned after what earlier children inserted.
                if(this.m_possibleSlotCount == 0)
                {
                    foreach(SlotContainer lCont in this.m_subContainers)
                    {
                        int lPos = -1;
                        if(anInsertPos >= 0) lPos = anInsertPos + lInsertCount;
                        lInsertCount += lCont.PasteSubComps(aTargetColl, anInsertColl, lPos);
                    }
                }
                else if(m_possibleSlotCount > 0)
                {
                    ArrayList lContainers1 = new ArrayList();
                    ArrayList lContainers2 = new ArrayList();
                    foreach(SlotContainer lCont in this.m_subContainers)
                    {
                        // Children whose remaining count differs from their MaxOccurs are filled
                        // once; children whose count still equals MaxOccurs go to the repeating
                        // list and may be copied for further occurrences.
                        if(lCont.MaxOccurs != lCont.PossibleSlotCount) lContainers1.Add(lCont); else lContainers2.Add(lCont);
                    }
                    foreach(SlotContainer lCont in lContainers1)
                    {
                        int lPos = -1;
                        if(anInsertPos >= 0) lPos = anInsertPos + lInsertCount;
                        lInsertCount += lCont.PasteSubComps(aTargetColl, anInsertColl, lPos);
                    }
                    bool lDoLoop = m_possibleSlotCount > 0;
                    // Each round is one occurrence of the sequence, in which every repeating child
                    // gets a turn in order. E.g. with two slots left, children A and B of
                    // MaxOccurs 1 and components A1, B1, A2, B2, A3, round one inserts A1 and B1,
                    // round two A2 and B2, and A3 stays because the count reaches zero.
                    while(lDoLoop)
                    {
                        int lPrevInsertCount = lInsertCount;
                        foreach(SlotContainer lCont in lContainers2)
                        {
                            int lPos = -1;
                            if(anInsertPos >= 0)
                            {
                                lPos = anInsertPos + lInsertCount;
                                // Narrows the child's range, and its descendants' ranges, to the
                                // single target position so that the child's own range check
                                // accepts it.
                                lCont.PrepareEmptySlotForInsert(lPos);
                            }
                            lInsertCount += lCont.PasteSubComps(aTargetColl, anInsertColl, lPos);
                        }
                        m_possibleSlotCount--;
                        // LOOP GUARD
                        lDoLoop = m_possibleSlotCount > 0 && lPrevInsertCount != lInsertCount;
                        if(lDoLoop)
                        {
                            // we can not directly copy, because the schemaobject is needed for component creation 
                            // and the resolve container is needed to maintain indices for component insertion
                            ArrayList lNewContainers = new ArrayList();
                            foreach(SlotContainer lCont in lContainers2)
                            {
                                // Copies are attached under this node, so m_subContainers grows
                                // with each extra occurrence; each copy restarts at MaxOccurs.
                                lNewContainers.Add(lCont.L_FreshCopy(this));
                            }
                            lContainers2 = lNewContainers;
                        }
                    }
                }
            }
            return lInsertCount;
        }

        private int PasteInChoice(ComponentCollection aTargetColl, ComponentCollection anInsertColl, int anInsertPos)
        {
            int lInsertCount = 0;
            if(anInsertPos < 0 || (anInsertPos >= m_slotStartIndex && anInsertPos <= m_slotEndIndex))
            {
                if(this.m_possibleSlotCount == 0)
                {
                    foreach(SlotContainer lCont in this.m_subContainers)
                    {
                        int lPos = -1;
                        if(anInsertPos >= 0) lPos = anInsertPos + lInsertCount;
                        lInsertCount += lCont.PasteSubComps(aTargetColl, anInsertColl, lPos);
                    }
                }
                else if(m_possibleSlotCount > 0)
                {
                    ArrayList lContainers1 = new ArrayList();
                    ArrayList lContainers2 = new ArrayList();
                    foreach(SlotContainer lCont in this.m_subContainers)
                    {
                        if(lCont.MaxOccurs != lCont.PossibleSlotCount) lContainers1.Add(lCont); else lContainers2.Add(lCont);
                    }
                    foreach(SlotContainer lCont in lContainers1)
                    {
                        int lPos = -1;
                        if(anInsertPos >= 0) lPos = anInsertPos + lInsertCount;
                        lInsertCount += lCont.PasteSubComps(aTargetColl, anInsertColl, lPos);
                    }
                    // Each round is one occurrence of the choice: children are tried in order and
                    // only the first that inserts anything is used, e.g. with X before Y and Y1 at
                    // the head of the input, X inserts nothing and Y takes Y1.
                    bool lDoLoop = m_possibleSlotCount > 0;
                    while(lDoLoop)
                    {
                        int lPrevInsertCount = lInsertCount;
                        SlotContainer lContCopy = null;
                        foreach(SlotContainer lCont in lContainers2)
                        {
                            int lPrevInsertCount2 = lInsertCount;
                            int lPos = -1;
                            if(anInsertPos >= 0)
                            {
                                lPos = anInsertPos + lInsertCount;
                                lCont.PrepareEmptySlotForInsert(lPos);
                            }
                            lInsertCount += lCont.PasteSubComps(aTargetColl, anInsertColl, lPos);
                            // Break so that the other alternatives are not tried in the same
                            // occurrence.
                            if(lInsertCount != lPrevInsertCount2)
                            {
                                lContCopy = lCont;
                                break;
                            }
                        }

                        // we can not directly copy, because the schemaobject is needed for component creation 
                        // and the resolve container is needed to maintain indices for component insertion
                        if(lContCopy != null)
                        {
                            // Only the chosen child is replaced by a fresh copy, at the same list
                            // position, so the order of alternatives stays the same for the next
                            // round.
                            SlotContainer lContNew = lContCopy.L_FreshCopy(this);
                            int lIndex = lContainers2.IndexOf(lContCopy);
                            lContainers2.Remove(lContCopy);
                            lContainers2.Insert(lIndex, lContNew);
                        }
                        
                        m_possibleSlotCount--;
                        // LOOP GUARD
                        lDoLoop = m_possibleSlotCount > 0 && lPrevInsertCount != lInsertCount && anInsertColl.Count > 0;
                    }
                }
            }
            return lInsertCount;
        }

        /// <summary>
        /// Used before inserting at an explicit position into a child that may have no usable
        /// range; the whole subtree then accepts exactly that one position.
        /// </summary>
        private void PrepareEmptySlotForInsert(int aSlotIndex)
        {
            m_slotStartIndex = aSlotIndex;
            m_slotEndIndex = aSlotIndex;
            foreach(SlotContainer lCont in m_subContainers)
            {
                lCont.PrepareEmptySlotForInsert(aSlotIndex);
            }
        }
        #endregion

        #region COMMAND MENU

        /// <summary>
        /// Builds menu commands into aTargetCmdGrp with the same dispatch and range rules as
        /// pasting, and returns true when any command was produced below this node; aReplState
        /// selects replace rather than new commands, and aTestForAllowInMnuState turns on the type
        /// dictionary's menu flags.
        /// </summary>
        internal bool GetCommands(CXCommandGroup aTargetCmdGrp, Component aTargetComp, int anInsertPos, bool aReplState, bool aTestForAllowInMnuState)
        {
            bool lReturn = false;
            switch(L_SchemaType)
            {
                case ResolveContainer.ContainerType.Element :
                    lReturn = GetElementCommands(aTargetCmdGrp, aTargetComp, anInsertPos, aReplState, aTestForAllowInMnuState);
                    break;
                case ResolveContainer.ContainerType.Sequence :
                    lReturn = GetSequenceCommands(aTargetCmdGrp, aTargetComp, anInsertPos, aReplState, aTestForAllowInMnuState);
                    break;
                case ResolveContainer.ContainerType.Choice :
                    lReturn = GetChoiceCommands(aTargetCmdGrp, aTargetComp, anInsertPos, aReplState, aTestForAllowInMnuState);
                    break;
            }
            return lReturn;
        }

        private bool GetElementCommands(CXCommandGroup aTargetCmdGrp, Component aTargetComp, int anInsertPos, bool aReplState, bool aTestForAllowInMnuState)
        {
            bool lReturn = false;
            if(m_possibleSlotCount > 0 && (anInsertPos < 0 || (anInsertPos >= m_slotStartIndex && anInsertPos <= m_slotEndIndex)))
            {
                XMLTypeDict lTypeDict = this.Schema.GetXMLElementTypeDict(this.SchemaObject);
                // An element without a type dict keeps the default and is allowed in both menus.
                if(aTestForAllowInMnuState == false || lTypeDict == null ||
                        ((aReplState && lTypeDict.AllowInReplCmpMnu) || (!aReplState && lTypeDict.AllowInNewCmpMnu)))
                {
                    // Same position rule as pasting: the slot end, unless an explicit position was
                    // given.
                    int lPos = m_slotEndIndex;
                    if(anInsertPos >= 0) lPos = anInsertPos;
                    XmlSchemaElement lSchemaElem = SchemaObject as XmlSchemaElement;
                    NewComponent lNewCmp = 
                        new NewComponent(ProjHandler.Inst, lSchemaElem, Schema);
                    lNewCmp.TargetComponent = aTargetComp;
                    lNewCmp.InsertPos = lPos;
                    lNewCmp.IsReplaceCmd = aReplState;
                    // True is returned even if AddCmd drops the command as a duplicate.
                    AddCmd(aTargetCmdGrp, lNewCmp);
                    lReturn = true;
                }
            }
            return lReturn;
        }

        private bool GetSequenceCommands(CXCommandGroup aTargetCmdGrp, Component aTargetComp, int anInsertPos, bool aReplState, bool aTestForAllowInMnuState)
        {
            bool lReturn = false;
            if(anInsertPos < 0 || (anInsertPos >= m_slotStartIndex && anInsertPos <= m_slotEndIndex))
            {
                // Children write into a fresh group, which is merged into the target only if
                // something was produced.
                CXCommandGroup lNewGrp = new CXCommandGroup("seqGrp", false, false);
                foreach(SlotContainer lCont in this.m_subContainers)
                {
                    bool lNewCmd = lCont.GetCommands(lNewGrp, aTargetComp, anInsertPos, aReplState, aTestForAllowInMnuState);
                    if(lNewCmd) lReturn = true;
                }
                // At a listed particle position, each child's range is reset to that position and
                // the child is asked again, so that alternatives can be offered where their stored
                // range would not allow it; the reset indices remain in the children afterwards.
                if(anInsertPos >= 0 && this.m_possibleParticlePositions != null)
                {
                    if(m_possibleParticlePositions.Contains(anInsertPos))
                    {
                        foreach(SlotContainer lCont in this.m_subContainers)
                        {
                            lCont.PrepareEmptySlotForInsert(anInsertPos);
                            bool lNewCmd = lCont.GetCommands(lNewGrp, aTargetComp, anInsertPos, aReplState, aTestForAllowInMnuState);
                            if(lNewCmd) lReturn = true;
                        }
                    }
                }
                if(lReturn) AddCmdGroup(aTargetCmdGrp, lNewGrp);
            }
            return lReturn;
        }

        private bool GetChoiceCommands(CXCommandGroup aTargetCmdGrp, Component aTargetComp, int anInsertPos, bool aReplState, bool aTestForAllowInMnuState)
        {
            bool lReturn = false;
            if(anInsertPos < 0 || (anInsertPos >= m_slotStartIndex && anInsertPos <= m_slotEndIndex))
            {
                CXCommandGroup lNewGrp = new CXCommandGroup("choiceGrp", false, false);
                foreach(SlotContainer lCont in this.m_subContainers)
                {
                    bool lNewCmd = lCont.GetCommands(lNewGrp, aTargetComp, anInsertPos, aReplState, aTestForAllowInMnuState);
                    if(lNewCmd) lReturn = true;
                }
                // Same particle-position pass as in the sequence, applied to each alternative of
                // the choice.
                if(anInsertPos >= 0 && this.m_possibleParticlePositions != null)
                {
                    if(m_possibleParticlePositions.Contains(anInsertPos))
                    {
                        foreach(SlotContainer lCont in this.m_subContainers)
                        {
                            lCont.PrepareEmptySlotForInsert(anInsertPos);
                            bool lNewCmd = lCont.GetCommands(lNewGrp, aTargetComp, anInsertPos, aReplState, aTestForAllowInMnuState);
                            if(lNewCmd) lReturn = true;
                        }
                    }
                }
                if(lReturn) AddCmdGroup(aTargetCmdGrp, lNewGrp);
            }
            return lReturn;
        }

        /// <summary>
        /// Skips the command if a NewComponent for the same schema element is already a direct
        /// member of the group; nested groups are not checked here.
        /// </summary>
        private void AddCmd(CXCommandGroup aTargetGrp, NewComponent aCmd)
        {
            bool lAddCmd = true;
            foreach(CXCommandElement lCmd in aTargetGrp)
            {
                NewComponent nCmp = lCmd as NewComponent;
                if(nCmp != null && nCmp.SchemaElement == aCmd.SchemaElement)
                { lAddCmd = false; break;}
            }
            if(lAddCmd) aTargetGrp.add(aCmd);
        }

        /// <summary>
        /// Removes from the new group every command whose schema element is already offered
        /// anywhere in the target group, prunes groups left empty, then attaches the new group only
        /// if it still has members.
        /// </summary>
        private void AddCmdGroup(CXCommandGroup aTargetGrp, CXCommandGroup anInsertGrp)
        {
            ArrayList lCmdList1 = new ArrayList();
            FillCmdList(aTargetGrp, lCmdList1);
            ArrayList lCmdList2 = new ArrayList();
            FillCmdList(anInsertGrp, lCmdList2);
            foreach(NewComponent lCmd1 in lCmdList1)
            {
                foreach(NewComponent lCmd2 in lCmdList2)
                {
                    if(lCmd2.SchemaElement == lCmd1.SchemaElement) RemoveCmd(lCmd2);
                }
            }
            if(anInsertGrp.Count > 0) aTargetGrp.add(anInsertGrp);
        }

        /// <summary>
        /// Flattens nested groups depth-first, collecting only NewComponent commands.
        /// </summary>
        private void FillCmdList(CXCommandGroup aCmdGrp, ArrayList aCmdList)
        {
            foreach(CXCommandElement lElem in aCmdGrp)
            {
                CXCommandGroup lGrp = lElem as CXCommandGroup;
                if(lGrp != null)
                {
                    FillCmdList(lGrp, aCmdList);
                }
                else
                {
                    NewComponent lCmd = lElem as NewComponent;
                    if(lCmd != null) aCmdList.Add(lCmd);
                }
            }
        }

        private void RemoveCmd(NewComponent aCmd)
        {
            CXCommandGroup lParentGrp = aCmd.ParentGroup;
            if(lParentGrp != null)
            {
                lParentGrp.remove(aCmd);
                CheckCmdGrp(lParentGrp);
            }
        }

        /// <summary>
        /// An empty group is removed from its parent, and the check repeats upward until it reaches
        /// a non-empty group or one without a parent.
        /// </summary>
        private void CheckCmdGrp(CXCommandGroup aCmdGrp)
        {
            if(aCmdGrp.Count == 0)
            {
                CXCommandGroup lParentGrp = aCmdGrp.ParentGroup;
                if(lParentGrp != null)
                {
                    lParentGrp.remove(aCmdGrp);
                    CheckCmdGrp(lParentGrp);
                }
            }
        }
        #endregion

        /// <summary>
        /// Pre-order depth-first search for the first node whose schema object is the component's
        /// schema element, compared by reference; null if none matches.
        /// </summary>
        internal SlotContainer GetFirstPossibleSlot(Component aCmp)
        {
            SlotContainer lReturn = null;

            if(this.SchemaObject == aCmp.SchemaElement)
                lReturn = this;
            else
            {
                if(m_subContainers != null)
                {
                    foreach(SlotContainer sc in m_subContainers)
                    {
                        lReturn = sc.GetFirstPossibleSlot(aCmp);
                        if(lReturn != null) break;
                    }
                }
            }

            return lReturn;
        }

        private SlotContainer GetRootSlotContainer()
        {
            if(m_parent == null) return this;
            else return m_parent.GetRootSlotContainer();
        }

        /// <summary>
        /// Start moves only when strictly after the reference and end when at or after it, so a
        /// node whose range begins at the insert point grows instead of moving. E.g. inserting two
        /// at 5: [5,5] becomes [5,7], [6,9] becomes [8,11], [2,4] stays.
        /// </summary>
        private void ShiftIndices(int aRefIndex, int aShiftCnt)
        {
            if(m_slotStartIndex > aRefIndex) m_slotStartIndex += aShiftCnt;
            if(m_slotEndIndex >= aRefIndex) m_slotEndIndex += aShiftCnt;
            foreach(SlotContainer lCont in this.m_subContainers)
            {
                lCont.ShiftIndices(aRefIndex, aShiftCnt);
            }
        }

        /// <summary>
        /// Creates an unfilled twin for a new occurrence: same ResolveContainer and indices, slot
        /// count reset to MaxOccurs, children copied recursively under the copy, and particle
        /// positions left null; the constructor attaches it to aParent.
        /// </summary>
        private SlotContainer L_FreshCopy(SlotContainer aParent)
        {
            SlotContainer lResCont = new SlotContainer(aParent, m_resolveCont);
            lResCont.SlotStartIndex = this.m_slotStartIndex;
            lResCont.SlotEndIndex = this.m_slotEndIndex;
            lResCont.PossibleSlotCount = this.MaxOccurs;
            foreach(SlotContainer lCont in this.m_subContainers)
            {
                lCont.L_FreshCopy(lResCont);
            }
            return lResCont;
        }
    }
}
