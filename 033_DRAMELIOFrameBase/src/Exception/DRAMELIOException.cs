/*
 * Interface that exposes a single read-only string, Code.
 */
namespace DRAMELIO.Frame.Base.Exception {
    public interface DRAMELIOException {
        string Code {
            get;
        }

    }
}
