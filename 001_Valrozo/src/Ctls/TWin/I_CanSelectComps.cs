/*
 * Contract for windows that set the global component selection and return a bool.
 */
namespace Valrozo.Ctls.TWin
{
	public interface I_CanSelectComps
	{
		bool SetGlobalSelectedComponents();
	}
}
