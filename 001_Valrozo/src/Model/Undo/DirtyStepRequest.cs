/*
 * Undo step request that hands its marker position to the requesting component's dirty-step
 * callback, ignoring the step-doing mode.
 */
using Valrozo.CYREZA.Undo;

namespace Valrozo.Model.Undo
{
	public class DirtyStepRequest : GenComponentStepRequest
	{
		public DirtyStepRequest(Component aComp):
			base(aComp)
		{
		}//ctor
		
		public override void OnGotMarkerPosition_memHolder(CXMementoHolder aMemHolder,
			StepDoingMode aStepDoingMode)
		{
			this.ReqComponent.GotDirtyStepPosition_memHolder(aMemHolder,this);
		}//OnGotMarkerPosition_memHolder
	}//DirtyStepRequest
}
