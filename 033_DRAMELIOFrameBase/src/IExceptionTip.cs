/*
 * Read-only tip with an integer Id, a Reason and a Suggestion.
 */
namespace DRAMELIO.Frame.Base {
    public interface IExceptionTip {

        int Id {
            get;
        }

        string Reason {
            get;
        }

        string Suggestion {
            get;
        }

    }
}
