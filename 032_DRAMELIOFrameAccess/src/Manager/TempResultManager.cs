/*
 * Specializes TempDbContext for CheckResult records, adding no members of its own.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Access.Manager
{
 public   class TempResultManager:TempDbContext<CheckResult>
    {
    }
}
