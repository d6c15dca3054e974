/*
 * Gives CheckTask the UserDbContext methods; DbTool.UpdateUserDb discovers it through that base.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Access.Manager
{
    public class TaskManager : UserDbContext<CheckTask>
    {
    }
}
