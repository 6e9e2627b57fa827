namespace Valrozo.CYREZA.XML {
    /// <summary>
    /// The object that runs an instruction pass and is handed to the instructions through
    /// CXExecEnvironment.ExecController; instructions cast it to the controller type they know.
    /// </summary>
    public interface ICXExecController {
    }
}
