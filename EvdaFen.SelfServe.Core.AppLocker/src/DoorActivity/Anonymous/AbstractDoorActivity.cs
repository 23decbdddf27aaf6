/*
 * Defines anonymous lock events (opened, closed, reopened, reclosed) that add nothing to the
 * shared AppLockerActivity fields.
 */
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.Core.AppLocker.DoorActivity.Anonymous
{
    /// <summary>
    /// Unlike the field person base, it adds no FieldPersonId, so these events do not record who
    /// opened the lock.
    /// </summary>
    public abstract class AnonymousAppLockerActivity : AppLockerActivity
    {

    }

    public class AnonymousClosedAppLocker : AnonymousAppLockerActivity
    {

    }
    public class AnonymousOpenedAppLocker : AnonymousAppLockerActivity
    {

    }
    public class AnonymousReClosedAppLocker : AnonymousAppLockerActivity
    {

    }
    public class AnonymousReOpenedAppLocker : AnonymousAppLockerActivity
    {

    }
}
