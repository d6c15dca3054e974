/*
 * Declares the contract for an action that can be executed, undone and cleared.
 */
namespace DRAMELIO.RT.CAD
{
    public interface Command
    {
        void execute();
        void undo();
        void clear();
    }
}
