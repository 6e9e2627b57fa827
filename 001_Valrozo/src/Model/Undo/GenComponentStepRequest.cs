using Valrozo.CYREZA.Undo;

namespace Valrozo.Model.Undo
{
   /// <summary>
   /// Step-Request dient, um vor dem Anlegen eines Memento aus Komponenten-Sicht zu pruefen, ob fuer die
   /// entsprechende Komponente bereits ein gleichwertiger Request existiert
   /// </summary>
   public class GenComponentStepRequest : ICXStepMarkerRequest
   {
      private Component m_comp;

      public GenComponentStepRequest(Component aComp)
      {
         m_comp = aComp;
      }

      public Component
      ReqComponent
      { 
         // This becomes null after L_Dispose.
         get{return m_comp;}
      }

       public void
       L_Dispose()
       {
           // The component is only released if nothing binds it. After this call the request must
           // not be compared again, because m_comp is null.
           m_comp.L_DisposeIfUnbound();
           m_comp = null;
       }

      #region ICXStepMarkerRequest-Members

      public virtual bool EqualsRequest(ICXStepMarkerRequest aStepMarkerRequest)
      {
         bool result = false;

         // The exact runtime types must match, so a subclass request never equals a base request
         // for the same component.
         if (GetType() == aStepMarkerRequest.GetType())
         {
            GenComponentStepRequest req = aStepMarkerRequest as GenComponentStepRequest;
            if (req != null)
               result = (m_comp == req.ReqComponent);
         }
         return result;
      }

      public virtual void
      OnGotMarkerPosition_memHolder(CXMementoHolder aMemHolder, StepDoingMode aStepDoingMode)
      {
         // Virtual, override me, when needed
      }


      #endregion
   }
}
